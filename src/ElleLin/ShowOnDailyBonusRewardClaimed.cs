/*
 * Activates the controlled object once the card's claimed reward count passes this entry's index.
 * It checks at Start, re-checks only when the card data reports a RewardsClaimedAmount change, and
 * removes its handler in OnDestroy.
 */
using System.ComponentModel;
using UnityEngine;

namespace ElleLin
{
    public class ShowOnDailyBonusRewardClaimed : MonoBehaviour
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
            if (args.PropertyName != DailyBonusCardData.ObservableOptions.RewardsClaimedAmount)
            {
                return;
            }

            checkActive();
        }

        void checkActive()
        {
            // Strictly greater: with Index 2, a count of 3 shows the object, while a count of 2
            // does not.
            _objectToControl.SetActive(_entry.DailyBonusCardData.RewardsClaimedAmount > _entry.Index);
        }
    }
}
