// Platform stand-ins (shared): a hidden runner that calls the service stand-ins back on later frames of the engine loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PlatformStandIn
{
    /// <summary>
    /// Later(action) runs the action on a later frame; EveryFrame(tick, dropped) runs tick each frame
    /// until it returns false. A hidden GameObject (kept across scene loads) drives both; when the
    /// engine is reset and it is gone, a new one starts with nothing pending (the dropped actions of
    /// the old ticks are called).
    /// </summary>
    internal static class FrameRunner
    {
        static readonly object _lock = new object();
        static readonly List<KeyValuePair<int, Action>> _later = new List<KeyValuePair<int, Action>>();
        static readonly List<KeyValuePair<Func<bool>, Action>> _ticks = new List<KeyValuePair<Func<bool>, Action>>();
        static PlatformStandInRunner _runner;

        public static void Later(Action action)
        {
            lock (_lock)
            {
                Ensure();
                _later.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
            }
        }

        public static void EveryFrame(Func<bool> tick, Action dropped)
        {
            lock (_lock)
            {
                Ensure();
                _ticks.Add(new KeyValuePair<Func<bool>, Action>(tick, dropped));
            }
        }

        static void Ensure()
        {
            if (_runner != null)
                return;
            _later.Clear();
            foreach (var tick in _ticks)
                tick.Value();
            _ticks.Clear();
            var gameObject = new GameObject("PlatformStandInRunner");
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
            _runner = gameObject.AddComponent<PlatformStandInRunner>();
        }

        internal static void Run()
        {
            List<Action> due = new List<Action>();
            List<KeyValuePair<Func<bool>, Action>> ticks;
            lock (_lock)
            {
                int frame = Time.frameCount;
                _later.RemoveAll(entry =>
                {
                    if (entry.Key >= frame)
                        return false;
                    due.Add(entry.Value);
                    return true;
                });
                ticks = new List<KeyValuePair<Func<bool>, Action>>(_ticks);
            }
            foreach (var action in due)
            {
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            foreach (var tick in ticks)
            {
                bool keep;
                try { keep = tick.Key(); }
                catch (Exception e) { Debug.LogException(e); keep = false; }
                if (!keep)
                    lock (_lock)
                        _ticks.Remove(tick);
            }
        }
    }

    public sealed class PlatformStandInRunner : MonoBehaviour
    {
        void Update()
        {
            FrameRunner.Run();
        }
    }
}
