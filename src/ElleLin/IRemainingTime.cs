namespace ElleLin
{
    /// <summary>
    /// Something that runs for Duration seconds from StartTime, both in Time.realtimeSinceStartup
    /// seconds; RemainingTimeExtension works out what is left.
    /// </summary>
    public interface IRemainingTime
    {
        float StartTime { get; }
        float Duration { get; }
    }
}
