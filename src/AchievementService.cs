/*
 * Base wrapper over Unity's Social API for platform achievement services. LoadAchievements
 * requests achievements and descriptions; each callback stores its array and calls
 * checkInitAchievements, which finishes initialization once the achievements have arrived, sets
 * Initialized and raises OnLoaded. ReportProgress is ignored until that has happened, and
 * subclasses override Icon, Name, GetOnlineID, reporting and Increment.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.Events;
using System.Linq;
using System.Collections.Generic;
using System;
using ElleLin;

public class AchievementService : MonoBehaviour
{
    public Action<AchievementService, IAchievement[]> OnLoaded;
    protected bool _initialized = false;

    //Save the achievements so we don't always load them again
    IAchievement[] _achievements;
    IAchievementDescription[] _descriptions;

    public virtual Sprite Icon { get { return null; } }
    public virtual string Name { get { return string.Empty; } }
    public bool Initialized
    {
        get
        {
            return _initialized;
        }
    }

    public virtual void Initialize()
    {

    }

    /// <summary>
    /// Maps an offline achievement ID to the platform ID; the base mapping returns it unchanged.
    /// </summary>
    public virtual string GetOnlineID (string offlineID)
    {
        return offlineID;
    }

    public virtual void LoadAchievements()
    {
        try
        {
            Social.LoadAchievements(onAchievementsLoaded);
            Social.LoadAchievementDescriptions(onAchievementDescriptionLoaded);
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("Failed to load achievements or achievement descriptions! {0}", e.Message));
        }
    }

    protected void onAchievementsLoaded(IAchievement[] ach)
    {
        if (ach == null)
        {
            return;
        }


        _achievements = ach;
        checkInitAchievements();
    }
    private void onAchievementDescriptionLoaded(IAchievementDescription[] descriptions)
    {
        if (descriptions == null)
        {
            return;
        }

        _descriptions = descriptions;

        checkInitAchievements();
    }

    /// <summary>
    /// Descriptions alone never finish initialization. If achievements arrive before descriptions,
    /// the description callback runs this again, so OnLoaded can fire twice.
    /// </summary>
    void checkInitAchievements()
    {
        if (_achievements == null)
            return;

        var mergedAchievements = _achievements.ToList();
        var list = new List<IAchievement>(mergedAchievements);
        finishAchievementInitialization(list.ToArray());
    }

    protected void finishAchievementInitialization(IAchievement[] achievements)
    {
        Debug.LogError("ACHIEVEMENTS successfully initialized " + achievements.Length + " achievements");
        _initialized = true;
        if (OnLoaded == null)
            return;
        
        OnLoaded(this, achievements);
    }

    public virtual void UnlockAchievement(string id)
    {
        // Social.ReportProgress takes a percentage, so 100 marks the achievement as fully
        // completed.
        ReportProgress(id, 100);
    }

    protected virtual void onReport(bool result)
    {
    }

    public virtual void ReportProgress(string id, double progress)
    {
        // Reports made before the load callbacks finish are dropped, not queued.
        if (!_initialized)
            return;

        Social.ReportProgress(id, progress, (bool b) => onReport(b));
    }

    /// <summary>
    /// The base class has no increment behaviour; subclasses that support it override this.
    /// </summary>
    public virtual void Increment(string id, int steps)
    {
    }

    public virtual void ShowUI()
    {
        Social.ShowAchievementsUI();
    }
}
