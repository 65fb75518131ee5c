// UI stand-in (TMPro): TMP_InputField, which keeps its text and tells its listeners.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string _text = string.Empty;

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        /// <summary>
        /// Nothing in this stub invokes onEndEdit, while TextMeshPro's input field invokes it when
        /// editing ends.
        /// </summary>
        public SubmitEvent onEndEdit = new SubmitEvent();

        public string text
        {
            get { return _text; }
            set
            {
                string newText = value ?? string.Empty;
                if (_text == newText)
                {
                    return;
                }
                _text = newText;
                onValueChanged.Invoke(_text);
            }
        }
    }
}
