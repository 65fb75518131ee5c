/*
 * Component for a displayed daily bonus card. It receives its card data through injection, exposes
 * it, and raises OnDestruct from OnDestroy so listeners learn when the card object is gone.
 */
using System;
using FullSerializer;
using Teldator.Config;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using Zenject;

namespace ElleLin
{
    public class DailyBonusCard : MonoBehaviour
    {
        [SerializeField]
        private DoozyUIDestructBackActionRegistrar _backActionRegistrar;

        private DailyBonusCardData _dailyBonusCardData;
        
        public event Action OnDestruct;

        public DailyBonusCardData DailyBonusCardData => _dailyBonusCardData;
        
        [Inject]
        private void Construct(DailyBonusCardData dailyBonusCardData)
        {
            _dailyBonusCardData = dailyBonusCardData;
        }

        protected virtual void OnDestroy()
        {
            OnDestruct?.Invoke();
        }

        public void Destruct()
        {
            // Closing goes through the back-action registrar instead of destroying this object
            // directly.
            _backActionRegistrar.Destruct();
        }
    }
}
