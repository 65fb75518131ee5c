namespace ElleLin
{
    /// <summary>
    /// Names of the tutorial messages sent through the MessagingService.
    /// </summary>
    public enum TutorialEvents
    {
        TutorialStepFinished = 0,
    }
}
