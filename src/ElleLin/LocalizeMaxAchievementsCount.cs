/*
 * Text source showing the total number of achievements, published once on Start and not refreshed
 * afterwards.
 */
using Zenject;

namespace ElleLin
{
    public class LocalizeMaxAchievementsCount : Localizable
    {
        private IAchievementService _achievements;

        [Inject]
        private void Construct(IAchievementService achievements)
        {
            _achievements = achievements;
        }

        private void Start()
        {
			invokeOnLocalized();
        }

        public override string LocalizedText 
        {
            get { return _achievements.AmountAll.ToString(); }
        }
    }
}
