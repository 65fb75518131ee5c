/*
 * Holds scene-loading state that observers watch: a progress value and flags for a scene change
 * and for extra scene loading. Each of the three setters notifies under its own option name only
 * when the value actually changes. Two lists of loading operations are exposed by reference with
 * no setter, so callers add and remove items directly, and no notification follows those edits.
 */
using CalraNex;
using System.Collections.Generic;
using UnityEngine;

namespace ElleLin
{
    public class LoadingSceneData : ObservableObject
    {

        public LoadingSceneData()
        {
        }

        public class ObservableOptions
        {
            public static readonly string LoadingProgress = "LoadingProgress";
            public static readonly string AdditionalSceneLoading = "AdditionalSceneLoading";
            public static readonly string ChangingScene = "ChangingScene";
        }

        private float _loadingProgress;
        public float LoadingProgress
        {
            get
            {
                return _loadingProgress;
            }
            set
            {
                // Exact float comparison: setting 0.5 twice notifies once, but 0.5 followed by
                // 0.5000001 notifies again.
                if (_loadingProgress == value)
                {
                    return;
                }

                _loadingProgress = value;
                notifyObservers(ObservableOptions.LoadingProgress);
            }
        }

        private bool _changingScene;
        public bool ChangingScene
        {
            get
            {
                return _changingScene;
            }
            set
            {
                if (_changingScene == value)
                {
                    return;
                }

                _changingScene = value;
                notifyObservers(ObservableOptions.ChangingScene);
            }
        }

        private bool _additionalSceneLoading;
        public bool AdditionalSceneLoading
        {
            get
            {
                return _additionalSceneLoading;
            }
            set
            {
                if (_additionalSceneLoading == value)
                {
                    return;
                }

                _additionalSceneLoading = value;
                notifyObservers(ObservableOptions.AdditionalSceneLoading);
            }
        }

        /// <summary>
        /// Created with the object and never replaced, so a reference taken from
        /// HandledLoadingOperations stays valid.
        /// </summary>
        private List<AsyncOperation> _handledLoadingOperations = new List<AsyncOperation>();

        public List<AsyncOperation> HandledLoadingOperations
        {
            get
            {
                return _handledLoadingOperations;
            }
        }

        /// <summary>
        /// Follows the same pattern as above, but holds SceneLoadingOperation items instead of
        /// Unity AsyncOperation handles.
        /// </summary>
        private List<SceneLoadingOperation> _sceneLoadingOperations = new List<SceneLoadingOperation>();

        public List<SceneLoadingOperation> SceneLoadingOperations
        {
            get
            {
                return _sceneLoadingOperations;
            }
        }

        /// <summary>
        /// Registers the three option names that the setters above notify under.
        /// </summary>
        protected override void initObserverOptions()
        {
            AddObservableOption(ObservableOptions.LoadingProgress);
            AddObservableOption(ObservableOptions.AdditionalSceneLoading);
            AddObservableOption(ObservableOptions.ChangingScene);
        }

    }
}
