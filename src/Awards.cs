/*
 * Holds a set of awards and, on Check, logs each award whose completion test passes.
 */
using System.Collections.Generic;
using UnityEngine;

public class Awards
{
    private HashSet<Award> awards = new HashSet<Award>();

    public void AddAward(Award award)
    {
        awards.Add(award);
    }

    /// <summary>
    /// Check never claims anything, so a completed award is logged again on every later Check.
    /// </summary>
    public void Check(Statistics statistics)
    {
        foreach (var award in awards)
        {
            if (award.IsComplete(statistics))
            {
                Debug.Log("Award complete : "+award);
            }
        }
    }
}
