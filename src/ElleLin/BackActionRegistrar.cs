/*
 * Base for components that add their BackAction to the shared BackActionService while enabled and
 * remove it when disabled.
 */
using System;
using UnityEngine;
using Zenject;

namespace ElleLin {
    public abstract class BackActionRegistrar : MonoBehaviour {
        protected abstract Action BackAction { get; }

        private BackActionService _backActionService;

        [Inject]
        private void Construct(BackActionService backActionService) {
            _backActionService = backActionService;
        }

        protected virtual void OnEnable() 
            => _backActionService.AddBackAction(BackAction);
        
        /// <summary>
        /// BackAction is read again here rather than from a stored copy, so it should return a
        /// delegate equal to the one added in OnEnable.
        /// </summary>
        protected virtual void OnDisable()
            => _backActionService.RemoveBackAction(BackAction);
    }
}
