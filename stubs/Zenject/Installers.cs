// Zenject replacement (our own small DI container): the installer base classes (plain, MonoBehaviour and ScriptableObject).
using UnityEngine;

namespace Zenject
{
    public abstract class InstallerBase : IInstaller
    {
        [Inject]
        protected DiContainer Container { get; set; }

        public abstract void InstallBindings();
    }

    public abstract class Installer : InstallerBase
    {
    }

    /// <summary>
    /// Zenject gives Installer&lt;TDerived&gt; a static Install(container) method; this stub does
    /// not.
    /// </summary>
    public abstract class Installer<TDerived> : Installer where TDerived : Installer<TDerived>
    {
    }

    public class MonoInstallerBase : MonoBehaviour, IInstaller
    {
        protected DiContainer Container { get; set; }

        public virtual void InstallBindings()
        {
            throw new ZenjectException("Installer '" + TypeNames.Of(GetType()) + "' does not override InstallBindings");
        }

        internal void InstallInto(DiContainer container)
        {
            Container = container;
            InstallBindings();
        }
    }

    public class MonoInstaller : MonoInstallerBase
    {
    }

    public class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived>
    {
    }

    public class ScriptableObjectInstallerBase : ScriptableObject, IInstaller
    {
        protected DiContainer Container { get; private set; }

        public virtual void InstallBindings()
        {
            throw new ZenjectException("Installer '" + TypeNames.Of(GetType()) + "' does not override InstallBindings");
        }

        internal void InstallInto(DiContainer container)
        {
            Container = container;
            InstallBindings();
        }
    }

    public class ScriptableObjectInstaller : ScriptableObjectInstallerBase
    {
    }

    public class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller where TDerived : ScriptableObjectInstaller<TDerived>
    {
    }
}
