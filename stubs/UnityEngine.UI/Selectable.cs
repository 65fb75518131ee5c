// UI stand-in (UnityEngine.UI): Selectable, the base of the controls; holds interactable.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool _interactable = true;
        [SerializeField] private Graphic _targetGraphic;

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        /// <summary>
        /// The graphic the control tints; when none is set, the graphic on the same object, as the
        /// editor sets it when the control is added.
        /// </summary>
        public Graphic targetGraphic
        {
            get
            {
                if (_targetGraphic == null)
                {
                    _targetGraphic = GetComponent<Graphic>();
                }
                return _targetGraphic;
            }
            set { _targetGraphic = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { _targetGraphic = value; }
        }

        /// <summary>
        /// Interactable itself and not switched off by an enabled CanvasGroup on it or above it.
        /// </summary>
        public virtual bool IsInteractable()
        {
            if (!_interactable)
            {
                return false;
            }
            var groups = new List<CanvasGroup>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                t.GetComponents(groups);
                foreach (CanvasGroup group in groups)
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
