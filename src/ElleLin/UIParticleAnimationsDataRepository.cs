namespace ElleLin
{
    /// <summary>
    /// Holds the queue of particle animations that UIParticleService plays.
    /// </summary>
    public class UIParticleAnimationsDataRepository
    {
        private UIParticleAnimationsData _animationsData;

        public UIParticleAnimationsDataRepository()
        {
            _animationsData = new UIParticleAnimationsData();
        }

        public UIParticleAnimationsData AnimationsData
        {
            get { return _animationsData; }
        }
    }
}
