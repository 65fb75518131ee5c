// Server stand-in: the game server's ranking (/ranking...): scores per user, all time and per ISO week, ranks and leagues.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServerStandIn
{
    internal class Ranking
    {
        private readonly Accounts _accounts;
        private readonly int _leagueSize;
        private readonly Dictionary<string, long> _allTime = new Dictionary<string, long>();
        private readonly Dictionary<string, Dictionary<string, long>> _weeks = new Dictionary<string, Dictionary<string, long>>();

        public Ranking(Accounts accounts, int leagueSize)
        {
            _accounts = accounts;
            _leagueSize = Math.Max(1, leagueSize);
        }

        public void DeleteAll(string userId)
        {
            _allTime.Remove(userId);
            foreach (var week in _weeks.Values) week.Remove(userId);
        }

        /// <summary>ISO 8601 year and week of a date: the week belongs to the year of its Thursday.</summary>
        private static void IsoWeek(DateTime date, out int year, out int week)
        {
            var thursday = date.Date.AddDays(3 - ((int)date.DayOfWeek + 6) % 7);
            year = thursday.Year;
            week = (thursday.DayOfYear - 1) / 7 + 1;
        }

        private Dictionary<string, long> Week(int year, int week)
        {
            Dictionary<string, long> scores;
            string name = year + "-" + week;
            if (!_weeks.TryGetValue(name, out scores)) _weeks[name] = scores = new Dictionary<string, long>();
            return scores;
        }

        private static int Clamp(long value)
        {
            return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, value));
        }

        private static List<KeyValuePair<string, long>> Order(Dictionary<string, long> scores)
        {
            return scores.OrderByDescending(s => s.Value).ThenBy(s => s.Key, StringComparer.Ordinal).ToList();
        }

        public bool Handle(Exchange x)
        {
            if (x.Method != "GET" && !(x.Method == "POST" && x.Path == "/ranking/score")) return false;
            string[] known = { "/ranking", "/ranking/week", "/ranking/score", "/ranking/scoreWeek", "/ranking/leaderboard", "/ranking/leaderboardWeek" };
            if (!known.Contains(x.Path)) return false;
            var account = _accounts.Authenticate(x);
            if (account == null) return true;
            int year, week;
            IsoWeek(DateTime.UtcNow, out year, out week);
            var weekScores = Week(year, week);
            switch (x.Method + " " + x.Path)
            {
                case "POST /ranking/score":
                    int score;
                    if (!int.TryParse(x.Arg("score"), out score))
                    {
                        x.Fail("score must be a number", 400);
                        break;
                    }
                    long total, weekTotal;
                    _allTime.TryGetValue(account.Id, out total);
                    weekScores.TryGetValue(account.Id, out weekTotal);
                    _allTime[account.Id] = total += score;
                    weekScores[account.Id] = weekTotal += score;
                    x.Json(new { success = true, score = Clamp(total), weekScore = Clamp(weekTotal), year = year, week = week });
                    break;
                case "GET /ranking/score":
                    x.Json(new { success = true, score = ScoreOf(_allTime, account.Id), userId = account.Id, year = (int?)null, week = (int?)null });
                    break;
                case "GET /ranking/scoreWeek":
                    x.Json(new { success = true, score = ScoreOf(weekScores, account.Id), userId = account.Id, year = year, week = week });
                    break;
                case "GET /ranking":
                    Rank(x, account, _allTime, null, null);
                    break;
                case "GET /ranking/week":
                    Rank(x, account, weekScores, year, week);
                    break;
                case "GET /ranking/leaderboard":
                    Leaderboard(x, account, _allTime, null, null);
                    break;
                case "GET /ranking/leaderboardWeek":
                    Leaderboard(x, account, weekScores, year, week);
                    break;
            }
            return true;
        }

        private static int? ScoreOf(Dictionary<string, long> scores, string userId)
        {
            long score;
            return scores.TryGetValue(userId, out score) ? Clamp(score) : (int?)null;
        }

        private int? RankOf(List<KeyValuePair<string, long>> order, string userId)
        {
            int index = order.FindIndex(s => s.Key == userId);
            return index < 0 ? (int?)null : index + 1;
        }

        private void Rank(Exchange x, Account account, Dictionary<string, long> scores, int? year, int? week)
        {
            var rank = RankOf(Order(scores), account.Id);
            x.Json(new
            {
                success = true,
                ranking = rank,
                score = ScoreOf(scores, account.Id),
                league = rank == null ? (int?)null : (rank.Value - 1) / _leagueSize + 1,
                userId = account.Id,
                year = year,
                week = week
            });
        }

        /// <summary>The players of one league (?league=N; else the caller's own, or the first).</summary>
        private void Leaderboard(Exchange x, Account account, Dictionary<string, long> scores, int? year, int? week)
        {
            var order = Order(scores);
            int league;
            if (!int.TryParse(x.Arg("league"), out league) || league < 1)
            {
                var rank = RankOf(order, account.Id);
                league = rank == null ? 1 : (rank.Value - 1) / _leagueSize + 1;
            }
            var rankings = order.Select((s, i) => new { entry = s, nr = i + 1 })
                .Skip((league - 1) * _leagueSize).Take(_leagueSize)
                .Select(r =>
                {
                    var player = _accounts.Find(r.entry.Key);
                    return new
                    {
                        nr = r.nr,
                        userName = player == null ? null : player.UserName,
                        profileImageURL = player == null ? null : player.PictureUrl,
                        userId = r.entry.Key,
                        score = r.entry.Value.ToString()
                    };
                }).ToArray();
            x.Json(new { success = true, rankings = rankings, league = league, year = year, week = week });
        }
    }
}
