/*
 * Manual test bench for the admin and auth services: each public method without arguments runs one
 * scenario and writes its result to statusTxt. Admin and player share JWTUtil's single user-token
 * slot, so most admin calls put the admin token there with SetAdminToken and put the earlier token
 * back with RestoreToken in both callbacks. State carries over between calls: AdminLoginDefault
 * must run before any token swap, CreateAccount fills adminPin for AdminLogin, a swap fills
 * oldToken for DeleteUser and BanUser, and BanUser fills bannedUserId for DeleteBan.
 */
using System.Collections.Generic;
using UnityEngine;
using BackendService;
using UnityEngine.UI;
using Newtonsoft.Json;


public class TestAdminAdapter : MonoBehaviour
{
    public InputField statusTxt;

    /// <summary>
    /// Admin account data built in Start; its name is what AdminLogin signs in with.
    /// </summary>
    private AdminLoginRequest adminUser;
    private string defaultAdminName = "defaultAdmin";
    private int defaultAdminPin = 53211;
    /// <summary>
    /// Token that was in the slot before the last swap to the admin token; DeleteUser and BanUser
    /// take the target userId from it.
    /// </summary>
    private string oldToken;
    private string bannedUserId;
    /// <summary>
    /// Stays 0 until a CreateAccount response sets it.
    /// </summary>
    private int adminPin;
    /// <summary>
    /// Admin token kept from the last admin login; while null, SetAdminToken does nothing.
    /// </summary>
    private string adminToken;

    private AdminService adminService;
    private AuthService authService;
    private ISerializer serializer;

    void Start()
    {
        adminUser = new AdminLoginRequest("JaneD", "Jane", "Doe", "jane@mail.example", "male", "de_de", "www1");

        // Both services share one RequestHandler and serializer, taken from this GameObject's
        // components.
        this.serializer = GetComponent<ISerializer>();
        RequestHandler requestHandler = GetComponent<RequestHandler>();
        this.adminService = new AdminService(requestHandler, serializer);
        this.authService = new AuthService(requestHandler, serializer);
    }

    public void AdminLogin()
    {
        // AdminService stores the admin's token as the user token, so the player's is put back.
        string playerToken = JWTUtil.GetUserToken();
        System.Action<LoginResponse> cb = (LoginResponse response) =>
        {
            statusTxt.text = "success:" + response.success + " " + response.token;
            JWTUtil.SaveUserToken(playerToken);
            adminToken = response.token;
        };

        System.Action<RequestHandler.RequestError> ecb = (RequestHandler.RequestError response) =>
        {
            statusTxt.text = response.message;
        };

        // Sends adminPin, so CreateAccount must have run first for it to hold the server's pin.
        LoginAdminRequest login = new LoginAdminRequest()
        {
            userName = adminUser.name,
            pin = adminPin
        };

        adminService.AdminLoginUser(login, cb, ecb);
    }

    public void AdminLoginDefault()
    {
        // AdminService stores the admin's token as the user token, so the player's is put back.
        string playerToken = JWTUtil.GetUserToken();
        System.Action<LoginResponse> cb = (LoginResponse response) =>
        {
            statusTxt.text = "success:" + response.success + " " + response.token;
            JWTUtil.SaveUserToken(playerToken);
            adminToken = response.token;
        };

        System.Action<RequestHandler.RequestError> ecb = (RequestHandler.RequestError response) =>
        {
            statusTxt.text = response.message;
        };

        LoginAdminRequest login = new LoginAdminRequest()
        {
            userName = defaultAdminName,
            pin = defaultAdminPin
        };

        adminService.AdminLoginUser(login, cb, ecb);
    }

    public void CreateDefaultAccount()
    {
        System.Action<BaseResponse> cb = (BaseResponse response) =>
        {
            statusTxt.text = "Creating Default Admin was success:" + response.success;
        };

        // This method never calls SetAdminToken, so RestoreToken here only has an effect if an
        // earlier swap left oldToken set.
        System.Action<RequestHandler.RequestError> ecb = (RequestHandler.RequestError response) =>
        {
            RestoreToken();
            statusTxt.text = response.message + " " + response.body;
        };

        adminService.CreateDefaultAccount(cb, ecb);
    }

