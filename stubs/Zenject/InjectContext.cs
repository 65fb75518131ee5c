// Zenject replacement (our own small DI container): what is being resolved and for whom (also given to When conditions).
using System;
using System.Text;

namespace Zenject
{
    public delegate bool BindingCondition(InjectContext context);

    /// <summary>
    /// Zenject's InjectContext also carries MemberName, ObjectInstance and SourceType. This stub
    /// does not, so a When condition can test only the container, the types, the identifier, the
    /// optional flag and the parent chain.
    /// </summary>
    public class InjectContext
    {
        public InjectContext(DiContainer container, Type memberType, object identifier = null, bool optional = false)
        {
            Container = container;
            MemberType = memberType;
            Identifier = identifier;
            Optional = optional;
        }

        public DiContainer Container { get; set; }
        /// <summary>The type asked for.</summary>
        public Type MemberType { get; set; }
        public object Identifier { get; set; }
        public bool Optional { get; set; }
        /// <summary>The type being built that asked for MemberType (null at the root).</summary>
        public Type ObjectType { get; set; }
        public InjectContext ParentContext { get; set; }

        internal string ObjectGraph()
        {
            var text = new StringBuilder();
            for (var context = this; context != null; context = context.ParentContext)
            {
                if (context.ObjectType != null)
                {
                    text.Insert(0, TypeNames.Of(context.ObjectType) + "\n");
                }
            }
            return text.ToString();
        }
    }

    internal static class TypeNames
    {
        public static string Of(Type type)
        {
            if (type == null)
            {
                return "null";
            }
            if (!type.IsGenericType)
            {
                return type.IsNested ? Of(type.DeclaringType) + "." + type.Name : type.Name;
            }
            var name = type.Name;
            var tick = name.IndexOf('`');
            if (tick >= 0)
            {
                name = name.Substring(0, tick);
            }
            var arguments = type.GetGenericArguments();
            var parts = new string[arguments.Length];
            for (int i = 0; i < arguments.Length; i++)
            {
                parts[i] = Of(arguments[i]);
            }
            var prefix = type.IsNested && !type.DeclaringType.IsGenericType ? Of(type.DeclaringType) + "." : "";
            return prefix + name + "<" + string.Join(", ", parts) + ">";
        }
    }
}
