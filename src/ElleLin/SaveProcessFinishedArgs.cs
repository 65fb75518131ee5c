/*
 * Wraps the outcome of a finished save so SaveProcessFinishedSignal listeners can read it.
 */
namespace ElleLin
{
    /// <summary>
    /// The result carried by SaveProcessFinishedSignal.
    /// </summary>
    public class SaveProcessFinishedArgs
    {
        public enum SaveResult
        {
            Succeeded,
            Failed
        }

        public SaveProcessFinishedArgs(SaveResult result)
        {
            Result = result;
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public SaveResult Result { get; private set; }
    }
}
