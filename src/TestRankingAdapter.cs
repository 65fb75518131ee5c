/*
 * Test harness for RankingService. Start builds the service from the sibling RequestHandler, and
 * each public method issues one ranking request and writes the outcome into statusTxt. Score and
 * rank methods show single values, while the leaderboard methods list at most the first five
 * entries. Every error path shows the same 'PostScore failed:' prefix with the error message.
 */
using System;
using BackendService;
using UnityEngine;
using UnityEngine.UI;

public class TestRankingAdapter : MonoBehaviour
{
    public InputField statusTxt;
    RankingService rankService;
    private void Start()
    {
        // Needs a RequestHandler component on this GameObject; RankingService takes no serializer.
        var requestHandler = GetComponent<BackendService.RequestHandler>();
        rankService = new RankingService( requestHandler);
    }

    /// <summary>
    /// Shows the user's overall score. A null score prints as empty text, giving e.g. 'success:True
    /// score: userId:' followed by the id.
    /// </summary>
    public void GetScore()
    {
        System.Action<GetScoreResponse> callback = delegate (GetScoreResponse response)
        {
            statusTxt.text = "success:" + response.success + " score:" + response.score+" userId:"+response.userId;
        };

        System.Action<RequestHandler.RequestError> errorCallback = delegate (RequestHandler.RequestError response)
        {
            // Error callbacks here show only the message, not the body.
            statusTxt.text = "PostScore failed:" + response.message;
        };

        rankService.GetScore(callback, errorCallback);
    }

    /// <summary>
    /// Weekly score; also shows the week number the server reports.
    /// </summary>
    public void GetScoreWeek()
    {
        System.Action<GetScoreResponse> callback = delegate (GetScoreResponse response)
        {
            statusTxt.text = "success:" + response.success + " score:" + response.score + " userId:" + response.userId + " week:" + response.week;
        };

        System.Action<RequestHandler.RequestError> errorCallback = delegate (RequestHandler.RequestError response)
        {
            statusTxt.text = "PostScore failed:" + response.message;
        };

        rankService.GetScoreWeek(callback, errorCallback);
    }

    /// <summary>
    /// Submits a random score. The float Random.Range includes both ends and the cast truncates, so
    /// the value runs from 1 to 10000000; for example, 5234.9 becomes 5234.
    /// </summary>
    public void PostScore()
    {
        System.Action<PostScoreResponse> callback = delegate (PostScoreResponse response)
        {
            // Shows the score field the server returned rather than the value that was sent.
            statusTxt.text = "success:" + response.success + " score:" + response.score;
        };

        System.Action<RequestHandler.RequestError> errorCallback = delegate (RequestHandler.RequestError response)
        {
            statusTxt.text = "PostScore failed:" + response.message;
        };

        rankService.PostScore((int)UnityEngine.Random.Range(1f, 10000000f), callback, errorCallback);
    }

    /// <summary>
    /// Overall rank with league and score; missing nullable values show as empty text.
    /// </summary>
    public void GetRanking()
    {
        System.Action<GetRankingResponse> callback = delegate (GetRankingResponse response)
        {
            statusTxt.text = "success:" + response.success + " rank:" + response.ranking + " league:" + response.league + " score:" + response.score+" userid:"+response.userId;
        };

        System.Action<RequestHandler.RequestError> errorCallback = delegate (RequestHandler.RequestError response)
        {
            statusTxt.text = "PostScore failed:" + response.message;
        };

        rankService.GetRank(callback, errorCallback);
    }

    /// <summary>
    /// Weekly rank, adding the reported week.
    /// </summary>
    public void GetRankingWeek()
    {
        System.Action<GetRankingResponse> callback = delegate (GetRankingResponse response)
        {
            statusTxt.text = "success:" + response.success + " rank:" + response.ranking + " league:" + response.league + " score:" + response.score+" userid:"+response.userId+" week:"+response.week;
        };

        System.Action<RequestHandler.RequestError> errorCallback = delegate (RequestHandler.RequestError response)
        {
            statusTxt.text = "PostScore failed:" + response.message;
        };

        rankService.GetRankWeek(callback, errorCallback);
    }

