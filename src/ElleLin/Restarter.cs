/*
 * When the container initializes, destroys every active root GameObject that is not kept by
 * reference or by name, then loads the scene at build index 0. The kept lists come from
 * RestartInstaller's WithArguments, and Initialize runs after injection because the instance is
 * bound as IInitializable.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class Restarter : IInitializable
    {
        private List<GameObject> _objectsToKeep;
        private List<string> _namesOfObjectsToKeep;
        private ZenjectSceneLoader _loader;

        [Inject]
        private void Construct(List<GameObject> objectsToKeep, List<string> namesOfObjectsToKeep,
            ZenjectSceneLoader loader)
        {
            _objectsToKeep = objectsToKeep;
            _namesOfObjectsToKeep = namesOfObjectsToKeep;
            _loader = loader;
        }

        public void Initialize()
        {
            destroyAllGameObjects();
            loadInitialScene();
        }

        private void destroyAllGameObjects()
        {
            // FindObjectsOfType returns only active objects, so inactive roots are left alone.
            GameObject[] objectsToDelete = Object.FindObjectsOfType<GameObject>();
            foreach (GameObject o in objectsToDelete)
            {
                Debug.Log($"RESTART | CHECK Destroy Object with name {o.name}");
                // Children are skipped because destroying their root destroys them too, so a kept
                // root also keeps its children.
                if (o.transform.parent != null)
                    continue;
                if (_objectsToKeep.Contains(o))
                    continue;
                if (_namesOfObjectsToKeep.Contains(o.name))
                    continue;
                Debug.Log($"RESTART | Destroying Object with name {o.name}");
                // Destroy takes effect at the end of the frame, after LoadScene has already been
                // called.
                Object.Destroy(o);
            }
        }

        private void loadInitialScene()
        {
            _loader.LoadScene(0);
        }
    }
}
