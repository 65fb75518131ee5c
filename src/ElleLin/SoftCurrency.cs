namespace ElleLin
{
    /// <summary>
    /// The currencies each town keeps for itself.
    /// </summary>
    public enum SoftCurrency
    {
        Money = 0,
        Worker = 1,
        Glory = 2,
    }
}