    /// <summary>
    /// Leaderboard requested without a league parameter.
    /// </summary>
    public void GetLeaderboard()
    {
        System.Action<GetLeaderboardResponse> callback = delegate (GetLeaderboardResponse response)
        {
            statusTxt.text = "success:" + response.success + " league:" + response.league;
            // Caps the listing at five rows: 12 rankings show entries 0 to 4, while 3 rankings
            // show all three. Each row is the score followed by the userId.
            int maxViewEntries = response.rankings.Length > 5 ? 5:response.rankings.Length;
            for (int i = 0; i < maxViewEntries; i++)  {
                var entry = response.rankings[i];
                statusTxt.text += "\n " + entry.score + "   " + entry.userId;
            }
        };

        System.Action<RequestHandler.RequestError> errorCallback = delegate (RequestHandler.RequestError response)
        {
            statusTxt.text = "PostScore failed:" + response.message;
        };

        rankService.GetLeaderboard(callback, errorCallback);
    }

    /// <summary>
    /// Same display as GetLeaderboard, for league 2.
    /// </summary>
    public void GetLeaderboardLeague2()
    {
        System.Action<GetLeaderboardResponse> callback = delegate (GetLeaderboardResponse response)
        {
            // Overwrites statusTxt first, then appends one line per entry shown.
            statusTxt.text = "success:" + response.success + " league:" + response.league;
            int maxViewEntries = response.rankings.Length > 5 ? 5 : response.rankings.Length;
            for (int i = 0; i < maxViewEntries; i++)
            {
                var entry = response.rankings[i];
                statusTxt.text += "\n " + entry.score + "   " + entry.userId;
            }
        };

        System.Action<RequestHandler.RequestError> errorCallback = delegate (RequestHandler.RequestError response)
        {
            statusTxt.text = "PostScore failed:" + response.message;
        };

        // The literal 2 becomes the '?league=2' query through GetLeaderboardLeague.
        rankService.GetLeaderboardLeague(2, callback, errorCallback);
    }

    /// <summary>
    /// Weekly leaderboard without a league, showing the week and league the server reports.
    /// </summary>
    public void GetLeaderboardWeek()
    {
        System.Action<GetLeaderboardResponse> callback = delegate (GetLeaderboardResponse response)
        {
            statusTxt.text = "success:" + response.success + " week:" + response.week+" league:" + response.league;
            int maxViewEntries = response.rankings.Length > 5 ? 5 : response.rankings.Length;
            for (int i = 0; i < maxViewEntries; i++)
            {
                var entry = response.rankings[i];
                statusTxt.text += "\n " + entry.score + "   " + entry.userId;
            }
        };

        System.Action<RequestHandler.RequestError> errorCallback = delegate (RequestHandler.RequestError response)
        {
            statusTxt.text = "PostScore failed:" + response.message;
        };

        rankService.GetLeaderboardWeek(callback, errorCallback);
    }

    /// <summary>
    /// Weekly leaderboard for league 3, with the same five-row listing.
    /// </summary>
    public void GetLeaderboardWeekLeague()
    {
        System.Action<GetLeaderboardResponse> callback = delegate (GetLeaderboardResponse response)
        {
            statusTxt.text = "success:" + response.success + " week:" + response.week + " league:" + response.league;
            int maxViewEntries = response.rankings.Length > 5 ? 5 : response.rankings.Length;
            for (int i = 0; i < maxViewEntries; i++)
            {
                var entry = response.rankings[i];
                statusTxt.text += "\n " + entry.score + "   " + entry.userId;
            }
        };

        System.Action<RequestHandler.RequestError> errorCallback = delegate (RequestHandler.RequestError response)
        {
            statusTxt.text = "PostScore failed:" + response.message;
        };

        // League 3 is sent as '?league=3' to the weekly leaderboard path.
        rankService.GetLeaderboardLeagueWeek(3, callback, errorCallback);
    }
}
