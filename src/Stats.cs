/*
 * Dictionary of stat sets keyed by id; GetStatSet adds an empty set on the first request, so it
 * never returns null.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Stats : Dictionary<string, StatSet>
{
    public StatSet GetStatSet(string id)
    {
        StatSet statSet;
        if (!TryGetValue(id, out statSet))
        {
            statSet = new StatSet();
            this[id] = statSet;
        }
        return statSet;
    }
}