    public void CreateAccount()
    {
        // The admin account is created with the admin token from AdminLoginDefault in the slot;
        // the pin in the response is what AdminLogin later sends.
        SetAdminToken();
        System.Action<LoginResponse> cb = (LoginResponse response) =>
        {
            RestoreToken();
            adminPin = response.pin;
            statusTxt.text = "success:" + response.success + " " + response.token;
        };

        System.Action<RequestHandler.RequestError> ecb = (RequestHandler.RequestError response) =>
        {
            RestoreToken();
            statusTxt.text = response.message;
        };

        adminService.CreateAccount(adminUser, cb, ecb);
    }

    public void RefreshToken()
    {
        SetAdminToken();
        System.Action<RefreshTokenResponse> cb = (RefreshTokenResponse response) =>
        {
            RestoreToken();
            statusTxt.text = "success:" + response.success + " " + response.token;
        };

        System.Action<RequestHandler.RequestError> ecb = (RequestHandler.RequestError response) =>
        {
            RestoreToken();
            statusTxt.text = response.message;
        };

        adminService.RefreshToken(cb, ecb);
    }

    public void DeleteUser()
    {

        SetAdminToken();
        System.Action<DeleteUserResponse> cb = (DeleteUserResponse response) =>
       {
           RestoreToken();
           statusTxt.text = "success:" + response.success + " " + response.deleted + " " + response.userId;
       };

        System.Action<RequestHandler.RequestError> ecb = (RequestHandler.RequestError response) =>
        {
            RestoreToken();
            statusTxt.text = response.message;
        };

        // oldToken is non-null only after a swap, so without an earlier admin login this just
        // reports a status message. Its token data is decoded to find the player's userId, and
        // false is passed as the second argument, where BanUser passes true.
        if (oldToken != null)
        {
            string tokenData = JWTUtil.GetTokenData(oldToken);
            Dictionary<string, string> tokenMap = serializer.Deserialize<Dictionary<string, string>>(tokenData);
            string userId = tokenMap["userId"];

            adminService.DeleteUser(userId, false, cb, ecb);
        }
        else
        {
            statusTxt.text = "Bitte zuerst account erstellen.";
        }
    }

    public void BanUser()
    {

        SetAdminToken();
        System.Action<DeleteUserResponse> cb = (DeleteUserResponse response) =>
        {
            RestoreToken();
            bannedUserId = response.userId;
            statusTxt.text = "success:" + response.success + " " + response.deleted + " " + response.userId;
        };

        System.Action<RequestHandler.RequestError> ecb = (RequestHandler.RequestError response) =>
        {
            RestoreToken();
            statusTxt.text = response.message;
        };

        // Same as DeleteUser but passes true, and keeps the returned userId in bannedUserId for
        // DeleteBan.
        if (oldToken != null)
        {
            string tokenData = JWTUtil.GetTokenData(oldToken);
            Dictionary<string, string> tokenMap = serializer.Deserialize<Dictionary<string, string>>(tokenData);
            string userId = tokenMap["userId"];

            adminService.DeleteUser(userId, true, cb, ecb);
        }
        else
        {
            statusTxt.text = "Bitte zuerst account erstellen.";
        }
    }

    public void DeleteBan()
    {
        SetAdminToken();
        System.Action<DeleteBanResponse> cb = (DeleteBanResponse response) =>
        {
            RestoreToken();
            statusTxt.text = "success:" + response.success + " " + response.deletedEntries;
        };

        System.Action<RequestHandler.RequestError> ecb = (RequestHandler.RequestError response) =>
        {
            RestoreToken();
            statusTxt.text = response.message;
        };

        // Lifts the ban on the user that BanUser last recorded, passing null for the two other
        // arguments.
        if (bannedUserId != null)
        {
            adminService.DeleteBan(bannedUserId, null, null, cb, ecb);
        }
        else
        {
            statusTxt.text = "Bitte zuerst user bannen.";
        }
    }

    public void GetBannedUsers()
    {
        SetAdminToken();
        System.Action<GetBannedUsersResponse> cb = (GetBannedUsersResponse response) =>
        {
            RestoreToken();
            // Shows the count and, when the list is not empty, the first entry's userId and
            // socialProfileId.
            statusTxt.text = "success:" + response.success + " " + response.bannedUsers.Length + " " + (response.bannedUsers.Length > 0 ? response.bannedUsers[0].userId + " " + response.bannedUsers[0].socialProfileId : string.Empty);
        };

        System.Action<RequestHandler.RequestError> ecb = (RequestHandler.RequestError response) =>
        {
            RestoreToken();
            statusTxt.text = response.message;
        };

        adminService.GetBannedUsers(0, 20, cb, ecb);
    }


