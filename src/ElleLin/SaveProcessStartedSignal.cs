using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Fired when DataSaveHandler starts a save that reports its result.
    /// </summary>
    public class SaveProcessStartedSignal : Signal<SaveProcessStartedSignal>
    {
    }
}
