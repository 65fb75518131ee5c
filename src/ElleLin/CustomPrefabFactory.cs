using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Creates the prefab registered under an id in the bound IdentifiablePrefabCollection and
    /// injects the copy through the container.
    /// </summary>
    public class CustomPrefabFactory<TValue> : IFactory<string, TValue> where TValue : Component, IIdentifiable
    {
        private DiContainer _container;
        private IdentifiablePrefabCollection<TValue> _prefabs;

        public CustomPrefabFactory(DiContainer container, IdentifiablePrefabCollection<TValue> prefabs)
        {
            _container = container;
            _prefabs = prefabs;
        }

        public TValue Create(string id)
        {
            return _container.InstantiatePrefabForComponent<TValue>(_prefabs.GetPrefabOf(id));
        }
    }

    /// <summary>
    /// Like CustomPrefabFactory&lt;TValue&gt;, and passes the parameter on as an extra injectable
    /// argument of the created component.
    /// </summary>
    public class CustomPrefabFactory<TParam, TValue> : IFactory<string, TParam, TValue> where TValue : Component, IIdentifiable
    {
        private DiContainer _container;
        private IdentifiablePrefabCollection<TValue> _prefabs;

        public CustomPrefabFactory(DiContainer container, IdentifiablePrefabCollection<TValue> prefabs)
        {
            _container = container;
            _prefabs = prefabs;
        }

        public TValue Create(string id, TParam param)
        {
            return _container.InstantiatePrefabForComponent<TValue>(_prefabs.GetPrefabOf(id), new object[] { param });
        }
    }
}
