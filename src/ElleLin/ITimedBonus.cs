using System;
using System.ComponentModel;

namespace ElleLin
{
    /// <summary>
    /// A bonus that runs until Expires; it counts as active while Expires lies ahead of the synced
    /// clock.
    /// </summary>
    public interface ITimedBonus : INotifyPropertyChanged
    {
        DateTime Expires { get; set; }
    }
}
