namespace ElleLin
{
    /// <summary>
    /// Size of a daily bonus reward slot and whether its reward is hidden until paid for.
    /// </summary>
    public enum DailyBonusRewardType
    {
        SmallRevealed,
        SmallHidden,
        MediumRevealed,
        MediumHidden,
        LargeRevealed
    }
}
