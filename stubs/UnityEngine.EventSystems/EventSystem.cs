// UI stand-in (UnityEngine.EventSystems): EventSystem; nothing is drawn, so a raycast hits only the object the host points at.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        private void OnEnable()
        {
            if (current == null)
            {
                current = this;
            }
        }

        private void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }

        /// <summary>
        /// No graphic is drawn, so no raycaster reports a hit; the host answers "over UI" through
        /// UiHost.PointerOverUI.
        /// </summary>
        public bool IsPointerOverGameObject()
        {
            return UiHost.PointerOverUI;
        }

        /// <summary>
        /// Hits the object the host's tap points at (UiHost.PointedObject), if it is active.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            if (UiHost.PointedObject != null && UiHost.PointedObject.activeInHierarchy)
            {
                raycastResults.Add(new RaycastResult { gameObject = UiHost.PointedObject });
            }
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }
}
