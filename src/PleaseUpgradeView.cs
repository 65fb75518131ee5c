using UnityEngine;

/// <summary>
/// Auf der Seite wird angezeigt, dass ein Update auf der Google Play Seite gebraucht wird.
/// </summary>
public class PleaseUpgradeView : StatusView
{

}
