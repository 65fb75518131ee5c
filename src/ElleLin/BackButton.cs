/*
 * Ties the View's Back navigation to the injected BackActionService. The handler is added when the
 * view shows and removed when it hides or the object is destroyed, so the service holds it only
 * while the view is visible.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
    [RequireComponent(typeof(View))]
    public class BackButton : MonoBehaviour
    {
        private BackActionService _backActionService;
        private View view;

        [Inject]
        private void Construct(BackActionService backActionService)
        {
            Debug.Log("Constructiong! " + name);
            _backActionService = backActionService;
        }

        private void Awake()
        {
            view = GetComponent<View>();
            if (view != null)
            {
                view.OnShow += setResumed;
                view.OnHide += setPaused;
            }
        }

        private void OnDestroy()
        {
            if (view != null)
            {
                view.OnShow -= setResumed;
                view.OnHide -= setPaused;
            }
            // Uses the null-conditional because Construct may not have run, in which case there is
            // no service to remove the handler from.
            _backActionService?.RemoveBackAction(onBack);
        }

        private void setPaused(View v)
        {
            _backActionService.RemoveBackAction(onBack);
        }

        private void setResumed(View v)
        {
            _backActionService.AddBackAction(onBack);
        }

        private void Update()
        {
        }

        /// <summary>
        /// Forwards to View.Back, which does nothing until the view is attached to a navigation.
        /// </summary>
        private void onBack()
        {
            view.Back();
        }
    }
}
