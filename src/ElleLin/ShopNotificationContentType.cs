namespace ElleLin
{
    /// <summary>
    /// What a shop notification offers; the content creation service picks the content prefab by it.
    /// </summary>
    public enum ShopNotificationContentType
    {
        BuildProducerWithDiamonds,
        BuyProducerOutputLevelWithDiamonds,
        BuyProducerWorkerLevelWithDiamonds,
        ShopStartPackage
    }
}
