/*
 * Lifetime timer that reads its card from the linked overview element.
 */
using TMPro;
using UnityEngine;

namespace ElleLin
{
    public class DailyBonusCardOverviewElementLifeTimer : DailyBonusCardLifeTimer
    {
        [SerializeField]
        private DailyBonusMenuCardElement _element;

        public override DailyBonusCardData CardData => _element.CardData;
    }
}
