using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Creates a copy of a prefab and injects it through the container; the parameter of the second
    /// form is passed on as an extra injectable argument of the prefab's component.
    /// </summary>
    public class PrefabFactory
    {
        private DiContainer _container;

        public PrefabFactory(DiContainer container)
        {
            _container = container;
        }

        public T Create<T>(T prefab) where T : Component
        {
            return _container.InstantiatePrefabForComponent<T>(prefab);
        }

        public T Create<T, TParam>(T prefab, TParam param) where T : Component
        {
            return _container.InstantiatePrefabForComponent<T>(prefab, new object[] { param });
        }
    }
}
