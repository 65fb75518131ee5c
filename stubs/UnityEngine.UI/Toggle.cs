// UI stand-in (UnityEngine.UI): Toggle and ToggleGroup; a click flips the toggle.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool _isOn;
        [SerializeField] private ToggleGroup _group;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return _group; }
            set { _group = value; }
        }

        /// <summary>
        /// Turning a toggle on turns the others of its group off; the last one on in a group that
        /// does not allow switching off stays on.
        /// </summary>
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value)
                {
                    return;
                }
                // Refuses any switch-off while the group forbids it, sending nothing; Unity's
                // Toggle refuses only when no other toggle of the group is on, and then still
                // sends true.
                if (!value && _group != null && !_group.allowSwitchOff)
                {
                    return;
                }
                _isOn = value;
                if (value && _group != null)
                {
                    _group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(_isOn);
            }
        }

        /// <summary>
        /// Any pointer button flips it; Unity's Toggle reacts only to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool _allowSwitchOff;

        public bool allowSwitchOff
        {
            get { return _allowSwitchOff; }
            set { _allowSwitchOff = value; }
        }

        /// <summary>
        /// Turns off the other active toggles that name this group.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in Toggles())
            {
                if (other != toggle && other.isOn)
                {
                    bool allow = _allowSwitchOff;
                    _allowSwitchOff = true;
                    other.isOn = false;
                    _allowSwitchOff = allow;
                }
            }
        }

        public bool AnyTogglesOn()
        {
            foreach (Toggle toggle in Toggles())
            {
                if (toggle.isOn)
                {
                    return true;
                }
            }
            return false;
        }

        private IEnumerable<Toggle> Toggles()
        {
            foreach (Toggle toggle in FindObjectsOfType<Toggle>())
            {
                if (toggle.group == this)
                {
                    yield return toggle;
                }
            }
        }
    }
}
