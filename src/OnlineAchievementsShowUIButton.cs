/*
 * Shows an achievements button. For a signed-in user it opens the platform achievements UI, and
 * otherwise it opens the settings screen. The background is tinted each frame by sign-in state.
 * Awake removes the whole GameObject when the social service says the button shouldn't appear;
 * otherwise it copies the online service's name and icon onto the label and image.
 */
#region Using
using ElleLin;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
#endregion

public class OnlineAchievementsShowUIButton : MonoBehaviour
{
    #region Variables
    [SerializeField]
    private TextMeshProUGUI text;

    [SerializeField]
    private Image background;

    [SerializeField]
    private Image icon;

    [SerializeField]
    private Button button;

    [SerializeField]
    private Color32 signedInColor = Color.green;

    [SerializeField]
    private Color32 signedOutColor = Color.red;

    private OnlineAchievements onlineAchievements;
    private NavigationService navigationService;
    private SocialUser _socialUser;
    private SocialService _socialService;
    #endregion

    #region Monobehaviour Functions
    [Inject]
    private void Construct(NavigationService navigationService, SocialUser socialUser,
                                SocialService socialService)
    {
        this.navigationService = navigationService;
        _socialUser = socialUser;
        _socialService = socialService;
    }
    private void Awake()
    {
        // Finds the OnlineAchievements instance in the scene; Awake relies on Construct having
        // already supplied _socialService.
        onlineAchievements = FindObjectOfType<OnlineAchievements>();

        if (!_socialService.ShouldShowSocialAchievementsButton)
        {
            Destroy(gameObject);
            return;
        }

        text.text = onlineAchievements.Name;
        icon.sprite = onlineAchievements.Icon;
    }
    #endregion

    #region Public Functions
    public void Click()
    {
        if (_socialUser.SignedIn)
        {
            onlineAchievements.ShowUI();
        }
        else
        {
            navigationService.OpenSettings();
        }
    }

    #endregion

    #region MonoBehaviour Functions
    void Update()
    {
        // Runs every frame, so the colour follows sign-in changes without an event subscription.
        background.color = _socialUser.SignedIn ? signedInColor : signedOutColor;
    }
    #endregion
}
