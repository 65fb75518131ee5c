using System.Collections.Generic;

namespace ElleLin
{
    /// <summary>
    /// Knows the view stack of each type while that stack is enabled; a stack registered later
    /// under the same type replaces the earlier one.
    /// </summary>
    public class ViewService
    {
        private Dictionary<ViewStackType, ViewStack> _viewStacks = new Dictionary<ViewStackType, ViewStack>();

        public void RegisterViewStack(ViewStackType type, ViewStack viewStack)
        {
            _viewStacks[type] = viewStack;
        }

        public void UnregisterViewStack(ViewStackType type)
        {
            _viewStacks.Remove(type);
        }

        /// <summary>
        /// Throws KeyNotFoundException when no stack of that type is enabled.
        /// </summary>
        public ViewStack GetStack(ViewStackType type)
        {
            return _viewStacks[type];
        }
    }
}
