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
}
