namespace ElleLin
{
    /// <summary>
    /// Names of the game wide messages sent through the MessagingService.
    /// </summary>
    public enum GeneralEvents
    {
        GameStarted = 0,
        GamePaused = 1,
        GameResumed = 2,
        GameExit = 3,
        SceneLoadingStarted = 4,
        SceneLoaded = 5,
        SceneUnloaded = 6,
        KingdomLoaded = 7,
        KingdomUnLoaded = 8,
        KingdomNavigationMenuButtonUnlocked = 9,
        MenuDisplay = 10,
        CloseMenu = 11,
        NotificationActivated = 12,
        ActionEventActive = 13,
        ItemSelected = 14,
        PopupCollectButtonTaped = 15,
    }
}
