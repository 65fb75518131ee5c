// Zenject replacement (our own small DI container): what a type wants injected (constructor, fields, properties, methods).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Zenject
{
    internal class InjectTypeInfo
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, InjectTypeInfo> _infos = new Dictionary<Type, InjectTypeInfo>();

        public ConstructorInfo Constructor;
        public readonly List<FieldInfo> Fields = new List<FieldInfo>();
        public readonly List<PropertyInfo> Properties = new List<PropertyInfo>();
        public readonly List<MethodInfo> Methods = new List<MethodInfo>();

        public static InjectTypeInfo For(Type type)
        {
            lock (_infos)
            {
                InjectTypeInfo info;
                if (!_infos.TryGetValue(type, out info))
                {
                    info = Build(type);
                    _infos[type] = info;
                }
                return info;
            }
        }

        public static InjectAttributeBase AttributeOf(ICustomAttributeProvider member)
        {
            return member.GetCustomAttributes(typeof(InjectAttributeBase), false).Cast<InjectAttributeBase>().FirstOrDefault();
        }

        /// <summary>Runs a reflected call and lets the called code's own exception through unwrapped.</summary>
        public static object Invoke(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (TargetInvocationException exception)
            {
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                throw;
            }
        }

        /// <summary>Base classes first: their fields and properties, then their [Inject] methods.</summary>
        private static InjectTypeInfo Build(Type type)
        {
            var info = new InjectTypeInfo();
            var hierarchy = new List<Type>();
            for (var level = type; level != null && level != typeof(object); level = level.BaseType)
            {
                hierarchy.Insert(0, level);
            }
            foreach (var level in hierarchy)
            {
                info.Fields.AddRange(level.GetFields(Declared).Where(field => AttributeOf(field) != null));
                info.Properties.AddRange(level.GetProperties(Declared)
                    .Where(property => AttributeOf(property) != null && property.GetSetMethod(true) != null));
            }
            foreach (var level in hierarchy)
            {
                foreach (var method in level.GetMethods(Declared).Where(method => AttributeOf(method) != null))
                {
                    // An override is already called through its base method's virtual call.
                    var baseDefinition = method.GetBaseDefinition();
                    if (info.Methods.Any(earlier => earlier.GetBaseDefinition() == baseDefinition))
                    {
                        continue;
                    }
                    info.Methods.Add(method);
                }
            }
            var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info.Constructor = constructors.FirstOrDefault(constructor => AttributeOf(constructor) != null)
                ?? constructors.Where(constructor => constructor.IsPublic)
                    .OrderByDescending(constructor => constructor.GetParameters().Length).FirstOrDefault()
                ?? constructors.OrderByDescending(constructor => constructor.GetParameters().Length).FirstOrDefault();
            return info;
        }
    }
}
