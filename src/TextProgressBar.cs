using UnityEngine;
using TMPro;

/// <summary>
/// A progress bar with a text on the bar (e.g. "45%") and a label beside it.
/// </summary>
public class TextProgressBar : ProgressBar
{
    [SerializeField] private TextMeshProUGUI progressText;
    [SerializeField] private TextMeshProUGUI labelText;

    public string ProgressText
    {
        set
        {
            progressText.text = value;
        }
    }

    public string LabelText
    {
        set
        {
            labelText.text = value;
        }
    }
}
