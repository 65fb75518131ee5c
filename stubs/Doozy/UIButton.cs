// UI stand-in (DoozyUI): UIButton, which switches the Button on its object and reports its clicks.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DoozyUI
{
    [RequireComponent(typeof(Button))]
    public class UIButton : MonoBehaviour, IPointerClickHandler
    {
        public UnityEvent OnClick = new UnityEvent();

        public Button Button
        {
            get { return GetComponent<Button>(); }
        }

        public bool Interactable
        {
            get { return Button.interactable; }
            set { Button.interactable = value; }
        }

        public void EnableButton()
        {
            Interactable = true;
        }

        public void DisableButton()
        {
            Interactable = false;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!isActiveAndEnabled || !Button.IsInteractable())
            {
                return;
            }
            // Only OnClick is raised here; DoozyUI's UIButton can also play click animations and
            // sounds.
            OnClick.Invoke();
        }
    }
}
