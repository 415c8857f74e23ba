// Stand-in for the Unity engine (not Unity's code): an animator with parameters and the states the host gives it.
// A trigger of a state's name, or Play, enters that state (where the current state lets the trigger out); a state that does not loop goes back to the first
// state at its end; the state's child objects are shown only while it is the current one.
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
        [SerializeField] List<AnimatorState> m_States = new List<AnimatorState>();
        readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();
        readonly List<string> _triggers = new List<string>();
        int _current = -1;
        int _requested = -1;
        float _time;

        public float speed { get; set; } = 1;

        /// <summary>
        /// The current state's name, for the host's look.
        /// </summary>
        public string currentStateName { get { return _current < 0 ? null : m_States[_current].name; } }

        /// <summary>
        /// The host's part: adds a state, with its behaviours and the child objects shown while it plays.
        /// </summary>
        public AnimatorState AddState(string name, float length = 1, bool loop = false, string tag = null, params GameObject[] shown)
        {
            var state = new AnimatorState { name = name, length = length, loop = loop, tag = tag, shown = shown };
            m_States.Add(state);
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

        public void Play(string stateName) { _requested = m_States.FindIndex(s => s.name == stateName); }
        public void Play(int stateIndex) { _requested = stateIndex; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (_current < 0)
                return new AnimatorStateInfo();
            var state = m_States[_current];
            return new AnimatorStateInfo { state = state, normalizedTime = _time / Mathf.Max(state.length, 0.0001f) };
        }

        internal void Step(float deltaTime)
        {
            if (m_States.Count == 0)
                return;
            if (_current < 0)
            {
                foreach (var shown in m_States.SelectMany(s => s.shown))
                    shown.SetActive(false);
                Enter(0);
            }
            else if (_requested >= 0 && _requested < m_States.Count)
            {
                Enter(_requested);
            }
            else
            {
                var exits = m_States[_current].exits;
                var trigger = _triggers.LastOrDefault(t => m_States.Any(s => s.name == t) && (exits == null || exits.Contains(t)));
                if (trigger != null)
                {
                    _triggers.Remove(trigger);
                    Enter(m_States.FindIndex(s => s.name == trigger));
                }
            }
            _requested = -1;
            _time += deltaTime * speed;
            var state = m_States[_current];
            foreach (var behaviour in state.behaviours)
                behaviour.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0);
            if (!state.loop && _time >= state.length && _current == m_States.IndexOf(state))
                Enter(0);
        }

        void Enter(int index)
        {
            if (_current >= 0)
            {
                var old = m_States[_current];
                foreach (var behaviour in old.behaviours)
                    behaviour.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
                foreach (var shown in old.shown)
                    shown.SetActive(false);
            }
            _current = index;
            _time = 0;
            var state = m_States[index];
            foreach (var shown in state.shown)
                shown.SetActive(true);
            foreach (var behaviour in state.behaviours)
                behaviour.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
        }
    }
}
