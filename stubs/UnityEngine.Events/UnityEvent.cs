// UI stand-in (UnityEngine.Events): UnityEvent and its generic forms, working listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Listeners run in the order they were added. Invoke runs a snapshot, so a listener added or
    /// removed during Invoke takes effect the next time. Listeners added at run time are not
    /// serialized, so a copy made by Instantiate starts without them.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> _calls;

        /// <summary>
        /// The calls set in the inspector (a scene or prefab file): they are serialized, so a copy
        /// made by Instantiate keeps them, pointed at the copy's own objects.
        /// </summary>
        [SerializeField] private List<PersistentCall> _persistentCalls = new List<PersistentCall>();

        private List<Delegate> calls
        {
            get
            {
                if (_calls == null)
                {
                    _calls = new List<Delegate>();
                }
                return _calls;
            }
        }

        protected void addCall(Delegate call)
        {
            if (call != null)
            {
                calls.Add(call);
            }
        }

        protected void removeCall(Delegate call)
        {
            // Removes every registration of the delegate, as Unity does.
            calls.RemoveAll(c => c.Equals(call));
        }

        protected Delegate[] snapshot()
        {
            return calls.ToArray();
        }

        /// <summary>
        /// The inspector's calls run first, as in Unity; only methods without arguments are called.
        /// </summary>
        protected void invokePersistent()
        {
            if (_persistentCalls == null)
            {
                return;
            }
            foreach (PersistentCall call in _persistentCalls.ToArray())
            {
                call.Invoke();
            }
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { addCall(call); }

        public void RemoveListener(UnityAction call) { removeCall(call); }

        public void Invoke()
        {
            invokePersistent();
            foreach (var call in snapshot())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { addCall(call); }

        public void RemoveListener(UnityAction<T0> call) { removeCall(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var call in snapshot())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { addCall(call); }

        public void RemoveListener(UnityAction<T0, T1> call) { removeCall(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (var call in snapshot())
            {
                ((UnityAction<T0, T1>)call)(arg0, arg1);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { addCall(call); }

        public void RemoveListener(UnityAction<T0, T1, T2> call) { removeCall(call); }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (var call in snapshot())
            {
                ((UnityAction<T0, T1, T2>)call)(arg0, arg1, arg2);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { addCall(call); }

        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { removeCall(call); }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            foreach (var call in snapshot())
            {
                ((UnityAction<T0, T1, T2, T3>)call)(arg0, arg1, arg2, arg3);
            }
        }
    }

    /// <summary>
    /// One inspector call: the target object (a component, or a GameObject with the named
    /// component type) and the method's name.
    /// </summary>
    [Serializable]
    public class PersistentCall
    {
        [SerializeField] private Object _target;
        [SerializeField] private string _targetTypeName;
        [SerializeField] private string _methodName;

        public void Invoke()
        {
            Object target = _target;
            var go = target as GameObject;
            if ((object)go != null && !string.IsNullOrEmpty(_targetTypeName))
            {
                foreach (Component component in go.GetComponents<Component>())
                {
                    Type type = component.GetType();
                    if (type.FullName == _targetTypeName || type.Name == _targetTypeName)
                    {
                        target = component;
                        break;
                    }
                }
            }
            if (target == null || string.IsNullOrEmpty(_methodName))
            {
                return;
            }
            var method = target.GetType().GetMethod(_methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method == null)
            {
                Debug.LogWarning("No method " + _methodName + " on " + target.GetType().Name);
                return;
            }
            try
            {
                method.Invoke(target, null);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }
}
