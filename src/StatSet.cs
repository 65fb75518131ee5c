/*
 * Dictionary of named stats in which GetStat creates any missing stat with a default value.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StatSet : Dictionary<string, Stat>
{

    public Stat<T> GetStat<T>(string id)
    {
        Stat stat;
        if (!TryGetValue(id, out stat))
        {
            stat = new Stat<T>();
            this[id] = stat;
        }

        // A stat stored under a different type makes the cast yield null.
        return stat as Stat<T>;
    }
}
