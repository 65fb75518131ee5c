/*
 * Holds the key-to-callback map for UIActionsRepository, with at most one Action per key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElleLin
{
    public class UIActionsData
    {
        private Dictionary<UIActionKey, Action> _actions = new Dictionary<UIActionKey, Action>();
        public Dictionary<UIActionKey, Action> Actions { get => _actions; }
    }
}
