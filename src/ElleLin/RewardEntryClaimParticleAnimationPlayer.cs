/*
 * Plays the base class's reward particle effects whenever the serialized entry raises OnClaim. It
 * subscribes in Start and removes the handler in OnDestroy.
 */
namespace ElleLin
{
    public abstract class RewardEntryClaimParticleAnimationPlayer : RewardParticleAnimationPlayer
    {
        [UnityEngine.SerializeField] private RewardEntry _rewardEntry;
        
        protected virtual void Start()
        {
            _rewardEntry.OnClaim += playParticleEffects;
        }

        protected override void OnDestroy()
        {
         _rewardEntry.OnClaim -= playParticleEffects;
        }

        
    }
}
