namespace ElleLin
{
    /// <summary>
    /// Products that flow along the production chains from one producer to the next.
    /// </summary>
    public enum ProductType
    {
        Grain = 0,
        Flour = 1,
        Bread = 2,
        Wood = 3,
        Planks = 4,
        Water = 5,
        Faith = 6,
        Ore = 7,
        Tools = 8,
        Drunks = 9,
        Wine = 10,
        Ideas = 11,
        Luck = 12,
        Fish = 13,
        Potions = 14,
        Health = 15,
        Wool = 16,
        Clothes = 17,
        Art = 18,
        Gold = 19,
    }
}
