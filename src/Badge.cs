/*
 * Write-only wrapper that puts a string into its TextMeshPro label.
 */
using TMPro;
using UnityEngine;

public class Badge : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text;

    public string Text
    {
        set { text.text = value; }
    }
}
