// Zenject replacement (our own small DI container): ProjectContext, the parent container of every scene, built once.
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Made by the first SceneContext that wakes (again after it was destroyed): a copy of the
    /// prefab at Resources path "ProjectContext" (the host registers it with Resources.Register;
    /// its ProjectContext component lists the installers), or an empty one when there is none. A
    /// DontDestroyOnLoad GameObject whose container is the parent of every scene's; the copy's
    /// behaviours are injected before their Awake.
    /// </summary>
    [DefaultExecutionOrder(-10000)]
    public class ProjectContext : Context
    {
        public const string ResourcePath = "ProjectContext";

        private static ProjectContext _instance;

        private DiContainer _container;

        public static bool HasInstance
        {
            get { return _instance != null; }
        }

        public static ProjectContext Instance
        {
            get
            {
                if (_instance == null)
                {
                    Create();
                }
                return _instance;
            }
        }

        public override DiContainer Container
        {
            get { return _container; }
        }

        private static void Create()
        {
            var prefab = Resources.Load<GameObject>(ResourcePath);
            GameObject gameObject;
            var wasActive = true;
            if (prefab == null)
            {
                gameObject = new GameObject("ProjectContext");
                gameObject.SetActive(false);
                gameObject.AddComponent<ProjectContext>();
            }
            else
            {
                wasActive = prefab.activeSelf;
                prefab.SetActive(false);
                try
                {
                    gameObject = Instantiate(prefab);
                }
                finally
                {
                    prefab.SetActive(wasActive);
                }
                gameObject.name = "ProjectContext";
            }
            DontDestroyOnLoad(gameObject);
            _instance = gameObject.GetComponent<ProjectContext>();
            if (_instance == null)
            {
                throw new ZenjectException("The '" + ResourcePath + "' prefab has no ProjectContext component at its root");
            }
            _instance.Install();
            if (wasActive)
            {
                gameObject.SetActive(true);
            }
        }

        private void Install()
        {
            _container = new DiContainer { DefaultParent = transform };
            _container.Bind(typeof(Context), typeof(ProjectContext)).FromInstance(this);
            _container.Bind<ZenjectSceneLoader>().AsSingle();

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
            if (ReferenceEquals(_instance, this))
            {
                _instance = null;
            }
        }
    }
}
