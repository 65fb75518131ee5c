/*
 * Zenject bindings for promos: the serialized PromoSettings as a singleton, PromoHandler as one
 * non-lazy instance bound to itself and its interfaces so Zenject calls Initialize and Dispose,
 * and a PromoPopup factory that instantiates a new copy of the prefab on each Create.
 */
using ElleLin;
using UnityEngine;
using Zenject;

public class PromoInstaller : MonoInstaller<PromoInstaller>
{
    [SerializeField]
    private PromoSettings settings;
    [SerializeField]
    private PromoPopup prefab;

    public override void InstallBindings()
    {
        Container.Bind<PromoSettings>()
            .FromInstance(settings)
            .AsSingle();

        Container.BindInterfacesAndSelfTo<PromoHandler>()
            .AsSingle()
            .NonLazy();

        Container.BindFactory<PromoPopup, PromoPopup.Factory>()
            .FromComponentInNewPrefab(prefab);
    }
}
