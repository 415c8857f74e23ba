// A small working replacement for the DOTween tween library (namespace DG.Tweening), written from
// the scripts' calls, not copied from DOTween: the enums, the delegates and the easing formulas.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, InCubic, OutCubic, OutExpo, OutElastic, InOutSine, InBack, OutBack }

    public enum LoopType { Restart, Yoyo }

    // Every update type is advanced once per frame.
    public enum UpdateType { Normal, Fixed }

    // Fast turns each Euler angle the shortest way.
    public enum RotateMode { Fast }

    internal static class EaseFormulas
    {
        private const float Back = 1.70158f;

        // Maps the time fraction t (0..1) to the eased fraction; 0 and 1 map exactly to 0 and 1.
        public static float Evaluate(Ease ease, float t)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            float u = 1 - t;
            switch (ease)
            {
                case Ease.OutQuad: return 1 - u * u;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - u * u * u;
                case Ease.OutExpo: return 1 - (float)System.Math.Pow(2, -10 * t);
                case Ease.OutElastic:
                    return (float)(System.Math.Pow(2, -10 * t) * System.Math.Sin((10 * t - 0.75) * 2 * System.Math.PI / 3)) + 1;
                case Ease.InOutSine: return (float)(1 - System.Math.Cos(System.Math.PI * t)) / 2;
                case Ease.InBack: return (Back + 1) * t * t * t - Back * t * t;
                case Ease.OutBack: return 1 - (Back + 1) * u * u * u + Back * u * u;
                default: return t;
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T newValue);
}
