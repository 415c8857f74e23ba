// A small working replacement for the DOTween tween library (namespace DG.Tweening), written from
// the scripts' calls, not copied from DOTween: the DO... shortcuts on Unity objects.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
            => DOTween.To(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration);

        /// <summary>
        /// The end volume goes to the tween unclamped in this stub, unlike DOTween, which clamps it
        /// to 0..1 first. A fade to 2 over 1 s therefore reaches full volume early here, since
        /// Unity clamps the volume.
        /// </summary>
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
            => DOTween.To(target, () => target.volume, v => target.volume = v, endValue, duration);

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
            => DOTween.To(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
            => DOTween.To(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTween.To(target, () => target.localScale, s => target.localScale = s, endValue, duration);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
            => DOTween.To(target, () => target.localScale.x, x => { Vector3 s = target.localScale; s.x = x; target.localScale = s; }, endValue, duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
            => DOTween.To(target, () => target.localScale.y, y => { Vector3 s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
            => DOTween.To(target, () => target.position.x, x => { Vector3 p = target.position; p.x = x; target.position = p; }, endValue, duration);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
            => DOTween.To(target, () => target.localPosition.x, x => { Vector3 p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
            => DOTween.To(target, () => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration);

        // Fast turns each angle the shortest way.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => DOTween.To(target, () => target.localEulerAngles, r => target.localEulerAngles = r, endValue, duration, true);

        // Shakes the local position and puts it back at the end.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool snapping = false)
            => DOTween.Add(new ShakeTweener(target, () => target.localPosition, p => target.localPosition = p, duration,
                strength, vibrato, randomness, true, snapping));
    }
}
