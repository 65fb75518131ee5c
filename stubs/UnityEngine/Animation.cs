// Engine stand-in (UnityEngine): Animator keeping its parameters and the states played, sending their animation events; AnimationClip, RuntimeAnimatorController, StateMachineBehaviour.
using System;
using System.Collections.Generic;
using PlatformStandIn;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        private AnimationClip[] _clips = new AnimationClip[0];

        public AnimationClip[] animationClips
        {
            get { return _clips; }
            set { _clips = value ?? new AnimationClip[0]; }
        }
    }

    public struct AnimatorStateInfo
    {
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    /// Plays nothing: parameters are kept (a trigger stays set), Play records the state. A state
    /// that starts (Play, or SetTrigger with its trigger's name) sends the animation events the
    /// inspector names for it: after the clip's length of game time, while the Animator is still
    /// active, its method is called on the object's behaviours.
    public sealed class Animator : Behaviour
    {
        /// An animation event of a state's clip (stand-in only: what the controller and clip hold in Unity).
        [Serializable]
        public class StateEvent
        {
            public string state;
            public float length;
            public string function;
        }

        [SerializeField] private StateEvent[] _events = new StateEvent[0];
        private int _plays;

        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
        private readonly HashSet<string> _triggers = new HashSet<string>();
        private readonly List<string> _played = new List<string>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// The state names given to Play, in order (stand-in only, for tests).
        public IList<string> PlayedStates
        {
            get { return _played.AsReadOnly(); }
        }

        /// True once SetTrigger was called with the name (stand-in only, for tests).
        public bool IsTriggerSet(string name)
        {
            return _triggers.Contains(name);
        }

        /// True once Show was set false: the hide animation leaves the object out of sight (stand-in only, for the host's screen).
        public bool Hidden
        {
            get { bool v; return _bools.TryGetValue("Show", out v) && !v; }
        }

        public void SetBool(string name, bool value) { _bools[name] = value; }
        public bool GetBool(string name) { bool v; return _bools.TryGetValue(name, out v) && v; }
        public void SetFloat(string name, float value) { _floats[name] = value; }
        public float GetFloat(string name) { float v; return _floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetInteger(string name, int value) { _ints[name] = value; }
        public int GetInteger(string name) { int v; return _ints.TryGetValue(name, out v) ? v : 0; }
        public void SetTrigger(string name) { _triggers.Add(name); Begin(name); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            _played.Add(stateName);
            Begin(stateName);
        }

        private void Begin(string state)
        {
            int play = ++_plays;
            foreach (StateEvent e in _events)
            {
                if (e.state != state)
                {
                    continue;
                }
                float due = Time.time + e.length;
                string function = e.function;
                // A state started again, or an Animator turned off, sends no event of the earlier start.
                FrameRunner.EveryFrame(() =>
                {
                    if (this == null || play != _plays || !isActiveAndEnabled)
                    {
                        return false;
                    }
                    if (Time.time < due)
                    {
                        return true;
                    }
                    Engine.SendAnimationEvent(gameObject, function);
                    return false;
                }, () => { });
            }
        }
    }
}
