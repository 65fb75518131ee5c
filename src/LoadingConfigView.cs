using UnityEngine;
using TMPro;

/// <summary>
/// Zeigt dem Nutzer das gerade die Configs geladen werden.
/// </summary>
public class LoadingConfigView: StatusView
{
    [SerializeField] private TextMeshProUGUI versionText;

    /// <summary>
    /// Write-only; fails if no text component is assigned.
    /// </summary>
    public string VersionText
    {
        set
        {
            versionText.text = value;
        }
    }
}
