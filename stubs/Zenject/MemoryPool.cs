// Zenject replacement (our own small DI container): MemoryPool (Spawn/Despawn with the OnCreated/OnSpawned/OnDespawned/Reinitialize hooks).
using System;
using System.Collections.Generic;

namespace Zenject
{
    internal interface IMemoryPoolSetup
    {
        void Setup(Func<object> createItem, int initialSize);
    }

    /// <summary>
    /// Zenject's pool also exposes NumActive, NumInactive and NumTotal, and has Resize, Clear and
    /// ExpandBy. This stub has none of these.
    /// </summary>
    public abstract class MemoryPoolBase<TContract> : IMemoryPool, IMemoryPoolSetup
    {
        private readonly Stack<TContract> _inactiveItems = new Stack<TContract>();
        private Func<object> _createItem;

        void IMemoryPoolSetup.Setup(Func<object> createItem, int initialSize)
        {
            _createItem = createItem;
            for (int i = 0; i < initialSize; i++)
            {
                _inactiveItems.Push(CreateItem());
            }
        }

        public void Despawn(TContract item)
        {
            if (_inactiveItems.Contains(item))
            {
                throw new ZenjectException("Tried to return an item to pool '" + TypeNames.Of(GetType()) + "' twice");
            }
            _inactiveItems.Push(item);
            OnDespawned(item);
        }

        internal TContract GetInternal()
        {
            var item = _inactiveItems.Count > 0 ? _inactiveItems.Pop() : CreateItem();
            OnSpawned(item);
            return item;
        }

        private TContract CreateItem()
        {
            if (_createItem == null)
            {
                throw new ZenjectException("Pool '" + TypeNames.Of(GetType()) + "' was not made by a BindMemoryPool binding");
            }
            var item = (TContract)_createItem();
            OnCreated(item);
            return item;
        }

        protected virtual void OnCreated(TContract item)
        {
        }

        protected virtual void OnSpawned(TContract item)
        {
        }

        protected virtual void OnDespawned(TContract item)
        {
        }
    }

    public class MemoryPool<TValue> : MemoryPoolBase<TValue>
    {
        public TValue Spawn()
        {
            var item = GetInternal();
            Reinitialize(item);
            return item;
        }

        protected virtual void Reinitialize(TValue item)
        {
        }
    }
}
