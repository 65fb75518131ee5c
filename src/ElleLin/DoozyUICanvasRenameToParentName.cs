/*
 * On injection, marks the sibling UICanvas as custom-named and appends an underscore plus its
 * parent's name, so "Popup" under "Shop" becomes "Popup_Shop".
 */
using UnityEngine;
using DoozyUI;
using Zenject;

namespace ElleLin
{
    public class DoozyUICanvasRenameToParentName : MonoBehaviour
    {
        [Inject]  
        private void Construct()
        {
            UICanvas canvas = GetComponent<UICanvas>();
            canvas.customCanvasName = true;
            canvas.canvasName += "_" + canvas.transform.parent.name;
        }
    }
}
