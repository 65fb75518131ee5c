/*
 * Resolves the BossTownData for the injected BossTownType once during injection and exposes it to
 * views that read this popup.
 */
using Zenject;

namespace ElleLin
{
    public class BossTownRewardsPopup : InfoPopup
    {
        public BossTownData BossTownData { get; private set; }

        [Inject]
        private void Construct(BossTownType bossTownType, BossTownDataRepository bossTownDataRepository)
        {
            BossTownData = bossTownDataRepository.Data.GetBossTownData(bossTownType);
        }
    }
}
