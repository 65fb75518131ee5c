// Zenject replacement (our own small DI container): the BindFactory and BindMemoryPool chains (how their items are made).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Zenject's factory binders offer more ways to make items than this stub does, such as
    /// FromMethod, FromResolve and FromSubContainerResolve.
    /// </summary>
    public class FactoryFromBinderBase : ConditionCopyNonLazyBinder
    {
        internal FactoryFromBinderBase(Binding binding, Type contractType) : base(binding)
        {
            ContractType = contractType;
        }

        internal Type ContractType { get; private set; }

        /// <summary>Each item is a plain new object (the default).</summary>
        public ConditionCopyNonLazyBinder FromNew()
        {
            var binding = Binding;
            var contractType = ContractType;
            binding.CreateItem = arguments => binding.Container.InstantiateInternal(contractType, arguments, null, null);
            return this;
        }

        /// <summary>Each item is the component of a new copy of the prefab, which gets the Create arguments.</summary>
        public TransformScopeConcreteIdArgConditionCopyNonLazyBinder FromComponentInNewPrefab(UnityEngine.Object prefab)
        {
            var binding = Binding;
            var contractType = ContractType;
            binding.CreateItem = arguments =>
            {
                Component main;
                binding.Container.InstantiatePrefabInternal(prefab, binding.Parent, contractType,
                    arguments, null, out main);
                return main;
            };
            return new TransformScopeConcreteIdArgConditionCopyNonLazyBinder(binding);
        }

        /// <summary>One instance of the custom factory, made by the container when first needed.</summary>
        internal Func<TSubFactory> SubFactory<TSubFactory>()
        {
            var binding = Binding;
            var made = false;
            var subFactory = default(TSubFactory);
            return () =>
            {
                if (!made)
                {
                    subFactory = (TSubFactory)binding.Container.InstantiateInternal(typeof(TSubFactory), new List<TypeValuePair>(), null, null);
                    made = true;
                }
                return subFactory;
            };
        }
    }

    /// <summary>
    /// Zenject gives the zero-parameter factory binder FromFactory and WithId as well; this stub
    /// has neither.
    /// </summary>
    public class FactoryBinder<TContract> : FactoryFromBinderBase
    {
        internal FactoryBinder(Binding binding) : base(binding, typeof(TContract))
        {
        }
    }

    public class FactoryBinder<TParam1, TContract> : FactoryFromBinderBase
    {
        internal FactoryBinder(Binding binding) : base(binding, typeof(TContract))
        {
        }

        public FactoryBinder<TParam1, TContract> WithId(object identifier)
        {
            Binding.Identifier = identifier;
            return this;
        }

        public ConditionCopyNonLazyBinder FromFactory<TSubFactory>() where TSubFactory : IFactory<TParam1, TContract>
        {
            var subFactory = SubFactory<TSubFactory>();
            Binding.CreateItem = arguments => subFactory().Create((TParam1)arguments[0].Value);
            return this;
        }
    }

    public class FactoryBinder<TParam1, TParam2, TContract> : FactoryFromBinderBase
    {
        internal FactoryBinder(Binding binding) : base(binding, typeof(TContract))
        {
        }

        public ConditionCopyNonLazyBinder FromFactory<TSubFactory>() where TSubFactory : IFactory<TParam1, TParam2, TContract>
        {
            var subFactory = SubFactory<TSubFactory>();
            Binding.CreateItem = arguments => subFactory().Create((TParam1)arguments[0].Value, (TParam2)arguments[1].Value);
            return this;
        }
    }

    /// <summary>
    /// Zenject's pool binder also has WithFixedSize and ExpandByDoubling; this stub has only
    /// WithInitialSize.
    /// </summary>
    public class MemoryPoolBinder<TContract> : FactoryFromBinderBase
    {
        internal MemoryPoolBinder(Binding binding) : base(binding, typeof(TContract))
        {
        }

        /// <summary>Items made when the pool is made, waiting inactive for Spawn.</summary>
        public MemoryPoolBinder<TContract> WithInitialSize(int size)
        {
            Binding.InitialSize = size;
            return this;
        }
    }
}
