/*
 * Keeps the controlled object active exactly while this entry's index is in the card's hidden
 * reward indices. It checks once at Start, subscribes to the card data's property changes, and
 * re-checks only on the added or removed notifications for that collection; OnDestroy removes the
 * handler.
 */
using System.ComponentModel;
using UnityEngine;

namespace ElleLin
{
    public class ShowOnDailyBonusRewardHidden : MonoBehaviour
    {
        [SerializeField]
        DailyBonusRewardEntry _entry;
        [SerializeField]
        GameObject _objectToControl;

        protected virtual void Start()
        {
            checkActive();
            _entry.DailyBonusCardData.PropertyChanged += onDailyBonusCardDataChange;
        }

        protected virtual void OnDestroy()
        {
            _entry.DailyBonusCardData.PropertyChanged -= onDailyBonusCardDataChange;
        }

        void onDailyBonusCardDataChange(object obj, PropertyChangedEventArgs args)
        {
            // Any other property name is ignored, so changes to claimed rewards never touch this
            // object.
            if (args.PropertyName != DailyBonusCardData.ObservableOptions.IndecesOfHiddenRewardsAdded
                && args.PropertyName != DailyBonusCardData.ObservableOptions.IndecesOfHiddenRewardsRemoved)
            {
                return;
            }

            checkActive();
        }

        void checkActive()
        {
            _objectToControl.SetActive(_entry.DailyBonusCardData.IndecesOfHiddenRewards.Contains(_entry.Index));
        }
    }
}
