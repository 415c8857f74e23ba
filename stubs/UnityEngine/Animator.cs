// Stand-in for the Unity engine (not Unity's code): an animator with parameters and the states the host gives it.
// A trigger of a state's name, or Play, enters that state (where the current state lets the trigger out), and the first state goes to a state while its bool
// is set; a state that does not loop goes back to the first state at its end; the state's child objects are shown only while it is the current one.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public class AnimatorState
    {
        public string name;
        public string tag;
        public float length = 1;
        public bool loop;
        /// <summary>
        /// The triggers that may leave the state before its end, as its transitions out; null lets every trigger.
        /// </summary>
        public string[] exits;
        /// <summary>
        /// A bool that takes the first state into this one while it is set, as a transition on that condition; null for none.
        /// </summary>
        public string whileBool;
        public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
        public GameObject[] shown = new GameObject[0];
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorState state;

        public float normalizedTime { get; internal set; }
        public float length { get { return state == null ? 0 : state.length; } }
        public bool loop { get { return state != null && state.loop; } }

        public bool IsName(string name) { return state != null && state.name == name; }
        public bool IsTag(string tag) { return state != null && state.tag == tag; }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        [SerializeField] List<AnimatorState> _states = new List<AnimatorState>();
        readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();
        readonly List<string> _triggers = new List<string>();
        int _current = -1;
        int _requested = -1;
        float _time;

        public float speed { get; set; } = 1;

        /// <summary>
        /// The current state's name, for the host's look.
        /// </summary>
        public string currentStateName { get { return _current < 0 ? null : _states[_current].name; } }

        /// <summary>
        /// The host's part: adds a state, with its behaviours and the child objects shown while it plays.
        /// </summary>
        public AnimatorState AddState(string name, float length = 1, bool loop = false, string tag = null, params GameObject[] shown)
        {
            var state = new AnimatorState { name = name, length = length, loop = loop, tag = tag, shown = shown };
            _states.Add(state);
            return state;
        }

        public void SetBool(string name, bool value) { _parameters[name] = value ? 1 : 0; }
        public bool GetBool(string name) { return GetFloat(name) != 0; }
        public void SetFloat(string name, float value) { _parameters[name] = value; }
        public float GetFloat(string name) { return _parameters.TryGetValue(name, out var value) ? value : 0; }

        public void SetTrigger(string name)
        {
            _triggers.Remove(name);
            _triggers.Add(name);
        }

        public void ResetTrigger(string name) { _triggers.Remove(name); }

        public void Play(string stateName) { _requested = _states.FindIndex(s => s.name == stateName); }
        public void Play(int stateIndex) { _requested = stateIndex; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (_current < 0)
                return new AnimatorStateInfo();
            var state = _states[_current];
            return new AnimatorStateInfo { state = state, normalizedTime = _time / Mathf.Max(state.length, 0.0001f) };
        }

        // Without scaled time (the pause) nothing advances: a trigger set meanwhile waits.
        internal void Step(float deltaTime)
        {
            if (_states.Count == 0 || deltaTime == 0)
                return;
            var whileBool = _current == 0 ? _states.FindIndex(s => s.whileBool != null && GetBool(s.whileBool)) : -1;
            if (_current < 0)
            {
                foreach (var shown in _states.SelectMany(s => s.shown))
                    shown.SetActive(false);
                Enter(0);
            }
            else if (_requested >= 0 && _requested < _states.Count)
            {
                Enter(_requested);
            }
            else if (whileBool >= 0)
            {
                Enter(whileBool);
            }
            else
            {
                var exits = _states[_current].exits;
                var trigger = _triggers.LastOrDefault(t => _states.Any(s => s.name == t) && (exits == null || exits.Contains(t)));
                if (trigger != null)
                {
                    _triggers.Remove(trigger);
                    Enter(_states.FindIndex(s => s.name == trigger));
                }
            }
            _requested = -1;
            _time += deltaTime * speed;
            var state = _states[_current];
            foreach (var behaviour in state.behaviours)
                behaviour.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0);
            if (!state.loop && _time >= state.length && _current == _states.IndexOf(state))
                Enter(0);
        }

        void Enter(int index)
        {
            if (_current >= 0)
            {
                var old = _states[_current];
                foreach (var behaviour in old.behaviours)
                    behaviour.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
                foreach (var shown in old.shown)
                    shown.SetActive(false);
            }
            _current = index;
            _time = 0;
            var state = _states[index];
            foreach (var shown in state.shown)
                shown.SetActive(true);
            foreach (var behaviour in state.behaviours)
                behaviour.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
        }
    }
}
