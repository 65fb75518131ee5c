using BackendService;
using UnityEngine;

namespace ElleLin.Backend
{
  /// <summary>
  /// Keeps the backend user's credentials in PlayerPrefs, where the next start reads them to sign
  /// in again as the same user.
  /// </summary>
  public class BackendUserService
  {
    public const string USER_ID_PLAYERPREF_KEY = "LOGINSERVICE_USER_ID";
    public const string USER_PIN_PLAYERPREF_KEY = "LOGINSERVICE_USER_PIN";
    public const string USER_TOKEN_PLAYERPREF_KEY = "LOGINSERVICE_USER_TOKEN";

    /// <summary>
    /// Stores the credentials and makes them the user's at once. An empty token drops the
    /// stored sign-in token, so the next authenticated call signs in again with this id and
    /// PIN.
    /// </summary>
    public void SaveUserCredentials(BackendUser user, string userId, int pin, string token)
    {
      StoreUserCredentials(userId, pin, token);

      if (string.IsNullOrEmpty(token))
      {
        JWTUtil.DeleteUserToken();
      }
      else
      {
        JWTUtil.SaveUserToken(token);
      }

      user.UserId = userId;
      user.CurrentPin = pin;
    }

    /// <summary>
    /// Writes the credentials for the next start only; the running user stays as it is.
    /// </summary>
    public void StoreUserCredentials(string userId, int pin, string token)
    {
      PlayerPrefs.SetString(USER_ID_PLAYERPREF_KEY, userId);
      PlayerPrefs.SetInt(USER_PIN_PLAYERPREF_KEY, pin);
      PlayerPrefs.SetString(USER_TOKEN_PLAYERPREF_KEY, token);
      PlayerPrefs.Save();
    }

    /// <summary>
    /// Gives the user the stored id and PIN. Returns false, leaving the user unchanged, when
    /// none are stored yet.
    /// </summary>
    public bool LoadUserCredentials(BackendUser user)
    {
      string userId = PlayerPrefs.GetString(USER_ID_PLAYERPREF_KEY);
      if (string.IsNullOrEmpty(userId) || !PlayerPrefs.HasKey(USER_PIN_PLAYERPREF_KEY))
        return false;

      user.UserId = userId;
      user.CurrentPin = PlayerPrefs.GetInt(USER_PIN_PLAYERPREF_KEY);
      return true;
    }
  }
}
