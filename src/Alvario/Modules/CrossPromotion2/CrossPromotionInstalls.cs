namespace Alvario.Modules.CrossPromotion2
{
  /// <summary>
  /// Defines a list of installs.
  /// </summary>
  [System.Serializable]
  public class CrossPromotionInstalls
  {
    /// <summary>
    /// Starts empty rather than null, so a new instance can be enumerated before anything is
    /// loaded.
    /// </summary>
    public CrossPromotionInstallData[] CrossPromotionInstallData = new CrossPromotionInstallData[] {};
  }
}
