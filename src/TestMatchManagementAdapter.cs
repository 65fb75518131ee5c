/*
 * Test harness for match records. Start builds MatchManagementService and AuthService from the
 * sibling RequestHandler and ISerializer components. GetMatchInfos reports how many records the
 * server returned, and SaveMatchInfo posts a record and shows the stored fields. Each result or
 * error message replaces statusTxt.
 */
using BackendService;
using UnityEngine;
using UnityEngine.UI;

public class TestMatchManagementAdapter : MonoBehaviour
{
    public InputField statusTxt;
    MatchManagementService matchService;
    AuthService authService;
    private void Start()
    {
        var serializer = GetComponent<BackendService.ISerializer>();
        var requestHandler = GetComponent<BackendService.RequestHandler>();

        matchService = new MatchManagementService(requestHandler, serializer);
        authService = new AuthService(requestHandler, serializer);
    }

    public void GetMatchInfos()
    {
        System.Action<GetMatchInfoResponse> callback = delegate (GetMatchInfoResponse response)
        {
            // Shows only the count, e.g. 'success:True matches:3' for three records.
            statusTxt.text = "success:" + response.success + " matches:" + response.matchInfos.Length;
        };

        System.Action<RequestHandler.RequestError> errorCallback = delegate (RequestHandler.RequestError response)
        {
            statusTxt.text = response.message + " body:" + response.body;
        };

        matchService.GetMatchInfos(callback, errorCallback);
    }

    /// <summary>
    /// Builds a record whose challenger, winner and opponent all take authService.GetUserId(); _id
    /// is left null.
    /// </summary>
    public void SaveMatchInfo()
    {
        var info = new MatchInfoRequest
        {
            challengerId = authService.GetUserId(),
            winner = authService.GetUserId(),
            opponentId = authService.GetUserId()
        };

        System.Action<PostMatchInfoResponse> callback = delegate (PostMatchInfoResponse response)
        {
            // Shows the challenger, opponent, winner and server timestamp of the returned record.
            statusTxt.text = "success:" + response.success + " challenger:"+ response.matchInfo.challengerId + " userId:" + response.matchInfo.opponentId + " winner:" + response.matchInfo.winner + " timestamp:" + response.matchInfo.timestamp;
        };

        System.Action<RequestHandler.RequestError> errorCallback = delegate (RequestHandler.RequestError response)
        {
            statusTxt.text = response.message + " body:" + response.body;
        };

        matchService.SaveMatch(info, callback, errorCallback);
    }
}
