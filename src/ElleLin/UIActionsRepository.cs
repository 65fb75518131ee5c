/*
 * Stores shared UI callbacks by key so that one component can trigger another's animation without
 * a direct reference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class UIActionsRepository
    {
        private UIActionsData _actionsData;
        public UIActionsRepository()
        {
            _actionsData = new UIActionsData();
        }

        public void AddAction(UIActionKey key, Action action)
        {
            // The indexer replaces any earlier registration under this key instead of throwing.
            _actionsData.Actions[key] = action;
        }

        public void RemoveAction(UIActionKey key)
        {
            if (!_actionsData.Actions.ContainsKey(key))
            {
                // Removing a key that is not there is ignored.
                return;
            }
            _actionsData.Actions.Remove(key);
        }

        public Action GetAction(UIActionKey key)
        {
            Action action;
            if (!_actionsData.Actions.TryGetValue(key, out action))
            {
                // A missing key is an error here, unlike in RemoveAction.
                throw new Exception($"There is no action for key {key.ToString()}");
            }
            return action;
        }
    }
}
