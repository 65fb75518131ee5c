// Engine stand-in (UnityEngine): GameObject: components, active state, scene membership, Find.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's GameObject over in-memory state. Each object keeps its components in a list
    /// whose first entry is its Transform. It counts as active only when it and every ancestor are
    /// active and its root is neither an asset nor outside a loaded scene. Component lookups search
    /// the object itself, the hierarchy the Engine hands back, or the parent chain, and pass over
    /// destroyed components.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal SceneData _scene;
        internal bool _isAsset;
        internal readonly int _creationIndex;
        private string _tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, null)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            base.SetObjectName(name);
            _creationIndex = Engine.NextCreationIndex();
            bool rect = false;
            if (components != null)
            {
                foreach (Type t in components)
                {
                    if (t == typeof(RectTransform))
                    {
                        rect = true;
                    }
                }
            }
            _transform = rect ? new RectTransform() : new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            Engine.RegisterGameObject(this);
            if (components != null)
            {
                foreach (Type t in components)
                {
                    if (t != typeof(Transform) && t != typeof(RectTransform))
                    {
                        AddComponent(t);
                    }
                }
            }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is stored here, whereas Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return _tag; }
            // Any string is accepted here and null becomes Untagged, whereas Unity throws when the
            // tag is not defined in the project's tag list.
            set { _tag = value ?? "Untagged"; }
        }

        public bool CompareTag(string tag)
        {
            return _tag == tag;
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed)
                {
                    return false;
                }
                GameObject g = this;
                while (true)
                {
                    if (!g._activeSelf)
                    {
                        return false;
                    }
                    Transform p = g._transform._parent;
                    if ((object)p == null)
                    {
                        return !g._isAsset && g._scene != null && g._scene.isLoaded;
                    }
                    g = p._gameObject;
                }
            }
        }

        public Scene scene
        {
            get
            {
                SceneData s = RootObject._scene;
                return s == null ? default(Scene) : new Scene(s);
            }
        }

        internal GameObject RootObject
        {
            get
            {
                Transform t = _transform;
                while ((object)t._parent != null)
                {
                    t = t._parent;
                }
                return t._gameObject;
            }
        }

        public void SetActive(bool value)
        {
            if (_destroyed || _activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (!was && now)
            {
                Engine.ActivateHierarchy(this);
            }
            else if (was && !now)
            {
                Engine.DeactivateHierarchy(this);
            }
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null)
            {
                throw new ArgumentNullException("componentType");
            }
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: " + componentType.FullName + " is not a concrete Component.");
                return null;
            }
            if (componentType == typeof(RectTransform) || componentType == typeof(Transform))
            {
                if (componentType == typeof(RectTransform) && !(_transform is RectTransform))
                {
                    ReplaceTransform(new RectTransform());
                }
                return _transform;
            }
            if (Attribute.IsDefined(componentType, typeof(DisallowMultipleComponent), true))
            {
                foreach (Component existing in _components)
                {
                    if (existing.GetType() == componentType)
                    {
                        Debug.LogWarning("Can't add component " + componentType.Name + " twice to " + name);
                        return null;
                    }
                }
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type needed = req.m_Type0;
                if (needed != null && (object)GetComponent(needed) == null && !needed.IsAbstract && !needed.IsInterface)
                {
                    AddComponent(needed);
                }
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            UnitySerialization.FillNulls(c, 0);
            AttachComponent(c);
            Engine.ComponentAdded(c);
            return c;
        }

        internal void AttachComponent(Component c)
        {
            c._gameObject = this;
            _components.Add(c);
        }

        internal void ReplaceTransform(Transform replacement)
        {
            Transform old = _transform;
            replacement._gameObject = this;
            replacement.CopyFrom(old);
            _components[0] = replacement;
            _transform = replacement;
            old._destroyed = true;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (!c._destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in _components)
            {
                if (!c._destroyed && (c.GetType().Name == type || c.GetType().FullName == type))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in _components)
            {
                if (!c._destroyed && c is T)
                {
                    results.Add((T)(object)c);
                }
            }
        }

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (Component c in _components)
            {
                if (!c._destroyed && type.IsInstanceOfType(c))
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (GameObject g in Engine.Hierarchy(this))
            {
                if (!includeInactive && !g.activeInHierarchy)
                {
                    continue;
                }
                Component c = g.GetComponent(type);
                if ((object)c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            GetComponentsInChildren(false, results);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            foreach (GameObject g in Engine.Hierarchy(this))
            {
                if (!includeInactive && !g.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in g._components)
                {
                    if (!c._destroyed && c is T)
                    {
                        results.Add((T)(object)c);
                    }
                }
            }
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            foreach (GameObject g in Engine.Hierarchy(this))
            {
                if (!includeInactive && !g.activeInHierarchy)
                {
                    continue;
                }
                list.AddRange(g.GetComponents(type));
            }
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        public Component GetComponentInParent(Type type)
        {
            return GetComponentInParent(type, false);
        }

        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = _transform; (object)t != null; t = t._parent)
            {
                if (!includeInactive && !t._gameObject.activeInHierarchy)
                {
                    continue;
                }
                Component c = t._gameObject.GetComponent(type);
                if ((object)c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = _transform; (object)t != null; t = t._parent)
            {
                if (!includeInactive && !t._gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in t._gameObject._components)
                {
                    if (!c._destroyed && c is T)
                    {
                        list.Add((T)(object)c);
                    }
                }
            }
            return list.ToArray();
        }

        // ---- find ----

        public static GameObject Find(string name)
        {
            return Engine.FindGameObject(name);
        }
    }

}
