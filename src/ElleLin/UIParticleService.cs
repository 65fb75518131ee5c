namespace ElleLin
{
    /// <summary>
    /// Plays every particle animation pushed to UIParticleAnimationsDataRepository, in order.
    /// </summary>
    public class UIParticleService
    {
        private UIParticleAnimationsData _animationsData;
        private UIParticleAnimationCreationService _animationCreationService;

        public UIParticleService(UIParticleAnimationsDataRepository animationsDataRepository, UIParticleAnimationCreationService animationCreationService)
        {
            _animationsData = animationsDataRepository.AnimationsData;
            _animationCreationService = animationCreationService;
            _animationsData.OnAnimationDataPushed += playPendingAnimations;
            // Animations pushed before this service existed are played now.
            playPendingAnimations();
        }

        private void playPendingAnimations()
        {
            UIParticleAnimationData data;
            while (_animationsData.TryPopAnimationData(out data))
            {
                _animationCreationService.Create(data);
            }
        }
    }
}
