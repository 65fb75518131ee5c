// Engine stand-in (UnityEngine): Animator keeping its parameters and the states played; AnimationClip, RuntimeAnimatorController, StateMachineBehaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length { get; set; }

        public float frameRate { get; set; } = 60f;

        public WrapMode wrapMode { get; set; }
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
        private readonly string _name;

        internal AnimatorStateInfo(string name, float normalizedTime, float length)
        {
            _name = name;
            this.normalizedTime = normalizedTime;
            this.length = length;
        }

        public float normalizedTime { get; private set; }

        public float length { get; private set; }

        public int shortNameHash
        {
            get { return Animator.StringToHash(_name ?? ""); }
        }

        public int fullPathHash
        {
            get { return shortNameHash; }
        }

        public bool loop
        {
            get { return false; }
        }

        public bool IsName(string name)
        {
            return _name == name || (_name != null && _name.EndsWith("." + name));
        }

        public bool IsTag(string tag)
        {
            return false;
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    /// Plays nothing: parameters are kept (triggers stay set until ResetTrigger), Play records the state.
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
        private readonly HashSet<string> _triggers = new HashSet<string>();
        private readonly List<string> _played = new List<string>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public float speed { get; set; } = 1f;

        public bool applyRootMotion { get; set; }

        public bool keepAnimatorControllerStateOnDisable { get; set; }

        public AnimatorUpdateMode updateMode { get; set; }

        public bool isInitialized
        {
            get { return true; }
        }

        /// The state names given to Play, in order (stand-in only, for tests).
        public IList<string> PlayedStates
        {
            get { return _played.AsReadOnly(); }
        }

        /// True while a trigger set by SetTrigger has not been reset (stand-in only, for tests).
        public bool IsTriggerSet(string name)
        {
            return _triggers.Contains(name);
        }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = 17;
                foreach (char c in name)
                {
                    h = h * 31 + c;
                }
                return h;
            }
        }

        public void SetBool(string name, bool value) { _bools[name] = value; }
        public bool GetBool(string name) { bool v; return _bools.TryGetValue(name, out v) && v; }
        public void SetFloat(string name, float value) { _floats[name] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { _floats[name] = value; }
        public float GetFloat(string name) { float v; return _floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetInteger(string name, int value) { _ints[name] = value; }
        public int GetInteger(string name) { int v; return _ints.TryGetValue(name, out v) ? v : 0; }
        public void SetTrigger(string name) { _triggers.Add(name); }
        public void ResetTrigger(string name) { _triggers.Remove(name); }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            _played.Add(stateName);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            _played.Add(stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(_played.Count == 0 ? null : _played[_played.Count - 1], 1f, 0f);
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            return null;
        }

        public void Rebind()
        {
        }

        public void Update(float deltaTime)
        {
        }
    }

    public enum AnimatorUpdateMode
    {
        Normal = 0,
        AnimatePhysics = 1,
        UnscaledTime = 2
    }
}
