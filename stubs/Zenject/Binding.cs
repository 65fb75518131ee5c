// Zenject replacement (our own small DI container): one binding (its contracts, how it makes its instance, its scope).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    internal enum BindScope
    {
        Transient,
        Single,
        Cached
    }

    internal struct TypeValuePair
    {
        public TypeValuePair(Type type, object value)
        {
            Type = type;
            Value = value;
        }

        public Type Type;
        public object Value;
    }

    /// <summary>
    /// Makes an instance of a concrete type. onCreated gets the new object before its members are
    /// injected, so that a cached binding can hand it out to a cycle that goes through members.
    /// </summary>
    internal delegate object InstanceCreator(Type concreteType, InjectContext context, Action<object> onCreated);

    internal class Binding
    {
        private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();
        private readonly HashSet<Type> _building = new HashSet<Type>();

        public Binding(DiContainer container, IEnumerable<Type> contracts)
        {
            Container = container;
            Contracts = new List<Type>(contracts);
            Create = (concreteType, context, onCreated) =>
                Container.InstantiateInternal(concreteType, new List<TypeValuePair>(Arguments), context, onCreated);
        }

        public DiContainer Container { get; private set; }
        public List<Type> Contracts { get; private set; }
        /// <summary>The type To() names; null when each contract is built as itself.</summary>
        public Type ConcreteType { get; set; }
        public object Identifier { get; set; }
        public BindScope Scope { get; set; }
        public bool NonLazy { get; set; }
        public BindingCondition Condition { get; set; }
        public List<TypeValuePair> Arguments = new List<TypeValuePair>();
        public Transform Parent { get; set; }
        public InstanceCreator Create { get; set; }

        /// <summary>For BindFactory and BindMemoryPool: how one item is made from the Create arguments.</summary>
        public Func<List<TypeValuePair>, object> CreateItem { get; set; }
        public int InitialSize { get; set; }
        /// <summary>For FromSubContainerResolve: the sub-container shared by a single or cached binding.</summary>
        public DiContainer SubContainer { get; set; }

        public bool Matches(InjectContext context)
        {
            return Contracts.Contains(context.MemberType)
                && Equals(Identifier, context.Identifier)
                && (Condition == null || Condition(context));
        }

        public object GetInstance(Type contractType, InjectContext context)
        {
            var concreteType = ConcreteType ?? contractType;
            object instance;
            if (Scope != BindScope.Transient && _instances.TryGetValue(concreteType, out instance))
            {
                return instance;
            }
            if (_building.Contains(concreteType))
            {
                throw new ZenjectException(string.Format(
                    "Found circular dependency when creating type '{0}'. Object graph:\n{1}{0}",
                    TypeNames.Of(concreteType), context.ObjectGraph()));
            }
            _building.Add(concreteType);
            try
            {
                instance = Create(concreteType, context, created =>
                {
                    if (Scope != BindScope.Transient)
                    {
                        _instances[concreteType] = created;
                        _building.Remove(concreteType);
                    }
                });
            }
            finally
            {
                _building.Remove(concreteType);
            }
            if (Scope != BindScope.Transient)
            {
                _instances[concreteType] = instance;
            }
            return instance;
        }
    }
}
