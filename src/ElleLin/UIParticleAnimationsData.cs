using System;
using System.Collections.Generic;

namespace ElleLin
{
    /// <summary>
    /// Queue of particle animations waiting to be played; pushing one notifies the listener.
    /// </summary>
    public class UIParticleAnimationsData
    {
        private Queue<UIParticleAnimationData> _pendingAnimations = new Queue<UIParticleAnimationData>();

        public event Action OnAnimationDataPushed;

        public void PushAnimationData(UIParticleAnimationData data)
        {
            _pendingAnimations.Enqueue(data);
            if (OnAnimationDataPushed != null)
            {
                OnAnimationDataPushed();
            }
        }

        /// <summary>
        /// Returns false when the queue is empty.
        /// </summary>
        public bool TryPopAnimationData(out UIParticleAnimationData data)
        {
            if (_pendingAnimations.Count == 0)
            {
                data = null;
                return false;
            }
            data = _pendingAnimations.Dequeue();
            return true;
        }
    }
}
