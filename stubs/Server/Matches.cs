// Server stand-in: the game server's match finding (/matchFinding/findOpponent) and match records (/matchManagement).
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServerStandIn
{
    internal class Matches
    {
        private class Match
        {
            public string _id;
            public string timestamp;
            public string winner;
            public string opponentId;
            public string challengerId;
        }

        private readonly Accounts _accounts;
        private readonly Random _random = new Random();
        private readonly List<Match> _matches = new List<Match>();

        public Matches(Accounts accounts)
        {
            _accounts = accounts;
        }

        public bool Handle(Exchange x)
        {
            string call = x.Method + " " + x.Path;
            if (call != "GET /matchFinding/findOpponent" && call != "GET /matchManagement" && call != "POST /matchManagement") return false;
            var account = _accounts.Authenticate(x);
            if (account == null) return true;
            if (call == "GET /matchFinding/findOpponent") FindOpponent(x, account);
            else if (call == "GET /matchManagement") x.Json(new { success = true, matchInfos = _matches.Where(m => m.challengerId == account.Id || m.opponentId == account.Id).ToArray() });
            else Save(x, account);
            return true;
        }

        /// <summary>Any other known player, picked at random.</summary>
        private void FindOpponent(Exchange x, Account account)
        {
            var others = _accounts.Players.Where(a => a.Id != account.Id).ToList();
            if (others.Count == 0)
            {
                x.Fail("No opponent found");
                return;
            }
            var opponent = others[_random.Next(others.Count)];
            x.Json(new { success = true, opponentId = opponent.Id, name = opponent.UserName, profileImageURL = opponent.PictureUrl });
        }

        /// <summary>Records a match of the caller; an _id of one of the caller's matches updates that one.</summary>
        private void Save(Exchange x, Account account)
        {
            var request = x.JsonBody();
            string id = Exchange.Str(request, "_id");
            string challengerId = Exchange.Str(request, "challengerId") ?? account.Id;
            string opponentId = Exchange.Str(request, "opponentId");
            string winner = Exchange.Str(request, "winner");
            if (challengerId != account.Id && opponentId != account.Id)
            {
                x.Fail("The caller is not a player of this match");
                return;
            }
            if (_accounts.Find(opponentId) == null || _accounts.Find(challengerId) == null)
            {
                x.Fail("Unknown player");
                return;
            }
            if (!string.IsNullOrEmpty(winner) && winner != challengerId && winner != opponentId)
            {
                x.Fail("The winner is not a player of this match");
                return;
            }
            var match = id == null ? null : _matches.FirstOrDefault(m => m._id == id && (m.challengerId == account.Id || m.opponentId == account.Id));
            if (match == null)
            {
                match = new Match { _id = Guid.NewGuid().ToString("N").Substring(0, 24) };
                _matches.Add(match);
            }
            match.timestamp = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", System.Globalization.CultureInfo.InvariantCulture);
            match.winner = winner;
            match.opponentId = opponentId;
            match.challengerId = challengerId;
            x.Json(new { success = true, matchInfo = match });
        }
    }
}
