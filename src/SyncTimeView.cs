using UnityEngine;

/// <summary>
/// Diese Klasse zeigt den Text an des der Zeitserver angefragt wird.
/// </summary>
public class SyncTimeView : StatusView
{

}
