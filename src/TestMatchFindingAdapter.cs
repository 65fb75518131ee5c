/*
 * Test harness for opponent search. Start builds a MatchFindingService from the sibling
 * RequestHandler, and FindOpponentResponse shows either the opponent id or the error message and
 * body in statusTxt.
 */
using BackendService;
using UnityEngine;
using UnityEngine.UI;

public class TestMatchFindingAdapter : MonoBehaviour
{
    public InputField statusTxt;
    MatchFindingService matchFindService;
    private void Start()
    {
        var requestHandler = GetComponent<BackendService.RequestHandler>();
        matchFindService = new MatchFindingService(requestHandler);
    }


    /// <summary>
    /// Start must have run first; the result overwrites statusTxt.
    /// </summary>
    public void FindOpponentResponse()
    {
        System.Action<FindOpponentResponse> callback = delegate (FindOpponentResponse response)
        {
            statusTxt.text = "success:" + response.success + " userId:" + response.opponentId;
        };

        System.Action<RequestHandler.RequestError> errorCallback = delegate (RequestHandler.RequestError response)
        {
            statusTxt.text = response.message + " body:" + response.body;
        };

        matchFindService.FindOpponent(callback, errorCallback);
    }

}
