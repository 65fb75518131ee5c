/*
 * Base for an award that judges its completion and progress from a Statistics object and keeps a
 * claimed flag, which the base Claim sets and logs.
 */
using UnityEngine;

public abstract class Award
{
    public bool IsClaimed
    {
        get { return claimed; }
    }

    private bool claimed;

    public abstract bool IsComplete(Statistics statistics);
    public abstract float Progress(Statistics statistics);

    public virtual void Claim()
    {
        claimed = true;
        Debug.Log("Claimed "+GetType());
    }

    public override string ToString()
    {
        return GetType().ToString();
    }
}
