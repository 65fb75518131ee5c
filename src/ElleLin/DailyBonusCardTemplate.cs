using System.Collections.Generic;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// The reward slots of a daily bonus card, one type per day in card order.
    /// </summary>
    [CreateAssetMenu(fileName = "DailyBonusCardTemplate", menuName = "Settings/DailyBonusCardTemplate")]
    public class DailyBonusCardTemplate : ScriptableObject
    {
        [SerializeField]
        private List<DailyBonusRewardType> _dailyBonusRewardTypes = new List<DailyBonusRewardType>();

        public IList<DailyBonusRewardType> DailyBonusRewardTypes
        {
            get { return _dailyBonusRewardTypes; }
        }
    }
}
