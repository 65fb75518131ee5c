/*
 * A Unity test harness that drives AuthService and writes each result or error text into
 * statusTxt. Start builds the service from an ISerializer and a RequestHandler found on the same
 * GameObject. Some methods depend on earlier ones through the last* fields. CreateAccount or
 * GetPin supplies the pin for LoginPWSucc, CreateAccount supplies the user id for both pin logins,
 * and UpdateProfileSocial supplies the social id for LoginSocial.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class TestAuthAdapter : MonoBehaviour
{
    /// <summary>
    /// Receives the output of every call, replacing the previous text.
    /// </summary>
    public InputField statusTxt;
    public BackendService.LoginManager loginManager;

    private BackendService.AuthService authService;

    /// <summary>
    /// Shared between calls: the account, pin and social-update methods write these fields and the
    /// login methods read them. They stay null until then.
    /// </summary>
    private string lastSocialId;
    private int? lastPin;
    private string lastUserId;


    void Start()
    {
        // GetComponent searches only this GameObject, so a missing component is passed to
        // AuthService as null.
        BackendService.ISerializer serializer = this.GetComponent<BackendService.ISerializer>();
        BackendService.RequestHandler requestHandler = this.GetComponent<BackendService.RequestHandler>();
        authService = new BackendService.AuthService(requestHandler, serializer);
    }

    public void CreateAccount()
    {
        Debug.Log("CreateAccount");

        System.Action<BackendService.CreateAccountResponse> createAccountCB = response =>
        {
            // Besides showing the result, keeps the pin and the user id for later logins. The user
            // id comes from JWTUtil's token data, not from the response.
            statusTxt.text = response.success + " " + response.token + " " + response.pin;
            lastPin = response.pin;
            lastUserId = BackendService.JWTUtil.GetTokenData().userId;
        };
        System.Action<BackendService.RequestHandler.RequestError> errorCB = response =>
        {
            statusTxt.text = response.message + " : " + response.body;
        };

        authService.CreataAccount(
              locale: "de"
            , callback: createAccountCB
            , errorCallback: errorCB
        );
    }

    public void GetPin()
    {
        Debug.Log("GetPin");
        System.Action<BackendService.GetPinResponse> callback = response =>
        {
            statusTxt.text = response.success + " " + response.pin;
            // Only the pin is refreshed; lastUserId still comes from CreateAccount.
            lastPin = response.pin;
        };

        System.Action<BackendService.RequestHandler.RequestError> errorCB = response =>
        {
            statusTxt.text = response.message;
        };

        authService.GetPin(callback, errorCB);
        
    }

    public void UpdateProfile()
    {
        Debug.Log("UpdateProfile");
        UpdateProfileRequest up = new UpdateProfileRequest();
        // A random float between 1 and 100000 as text, such as "4821.337", so each update sends a
        // different name.
        up.userName = Random.Range(1.0F, 100000.0F).ToString();
        up.email = "abc@cba";

        System.Action<BackendService.GetProfileResponse> callback = result =>
        {
            statusTxt.text = result.success + "\n" + result.user.ToString();
        };

        System.Action<BackendService.RequestHandler.RequestError> errorCB = response =>
        {
            statusTxt.text = response.message;
        };

        authService.UpdateProfile(up, callback, errorCB);
    }

    public void UpdateProfileSocial()
    {
        Debug.Log("UpdateProfile");
        BackendService.UpdateSocialDataRequest sd = new BackendService.UpdateSocialDataRequest();
        sd.socialContext = "Test";
        sd.profileURL = "www.profile";
        // The random suffix makes a new social id on each call, and it is remembered so
        // LoginSocial can log in with it.
        sd.socialProfileId = "socialId" + Random.Range(1.0F, 100000.0F).ToString();
        sd.token = "123";
        lastSocialId = sd.socialProfileId;

        System.Action<BackendService.BaseResponse> callback = result =>
        {
            statusTxt.text = "Update was successfull: " + result.success;
        };

        System.Action<BackendService.RequestHandler.RequestError> errorCB = response =>
        {
            statusTxt.text = response.message;
        };

        authService.UpdateSocialData(sd, callback, errorCB);
    }

    public void LoginPWSucc()
    {
        // Without a pin there is nothing to log in with, so a German hint to create an account or
        // call GetPin is shown and no request is sent.
        if(lastPin == null)
        {
            statusTxt.text = "Bitte Account erstellen oder GetPin aufrufen";
            return;
        }
        BackendService.LoginRequest loginRequest = new BackendService.LoginRequest();
        loginRequest.userId = lastUserId;
        loginRequest.pin = lastPin;

        System.Action<BackendService.LoginResponse> callback = response =>
        {
            statusTxt.text = response.success + " " + response.token;
        };

        System.Action<BackendService.RequestHandler.RequestError> errorCB = response =>
        {
            statusTxt.text = response.message;
        };

        authService.LoginUser(
              loginRequest
            , callback
            , errorCB);
    }

    public void LoginPWFail()
    {
        BackendService.LoginRequest loginRequest = new BackendService.LoginRequest();
        loginRequest.userId = lastUserId;
        // Pin 0 is sent to provoke a rejection. The error callback shows the expected-failure
        // text, and the success callback shows a warning that login should not have been possible.
        loginRequest.pin = 0;

        System.Action<BackendService.LoginResponse> callback = response =>
        {
            statusTxt.text = response.success + "Fehler! Anmeldung sollte nicht möglich sein " + response.token;
        };

        System.Action<BackendService.RequestHandler.RequestError> errorCB = response =>
        {
            statusTxt.text = "Anmeldung wie erwartet nicht möglich: " + response.message;
        };

        authService.LoginUser(
              loginRequest
            , callback
            , errorCB);
    }


    public void LoginSocial()
    {
        // Stops with a German hint when UpdateProfileSocial has not run yet.
        if(lastSocialId == null)
        {
            statusTxt.text = "Keine SocialId hinterlegt bitte erst soziale Profil updaten";
            return;
        }

        BackendService.LoginRequest loginRequest = new BackendService.LoginRequest();
        loginRequest.data = new BackendService.LoginRequest.Data();
        // Context "Test" and token "123" match the values sent by UpdateProfileSocial, so the
        // login refers to that stored social profile.
        loginRequest.socialContext = "Test";
        loginRequest.data.socialProfileId = lastSocialId;
        loginRequest.data.token = "123";

        System.Action<BackendService.LoginResponse> callback = response =>
        {
            statusTxt.text = response.success + " " + response.token;
        };

        System.Action<BackendService.RequestHandler.RequestError> errorCB = response =>
        {
            statusTxt.text = response.message;
        };

        authService.LoginUser(
              loginRequest
            , callback
            , errorCB);
    }

    public void Logout()
    {
        Debug.Log("Logout");
        // No status text is written for logout.
        authService.Logout();
        
    }


    public void RefreshToken()
    {
        System.Action<BackendService.RefreshTokenResponse> callback = response =>
        {
            statusTxt.text = response.success + " " + response.token;
        };

        System.Action<BackendService.RequestHandler.RequestError> errorCB = response =>
        {
            statusTxt.text = response.message;
        };

        authService.RefreshToken(callback, errorCB);
    }

    public void GetToken()
    {
        Debug.Log("GetToken");
        // These getters are synchronous and write their result straight into statusTxt.
        statusTxt.text = authService.GetUserToken();
    }

    public void GetUserId()
    {
        statusTxt.text = authService.GetUserId();
    }


    public void GetTokenData()
    {
        statusTxt.text = authService.GetTokenData().ToString();
    }

    public void GetProfile()
    {
        Debug.Log("GetProfile");
        System.Action<BackendService.GetProfileResponse> callback = result =>
        {
            statusTxt.text = result.success + "\n" + result.user.ToString();
        };

        System.Action<BackendService.RequestHandler.RequestError> errorCB = response =>
        {
            statusTxt.text = response.message;
        };

        authService.GetProfile(callback, errorCB);
    }
}
