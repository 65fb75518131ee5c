using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar that fills its image to the progress, from 0 (empty) to 1 (full).
/// </summary>
public class ProgressBar : MonoBehaviour
{
    [SerializeField] private Image fillImage;

    /// <summary>
    /// Values outside 0–1 are clamped.
    /// </summary>
    public float Progress
    {
        set
        {
            fillImage.fillAmount = Mathf.Clamp01(value);
        }
    }
}
