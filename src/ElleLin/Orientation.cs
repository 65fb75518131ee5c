namespace ElleLin
{
    /// <summary>
    /// Screen orientation as OrientationStateChecker reads it: landscape when the screen is wider
    /// than high, portrait otherwise.
    /// </summary>
    public enum Orientation
    {
        Portrait,
        Landscape
    }
}
