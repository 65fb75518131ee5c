using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Fired when a save started with SaveProcessStartedSignal has succeeded or failed.
    /// </summary>
    public class SaveProcessFinishedSignal : Signal<SaveProcessFinishedSignal, SaveProcessFinishedArgs>
    {
    }
}
