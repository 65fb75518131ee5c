using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// The stack of back actions (open popups, menus, the web view, additively loaded scenes): a
    /// back press pops the most recent one and runs it. With the stack empty it runs the default
    /// back action instead. Actions are matched by delegate equality.
    /// </summary>
    public class BackActionService
    {
        [Serializable]
        public class Settings
        {
            public List<KeyCode> BackActionKeyCodes = new List<KeyCode> { KeyCode.Escape };
        }

        private BackActionData _data;
        private Settings _settings;

        public BackActionService(BackActionDataRepository backActionDataRepository, Settings settings)
        {
            _data = backActionDataRepository.Data;
            _settings = settings;
        }

        public void AddBackAction(Action backAction)
        {
            _data.BackActions.Push(backAction);
        }

        /// <summary>
        /// Removes the most recent registration of the action; one that is not registered is
        /// ignored.
        /// </summary>
        public void RemoveBackAction(Action backAction)
        {
            if (!HasBackActionRegisted(backAction))
                return;

            var newerActions = new Stack<Action>();
            while (!backAction.Equals(_data.BackActions.Peek()))
                newerActions.Push(_data.BackActions.Pop());

            _data.BackActions.Pop();

            while (newerActions.Count > 0)
                _data.BackActions.Push(newerActions.Pop());
        }

        public bool HasBackActionRegisted(Action backAction)
        {
            return _data.BackActions.Any(action => action.Equals(backAction));
        }

        /// <summary>
        /// The action is popped before it runs, so it may register itself or others again.
        /// </summary>
        public void PerformBackAction()
        {
            if (_data.BackActions.Count > 0)
            {
                _data.BackActions.Pop()();
                return;
            }

            if (_data.DefaultBackAction != null)
                _data.DefaultBackAction();
        }

        public void SetDefaultBackAction(Action defaultBackAction)
        {
            _data.DefaultBackAction = defaultBackAction;
        }

        public void CheckBackActionOnKeyUp(KeyCode keyCode)
        {
            if (_settings.BackActionKeyCodes.Contains(keyCode))
                PerformBackAction();
        }
    }
}
