namespace ElleLin
{
    /// <summary>
    /// The view stacks the ViewService knows: the screens, and the tabs inside the shop screen.
    /// </summary>
    public enum ViewStackType
    {
        ScreenStack,
        ShopTabStack
    }
}
