/*
 * Builds UIParticleAnimationData by resolving position keys to screen points at creation time, so
 * the data holds fixed coordinates and later changes in the repository do not move it. All
 * overloads meet in create: either the template's keys with an optional finish action, or explicit
 * keys with no finish action.
 */
using System;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// Builds UIParticleAnimationData, reading the start and end screen positions from
    /// ScreenPositionsRepository by key: the template's keys unless others are given. A key with no
    /// stored position falls back to the screen centre.
    /// </summary>
    public class UIParticleAnimationDataCreationService
    {
        private ScreenPositionsRepository _screenPositionsRepository;

        public UIParticleAnimationDataCreationService(ScreenPositionsRepository screenPositionsRepository)
        {
            _screenPositionsRepository = screenPositionsRepository;
        }

        public UIParticleAnimationData Create(UIParticleAnimationTemplate template, float amount, UIParticleType type)
        {
            // Passes a null finish action, which the data allows.
            return Create(template, amount, type, null);
        }

        public UIParticleAnimationData Create(UIParticleAnimationTemplate template, float amount, UIParticleType type, Action onAnimationFinished)
        {
            // The keys are the template's ScreenPositionKey member names, e.g. "Center" for its
            // default.
            return create(template, amount, type, template.StartPositionToString(), template.EndPositionToString(), onAnimationFinished);
        }

        public UIParticleAnimationData Create(UIParticleAnimationTemplate template, float amount, UIParticleType type, string startPositionKey, string endPositionKey)
        {
            return create(template, amount, type, startPositionKey, endPositionKey, null);
        }

        private UIParticleAnimationData create(UIParticleAnimationTemplate template, float amount, UIParticleType type,
            string startPositionKey, string endPositionKey, Action onAnimationFinished)
        {
            return new UIParticleAnimationData(template, amount, type, getScreenPosition(startPositionKey),
                getScreenPosition(endPositionKey), onAnimationFinished);
        }

        private Vector2 getScreenPosition(string key)
        {
            if (_screenPositionsRepository.HasKey(key))
            {
                return _screenPositionsRepository.GetPosition(key).ScreenPosition;
            }
            // Integer division happens before the conversion: a 1081 by 721 screen gives (540,
            // 360).
            return new Vector2(Screen.width / 2, Screen.height / 2);
        }
    }
}
