// Zenject replacement (our own small DI container): the interfaces the contexts call and the factories implement.
namespace Zenject
{
    public interface IInitializable
    {
        void Initialize();
    }

    public interface ITickable
    {
        void Tick();
    }

    public interface ILateTickable
    {
        void LateTick();
    }

    public interface IFixedTickable
    {
        void FixedTick();
    }

    public interface IInstaller
    {
        void InstallBindings();
    }

    public interface IFactory
    {
    }

    public interface IFactory<TValue> : IFactory
    {
        TValue Create();
    }

    public interface IFactory<TParam1, TValue> : IFactory
    {
        TValue Create(TParam1 param);
    }

    public interface IFactory<TParam1, TParam2, TValue> : IFactory
    {
        TValue Create(TParam1 param1, TParam2 param2);
    }

    /// <summary>
    /// This interface is empty here. Zenject's IMemoryPool exposes counts such as NumActive and
    /// NumTotal.
    /// </summary>
    public interface IMemoryPool
    {
    }
}
