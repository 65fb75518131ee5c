namespace ElleLin
{
    /// <summary>
    /// Where a UI particle animation starts from: a world position brought onto the screen, or a
    /// position of the menu.
    /// </summary>
    public enum UIParticleType
    {
        WorldParticle,
        MenuParticle
    }
}
