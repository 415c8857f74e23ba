// A small working replacement for the DOTween tween library (namespace DG.Tweening), written from
// the scripts' calls, not copied from DOTween: the settings and controls called on a tween.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        // loops = -1 repeats forever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops < 0 ? -1 : System.Math.Max(1, loops);
            t.loopType = loopType;
            return t;
        }

        // The end value becomes the start value plus the given one.
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            t.isRelative = isRelative;
            return t;
        }

        // The given value becomes the start, the current value the end; the start is applied at once.
        public static T From<T>(this T t) where T : Tween => From(t, false);

        public static T From<T>(this T t, bool isRelative) where T : Tween
        {
            t.ApplyFrom(isRelative);
            return t;
        }

        // Every update type runs once a frame.
        public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween => t;

        // True runs the tween on unscaled time.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T ChangeStartValue<T>(this T t, object newStartValue) where T : Tween
        {
            t.FixStartValue(newStartValue);
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        // Called at the end of each loop.
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStepComplete = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    // Controls; each does nothing on a null tween.
    public static class TweenExtensions
    {
        // Jumps to the end without callbacks.
        public static void Complete(this Tween t) => Complete(t, false);

        public static void Complete(this Tween t, bool withCallbacks) => t?.Finish(withCallbacks, false);

        public static void Kill(this Tween t)
        {
            if (t != null) t.alive = false;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null) t.paused = true;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null) t.paused = false;
            return t;
        }
    }
}
