/*
 * Statistics subclass that names two stat sets and three stats and offers helpers that add to the
 * click or credit counters, or stamp the last-seen time, logging each new value.
 */
using UnityEngine;

public class KGStatistics : Statistics
{
    public const string STATSET_USER = "statset_user";
    public const string STATSET_GAME = "statset_game";
    public const string STAT_CREDITS = "stat_credits";
    public const string STAT_CLICKS = "stat_clicks";
    public const string STAT_LASTSEEN = "stat_lastSeen";

    public StatSet UserStats
    {
        get { return GetStatSet(STATSET_USER); }
    }

    public StatSet GameStats
    {
        get { return GetStatSet(STATSET_GAME); }
    }
        
    /// <summary>
    /// A missing stat is created with value 0, so the first call starts from zero; credits live in
    /// the game set, not the user set.
    /// </summary>
    public void TrackCredits(float amount)
    {
        GameStats.GetStat<float>(STAT_CREDITS).Value += amount;
        Debug.Log(GameStats.GetStat<float>(STAT_CREDITS).Value);
    }
        
    public void TrackClicks(int amount)
    {
        GameStats.GetStat<int>(STAT_CLICKS).Value += amount;
        Debug.Log(GameStats.GetStat<int>(STAT_CLICKS).Value);
    }
        
    /// <summary>
    /// The time comes from TimeSyncService.Instance.Now, not from the local clock, and is stored in
    /// the user set.
    /// </summary>
    public void TrackLastSeen()
    {
        UserStats.GetStat<System.DateTime>(STAT_LASTSEEN).Value = TimeSyncService.Instance.Now;
        Debug.Log(UserStats.GetStat<System.DateTime>(STAT_LASTSEEN).Value);
    }
}
