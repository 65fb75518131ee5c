using UnityEngine;

/// <summary>
/// Records tracked game events as statistics, the way KGStatistics records its own: the diamonds
/// spent, per TrackingID and in total.
/// </summary>
public class Tracking : Statistics
{
    public const string STATSET_DIAMONDS_SPENT = "statset_diamondsSpent";
    public const string STAT_TOTAL = "stat_total";

    public void TrackDiamondsSpent(int amount, string id)
    {
        var diamondsSpent = GetStatSet(STATSET_DIAMONDS_SPENT);
        diamondsSpent.GetStat<int>(id).Value += amount;
        diamondsSpent.GetStat<int>(STAT_TOTAL).Value += amount;
        Debug.Log(string.Format("Diamonds spent on {0}: {1} (total {2})", id, diamondsSpent.GetStat<int>(id).Value, diamondsSpent.GetStat<int>(STAT_TOTAL).Value));
    }
}
