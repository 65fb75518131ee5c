using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Spawns the animation prefab of a UIParticleAnimationData under the layer of its
    /// UIParticleType and starts it.
    /// </summary>
    public class UIParticleAnimationCreationService
    {
        [Serializable]
        public class Settings
        {
            /// <summary>
            /// Layer for particles flying over the town or region view.
            /// </summary>
            [SerializeField]
            private Transform _worldParticleParent;
            /// <summary>
            /// Layer for particles flying over the menus and popups.
            /// </summary>
            [SerializeField]
            private Transform _menuParticleParent;

            public Transform WorldParticleParent => _worldParticleParent;
            public Transform MenuParticleParent => _menuParticleParent;
        }

        private DiContainer _container;
        private Settings _settings;

        public UIParticleAnimationCreationService(DiContainer container, Settings settings)
        {
            _container = container;
            _settings = settings;
        }

        public UIParticleAnimation Create(UIParticleAnimationData data)
        {
            Transform parent = data.Type == UIParticleType.MenuParticle ? _settings.MenuParticleParent : _settings.WorldParticleParent;
            UIParticleAnimation animation = _container.InstantiatePrefabForComponent<UIParticleAnimation>(data.Template.AnimationPrefab, parent);
            animation.SetAnimationData(data);
            animation.SetupPositioning();
            animation.StartAnimation();
            return animation;
        }
    }
}
