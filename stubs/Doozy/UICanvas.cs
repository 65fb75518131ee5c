// UI stand-in (DoozyUI): UICanvas, a canvas known by its name.
using UnityEngine;

namespace DoozyUI
{
    public class UICanvas : MonoBehaviour
    {
        public string canvasName = string.Empty;
        public bool customCanvasName;
    }
}
