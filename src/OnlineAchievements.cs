/*
 * Fronts a platform achievement service, the one in googleAchievements as currentService returns
 * it, and forwards every AchievementService call to it. Start subscribes to the service's load
 * event and to the social user's property changes, loads at once if the user is already signed in,
 * then initializes the service. Each load result is cached in _achievementItems, which
 * GetAchievement, GetAchievementProgress and Submit read.
 */
#region Using
using System;
using System.ComponentModel;
using ElleLin;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Zenject;
#endregion

public class OnlineAchievements : AchievementService
{
    #region Public Properties
    public override Sprite Icon
    {
        get
        {
            return currentService.Icon;
        }
    }

    public override string Name
    {
        get
        {
            return currentService.Name;
        }
    }

    /// <summary>
    /// Every forwarded call and the Icon and Name properties go through this property, so changing
    /// the returned service changes all of them at once.
    /// </summary>
    private AchievementService currentService
    {
        get
        {
            return googleAchievements;
        }
    }
    #endregion

    #region Variables
    [SerializeField]
    private AlvarioConfig _alvarioConfig;

    [SerializeField]
    private AchievementService googleAchievements;

    [SerializeField]
    private AchievementService appleAchievements;

    [SerializeField]
    private AchievementService steamAchievements;

    private SocialUser _socialUser;
    private IAchievement[] _achievementItems;
    #endregion

    #region MonoBehaviour Functions

    [Inject]
    private void Construct(SocialUser socialUser)
    {
        _socialUser = socialUser;
    }

    protected virtual void Start()
    {
        currentService.OnLoaded += onAchievementsLoaded;
        _socialUser.PropertyChanged += onSocialUserChange;
        if (_socialUser.SignedIn)
        {
            currentService.LoadAchievements();
        }
        Initialize();
    }

    /// <summary>
    /// Removes the handlers added in Start, so the service and user don't keep calling into a
    /// destroyed component.
    /// </summary>
    protected virtual void OnDestroy()
    {
        currentService.OnLoaded -= onAchievementsLoaded;
        _socialUser.PropertyChanged -= onSocialUserChange;
    }
    #endregion

    #region Private Functions
    private void debugLoadedAchievements(IAchievement[] ach)
    {
    }

    private void onAchievementsLoaded(AchievementService achievementService, IAchievement[] achievements)
    {
        // Replaces any earlier cache, so progress queries reflect the latest load.
        _achievementItems = achievements;
        finishAchievementInitialization(achievements);
    }

    private void onSocialUserChange(System.Object obj, PropertyChangedEventArgs args)
    {
        // Only sign-in state changes matter here; other property notifications are ignored.
        if (args.PropertyName != "SignedIn")
        {
            return;
        }

        // Signing in triggers a fresh load, whose results arrive through onAchievementsLoaded;
        // signing out clears _initialized.
        if(_socialUser.SignedIn)
        {
            currentService.LoadAchievements();
        }
        else
        {
            _initialized = false;
        }
    }
    #endregion


    #region Public Functions
    public override string GetOnlineID(string offlineID)
    {
        return currentService.GetOnlineID(offlineID);
    }

    public override void ReportProgress(string id, double progress)
    {
        currentService.ReportProgress(id, progress);
    }

    public override void Increment(string id, int steps)
    {
        currentService.Increment(id, steps);
    }

    public override void Initialize()
    {
        currentService.Initialize();
    }

    public override void ShowUI()
    {
        currentService.ShowUI();
    }

    public override void UnlockAchievement(string id)
    {
        currentService.UnlockAchievement(id);
    }

    public virtual double GetAchievementProgress(string id)
    {
        // Returns -1 when nothing is loaded or the id isn't cached, 100 for a completed
        // achievement, and otherwise its percentCompleted.
        if (_achievementItems == null || _achievementItems.Length == 0)
        {
            return -1;
        }

        foreach (IAchievement achievement in _achievementItems)
        {
            if (achievement.id == id)
            {
                if (achievement.completed)
                {
                    return 100;
                }
                else
                {
                    return achievement.percentCompleted;
                }
            }
        }

        return -1;
    }

    protected virtual void SetAchievementPercentage(IAchievement achievement, double percentage)
    {
        achievement.percentCompleted = percentage;
    }

    public IAchievement GetAchievement(string id)
    {
        if (_achievementItems == null)
        {
            return null;
        }

        foreach (IAchievement achievement in _achievementItems)
        {
            if (achievement.id == id)
            {
                return achievement;
            }
        }
        return null;
    }

    public virtual void Submit(string id, int oldProgress, int newProgress)
    {
        // Only forward progress is sent; equal or lower values leave the achievement untouched.
        if (newProgress <= oldProgress)
        {
            return;
        }

        IAchievement achievement = GetAchievement(id);
        string achievID = achievement != null ? achievement.id : string.Empty;
        Debug.LogError(
            $@"ACHIEVEMENTS - OnlineAchievements Submit : id {id} | achievement ID {achievID} | achievement Progress {achievement?.percentCompleted} | oldProgress {oldProgress} | newProgress {newProgress}");
        // Achievements not in the cache, or already completed, are skipped after logging.
        if (achievement == null || achievement.completed)
        {
            return;
        }

        // Example: old 20 and new 35 increment by 15 steps, then the cached percentage becomes 35,
        // so the stored value follows newProgress directly.
        Increment(id, newProgress - oldProgress);
        SetAchievementPercentage(achievement, newProgress);
    }
    #endregion
}
