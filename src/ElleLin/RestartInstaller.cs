/*
 * Binds a single Restarter and passes both inspector lists to it as arguments. NonLazy creates it
 * at install time, and the interface binding registers it as IInitializable so Zenject calls its
 * Initialize.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class RestartInstaller : MonoInstaller<RestartInstaller>
    {
        [SerializeField] private List<GameObject> _objectsToKeep = new List<GameObject>();
        [SerializeField] private List<string> _namesOfObjectsToKeep = new List<string>();

        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<Restarter>().AsSingle().WithArguments(_objectsToKeep,_namesOfObjectsToKeep).NonLazy();
        }
    }
}
