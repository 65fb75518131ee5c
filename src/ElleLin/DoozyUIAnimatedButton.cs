using DoozyUI;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// An AnimatedButton that also carries a DoozyUI button, through which callers switch it on and
    /// off. The click is still reported once, through the wrapped Button.
    /// </summary>
    [RequireComponent(typeof(UIButton))]
    public class DoozyUIAnimatedButton : AnimatedButton
    {
        private UIButton _uiButton;

        public UIButton UiButton
        {
            get
            {
                if (_uiButton == null)
                    _uiButton = GetComponent<UIButton>();
                return _uiButton;
            }
        }
    }
}
