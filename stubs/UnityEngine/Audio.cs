// Stand-in for the Unity engine (not Unity's code): silent audio that keeps the timing of its clips.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>
        /// The host's part: a silent clip of the given length in seconds.
        /// </summary>
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip _clip;
        [SerializeField] float _volume = 1;
        [SerializeField] float _pitch = 1;
        float _startTime = float.NegativeInfinity;
        float _pausedAt = float.NaN;

        public AudioClip clip { get { return _clip; } set { _clip = value; } }
        public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
        public float pitch { get { return _pitch; } set { _pitch = value; } }

        public bool isPlaying
        {
            get { return _clip != null && float.IsNaN(_pausedAt) && Time.unscaledTime - _startTime < _clip.length / Mathf.Max(Mathf.Abs(_pitch), 0.01f); }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
                return;
            _startTime = Time.unscaledTime;
            _pausedAt = float.NaN;
        }

        public void Stop() { _startTime = float.NegativeInfinity; }

        public void Pause()
        {
            if (isPlaying)
                _pausedAt = Time.unscaledTime;
        }

        public void UnPause()
        {
            if (float.IsNaN(_pausedAt))
                return;
            _startTime += Time.unscaledTime - _pausedAt;
            _pausedAt = float.NaN;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        public void SetFloat(string name, float value) { _values[name] = value; }

        public bool GetFloat(string name, out float value) { return _values.TryGetValue(name, out value); }
    }
}
