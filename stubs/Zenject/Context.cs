// Zenject replacement (our own small DI container): what every context does (install, resolve roots, Initialize, Tick, Dispose).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public abstract class Context : MonoBehaviour
    {
        [SerializeField] private List<MonoInstaller> _monoInstallers = new List<MonoInstaller>();
        [SerializeField] private List<MonoInstaller> _installerPrefabs = new List<MonoInstaller>();
        [SerializeField] private List<ScriptableObjectInstaller> _scriptableObjectInstallers = new List<ScriptableObjectInstaller>();

        private List<IInitializable> _initializables = new List<IInitializable>();
        private List<IDisposable> _disposables = new List<IDisposable>();
        private List<ITickable> _tickables = new List<ITickable>();
        private List<ILateTickable> _lateTickables = new List<ILateTickable>();
        private List<IFixedTickable> _fixedTickables = new List<IFixedTickable>();
        private bool _initialized;
        private bool _disposed;

        public abstract DiContainer Container { get; }

        /// <summary>Installers on GameObjects of the context's scene or hierarchy (set by whoever builds it).</summary>
        public IEnumerable<MonoInstaller> Installers
        {
            get { return _monoInstallers; }
            set { _monoInstallers = value.ToList(); }
        }

        /// <summary>Installer prefabs: each is copied under the context, injected, then installed.</summary>
        public IEnumerable<MonoInstaller> InstallerPrefabs
        {
            get { return _installerPrefabs; }
            set { _installerPrefabs = value.ToList(); }
        }

        public IEnumerable<ScriptableObjectInstaller> ScriptableObjectInstallers
        {
            get { return _scriptableObjectInstallers; }
            set { _scriptableObjectInstallers = value.ToList(); }
        }

        public bool Initialized
        {
            get { return _initialized; }
        }

        /// <summary>
        /// Only ScriptableObjectInstallers, MonoInstallers and installer prefabs are run here, in
        /// that order. Zenject's Context also installs plain Installer objects and Installer types
        /// given to it, and it runs those first.
        /// </summary>
        protected void InstallInstallers(DiContainer container)
        {
            foreach (var installer in _scriptableObjectInstallers.Where(installer => installer != null))
            {
                installer.InstallInto(container);
            }
            foreach (var installer in _monoInstallers.Where(installer => installer != null && installer.enabled))
            {
                installer.InstallInto(container);
            }
            foreach (var prefab in _installerPrefabs.Where(prefab => prefab != null))
            {
                var copy = container.InstantiatePrefab(prefab, transform);
                copy.GetComponents<MonoInstaller>().First(installer => installer.GetType() == prefab.GetType()).InstallInto(container);
            }
        }

        /// <summary>Binds the ZenjectBinding components that belong to this context.</summary>
        protected void InstallZenjectBindings(DiContainer container, IEnumerable<GameObject> roots)
        {
            foreach (var root in roots)
            {
                foreach (var binding in FindComponents<ZenjectBinding>(root))
                {
                    var owner = OwningContext(binding.gameObject);
                    var mine = binding.Context == null
                        ? (owner == null ? !(this is GameObjectContext) : ReferenceEquals(owner, this))
                        : ReferenceEquals(binding.Context, this);
                    if (mine)
                    {
                        binding.InstallInto(container);
                    }
                }
            }
        }

        /// <summary>Injects the queued behaviours, resolves the NonLazy bindings, then gathers what the context runs.</summary>
        protected void ResolveRoots(DiContainer container, IEnumerable<MonoBehaviour> injectables)
        {
            foreach (var injectable in injectables)
            {
                container.QueueForInject(injectable);
            }
            container.FlushInjectQueue();
            container.ResolveNonLazyBindings();
            _initializables = container.ResolveLocal<IInitializable>();
            _disposables = container.ResolveLocal<IDisposable>();
            _tickables = container.ResolveLocal<ITickable>();
            _lateTickables = container.ResolveLocal<ILateTickable>();
            _fixedTickables = container.ResolveLocal<IFixedTickable>();
        }

        internal void InitializeOnce()
        {
            if (_initialized || Container == null)
            {
                return;
            }
            _initialized = true;
            // Initializables run in the order the container resolved them. Zenject's
            // InitializableManager first sorts them by the execution order set with
            // BindExecutionOrder, and the tick lists below are likewise left unsorted here.
            foreach (var initializable in _initializables)
            {
                initializable.Initialize();
            }
        }

        protected void TickAll()
        {
            if (!_initialized || _disposed)
            {
                return;
            }
            foreach (var tickable in _tickables)
            {
                tickable.Tick();
            }
        }

        protected void LateTickAll()
        {
            if (!_initialized || _disposed)
            {
                return;
            }
            foreach (var tickable in _lateTickables)
            {
                tickable.LateTick();
            }
        }

        protected void FixedTickAll()
        {
            if (!_initialized || _disposed)
            {
                return;
            }
            foreach (var tickable in _fixedTickables)
            {
                tickable.FixedTick();
            }
        }

        /// <summary>Disposes in the reverse of binding order; one failing Dispose is logged and the others still run.</summary>
        protected void DisposeOnce()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            for (int i = _disposables.Count - 1; i >= 0; i--)
            {
                try
                {
                    _disposables[i].Dispose();
                }
                catch (Exception exception)
                {
                    Debug.LogError("Error while disposing '" + TypeNames.Of(_disposables[i].GetType()) + "': " + exception);
                }
            }
        }

        internal static List<T> FindComponents<T>(GameObject gameObject) where T : Component
        {
            var result = new List<T>();
            result.AddRange(gameObject.GetComponents<T>());
            foreach (Transform child in gameObject.transform)
            {
                result.AddRange(FindComponents<T>(child.gameObject));
            }
            return result;
        }

        /// <summary>The nearest GameObjectContext on the object or above it; null means the scene's context.</summary>
        private static Context OwningContext(GameObject gameObject)
        {
            for (var current = gameObject.transform; current != null; current = current.parent)
            {
                var context = current.GetComponent<GameObjectContext>();
                if (context != null)
                {
                    return context;
                }
            }
            return null;
        }
    }
}
