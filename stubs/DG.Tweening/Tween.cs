// A small working replacement for the DOTween tween library (namespace DG.Tweening), written from
// the scripts' calls, not copied from DOTween: the tween itself, its timing, loops and callbacks.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        // Time is summed from float frame times, so a loop ends within this many seconds of its length.
        private const float Tolerance = 1e-4f;

        // Settings, set by the fluent extension methods.
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative;
        internal bool isIndependentUpdate;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete;

        // State.
        internal bool alive = true;
        internal bool paused;
        internal bool started;
        private float delayElapsed;
        private float position;
        private int completedLoops;

        internal Tween(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            isIndependentUpdate = DOTween.defaultTimeScaleIndependent;
        }

        // True while the tween is alive and not paused, its delay included. An instance method, not an
        // extension: PauseWindow calls it without importing DG.Tweening (every caller checks for null first).
        public bool IsPlaying() => alive && !paused;

        // Reads what the tween needs when it starts (after its delay).
        internal abstract void Prepare();

        // Sets the target's value at the eased fraction e of one loop.
        internal abstract void Apply(float e);

        internal abstract void ApplyFrom(bool isRelativeFrom);

        internal abstract void FixStartValue(object value);

        internal bool TargetDestroyed => target is UnityEngine.Object o && o == null;

        // Advances the tween by dt seconds; called once per frame by the updater.
        internal void Advance(float dt)
        {
            if (!alive || paused) return;
            if (TargetDestroyed) { alive = false; return; }
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay - Tolerance) return;
                dt = Math.Max(0, delayElapsed - delay);
                delayElapsed = delay;
            }
            if (!started)
            {
                Start();
                onStart?.Invoke();
                if (!alive) return;
            }
            position += dt;
            while (position >= duration - Tolerance)
            {
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    Finish(true, true);
                    return;
                }
                Apply(Eased(completedLoops - 1, 1));
                onStepComplete?.Invoke();
                if (!alive) return;
                position = Math.Max(0, position - duration);
                if (duration <= 0) break;
            }
            Apply(Eased(completedLoops, duration > 0 ? position / duration : 1));
            onUpdate?.Invoke();
        }

        // Jumps to the end value (the start value after an even number of yoyo loops) and ends the tween.
        internal void Finish(bool withCallbacks, bool stepComplete)
        {
            if (!alive) return;
            if (TargetDestroyed) { alive = false; return; }
            if (!started)
            {
                Start();
                if (withCallbacks) onStart?.Invoke();
            }
            alive = false;
            Apply(Eased(loops > 0 ? loops - 1 : completedLoops, 1));
            if (!withCallbacks) return;
            onUpdate?.Invoke();
            if (stepComplete) onStepComplete?.Invoke();
            onComplete?.Invoke();
        }

        private void Start()
        {
            started = true;
            Prepare();
        }

        // Odd yoyo loops play the eased curve backwards.
        private float Eased(int loop, float t)
        {
            bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            return EaseFormulas.Evaluate(ease, backwards ? 1 - t : t);
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(object target, float duration) : base(target, duration) { }
    }

    // A tween of one value of type T between a start and an end value.
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly Func<T, T, T> add;
        private readonly T endValue;
        private T start, end;
        private bool startFixed, endFixed;

        public ValueTweener(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add) : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
            this.add = add;
        }

        internal override void Prepare()
        {
            if (!startFixed) start = getter();
            if (!endFixed) end = isRelative ? add(start, endValue) : endValue;
        }

        internal override void Apply(float e) => setter(lerp(start, end, e));

        // The given value becomes the start, the current value the end; the start is shown at once.
        internal override void ApplyFrom(bool isRelativeFrom)
        {
            end = getter();
            start = isRelativeFrom ? add(end, endValue) : endValue;
            startFixed = endFixed = true;
            setter(start);
        }

        internal override void FixStartValue(object value)
        {
            start = value is T v ? v : (T)Convert.ChangeType(value, typeof(T));
            startFixed = true;
        }
    }

    // A shake: the value swings back and forth around its start, vibrato swings a second, each swing's direction the
    // last one's reversed give or take up to randomness degrees, its reach within the strength and dying out by the end.
    internal sealed class ShakeTweener : Tweener
    {
        private readonly DOGetter<Vector3> getter;
        private readonly DOSetter<Vector3> setter;
        private readonly Vector3[] offsets;
        private readonly bool snapping;
        private Vector3 start;
        private bool startFixed;

        public ShakeTweener(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration,
            float strength, int vibrato, float randomness, bool ignoreZAxis, bool snapping)
            : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.snapping = snapping;
            ease = Ease.Linear;
            // The first and the last offsets stay zero, so the shake starts and ends at the start value.
            offsets = new Vector3[Math.Max(2, Mathf.RoundToInt(vibrato * duration)) + 1];
            float direction = UnityEngine.Random.Range(0f, 360f) * Mathf.Deg2Rad;
            for (int i = 1; i < offsets.Length - 1; i++)
            {
                direction += (180 + UnityEngine.Random.Range(-randomness, randomness)) * Mathf.Deg2Rad;
                float reach = strength * (offsets.Length - 1 - i) / (offsets.Length - 1);
                float depth = ignoreZAxis ? 0 : UnityEngine.Random.Range(-reach, reach);
                offsets[i] = new Vector3(Mathf.Cos(direction) * reach, Mathf.Sin(direction) * reach, depth);
            }
        }

        internal override void Prepare()
        {
            if (!startFixed) start = getter();
        }

        internal override void Apply(float e)
        {
            float s = e * (offsets.Length - 1);
            int i = Math.Min((int)s, offsets.Length - 2);
            Vector3 offset = offsets[i] + (offsets[i + 1] - offsets[i]) * (s - i);
            Vector3 value = start + offset;
            if (snapping) value = new Vector3(Mathf.RoundToInt(value.x), Mathf.RoundToInt(value.y), Mathf.RoundToInt(value.z));
            setter(value);
        }

        internal override void ApplyFrom(bool isRelativeFrom) { }

        internal override void FixStartValue(object value)
        {
            start = (Vector3)value;
            startFixed = true;
        }
    }
}
