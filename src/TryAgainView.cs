using UnityEngine;

/// <summary>
/// Diese Klasse wird genutzt um dem Spieler anzuzeigen, dass etwas schief gelaufen ist aber es nochmal versucht wird.
/// </summary>
public class TryAgainView : StatusView
{
	
}
