using System;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// One particle animation to play: its template, particle amount, layer type, the screen
    /// positions it flies between and the action run when the particles arrive (may be null).
    /// </summary>
    public class UIParticleAnimationData
    {
        public UIParticleAnimationData(UIParticleAnimationTemplate template, float amount, UIParticleType type,
            Vector2 screenSpaceStartPosition, Vector2 screenSpaceEndPosition, Action onAnimationFinished)
        {
            Template = template;
            Amount = amount;
            Type = type;
            ScreenSpaceStartPosition = screenSpaceStartPosition;
            ScreenSpaceEndPosition = screenSpaceEndPosition;
            OnAnimationFinished = onAnimationFinished;
        }

        public UIParticleAnimationTemplate Template { get; private set; }
        public float Amount { get; private set; }
        public UIParticleType Type { get; private set; }
        public Vector2 ScreenSpaceStartPosition { get; private set; }
        public Vector2 ScreenSpaceEndPosition { get; private set; }
        public Action OnAnimationFinished { get; private set; }
    }
}
