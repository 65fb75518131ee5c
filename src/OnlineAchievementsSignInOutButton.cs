/*
 * Toggles the player's social sign-in. Click signs in or out through the SocialService, and Update
 * swaps the visible label and background colour every frame to match the current state. A
 * successful sign-in sets SignInOnStart, and signing out clears it.
 */
using ElleLin;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class OnlineAchievementsSignInOutButton : MonoBehaviour
{
    #region Variables
    [SerializeField]
    private GameObject signInText;

    [SerializeField]
    private GameObject signOutText;

    [SerializeField]
    private Image background;

    [SerializeField]
    private Image icon;

    [SerializeField]
    private Color32 signedInColor = Color.green;

    [SerializeField]
    private Color32 signedOutColor = Color.red;

    private OnlineAchievements onlineAchievements;
    private SocialUser _socialUser;
    private SocialService _socialService;
    #endregion

    #region MonoBehaviour Functions
    /// <summary>
    /// SocialService is optional; a null service keeps the button, and Click checks it before use.
    /// </summary>
    [Inject]
    private void Construct(SocialUser socialUser, [InjectOptional]SocialService socialService = null)
    {
        _socialService = socialService;
        onlineAchievements = FindObjectOfType<OnlineAchievements>();

        if (_socialService != null && !_socialService.ShouldShowSignInOutButton)
        {
            // The parent GameObject is removed, not only this one, so the surrounding container
            // disappears with the button; returning early skips the icon and user setup.
            Destroy(transform.parent.gameObject);
            return;
        }

        icon.sprite = onlineAchievements.Icon;
        // Stored after the visibility check, so a button destroyed above never receives the user
        // reference.
        _socialUser = socialUser;
    }

    void Update()
    {
        background.color = _socialUser.SignedIn ? signedInColor : signedOutColor;
        signInText.SetActive(!_socialUser.SignedIn);
        signOutText.SetActive(_socialUser.SignedIn);
    }
    #endregion

    #region Public Functions
    public void Click()
    {
        if (_socialService == null)
        {
            return;
        }

        if (!_socialUser.SignedIn)
        {
            _socialService.SignIn(_socialUser, onSignInSuccess);
        }
        else
        {
            _socialService.SignOut(_socialUser);
            _socialUser.SignInOnStart = false;
        }
    }
    #endregion

    #region Private Functions
    private void onSignInSuccess(bool wasSuccess)
    {
        // SignInOnStart records whether the sign-in started by Click succeeded; a failure sets it
        // to false.
        _socialUser.SignInOnStart = wasSuccess;
    }
    #endregion
}
