/*
 * Supplies achievement-service details set in the Inspector; Icon returns the serialized sprite as
 * this service's icon.
 */
using ElleLin;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class SteamAchievementsService : AchievementService
    {
        #region Variables
        [SerializeField]
        private string _name;

        [SerializeField]
        private Sprite icon;
        #endregion

        #region Properties
        public override Sprite Icon
        {
            get
            {
                return icon;
            }
        }

        public override string Name
        {
            get
            {
                return name;
            }
        }
        #endregion
    }
}
