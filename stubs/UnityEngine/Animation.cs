// Engine stand-in (UnityEngine): Animator keeping its parameters and the states played; AnimationClip, RuntimeAnimatorController, StateMachineBehaviour.
using System.Collections.Generic;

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

    /// Plays nothing: parameters are kept (a trigger stays set), Play records the state.
    public sealed class Animator : Behaviour
    {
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
        public void SetTrigger(string name) { _triggers.Add(name); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            _played.Add(stateName);
        }
    }
}
