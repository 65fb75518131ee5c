using System.Collections.Generic;

namespace ElleLin.Backend
{
  /// <summary>
  /// The save game as the game server stores it: each repository's data as serialized text under
  /// its setting name, and the device that wrote it.
  /// </summary>
  public class LocalData
  {
    public LocalData()
    {
      Values = new Dictionary<string, string>();
    }

    public Dictionary<string, string> Values { get; set; }

    /// <summary>
    /// Set on every save; a load that finds another device's id reports a device mismatch.
    /// </summary>
    public string DeviceId { get; set; }

    /// <summary>
    /// Counts the saves written.
    /// </summary>
    public int Increment { get; set; }
  }
}
