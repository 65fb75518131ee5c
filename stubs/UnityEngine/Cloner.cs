// Engine stand-in (UnityEngine): Instantiate's deep copy: GameObject hierarchies with their components and serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class Cloner
    {
        private sealed class RefComparer : IEqualityComparer<Object>
        {
            public bool Equals(Object x, Object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(Object obj)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
            }
        }

        private static readonly Assembly _stubs = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> _fieldCache = new Dictionary<Type, FieldInfo[]>();

        public static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original._destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceGo = original as GameObject;
            if ((object)sourceGo == null && original is Component)
            {
                sourceGo = ((Component)original).gameObject;
            }
            var map = new Dictionary<Object, Object>(new RefComparer());
            if ((object)sourceGo == null)
            {
                Object copy = CloneAsset(original, map);
                copy.name = original.name + "(Clone)";
                var so = copy as ScriptableObject;
                if ((object)so != null)
                {
                    Engine.ScriptableObjectCreated(so);
                }
                return copy;
            }

            GameObject root;
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject rootHolder = Engine.MakePrefab(() => CloneTree(sourceGo, map, pairs));
            root = rootHolder;
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                UnitySerialization.BeforeSerialize(p.Key);
                CopyFields(p.Key, p.Value, p.Key.GetType(), map, 0);
                UnitySerialization.AfterDeserialize(p.Value);
            }
            root.name = sourceGo.name + "(Clone)";
            root._isAsset = Engine.BuildingAsset && (object)parent == null;
            root._scene = null;
            Transform rt = root._transform;
            Transform st = sourceGo._transform;
            if ((object)parent != null)
            {
                rt._parent = parent;
                parent._children.Add(rt);
            }
            else if (!root._isAsset)
            {
                root._scene = UnityEngine.SceneManagement.SceneManager.TargetSceneForNewObjects();
            }
            if (position.HasValue)
            {
                rt.position = position.Value;
                rt.rotation = rotation ?? Quaternion.identity;
            }
            else if ((object)parent != null && worldSpace)
            {
                rt.position = st.position;
                rt.rotation = st.rotation;
            }
            if (root.activeInHierarchy)
            {
                Engine.ActivateHierarchy(root);
            }
            if (original is GameObject)
            {
                return root;
            }
            Object mapped;
            return map.TryGetValue(original, out mapped) ? mapped : null;
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name, src._transform is RectTransform ? new[] { typeof(RectTransform) } : null);
            map[src] = go;
            go._activeSelf = src._activeSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            Transform st = src._transform;
            Transform t = go._transform;
            map[st] = t;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            var srt = st as RectTransform;
            var rt = t as RectTransform;
            if ((object)srt != null)
            {
                rt.anchorMin = srt.anchorMin;
                rt.anchorMax = srt.anchorMax;
                rt.sizeDelta = srt.sizeDelta;
                rt.pivot = srt.pivot;
            }
            foreach (Component c in src._components.ToArray())
            {
                if (c is Transform || c._destroyed)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                var b = c as Behaviour;
                if ((object)b != null)
                {
                    ((Behaviour)copy)._enabled = b._enabled;
                }
                go.AttachComponent(copy);
                Engine.ComponentAdded(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in st._children.ToArray())
            {
                if (child._destroyed)
                {
                    continue;
                }
                GameObject cc = CloneTree(child._gameObject, map, pairs);
                cc._isAsset = false;
                cc._transform._parent = t;
                t._children.Add(cc._transform);
            }
            return go;
        }

        private static Object CloneAsset(Object original, Dictionary<Object, Object> map)
        {
            Type type = original.GetType();
            Object copy = (Object)Create(type);
            map[original] = copy;
            UnitySerialization.BeforeSerialize(original);
            CopyFields(original, copy, type, map, 0);
            UnitySerialization.AfterDeserialize(copy);
            return copy;
        }

        private static object Create(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return FormatterServices.GetUninitializedObject(type);
        }

        private static bool IsEngineCore(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(ScriptableObject) || t == typeof(GameObject);
        }

        internal static bool IsStubType(Type t)
        {
            return t.Assembly == _stubs;
        }

        private static FieldInfo[] FieldsOf(Type t)
        {
            FieldInfo[] fields;
            if (!_fieldCache.TryGetValue(t, out fields))
            {
                var list = new List<FieldInfo>();
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral)
                    {
                        continue;
                    }
                    if (IsStubType(t))
                    {
                        list.Add(f);
                    }
                    else if (UnitySerialization.IsSerializedField(f))
                    {
                        list.Add(f);
                    }
                }
                fields = list.ToArray();
                _fieldCache[t] = fields;
            }
            return fields;
        }

        private static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (IsEngineCore(t))
                {
                    continue;
                }
                bool stub = IsStubType(t);
                foreach (FieldInfo f in FieldsOf(t))
                {
                    object v = f.GetValue(src);
                    if (stub && typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    bool ok;
                    object copy = CopyValue(v, map, depth, stub, out ok);
                    if (ok)
                    {
                        f.SetValue(dst, copy);
                    }
                }
            }
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map, int depth, bool stub, out bool ok)
        {
            ok = true;
            if (v == null)
            {
                return null;
            }
            var o = v as Object;
            if ((object)o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal)
            {
                return v;
            }
            if (v is Delegate || v is YieldInstruction || v is Type || v is MemberInfo)
            {
                ok = !stub;
                // A delegate in a user type's field is set to null in the clone. Unity does not
                // serialize delegates, so its clones keep what their own constructor made.
                return stub ? null : (v is Delegate ? null : v);
            }
            if (depth > 10)
            {
                return null;
            }
            var array = v as Array;
            if (array != null)
            {
                if (array.Rank != 1)
                {
                    // A multi-dimensional array gets only a shallow copy. Unity does not serialize
                    // such arrays, so its clones keep what their own constructor made.
                    return array.Clone();
                }
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    bool eok;
                    object e = CopyValue(array.GetValue(i), map, depth + 1, stub, out eok);
                    if (eok)
                    {
                        copy.SetValue(e, i);
                    }
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    if (item is Delegate)
                    {
                        continue;
                    }
                    bool eok;
                    object e = CopyValue(item, map, depth + 1, stub, out eok);
                    list.Add(e);
                }
                return list;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                if (!stub)
                {
                    // A dictionary in a user type's field is shared with the clone. Unity does not
                    // serialize dictionaries, so its clones keep what their own constructor made.
                    return v;
                }
                var dict = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in (IDictionary)v)
                {
                    bool kok;
                    bool vok;
                    object k = CopyValue(e.Key, map, depth + 1, stub, out kok);
                    object val = CopyValue(e.Value, map, depth + 1, stub, out vok);
                    dict[k] = val;
                }
                return dict;
            }
            if (t.Assembly == typeof(object).Assembly || t.Assembly == typeof(HashSet<>).Assembly || t.Assembly == typeof(Uri).Assembly)
            {
                // Framework collections such as a HashSet get a shallow copy here. Unity does not
                // serialize them, so its clones keep what their own constructor made.
                return CopyFrameworkValue(v, t);
            }
            bool copyable = IsStubType(t) || t.IsSerializable;
            if (!copyable)
            {
                // A value of a user type that is not marked serializable is shared with the clone.
                // Unity serializes only serializable types, so its clones get what their
                // constructor made.
                return v;
            }
            if (t.IsValueType && !HasReferenceFields(t))
            {
                return v;
            }
            object result = Create(t);
            UnitySerialization.BeforeSerialize(v);
            CopyFields(v, result, t, map, depth + 1);
            UnitySerialization.AfterDeserialize(result);
            return result;
        }

        /// A framework collection gets a shallow copy through its copying constructor; other framework values are shared.
        private static object CopyFrameworkValue(object v, Type t)
        {
            if (t.IsValueType || !(v is IEnumerable))
            {
                return v;
            }
            foreach (ConstructorInfo c in t.GetConstructors())
            {
                ParameterInfo[] ps = c.GetParameters();
                if (ps.Length == 1 && ps[0].ParameterType != typeof(int) && ps[0].ParameterType.IsAssignableFrom(t))
                {
                    return c.Invoke(new[] { v });
                }
            }
            return v;
        }

        private static bool HasReferenceFields(Type t)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!f.FieldType.IsValueType || (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum && HasReferenceFields(f.FieldType)))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
