// Zenject replacement (our own small DI container): the container (bind, resolve, instantiate, inject).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public class DiContainer
    {
        private readonly List<DiContainer> _parents;
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<object> _injectQueue = new List<object>();

        public DiContainer() : this(Enumerable.Empty<DiContainer>())
        {
        }

        public DiContainer(DiContainer parentContainer)
            : this(parentContainer == null ? Enumerable.Empty<DiContainer>() : new[] { parentContainer })
        {
        }

        public DiContainer(IEnumerable<DiContainer> parentContainers)
        {
            _parents = parentContainers.Where(parent => parent != null).ToList();
        }

        public IEnumerable<DiContainer> ParentContainers
        {
            get { return _parents; }
        }

        /// <summary>Where new GameObjects go when a binding names no parent (a context's transform, or the scene root).</summary>
        public Transform DefaultParent { get; set; }

        // ---- Binding

        internal Binding AddBinding(IEnumerable<Type> contractTypes)
        {
            var binding = new Binding(this, contractTypes);
            _bindings.Add(binding);
            return binding;
        }

        public ConcreteIdBinderGeneric<TContract> Bind<TContract>()
        {
            return new ConcreteIdBinderGeneric<TContract>(AddBinding(new[] { typeof(TContract) }));
        }

        public ConcreteIdBinderNonGeneric Bind(params Type[] contractTypes)
        {
            return new ConcreteIdBinderNonGeneric(AddBinding(contractTypes));
        }

        public ConcreteIdBinderNonGeneric Bind<TContract1, TContract2>()
        {
            return Bind(typeof(TContract1), typeof(TContract2));
        }

        public ConcreteIdBinderNonGeneric Bind<TContract1, TContract2, TContract3>()
        {
            return Bind(typeof(TContract1), typeof(TContract2), typeof(TContract3));
        }

        public ConcreteIdBinderNonGeneric Bind<TContract1, TContract2, TContract3, TContract4>()
        {
            return Bind(typeof(TContract1), typeof(TContract2), typeof(TContract3), typeof(TContract4));
        }

        public FromBinderNonGeneric BindInterfacesTo<T>()
        {
            var binding = AddBinding(typeof(T).GetInterfaces());
            binding.ConcreteType = typeof(T);
            return new FromBinderNonGeneric(binding);
        }

        public FromBinderNonGeneric BindInterfacesAndSelfTo<T>()
        {
            var binding = AddBinding(typeof(T).GetInterfaces().Concat(new[] { typeof(T) }));
            binding.ConcreteType = typeof(T);
            return new FromBinderNonGeneric(binding);
        }

        public IdScopeConcreteIdArgConditionCopyNonLazyBinder BindInstance<TContract>(TContract instance)
        {
            var binding = AddBinding(new[] { typeof(TContract) });
            binding.Create = (concreteType, context, onCreated) => instance;
            return new IdScopeConcreteIdArgConditionCopyNonLazyBinder(binding);
        }

        public FactoryBinder<TContract> BindFactory<TContract, TFactory>()
            where TFactory : PlaceholderFactory<TContract>
        {
            return new FactoryBinder<TContract>(AddFactoryBinding(typeof(TFactory), typeof(TContract)));
        }

        public FactoryBinder<TParam1, TContract> BindFactory<TParam1, TContract, TFactory>()
            where TFactory : PlaceholderFactory<TParam1, TContract>
        {
            return new FactoryBinder<TParam1, TContract>(AddFactoryBinding(typeof(TFactory), typeof(TContract)));
        }

        public FactoryBinder<TParam1, TParam2, TContract> BindFactory<TParam1, TParam2, TContract, TFactory>()
            where TFactory : PlaceholderFactory<TParam1, TParam2, TContract>
        {
            return new FactoryBinder<TParam1, TParam2, TContract>(AddFactoryBinding(typeof(TFactory), typeof(TContract)));
        }

        private Binding AddFactoryBinding(Type factoryType, Type contractType)
        {
            var binding = AddBinding(new[] { factoryType });
            binding.Scope = BindScope.Cached;
            binding.CreateItem = arguments => InstantiateInternal(contractType, arguments, null, null);
            binding.Create = (concreteType, context, onCreated) =>
            {
                var factory = (IPlaceholderFactory)InstantiateInternal(concreteType, new List<TypeValuePair>(), context, onCreated);
                factory.Setup(arguments => binding.CreateItem(arguments));
                return factory;
            };
            return binding;
        }

        public MemoryPoolBinder<TItemContract> BindMemoryPool<TItemContract, TPool>()
            where TPool : IMemoryPool
        {
            var binding = AddBinding(new[] { typeof(TPool) });
            binding.Scope = BindScope.Cached;
            binding.CreateItem = arguments => InstantiateInternal(typeof(TItemContract), arguments, null, null);
            binding.Create = (concreteType, context, onCreated) =>
            {
                var pool = (IMemoryPoolSetup)InstantiateInternal(concreteType, new List<TypeValuePair>(), context, onCreated);
                pool.Setup(() => binding.CreateItem(new List<TypeValuePair>()), binding.InitialSize);
                return pool;
            };
            return new MemoryPoolBinder<TItemContract>(binding);
        }

        /// <summary>Old signal API: a signal is one shared instance of its class.</summary>
        public void DeclareSignal<TSignal>() where TSignal : SignalBase
        {
            Bind<TSignal>().AsSingle();
        }

        public void Install<TInstaller>() where TInstaller : Installer
        {
            Instantiate<TInstaller>().InstallBindings();
        }

        // ---- Resolving

        public TContract Resolve<TContract>()
        {
            return (TContract)Resolve(typeof(TContract));
        }

        public object Resolve(Type contractType)
        {
            return Resolve(new InjectContext(this, contractType));
        }

        public TContract TryResolve<TContract>() where TContract : class
        {
            return (TContract)TryResolve(typeof(TContract));
        }

        public object TryResolve(Type contractType)
        {
            return Resolve(new InjectContext(this, contractType, null, true));
        }

        internal object Resolve(InjectContext context)
        {
            object value;
            if (TryResolve(context, out value))
            {
                return value;
            }
            if (context.Optional)
            {
                return null;
            }
            throw new ZenjectException(string.Format(
                "Unable to resolve '{0}'{1} while building object with type '{2}'. Object graph:\n{3}",
                TypeNames.Of(context.MemberType),
                context.Identifier == null ? "" : " with ID '" + context.Identifier + "'",
                context.ObjectType == null ? "(root)" : TypeNames.Of(context.ObjectType),
                context.ObjectGraph()));
        }

        private bool TryResolve(InjectContext context, out object value)
        {
            var contractType = context.MemberType;
            if (contractType == typeof(DiContainer) && context.Identifier == null)
            {
                value = this;
                return true;
            }
            var matches = FindMatches(context);
            if (matches.Count > 1)
            {
                throw new ZenjectException(string.Format(
                    "Found multiple matches when only one was expected for type '{0}'{1} while building object with type '{2}'. Object graph:\n{3}",
                    TypeNames.Of(contractType),
                    context.Identifier == null ? "" : " with ID '" + context.Identifier + "'",
                    context.ObjectType == null ? "(root)" : TypeNames.Of(context.ObjectType),
                    context.ObjectGraph()));
            }
            if (matches.Count == 1)
            {
                value = Provide(matches[0], context);
                return true;
            }
            if (contractType.IsGenericType && contractType.GetGenericTypeDefinition() == typeof(List<>))
            {
                var elementType = contractType.GetGenericArguments()[0];
                var elementContext = new InjectContext(this, elementType, context.Identifier, context.Optional)
                {
                    ObjectType = context.ObjectType,
                    ParentContext = context.ParentContext
                };
                var all = CollectAll(elementContext);
                if (all.Count > 0 || context.Optional)
                {
                    var list = (IList)Activator.CreateInstance(contractType);
                    foreach (var binding in all)
                    {
                        list.Add(Provide(binding, elementContext));
                    }
                    value = list;
                    return true;
                }
            }
            value = null;
            return false;
        }

        private static object Provide(Binding binding, InjectContext context)
        {
            var instance = binding.GetInstance(context.MemberType, context);
            binding.Container.InjectIfQueued(instance);
            return instance;
        }

        /// <summary>The bindings of the nearest container (this one, then the parents) that has any for the context.</summary>
        private List<Binding> FindMatches(InjectContext context)
        {
            var matches = _bindings.Where(binding => binding.Matches(context)).ToList();
            if (matches.Count > 0)
            {
                return matches;
            }
            foreach (var parent in _parents)
            {
                matches = parent.FindMatches(context);
                if (matches.Count > 0)
                {
                    return matches;
                }
            }
            return matches;
        }

        /// <summary>The bindings for the context in this container and all its ancestors.</summary>
        private List<Binding> CollectAll(InjectContext context)
        {
            var all = _bindings.Where(binding => binding.Matches(context)).ToList();
            foreach (var parent in _parents)
            {
                all.AddRange(parent.CollectAll(context).Where(binding => !all.Contains(binding)));
            }
            return all;
        }

        /// <summary>Every binding of this container (not the parents) for the contract, resolved in binding order.</summary>
        internal List<TContract> ResolveLocal<TContract>()
        {
            var context = new InjectContext(this, typeof(TContract), null, true);
            return _bindings.Where(binding => binding.Contracts.Contains(typeof(TContract)) && binding.Identifier == null)
                .ToList()
                .Select(binding => (TContract)Provide(binding, context))
                .ToList();
        }

        internal void ResolveNonLazyBindings()
        {
            foreach (var binding in _bindings.Where(binding => binding.NonLazy).ToList())
            {
                var contractTypes = binding.ConcreteType == null ? binding.Contracts : binding.Contracts.Take(1);
                foreach (var contractType in contractTypes.ToList())
                {
                    var context = new InjectContext(this, contractType, binding.Identifier);
                    Provide(binding, context);
                }
            }
        }

        // ---- Creating

        public TContract Instantiate<TContract>(IEnumerable<object> extraArgs = null)
        {
            return (TContract)Instantiate(typeof(TContract), extraArgs);
        }

        public object Instantiate(Type concreteType, IEnumerable<object> extraArgs = null)
        {
            return InstantiateInternal(concreteType, ToArguments(extraArgs), null, null);
        }

        public TContract InstantiateComponent<TContract>(GameObject gameObject, IEnumerable<object> extraArgs = null)
            where TContract : Component
        {
            return (TContract)InstantiateComponent(typeof(TContract), gameObject, extraArgs);
        }

        public Component InstantiateComponent(Type componentType, GameObject gameObject, IEnumerable<object> extraArgs = null)
        {
            return InstantiateComponentInternal(componentType, gameObject, ToArguments(extraArgs), null);
        }

        public TContract InstantiateComponentOnNewGameObject<TContract>(string gameObjectName = null, IEnumerable<object> extraArgs = null)
            where TContract : Component
        {
            return (TContract)InstantiateComponentOnNewGameObjectInternal(typeof(TContract), gameObjectName, null, ToArguments(extraArgs), null);
        }

        public GameObject InstantiatePrefab(UnityEngine.Object prefab)
        {
            return InstantiatePrefab(prefab, null);
        }

        public GameObject InstantiatePrefab(UnityEngine.Object prefab, Transform parentTransform)
        {
            Component main;
            return InstantiatePrefabInternal(prefab, parentTransform, null, new List<TypeValuePair>(), null, out main);
        }

        public TContract InstantiatePrefabForComponent<TContract>(UnityEngine.Object prefab, IEnumerable<object> extraArgs = null)
        {
            return InstantiatePrefabForComponent<TContract>(prefab, null, extraArgs);
        }

        public TContract InstantiatePrefabForComponent<TContract>(UnityEngine.Object prefab, Transform parentTransform, IEnumerable<object> extraArgs = null)
        {
            return (TContract)(object)InstantiatePrefabForComponent(typeof(TContract), prefab, parentTransform, extraArgs);
        }

        public Component InstantiatePrefabForComponent(Type componentType, UnityEngine.Object prefab, Transform parentTransform, IEnumerable<object> extraArgs = null)
        {
            Component main;
            InstantiatePrefabInternal(prefab, parentTransform, componentType, ToArguments(extraArgs), null, out main);
            return main;
        }

        private static List<TypeValuePair> ToArguments(IEnumerable<object> extraArgs)
        {
            var arguments = new List<TypeValuePair>();
            if (extraArgs != null)
            {
                foreach (var argument in extraArgs)
                {
                    // A null extra argument is dropped here without a word, since it has no type
                    // to match by; Zenject's own argument list instead fails with an error on a
                    // null value.
                    if (argument != null)
                    {
                        arguments.Add(new TypeValuePair(argument.GetType(), argument));
                    }
                }
            }
            return arguments;
        }

        internal object InstantiateInternal(Type concreteType, List<TypeValuePair> arguments, InjectContext parentContext, Action<object> onCreated)
        {
            if (concreteType.IsAbstract || concreteType.IsInterface)
            {
                throw new ZenjectException(string.Format(
                    "Cannot instantiate abstract type or interface '{0}': bind it To() a concrete type. Object graph:\n{1}",
                    TypeNames.Of(concreteType), parentContext == null ? "" : parentContext.ObjectGraph()));
            }
            if (typeof(Component).IsAssignableFrom(concreteType))
            {
                throw new ZenjectException(string.Format(
                    "'{0}' is a component: bind it FromComponentInNewPrefab, FromNewComponentOn(NewGameObject) or FromInstance",
                    TypeNames.Of(concreteType)));
            }
            var info = InjectTypeInfo.For(concreteType);
            object instance;
            if (info.Constructor == null)
            {
                if (!concreteType.IsValueType)
                {
                    throw new ZenjectException("Found no constructor for type '" + TypeNames.Of(concreteType) + "'");
                }
                instance = Activator.CreateInstance(concreteType);
            }
            else
            {
                var parameters = info.Constructor.GetParameters();
                var values = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    values[i] = ResolveParameter(parameters[i], arguments, concreteType, parentContext);
                }
                instance = InjectTypeInfo.Invoke(() => info.Constructor.Invoke(values));
            }
            if (onCreated != null)
            {
                onCreated(instance);
            }
            // Extra arguments that no constructor parameter, field, property or method parameter
            // took up stay in the list and are ignored in this stub; Zenject's own container
            // reports passed but unused parameters as an error.
            InjectMembers(instance, concreteType, arguments, parentContext);
            return instance;
        }

        internal Component InstantiateComponentInternal(Type componentType, GameObject gameObject, List<TypeValuePair> arguments, InjectContext parentContext)
        {
            var component = gameObject.AddComponent(componentType);
            InjectMembers(component, component.GetType(), arguments, parentContext);
            return component;
        }

        internal Component InstantiateComponentOnNewGameObjectInternal(Type componentType, string gameObjectName, Transform parent, List<TypeValuePair> arguments, InjectContext parentContext)
        {
            var gameObject = new GameObject(gameObjectName ?? componentType.Name);
            gameObject.SetActive(false);
            var transformParent = parent ?? DefaultParent;
            if (transformParent != null)
            {
                gameObject.transform.SetParent(transformParent, false);
            }
            var component = gameObject.AddComponent(componentType);
            InjectMembers(component, component.GetType(), arguments, parentContext);
            gameObject.SetActive(true);
            return component;
        }

        /// <summary>
        /// Copies the prefab from an inactive state, injects the copy's behaviours (mainType gets the
        /// extra arguments), then makes the copy active if the prefab was, so that Awake comes after
        /// injection.
        /// </summary>
        internal GameObject InstantiatePrefabInternal(UnityEngine.Object prefab, Transform parent,
            Type mainType, List<TypeValuePair> arguments, InjectContext parentContext, out Component main)
        {
            var prefabObject = prefab as GameObject;
            if (prefabObject == null && prefab is Component && (Component)prefab != null)
            {
                prefabObject = ((Component)prefab).gameObject;
            }
            if (prefabObject == null)
            {
                throw new ZenjectException(string.Format(
                    "Tried to instantiate a null prefab{0}. Object graph:\n{1}",
                    mainType == null ? "" : " for type '" + TypeNames.Of(mainType) + "'",
                    parentContext == null ? "" : parentContext.ObjectGraph()));
            }
            var wasActive = prefabObject.activeSelf;
            if (wasActive)
            {
                prefabObject.SetActive(false);
            }
            GameObject copy;
            try
            {
                var transformParent = parent ?? DefaultParent;
                copy = transformParent != null
                    ? UnityEngine.Object.Instantiate(prefabObject, transformParent)
                    : UnityEngine.Object.Instantiate(prefabObject);
            }
            finally
            {
                if (wasActive)
                {
                    prefabObject.SetActive(true);
                }
            }
            main = null;
            if (mainType != null)
            {
                main = FindComponent(copy, mainType);
                if (main == null)
                {
                    throw new ZenjectException(string.Format(
                        "Could not find component with type '{0}' on prefab '{1}'", TypeNames.Of(mainType), prefabObject.name));
                }
            }
            var injectables = new List<MonoBehaviour>();
            CollectInjectables(copy, false, injectables);
            foreach (var injectable in injectables)
            {
                InjectMembers(injectable, injectable.GetType(),
                    ReferenceEquals(injectable, main) ? arguments : new List<TypeValuePair>(), parentContext);
            }
            if (wasActive)
            {
                copy.SetActive(true);
            }
            return copy;
        }

        private static Component FindComponent(GameObject gameObject, Type componentType)
        {
            foreach (var component in gameObject.GetComponents<Component>())
            {
                if (componentType.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            foreach (Transform child in gameObject.transform)
            {
                var found = FindComponent(child.gameObject, componentType);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The behaviours to inject under a GameObject, inactive ones too, children before their
        /// parent. A GameObjectContext is taken instead of its subtree (it injects that itself),
        /// unless it is the root the context itself asks for. Scene and project contexts are skipped.
        /// </summary>
        internal static void CollectInjectables(GameObject gameObject, bool isContextRoot, List<MonoBehaviour> result)
        {
            if (!isContextRoot)
            {
                var context = gameObject.GetComponent<GameObjectContext>();
                if (context != null)
                {
                    result.Add(context);
                    return;
                }
            }
            foreach (Transform child in gameObject.transform)
            {
                CollectInjectables(child.gameObject, false, result);
            }
            foreach (var behaviour in gameObject.GetComponents<MonoBehaviour>())
            {
                if (behaviour != null && !(behaviour is Context))
                {
                    result.Add(behaviour);
                }
            }
        }

        // ---- Injecting

        public void Inject(object injectable)
        {
            Inject(injectable, null);
        }

        public void Inject(object injectable, IEnumerable<object> extraArgs)
        {
            InjectMembers(injectable, injectable.GetType(), ToArguments(extraArgs), null);
        }

        public void InjectGameObject(GameObject gameObject)
        {
            var injectables = new List<MonoBehaviour>();
            CollectInjectables(gameObject, false, injectables);
            foreach (var injectable in injectables)
            {
                Inject(injectable);
            }
        }

        /// <summary>Holds an object for injection at FlushInjectQueue, or earlier if a binding hands it out first.</summary>
        public void QueueForInject(object instance)
        {
            _injectQueue.Add(instance);
        }

        public void FlushInjectQueue()
        {
            while (_injectQueue.Count > 0)
            {
                var instance = _injectQueue[0];
                _injectQueue.RemoveAt(0);
                Inject(instance);
            }
        }

        private void InjectIfQueued(object instance)
        {
            if (instance == null)
            {
                return;
            }
            var index = _injectQueue.FindIndex(queued => ReferenceEquals(queued, instance));
            if (index >= 0)
            {
                _injectQueue.RemoveAt(index);
                Inject(instance);
            }
        }

        private void InjectMembers(object instance, Type type, List<TypeValuePair> arguments, InjectContext parentContext)
        {
            var info = InjectTypeInfo.For(type);
            foreach (var field in info.Fields)
            {
                object value;
                var attribute = InjectTypeInfo.AttributeOf(field);
                if (TryResolveMember(field.FieldType, attribute, false, arguments, type, parentContext, out value))
                {
                    field.SetValue(instance, value);
                }
            }
            foreach (var property in info.Properties)
            {
                object value;
                var attribute = InjectTypeInfo.AttributeOf(property);
                if (TryResolveMember(property.PropertyType, attribute, false, arguments, type, parentContext, out value))
                {
                    property.GetSetMethod(true).Invoke(instance, new[] { value });
                }
            }
            foreach (var method in info.Methods)
            {
                var parameters = method.GetParameters();
                var values = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    values[i] = ResolveParameter(parameters[i], arguments, type, parentContext);
                }
                InjectTypeInfo.Invoke(() => method.Invoke(instance, values));
            }
        }

        private object ResolveParameter(System.Reflection.ParameterInfo parameter, List<TypeValuePair> arguments,
            Type objectType, InjectContext parentContext)
        {
            object value;
            var attribute = InjectTypeInfo.AttributeOf(parameter);
            if (TryResolveMember(parameter.ParameterType, attribute, parameter.HasDefaultValue,
                arguments, objectType, parentContext, out value))
            {
                return value;
            }
            if (parameter.HasDefaultValue)
            {
                return parameter.DefaultValue;
            }
            return parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null;
        }

        /// <summary>An extra argument of a fitting type first (used up), else the container.</summary>
        private bool TryResolveMember(Type memberType, InjectAttributeBase attribute, bool hasDefault,
            List<TypeValuePair> arguments, Type objectType, InjectContext parentContext, out object value)
        {
            for (int i = 0; i < arguments.Count; i++)
            {
                if (memberType.IsAssignableFrom(arguments[i].Type))
                {
                    value = arguments[i].Value;
                    arguments.RemoveAt(i);
                    return true;
                }
            }
            var optional = hasDefault || (attribute != null && attribute.Optional);
            var context = new InjectContext(this, memberType, attribute == null ? null : attribute.Id, optional)
            {
                ObjectType = objectType,
                ParentContext = parentContext
            };
            if (TryResolve(context, out value))
            {
                return true;
            }
            if (optional)
            {
                return false;
            }
            Resolve(context);
            return false;
        }
    }
}
