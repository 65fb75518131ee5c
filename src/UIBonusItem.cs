/*
 * Write-only view for a bonus entry that shows the amount as text and swaps the image sprite.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBonusItem : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text;

    [SerializeField]
    private Image image;

    public int Amount
    {
        set { text.text = value.ToString(); }
    }

    public Sprite Sprite
    {
        set { image.sprite = value; }
    }
}
