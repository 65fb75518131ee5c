/*
 * MonoBehaviour front for a Stats store that fetches stat sets and stats by id, creating any that
 * are missing.
 */
using UnityEngine;

public class Statistics : MonoBehaviour
{
    public Statistics()
    {

    }

    private Stats stats = new Stats();

    public StatSet GetStatSet(  string id)
    {
        return stats.GetStatSet(id);
    }

    public Stat GetStat<T>(string statSetID, string statID)   
    {
        return GetStatSet(statSetID).GetStat<T>( statID);
    }
}
