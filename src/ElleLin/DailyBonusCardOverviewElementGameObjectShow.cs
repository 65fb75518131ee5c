/*
 * Base for toggling a target object on a card overview element. Subclasses decide visibility in
 * shallShowObject, and their change handler decides which card changes call checkShow. Start
 * applies the initial state before subscribing, and OnDestroy unsubscribes.
 */
using System.ComponentModel;
using Teldator.Config;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace ElleLin
{
    public abstract class DailyBonusCardOverviewElementGameObjectShow : MonoBehaviour
    {
        [SerializeField] 
        private DailyBonusMenuCardElement _element;
        [SerializeField]
        private GameObject _targetObject;

        protected DailyBonusCardData CardData => _element.CardData;

        protected virtual void Start()
        {
            checkShow();
            CardData.PropertyChanged += onDailyBonusCardDataChange;
        }

        protected virtual void OnDestroy()
        {
            CardData.PropertyChanged -= onDailyBonusCardDataChange;
        }

        protected abstract bool shallShowObject();
        protected void checkShow() => _targetObject.SetActive(shallShowObject());
        
        /// <summary>
        /// The base class never calls checkShow on changes; each subclass filters property names
        /// itself.
        /// </summary>
        protected abstract void onDailyBonusCardDataChange(object obj, PropertyChangedEventArgs args);

    }
}
