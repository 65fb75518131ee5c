// Engine stand-in (UnityEngine): coroutines, yield instructions, AsyncOperation and Invoke timers, run by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _root;
        internal string _methodName;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool _done;
        internal Coroutines.Wait _wait;
        internal float _until;
        internal int _frame;
        internal object _waitObject;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float _until = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (_until < 0f)
                {
                    _until = Time.realtimeSinceStartup + waitTime;
                }
                if (Time.realtimeSinceStartup < _until)
                {
                    return true;
                }
                _until = -1f;
                return false;
            }
        }

        public override void Reset()
        {
            _until = -1f;
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !_predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitWhile(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return _predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool _isDone;
        private float _progress;
        private Action<AsyncOperation> _completed;

        public bool isDone
        {
            get { return _isDone; }
        }

        public float progress
        {
            get { return _isDone ? 1f : _progress; }
        }

        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (_isDone)
                {
                    value(this);
                }
                else
                {
                    _completed += value;
                }
            }
            remove { _completed -= value; }
        }

        internal void SetProgress(float p)
        {
            _progress = p;
        }

        internal void Complete()
        {
            if (_isDone)
            {
                return;
            }
            _isDone = true;
            Action<AsyncOperation> c = _completed;
            _completed = null;
            if (c != null)
            {
                try
                {
                    c(this);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    internal static class Coroutines
    {
        internal enum Wait
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            FixedUpdate,
            Custom,
            Coroutine,
            Async
        }

        private static readonly List<Coroutine> _running = new List<Coroutine>();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (owner._destroyed || (object)owner._gameObject == null || !owner._gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { _owner = owner, _root = routine, _methodName = methodName };
            co._stack.Push(routine);
            _running.Add(co);
            Step(co);
            return co;
        }

        public static void Stop(MonoBehaviour owner, Coroutine co)
        {
            if (co != null && co._owner == (object)owner)
            {
                Finish(co);
            }
        }

        public static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in _running.ToArray())
            {
                if ((object)co._owner == owner && co._root == routine)
                {
                    Finish(co);
                }
            }
        }

        public static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in _running.ToArray())
            {
                if ((object)co._owner == owner && co._methodName == methodName)
                {
                    Finish(co);
                }
            }
        }

        public static void StopAll(MonoBehaviour owner)
        {
            if (_running.Count == 0)
            {
                return;
            }
            foreach (Coroutine co in _running.ToArray())
            {
                if ((object)co._owner == owner)
                {
                    Finish(co);
                }
            }
        }

        public static void Clear()
        {
            foreach (Coroutine co in _running)
            {
                co._done = true;
            }
            _running.Clear();
        }

        private static void Finish(Coroutine co)
        {
            if (co._done)
            {
                return;
            }
            co._done = true;
            co._stack.Clear();
            _running.Remove(co);
        }

        private static void Step(Coroutine co)
        {
            while (!co._done)
            {
                IEnumerator e = co._stack.Peek();
                bool moved;
                try
                {
                    moved = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex, co._owner);
                    Finish(co);
                    return;
                }
                if (co._done)
                {
                    return;
                }
                if (!moved)
                {
                    co._stack.Pop();
                    if (co._stack.Count == 0)
                    {
                        Finish(co);
                        ResumeWaitersOf(co);
                        return;
                    }
                    continue;
                }
                object y = e.Current;
                co._frame = Time.frameCount;
                co._waitObject = null;
                if (y == null)
                {
                    co._wait = Wait.NextFrame;
                    return;
                }
                var seconds = y as WaitForSeconds;
                if (seconds != null)
                {
                    co._wait = Wait.Seconds;
                    co._until = Time.time + seconds.m_Seconds;
                    return;
                }
                if (y is WaitForEndOfFrame)
                {
                    co._wait = Wait.EndOfFrame;
                    return;
                }
                if (y is WaitForFixedUpdate)
                {
                    co._wait = Wait.FixedUpdate;
                    return;
                }
                var custom = y as CustomYieldInstruction;
                if (custom != null)
                {
                    if (!KeepWaiting(co, custom))
                    {
                        continue;
                    }
                    co._wait = Wait.Custom;
                    co._waitObject = custom;
                    return;
                }
                var other = y as Coroutine;
                if (other != null)
                {
                    if (other._done)
                    {
                        continue;
                    }
                    co._wait = Wait.Coroutine;
                    co._waitObject = other;
                    return;
                }
                var async = y as AsyncOperation;
                if (async != null)
                {
                    if (async.isDone)
                    {
                        continue;
                    }
                    co._wait = Wait.Async;
                    co._waitObject = async;
                    return;
                }
                var nested = y as IEnumerator;
                if (nested != null)
                {
                    co._stack.Push(nested);
                    continue;
                }
                co._wait = Wait.NextFrame;
                return;
            }
        }

        private static void ResumeWaitersOf(Coroutine done)
        {
            foreach (Coroutine w in _running.ToArray())
            {
                if (!w._done && w._wait == Wait.Coroutine && w._waitObject == done && OwnerAlive(w))
                {
                    Step(w);
                }
            }
        }

        private static bool KeepWaiting(Coroutine co, CustomYieldInstruction custom)
        {
            try
            {
                return custom.keepWaiting;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex, co._owner);
                Finish(co);
                return true;
            }
        }

        private static bool Ready(Coroutine co)
        {
            switch (co._wait)
            {
                case Wait.NextFrame:
                    return Time.frameCount > co._frame;
                case Wait.Seconds:
                    return Time.frameCount > co._frame && Time.time >= co._until;
                case Wait.Custom:
                    return !KeepWaiting(co, (CustomYieldInstruction)co._waitObject);
                case Wait.Coroutine:
                    return ((Coroutine)co._waitObject)._done;
                case Wait.Async:
                    return ((AsyncOperation)co._waitObject).isDone;
                default:
                    return false;
            }
        }

        private static bool OwnerAlive(Coroutine co)
        {
            MonoBehaviour o = co._owner;
            if (o._destroyed || !o._gameObject.activeInHierarchy)
            {
                Finish(co);
                return false;
            }
            return true;
        }

        public static void RunFrame()
        {
            foreach (Coroutine co in _running.ToArray())
            {
                if (co._done || co._wait == Wait.EndOfFrame || co._wait == Wait.FixedUpdate || !OwnerAlive(co))
                {
                    continue;
                }
                if (Ready(co) && !co._done)
                {
                    Step(co);
                }
            }
        }

        public static void RunEndOfFrame()
        {
            RunKind(Wait.EndOfFrame);
        }

        public static void RunFixed()
        {
            RunKind(Wait.FixedUpdate);
        }

        private static void RunKind(Wait kind)
        {
            foreach (Coroutine co in _running.ToArray())
            {
                if (!co._done && co._wait == kind && OwnerAlive(co))
                {
                    Step(co);
                }
            }
        }
    }

    internal static class Invokes
    {
        private sealed class Entry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public float Repeat;
            public bool Cancelled;
        }

        private static readonly List<Entry> _entries = new List<Entry>();

        public static void Add(MonoBehaviour owner, string method, float delay, float repeat)
        {
            _entries.Add(new Entry { Owner = owner, Method = method, Time = UnityEngine.Time.time + Math.Max(0f, delay), Repeat = repeat });
        }

        public static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (Entry e in _entries)
            {
                if ((object)e.Owner == owner && (method == null || e.Method == method))
                {
                    e.Cancelled = true;
                }
            }
            _entries.RemoveAll(e => e.Cancelled);
        }

        public static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (Entry e in _entries)
            {
                if (!e.Cancelled && (object)e.Owner == owner && (method == null || e.Method == method))
                {
                    return true;
                }
            }
            return false;
        }

        public static void Clear()
        {
            _entries.Clear();
        }

        public static void Run()
        {
            if (_entries.Count == 0)
            {
                return;
            }
            float now = UnityEngine.Time.time;
            foreach (Entry e in _entries.ToArray())
            {
                if (e.Cancelled)
                {
                    continue;
                }
                if (e.Owner._destroyed)
                {
                    e.Cancelled = true;
                    continue;
                }
                if (now < e.Time)
                {
                    continue;
                }
                if (e.Repeat > 0f)
                {
                    e.Time += e.Repeat;
                    if (e.Time < now)
                    {
                        e.Time = now;
                    }
                }
                else
                {
                    e.Cancelled = true;
                }
                if (e.Owner._gameObject.activeInHierarchy || e.Repeat <= 0f)
                {
                    Engine.InvokeByName(e.Owner, e.Method, null);
                }
            }
            _entries.RemoveAll(e => e.Cancelled);
        }
    }
}
