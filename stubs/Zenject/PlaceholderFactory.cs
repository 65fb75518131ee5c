// Zenject replacement (our own small DI container): PlaceholderFactory, whose Create makes items the way BindFactory says.
using System;
using System.Collections.Generic;

namespace Zenject
{
    internal interface IPlaceholderFactory
    {
        void Setup(Func<List<TypeValuePair>, object> createItem);
    }

    public abstract class PlaceholderFactoryBase<TValue> : IPlaceholderFactory
    {
        private Func<List<TypeValuePair>, object> _createItem;

        void IPlaceholderFactory.Setup(Func<List<TypeValuePair>, object> createItem)
        {
            _createItem = createItem;
        }

        internal TValue CreateInternal(List<TypeValuePair> arguments)
        {
            if (_createItem == null)
            {
                throw new ZenjectException("Factory '" + TypeNames.Of(GetType()) + "' was not made by a BindFactory binding");
            }
            return (TValue)_createItem(arguments);
        }
    }

    public class PlaceholderFactory<TValue> : PlaceholderFactoryBase<TValue>, IFactory<TValue>
    {
        public virtual TValue Create()
        {
            return CreateInternal(new List<TypeValuePair>());
        }
    }

    public class PlaceholderFactory<TParam1, TValue> : PlaceholderFactoryBase<TValue>, IFactory<TParam1, TValue>
    {
        public virtual TValue Create(TParam1 param)
        {
            return CreateInternal(new List<TypeValuePair> { new TypeValuePair(typeof(TParam1), param) });
        }
    }

    /// <summary>
    /// Zenject's PlaceholderFactory goes beyond two parameters; this stub stops at two.
    /// </summary>
    public class PlaceholderFactory<TParam1, TParam2, TValue> : PlaceholderFactoryBase<TValue>, IFactory<TParam1, TParam2, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2)
        {
            return CreateInternal(new List<TypeValuePair>
            {
                new TypeValuePair(typeof(TParam1), param1),
                new TypeValuePair(typeof(TParam2), param2)
            });
        }
    }
}
