/*
 * FilePath always returns null, and Save wraps the base FileRepository save with a Stopwatch,
 * logging the elapsed milliseconds next to the concrete type name.
 */
using System.Diagnostics;
using UnityEngine;

[RequireComponent(typeof(SerializationService))]
public class AssetRepository<T> : FileRepository<T>
{
    public override string FilePath
    {
        get { return null; }
    }

    public override void Save(T data)
    {
        var watch = Stopwatch.StartNew();
        base.Save(data);
        UnityEngine.Debug.Log(GetType() + " - Saved in " + watch.ElapsedMilliseconds + "ms");
    }
}
