// Zenject replacement (our own small DI container): ZenjectBinding, a component that binds scene components to its context.
using System.Linq;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Zenject's ZenjectBinding also has UseSceneContext and IfNotBound settings; this stub has
    /// neither.
    /// </summary>
    public class ZenjectBinding : MonoBehaviour
    {
        public enum BindTypes
        {
            Self,
            AllInterfaces,
            AllInterfacesAndSelf,
            BaseType
        }

        [SerializeField] private Component[] _components = new Component[0];
        [SerializeField] private string _identifier = string.Empty;
        [SerializeField] private Context _context;
        [SerializeField] private BindTypes _bindType = BindTypes.Self;

        public Component[] Components
        {
            get { return _components; }
            set { _components = value; }
        }

        public string Identifier
        {
            get { return _identifier; }
            set { _identifier = value; }
        }

        /// <summary>The context to bind into; none means the nearest GameObjectContext above, else the scene's.</summary>
        public Context Context
        {
            get { return _context; }
            set { _context = value; }
        }

        public BindTypes BindType
        {
            get { return _bindType; }
            set { _bindType = value; }
        }

        internal void InstallInto(DiContainer container)
        {
            var identifier = string.IsNullOrEmpty(_identifier) ? null : _identifier;
            foreach (var component in _components.Where(component => component != null))
            {
                var type = component.GetType();
                switch (_bindType)
                {
                    case BindTypes.Self:
                        container.Bind(type).WithId(identifier).FromInstance(component);
                        break;
                    case BindTypes.AllInterfaces:
                        container.Bind(type.GetInterfaces()).WithId(identifier).FromInstance(component);
                        break;
                    case BindTypes.AllInterfacesAndSelf:
                        container.Bind(type.GetInterfaces().Concat(new[] { type }).ToArray()).WithId(identifier).FromInstance(component);
                        break;
                    case BindTypes.BaseType:
                        container.Bind(type.BaseType).WithId(identifier).FromInstance(component);
                        break;
                }
            }
        }
    }
}
