// UI stand-in (UnityEngine.UI): InputField, which keeps its text and tells its listeners.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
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
        [SerializeField] private OnChangeEvent _onValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent _onEndEdit = new SubmitEvent();

        public string text
        {
            get { return _text; }
            // Stores the value as given; Unity also applies characterLimit and the content type's
            // character validation.
            set
            {
                string newText = value ?? string.Empty;
                if (_text == newText)
                {
                    return;
                }
                _text = newText;
                _onValueChanged.Invoke(_text);
            }
        }

        public OnChangeEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return _onEndEdit; }
            set { _onEndEdit = value; }
        }
    }
}