    /// <summary>
    /// Chained scenario: create a player, ban it, then try to log in with its id and pin. The
    /// locals are captured by the callbacks and filled as responses arrive, so testUserPin stays -1
    /// until the account exists. A login error is the expected result, while a successful login
    /// reports that the user should have been rejected; setup failures go to toplevelEcb.
    /// </summary>
    public void TestLoginBannedUser()
    {
        string testUserId = null;
        int testUserPin = -1;

        System.Action<RequestHandler.RequestError> toplevelEcb = (RequestHandler.RequestError response) =>
        {
            statusTxt.text = "Setup fehlgeschlagen: " + response.message;
        };
        System.Action<RequestHandler.RequestError> ecb = (RequestHandler.RequestError response) =>
        {
            statusTxt.text = "Anmeldung wie erwartet fehlgeschlagen: " + response.message;
        };
        System.Action<LoginResponse> cbLogin2 = (LoginResponse response) =>
        {
            statusTxt.text = "Benutzer sollte abgeleht werden";
        };
        System.Action<DeleteUserResponse> cbBan = (DeleteUserResponse response) =>
        {
            LoginRequest login = new LoginRequest()
            {
                userId = testUserId,
                pin = testUserPin
            };
            authService.LoginUser(login, cbLogin2, ecb);
        };
        System.Action<CreateAccountResponse> cb = (CreateAccountResponse response) =>
        {
            // AuthService saved the new account's token before calling this, so GetUserId reads
            // the new player's id. SetAdminToken then moves that token into oldToken; with no
            // earlier admin login, the ban request goes out with the player's own token.
            testUserId = authService.GetUserId();
            testUserPin = response.pin;
            SetAdminToken();
            adminService.DeleteUser(testUserId, true, cbBan, toplevelEcb);
        };
        authService.CreataAccount("de", cb, toplevelEcb);
    }


    /// <summary>
    /// Same chain for social login: after the player is created, its social data gets the fixed
    /// socialId, the player is banned, and a login by socialContext and socialProfileId is expected
    /// to fail.
    /// </summary>
    public void TestLoginBannedUserSocial()
    {
        string testUserId = null;
        string socialId = "123456789";

        System.Action<RequestHandler.RequestError> toplevelEcb = (RequestHandler.RequestError response) =>
        {
            statusTxt.text = "Setup fehlgeschlagen: " + response.message + " " + response.body;
        };
        System.Action<RequestHandler.RequestError> ecb = (RequestHandler.RequestError response) =>
        {
            statusTxt.text = "Anmeldung wie erwartet fehlgeschlagen: " + response.message;
        };
        System.Action<LoginResponse> cbLogin2 = (LoginResponse response) =>
        {
            statusTxt.text = "Benutzer sollte abgeleht werden";
        };
        System.Action<DeleteUserResponse> cbBan = (DeleteUserResponse response) =>
        {
            LoginRequest login = new LoginRequest()
            {
                socialContext = "test",
                data = new LoginRequest.Data
                {
                    socialProfileId = socialId
                }
            };
            authService.LoginUser(login, cbLogin2, ecb);
        };
        System.Action<BaseResponse> cbSocialId = (BaseResponse response) =>
        {
            SetAdminToken();
            adminService.DeleteUser(testUserId, true, cbBan, toplevelEcb);
        };
        System.Action<CreateAccountResponse> cb = (CreateAccountResponse response) =>
        {
            testUserId = authService.GetUserId();
            UpdateSocialDataRequest login = new UpdateSocialDataRequest()
            {
                socialContext = "Test",
                socialProfileId = socialId
            };
            authService.UpdateSocialData(login, cbSocialId, toplevelEcb);
        };
        authService.CreataAccount("de", cb, toplevelEcb);
    }

    /// <summary>
    /// Records the current token in oldToken before installing the admin token, so RestoreToken can
    /// put it back; with adminToken null, neither happens.
    /// </summary>
    void SetAdminToken()
    {
        if (adminToken != null)
        {
            oldToken = JWTUtil.GetUserToken();
            JWTUtil.SaveUserToken(adminToken);
        }
    }

    /// <summary>
    /// oldToken is not cleared, so later RestoreToken calls write the same token again.
    /// </summary>
    void RestoreToken()
    {
        if (oldToken != null)
        {
            JWTUtil.SaveUserToken(oldToken);
        }
    }


}
