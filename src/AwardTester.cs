/*
 * Test harness that builds an award list holding the 10-click and 20-click awards; each Click call
 * adds one click and rechecks every award.
 */
using UnityEngine;

public class AwardTester : MonoBehaviour
{
    private Awards awards;
        
    private Statistics statistics;

    void Start()
    {
        awards = new Awards();
        statistics = new KGStatistics();
        awards.AddAward(new Click10TimesAward());
        awards.AddAward(new Click20TimesAward());
    }

    public void Click()
    {
        (statistics as KGStatistics).TrackClicks(1);
        awards.Check(statistics);
    }
    
    void Update () {
	}
}
