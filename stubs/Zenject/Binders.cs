// Zenject replacement (our own small DI container): the binding chain (To, From..., As..., WithId, WithArguments, When, NonLazy).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public class NonLazyBinder
    {
        internal NonLazyBinder(Binding binding)
        {
            Binding = binding;
        }

        internal Binding Binding { get; private set; }

        /// <summary>Resolved when the context has installed everything, even if nothing asks for it.</summary>
        public void NonLazy()
        {
            Binding.NonLazy = true;
        }
    }

    public class ConditionCopyNonLazyBinder : NonLazyBinder
    {
        internal ConditionCopyNonLazyBinder(Binding binding) : base(binding)
        {
        }

        /// <summary>
        /// No CopyIntoAllSubContainers, CopyIntoDirectSubContainers or MoveIntoAllSubContainers
        /// methods follow here, unlike Zenject, whose binder of this name has them. The chain can
        /// only go on to NonLazy.
        /// </summary>
        public NonLazyBinder When(BindingCondition condition)
        {
            Binding.Condition = condition;
            return this;
        }
    }

    public class ArgConditionCopyNonLazyBinder : ConditionCopyNonLazyBinder
    {
        internal ArgConditionCopyNonLazyBinder(Binding binding) : base(binding)
        {
        }

        /// <summary>
        /// Only this two-value form exists here. Zenject also offers forms with other numbers of
        /// arguments and a params object[] form.
        /// </summary>
        public ConditionCopyNonLazyBinder WithArguments<TParam1, TParam2>(TParam1 param1, TParam2 param2)
        {
            Binding.Arguments.Add(new TypeValuePair(typeof(TParam1), param1));
            Binding.Arguments.Add(new TypeValuePair(typeof(TParam2), param2));
            return this;
        }
    }

    public class ScopeConcreteIdArgConditionCopyNonLazyBinder : ArgConditionCopyNonLazyBinder
    {
        internal ScopeConcreteIdArgConditionCopyNonLazyBinder(Binding binding) : base(binding)
        {
        }

        /// <summary>One instance for this binding in this container, shared by all its contracts.</summary>
        public ArgConditionCopyNonLazyBinder AsSingle()
        {
            Binding.Scope = BindScope.Single;
            return this;
        }

        public ArgConditionCopyNonLazyBinder AsCached()
        {
            Binding.Scope = BindScope.Cached;
            return this;
        }

        public ArgConditionCopyNonLazyBinder AsTransient()
        {
            Binding.Scope = BindScope.Transient;
            return this;
        }
    }

    public class TransformScopeConcreteIdArgConditionCopyNonLazyBinder : ScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        internal TransformScopeConcreteIdArgConditionCopyNonLazyBinder(Binding binding) : base(binding)
        {
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder UnderTransform(Transform parent)
        {
            Binding.Parent = parent;
            return this;
        }
    }

    public class FromBinder : ScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        internal FromBinder(Binding binding) : base(binding)
        {
        }

        /// <summary>Hands out what the container resolves for the concrete type (another binding's instance).</summary>
        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromResolve()
        {
            Binding.Create = (concreteType, context, onCreated) => Binding.Container.Resolve(
                new InjectContext(Binding.Container, concreteType) { ObjectType = context.ObjectType, ParentContext = context.ParentContext });
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromNewComponentOn(GameObject gameObject)
        {
            Binding.Create = (concreteType, context, onCreated) => Binding.Container.InstantiateComponentInternal(
                concreteType, gameObject, new List<TypeValuePair>(Binding.Arguments), context);
            return this;
        }

        public TransformScopeConcreteIdArgConditionCopyNonLazyBinder FromNewComponentOnNewGameObject()
        {
            Binding.Create = (concreteType, context, onCreated) => Binding.Container.InstantiateComponentOnNewGameObjectInternal(
                concreteType, null, Binding.Parent, new List<TypeValuePair>(Binding.Arguments), context);
            return new TransformScopeConcreteIdArgConditionCopyNonLazyBinder(Binding);
        }

        public TransformScopeConcreteIdArgConditionCopyNonLazyBinder FromComponentInNewPrefab(UnityEngine.Object prefab)
        {
            Binding.Create = (concreteType, context, onCreated) =>
            {
                Component main;
                Binding.Container.InstantiatePrefabInternal(prefab, Binding.Parent, concreteType,
                    new List<TypeValuePair>(Binding.Arguments), context, out main);
                return main;
            };
            return new TransformScopeConcreteIdArgConditionCopyNonLazyBinder(Binding);
        }

        public SubContainerBinder FromSubContainerResolve()
        {
            return new SubContainerBinder(Binding);
        }

        protected void SetInstance(object instance)
        {
            Binding.Create = (concreteType, context, onCreated) => instance;
        }
    }

    public class FromBinderGeneric<TContract> : FromBinder
    {
        internal FromBinderGeneric(Binding binding) : base(binding)
        {
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromInstance(TContract instance)
        {
            SetInstance(instance);
            return this;
        }
    }

    public class FromBinderNonGeneric : FromBinder
    {
        internal FromBinderNonGeneric(Binding binding) : base(binding)
        {
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromInstance(object instance)
        {
            SetInstance(instance);
            return this;
        }
    }

    public class ConcreteBinderGeneric<TContract> : FromBinderGeneric<TContract>
    {
        internal ConcreteBinderGeneric(Binding binding) : base(binding)
        {
        }

        public FromBinderGeneric<TConcrete> To<TConcrete>() where TConcrete : TContract
        {
            Binding.ConcreteType = typeof(TConcrete);
            return new FromBinderGeneric<TConcrete>(Binding);
        }
    }

    public class ConcreteIdBinderGeneric<TContract> : ConcreteBinderGeneric<TContract>
    {
        internal ConcreteIdBinderGeneric(Binding binding) : base(binding)
        {
        }

        public ConcreteBinderGeneric<TContract> WithId(object identifier)
        {
            Binding.Identifier = identifier;
            return this;
        }
    }

    public class ConcreteBinderNonGeneric : FromBinderNonGeneric
    {
        internal ConcreteBinderNonGeneric(Binding binding) : base(binding)
        {
        }

        public FromBinderGeneric<TConcrete> To<TConcrete>()
        {
            To(typeof(TConcrete));
            return new FromBinderGeneric<TConcrete>(Binding);
        }

        public FromBinderNonGeneric To(Type concreteType)
        {
            var wrong = Binding.Contracts.FirstOrDefault(contract => !contract.IsAssignableFrom(concreteType));
            if (wrong != null)
            {
                throw new ZenjectException(string.Format(
                    "Invalid type given during bind command: '{0}' is not a '{1}'", TypeNames.Of(concreteType), TypeNames.Of(wrong)));
            }
            Binding.ConcreteType = concreteType;
            return this;
        }
    }

    public class ConcreteIdBinderNonGeneric : ConcreteBinderNonGeneric
    {
        internal ConcreteIdBinderNonGeneric(Binding binding) : base(binding)
        {
        }

        public ConcreteBinderNonGeneric WithId(object identifier)
        {
            Binding.Identifier = identifier;
            return this;
        }
    }

    /// <summary>What BindInstance returns.</summary>
    public class IdScopeConcreteIdArgConditionCopyNonLazyBinder : ScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        internal IdScopeConcreteIdArgConditionCopyNonLazyBinder(Binding binding) : base(binding)
        {
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder WithId(object identifier)
        {
            Binding.Identifier = identifier;
            return this;
        }
    }

    public class SubContainerBinder
    {
        private readonly Binding _binding;

        internal SubContainerBinder(Binding binding)
        {
            _binding = binding;
        }

        /// <summary>
        /// Copies a prefab that has a GameObjectContext at its root (its own container and installers)
        /// and resolves the concrete type from that sub-container; a single or cached binding keeps
        /// one sub-container for all its contracts.
        /// </summary>
        public TransformScopeConcreteIdArgConditionCopyNonLazyBinder ByNewContextPrefab(UnityEngine.Object prefab)
        {
            var binding = _binding;
            binding.Create = (concreteType, context, onCreated) =>
            {
                var subContainer = binding.SubContainer;
                if (subContainer == null)
                {
                    Component main;
                    var copy = binding.Container.InstantiatePrefabInternal(prefab, binding.Parent,
                        null, new List<TypeValuePair>(), context, out main);
                    var gameObjectContext = copy.GetComponent<GameObjectContext>();
                    if (gameObjectContext == null)
                    {
                        throw new ZenjectException("Expected a GameObjectContext at the root of prefab '" + copy.name + "'");
                    }
                    subContainer = gameObjectContext.Container;
                    if (binding.Scope != BindScope.Transient)
                    {
                        binding.SubContainer = subContainer;
                    }
                }
                return subContainer.Resolve(new InjectContext(subContainer, concreteType)
                {
                    ObjectType = context.ObjectType,
                    ParentContext = context.ParentContext
                });
            };
            return new TransformScopeConcreteIdArgConditionCopyNonLazyBinder(binding);
        }
    }
}
