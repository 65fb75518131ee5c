// UI stand-in (UnityEngine.Events): UnityEvent and its generic forms, working listener lists, and the listeners set in the inspector.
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
        /// <summary>
        /// A listener set in the inspector (a scene or prefab file): the public method of that name
        /// on the target (on a GameObject: on the first of its components that has one), called with
        /// the event's arguments or, when it takes none, without them. It runs after the listeners
        /// added by code and is copied with the object.
        /// </summary>
        [Serializable]
        public class PersistentCall
        {
            public Object target;
            public string methodName;
        }

        [NonSerialized] private List<Delegate> _calls;
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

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

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        protected void invokePersistent(params object[] args)
        {
            if (m_PersistentCalls == null)
            {
                return;
            }
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                var go = call.target as GameObject;
                var targets = new List<object>();
                if ((object)go != null)
                {
                    targets.Add(go);
                    targets.AddRange(go.GetComponents<Component>());
                }
                else if (call.target != null)
                {
                    targets.Add(call.target);
                }
                foreach (object target in targets)
                {
                    System.Reflection.MethodInfo method = target.GetType().GetMethod(call.methodName, Array.ConvertAll(args, a => a == null ? typeof(object) : a.GetType()));
                    object[] passed = args;
                    if (method == null)
                    {
                        method = target.GetType().GetMethod(call.methodName, Type.EmptyTypes);
                        passed = new object[0];
                    }
                    if (method != null)
                    {
                        method.Invoke(target, passed);
                        break;
                    }
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { addCall(call); }

        public void RemoveListener(UnityAction call) { removeCall(call); }

        public void Invoke()
        {
            foreach (var call in snapshot())
            {
                ((UnityAction)call)();
            }
            invokePersistent();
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
            invokePersistent(arg0);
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
}
