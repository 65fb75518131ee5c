/*
 * Text source showing how many achievements are completed. It publishes once on Start and again
 * after every claim, and stops listening to claims when destroyed.
 */
using Zenject;

namespace ElleLin
{
    public class LocalizeAchievementsCompleted : Localizable
    {
        private Achievements _achievements;

        [Inject]
        private void Construct(Achievements achievements)
        {
            _achievements = achievements;
        }

        private void Start()
        {
			invokeOnLocalized();
            _achievements.OnClaim += onClaim;
        }

        private void OnDestroy()
        {
            _achievements.OnClaim -= onClaim;
        }

        private void onClaim(Achievement achievement)
        {
            invokeOnLocalized();
        }

        public override string LocalizedText
        {
            get
            {
                // Read at each publish, so the shown number matches the completed count at that
                // moment.
                return _achievements.AmountCompleted.ToString();
            }
        }
    }   
}
