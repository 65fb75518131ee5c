// Zenject replacement (our own small DI container): GameObjectContext, a sub-container for one GameObject and its children.
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Built when the container above injects it (scene injection, or a copy made by
    /// ByNewContextPrefab): its own container under that one, its ZenjectBindings and installers,
    /// then injects its children. Initialize in Start, ticks from Update, Dispose on destroy.
    /// </summary>
    public class GameObjectContext : Context
    {
        private DiContainer _container;

        public override DiContainer Container
        {
            get { return _container; }
        }

        [Inject]
        public void Construct(DiContainer parentContainer)
        {
            if (_container != null)
            {
                return;
            }
            _container = new DiContainer(parentContainer) { DefaultParent = transform };
            _container.Bind(typeof(Context), typeof(GameObjectContext)).FromInstance(this);

            var injectables = new List<MonoBehaviour>();
            DiContainer.CollectInjectables(gameObject, true, injectables);
            InstallZenjectBindings(_container, new[] { gameObject });
            InstallInstallers(_container);
            ResolveRoots(_container, injectables);
        }

        private void Start()
        {
            InitializeOnce();
        }

        private void Update()
        {
            TickAll();
        }

        private void LateUpdate()
        {
            LateTickAll();
        }

        private void FixedUpdate()
        {
            FixedTickAll();
        }

        private void OnDestroy()
        {
            DisposeOnce();
        }
    }
}
