using System;
using System.Globalization;
using BackendService;
using UnityEngine;

namespace ElleLin.Backend
{
  /// <summary>
  /// Signs the backend user in and checks credentials, through the AuthAdapter.
  /// </summary>
  public class AuthenticationService
  {
    private AuthAdapter _authAdapter;
    private BackendUser _backendUser;
    private BackendUserService _backendUserService;

    public AuthenticationService(AuthAdapter authAdapter, BackendUser backendUser, BackendUserService backendUserService)
    {
      _authAdapter = authAdapter;
      _backendUser = backendUser;
      _backendUserService = backendUserService;
    }

    /// <summary>
    /// Signs in with the stored id and PIN; on the first start, when none are stored, it creates
    /// an account and stores its credentials. Either way the backend user holds them afterwards.
    /// </summary>
    public void Login(Action onLoggedIn, Action<RequestHandler.RequestError> onFailed)
    {
      if (_backendUserService.LoadUserCredentials(_backendUser))
      {
        LoginRequest loginRequest = new LoginRequest
        {
          userId = _backendUser.UserId,
          pin = _backendUser.CurrentPin
        };
        _authAdapter.LoginUser(loginRequest, response => onLoggedIn(), onFailed);
        return;
      }

      string locale = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
      _authAdapter.CreateAccount(locale, response =>
      {
        // The new token is already stored, and its payload names the new user.
        string userId = JWTUtil.GetTokenData().userId;
        _backendUserService.SaveUserCredentials(_backendUser, userId, response.pin, response.token);
        onLoggedIn();
      }, onFailed);
    }

    /// <summary>
    /// Checks the id and PIN against the server without signing in. Any failure, also one of the
    /// connection, counts as wrong credentials.
    /// </summary>
    public void IsUserValid(string userId, int pin, Action<LoginResponse> onValid, Action onWrongCredentials)
    {
      LoginRequest loginRequest = new LoginRequest
      {
        userId = userId,
        pin = pin
      };

      _authAdapter.IsUserValid(loginRequest, response =>
      {
        if (onValid != null)
        {
          onValid(response);
        }
      }, error =>
      {
        Debug.LogError("Checking the credentials of user " + userId + " failed: " + error.message);
        if (onWrongCredentials != null)
        {
          onWrongCredentials();
        }
      });
    }
  }
}
