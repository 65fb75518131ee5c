/*
 * A list row component that writes a given string into its TextMeshPro text field.
 */
using TMPro;
using UnityEngine;

public class ListPopupEntry : MonoBehaviour
{
    [SerializeField] protected TextMeshProUGUI _entryText;



    public void SetText(string text)
    {
        _entryText.text = text;
    }
}
