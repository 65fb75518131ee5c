 /*
  * Supplies the reward entry's level to reach as plain number text and requests a refresh at Start
  * and whenever that level is set.
  */
 using UnityEngine;

namespace ElleLin
{
    public class LocalizeRewardLevelToReach : Localizable
    {
        [SerializeField]
        private BossTownRewardEntry _entry;

        public override string LocalizedText
        {
            get { return _entry.LevelToReach.ToString(); }
        }

        private void Start()
        {
            _entry.OnLevelToReachChange += invokeOnLocalized;
            invokeOnLocalized();
        }

        protected virtual void OnDestroy()
        {
            _entry.OnLevelToReachChange -= invokeOnLocalized;
        }
    }
}
