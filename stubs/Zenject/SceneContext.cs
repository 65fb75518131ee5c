// Zenject replacement (our own small DI container): SceneContext, the container of one scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// In Awake (first in its scene): a container under the ProjectContext's (or under the scene
    /// contexts whose ContractNames match ParentContractNames), the ZenjectBinding components, the
    /// extra bindings of ZenjectSceneLoader, the installers; then injects every behaviour of the
    /// scene (inactive ones too) and resolves the NonLazy bindings. IInitializable.Initialize runs
    /// in Start, as the scene's first Start; ticks in Update/LateUpdate/FixedUpdate; IDisposable on
    /// destroy (when the scene goes).
    /// </summary>
    [DefaultExecutionOrder(-9999)]
    public class SceneContext : Context
    {
        /// <summary>Set by ZenjectSceneLoader; the next SceneContext to wake runs it and clears it.</summary>
        public static Action<DiContainer> ExtraBindingsInstallMethod;

        private static readonly List<SceneContext> _awake = new List<SceneContext>();

        [SerializeField] private List<string> _contractNames = new List<string>();
        [SerializeField] private List<string> _parentContractNames = new List<string>();

        private DiContainer _container;
        private ProjectContext _projectContext;

        public override DiContainer Container
        {
            get { return _container; }
        }

        public IEnumerable<string> ContractNames
        {
            get { return _contractNames; }
            set { _contractNames = value.ToList(); }
        }

        public IEnumerable<string> ParentContractNames
        {
            get { return _parentContractNames; }
            set { _parentContractNames = value.ToList(); }
        }

        private void Awake()
        {
            var extraBindings = ExtraBindingsInstallMethod;
            ExtraBindingsInstallMethod = null;
            _projectContext = ProjectContext.Instance;
            _container = new DiContainer(ParentContainers());
            _container.Bind(typeof(Context), typeof(SceneContext)).FromInstance(this);
            _container.Bind<ZenjectSceneLoader>().AsSingle();

            var roots = gameObject.scene.GetRootGameObjects();
            var injectables = new List<MonoBehaviour>();
            foreach (var root in roots)
            {
                DiContainer.CollectInjectables(root, false, injectables);
            }
            InstallZenjectBindings(_container, roots);
            if (extraBindings != null)
            {
                extraBindings(_container);
            }
            InstallInstallers(_container);
            ResolveRoots(_container, injectables);
            _awake.Add(this);
        }

        private IEnumerable<DiContainer> ParentContainers()
        {
            if (_parentContractNames.Count == 0)
            {
                return new[] { _projectContext.Container };
            }
            _awake.RemoveAll(context => context == null);
            var parents = _awake.Where(context => context._contractNames.Intersect(_parentContractNames).Any())
                .Select(context => context.Container).ToList();
            if (parents.Count == 0)
            {
                throw new ZenjectException(string.Format(
                    "SceneContext on '{0}' found no loaded scene context with contract names {1}",
                    name, string.Join(", ", _parentContractNames.ToArray())));
            }
            return parents;
        }

        private void Start()
        {
            if (_projectContext != null)
            {
                _projectContext.InitializeOnce();
            }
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
            _awake.Remove(this);
            DisposeOnce();
        }
    }
}
