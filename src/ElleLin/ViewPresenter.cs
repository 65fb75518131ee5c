/*
 * Turns ViewStack show and hide events into View instances placed under a content transform. A
 * view is created through the Zenject factory the first time it is shown, kept in a set matched by
 * identifier, and reused after that. Hiding a view destroys it when the set holds more than
 * maxViewCacheCount views. The view shown last is tracked as current and is paused before another
 * view is shown.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class ViewPresenter : MonoBehaviour
    {
        private View.Factory _viewFactory;

        [SerializeField] private ViewStack viewStack;

        private HashSet<View> viewSet = new HashSet<View>();

        [SerializeField] private Transform content;

        [SerializeField] private View.ConstructionOption defaultView;

        /// <summary>
        /// Example with the default of 1: when two views are cached, hiding one destroys it and the
        /// set drops back to one.
        /// </summary>
        [SerializeField] private int maxViewCacheCount = 1;

        private View current;

        [Inject]
        private void Construct(View.Factory viewFactory)
        {
            _viewFactory = viewFactory;
        }

        /// <summary>
        /// Reset runs in the editor when the component is added or reset, and fills in the sibling
        /// ViewStack and this transform.
        /// </summary>
        private void Reset()
        {
            viewStack = GetComponent<ViewStack>();
            content = transform;
        }

        void Awake()
        {
            viewStack.OnShowView += (s, v) => { Show(v); };
            viewStack.OnHideView += (s, v) => { Hide(v); };
        }

        private void Start()
        {
            // Pushes the default view only when no view is current yet.
            if (defaultView != View.ConstructionOption.Undefined && current == null)
            {
                viewStack.Next(defaultView);
            }
        }

        public void Show(View.ConstructionOption viewType)
        {
            if (current != null) current.Pause();
            
            var view = viewSet.FirstOrDefault(v => v.GetIdentifier().Equals(viewType.ToString()));

            if (view == null)
            {
                view = _viewFactory.Create(viewType.ToString());
                view.transform.SetParent(content.transform);
                view.transform.localScale = new  Vector3(1f, 1f, 1f);
                var rt = view.GetComponent<RectTransform>();
                rt.sizeDelta = new Vector2(1f, 1f);
                rt.anchoredPosition = new Vector2(1f, 1f);
                viewSet.Add(view);
                // Attaching to the stack routes the view's navigation calls back into the
                // ViewStack.
                view.Attach(viewStack);
            }

            view.Show();
            view.Resume();
            // Moved last among its siblings so it draws above the other views.
            view.transform.SetAsLastSibling();

            current = view;
        }

        public void Hide(View.ConstructionOption viewType)
        {
            var view = viewSet.FirstOrDefault(v => v.GetIdentifier().Equals(viewType.ToString()));

            if (view == null)
            {
                return;
            }
            
            if(current == view) current = null;

            view.Pause();
            view.Hide();

            if (viewSet.Count > maxViewCacheCount)
            {
                view.Destroy();
                viewSet.Remove(view);
            }
        }
    }
}
