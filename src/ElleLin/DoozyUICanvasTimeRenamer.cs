/*
 * On injection, makes the assigned UICanvas's name unique by appending an underscore and a new
 * GUID, so each instance gets a distinct canvas name.
 */
using UnityEngine;
using DoozyUI;
using System;
using Zenject;

namespace ElleLin
{
    public class DoozyUICanvasTimeRenamer : MonoBehaviour
    {
        [Inject]
        private void Construct()
        {
            _doozyUICanvas.customCanvasName = true;
            _doozyUICanvas.canvasName +=  "_" + Guid.NewGuid().ToString();

        }

        /// <summary>
        /// Editor reset wires the UICanvas on the same GameObject.
        /// </summary>
        private void Reset()
        {
            _doozyUICanvas = GetComponent<UICanvas>();
        }

        [SerializeField]
        private UICanvas _doozyUICanvas;
    }
}
