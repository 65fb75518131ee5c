/*
 * Bundles a stack of back actions, a fallback back action and a close-game popup model.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElleLin
{
    public class BackActionData
    {
        public Stack<Action> BackActions = new Stack<Action>();
        public Action DefaultBackAction;
        public PopupViewModel CloseGamePopup;
    }
}
