/*
 * Keeps a stack of view types and raises OnShowView, OnHideView and OnChange as the stack changes.
 * It holds only enum values; listeners such as ViewPresenter create and hide the actual views.
 * Next pushes a view on top without hiding the one below, This replaces the top, Back returns to
 * the previous view, and Clear hides everything. While the component is enabled, it is registered
 * with the injected ViewService under its serialized type.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using System.Collections.Generic;

namespace ElleLin
{
    public class ViewStack : MonoBehaviour, INavigation<View.ConstructionOption>
    {
        public delegate void ViewStackDelegate(ViewStack stack, View.ConstructionOption viewType);
        
        private ViewService _viewService;
        public event ViewStackDelegate OnShowView;
        public event ViewStackDelegate OnHideView;
        public event ViewStackDelegate OnChange;
        
        [SerializeField] private ViewStackType _type;

        private Stack<View.ConstructionOption> viewStack = new Stack<View.ConstructionOption>();

        public bool IsEmpty
        {
            get { return viewStack.Count == 0; }
        }

        [Inject]
        private void Construct(ViewService viewService)
        {
            _viewService = viewService;
        }

        void OnEnable()
        {
            // Registration is skipped when no service was injected.
            if (_viewService != null) _viewService.RegisterViewStack(_type, this);
        }


        void OnDisable()
        {
            if (_viewService != null) _viewService.UnregisterViewStack(_type);
        }

        public void Next(View.ConstructionOption view)
        {
            // The view below stays on the stack and receives no hide event.
            viewStack.Push(view);

            if (OnShowView != null) OnShowView(this, viewStack.Peek());
            if (OnChange != null) OnChange(this, viewStack.Peek());
        }

        public void This(View.ConstructionOption view)
        {
            if (!IsEmpty)
            {
                if (OnHideView != null) OnHideView(this, viewStack.Peek());
                viewStack.Pop();
            }

            viewStack.Push(view);
            if (OnShowView != null) OnShowView(this, viewStack.Peek());

            if (OnChange != null) OnChange(this, viewStack.Peek());
        }

        /// <summary>
        /// Example: with Settings under Shop, Back hides Shop, shows Settings and reports Settings.
        /// On a stack of one, it hides that view and reports Undefined.
        /// </summary>
        public void Back()
        {
            if (!IsEmpty)
            {
                if (OnHideView != null) OnHideView(this, viewStack.Peek());
                viewStack.Pop();
            }

            if (!IsEmpty)
            {
                if (OnShowView != null) OnShowView(this, viewStack.Peek());
            }

            if (OnChange != null) OnChange(this, GetActiveViewType());
        }

        public void Clear()
        {
            // Hides from the top down, raising OnHideView once for each entry.
            while (!IsEmpty)
            {
                if (OnHideView != null) OnHideView(this, viewStack.Peek());
                viewStack.Pop();
            }

            if (OnChange != null) OnChange(this, GetActiveViewType());
        }

        public View.ConstructionOption GetActiveViewType()
        {
            if (viewStack.Count == 0) return View.ConstructionOption.Undefined;
            return viewStack.Peek();
        }
    }
}
