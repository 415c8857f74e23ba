// A small working replacement for the DOTween tween library (namespace DG.Tweening), written from
// the scripts' calls, not copied from DOTween: the static entry points and the hidden updater.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        // Tweens created while this is true run on unscaled time.
        public static bool defaultTimeScaleIndependent;
        // Set by the scripts; every tween runs once a frame whatever its update type.
        public static UpdateType defaultUpdateType = UpdateType.Normal;

        internal static readonly List<Tween> tweens = new List<Tween>();
        private static TweenUpdater updater;

        // Creates the hidden updater object if it is not there yet.
        public static void Init()
        {
            if (updater != null) return;
            GameObject go = new GameObject("Tweens");
            UnityEngine.Object.DontDestroyOnLoad(go);
            updater = go.AddComponent<TweenUpdater>();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => To(null, getter, setter, endValue, duration);

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => Add(new ValueTweener<int>(null, getter, setter, endValue, duration,
                (a, b, e) => Mathf.RoundToInt(a + (b - a) * e), (a, b) => a + b));

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
            => Add(new ValueTweener<Vector2>(null, getter, setter, endValue, duration,
                (a, b, e) => a + (b - a) * e, (a, b) => a + b));

        // Tweens only the alpha of a color.
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
            => To(null, () => getter().a, a => { Color c = getter(); c.a = a; setter(c); }, endValue, duration);

        public static Tweener Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, float strength,
            int vibrato = 10, float randomness = 90, bool ignoreZAxis = true)
            => Add(new ShakeTweener(null, getter, setter, duration, strength, vibrato, randomness, ignoreZAxis, false));

        // Kills the tweens made on the target; returns how many.
        public static int Kill(object target)
        {
            int count = 0;
            foreach (Tween t in tweens)
            {
                if (t.alive && t.target != null && ReferenceEquals(t.target, target))
                {
                    t.alive = false;
                    count++;
                }
            }
            return count;
        }

        // Tweens with a target, used by the shortcut extension methods.
        internal static Tweener To(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Add(new ValueTweener<float>(target, getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e, (a, b) => a + b));

        internal static Tweener To(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue,
            float duration, bool shortestAngles = false)
            => Add(new ValueTweener<Vector3>(target, getter, setter, endValue, duration,
                shortestAngles ? LerpAngles : (a, b, e) => a + (b - a) * e, (a, b) => a + b));

        internal static Tweener To(object target, DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
            => Add(new ValueTweener<Color>(target, getter, setter, endValue, duration,
                (a, b, e) => new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a)));

        internal static Tweener Add(Tweener tween)
        {
            Init();
            tweens.Add(tween);
            return tween;
        }

        // Advances every live tween by one frame and drops the finished ones.
        internal static void Update()
        {
            int count = tweens.Count;
            for (int i = 0; i < count; i++)
            {
                Tween t = tweens[i];
                t.Advance(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            tweens.RemoveAll(t => !t.alive);
        }

        private static Vector3 LerpAngles(Vector3 a, Vector3 b, float e)
            => new Vector3(a.x + Mathf.DeltaAngle(a.x, b.x) * e, a.y + Mathf.DeltaAngle(a.y, b.y) * e, a.z + Mathf.DeltaAngle(a.z, b.z) * e);
    }

    // The hidden kept object that advances the tweens each frame.
    public class TweenUpdater : MonoBehaviour
    {
        private void Update() => DOTween.Update();
    }
}
