// Stand-in for the DOTween tween library (DG.Tweening): written from the game's callers, not from DOTween's source.
// The shortcuts that make a tween on a Transform or a UI Text.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return Play(new Tweener(target, duration, () => from = target.position, e => target.position = Lerp(from, endValue, e)));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return Play(new Tweener(target, duration, () => from = target.localPosition, e => target.localPosition = Lerp(from, endValue, e)));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return Play(new Tweener(target, duration, () => from = target.localScale, e => target.localScale = Lerp(from, endValue, e)));
        }

        /// <summary>Moves to endValue in numJumps arcs of height jumpPower (a negative power dips the arcs down).</summary>
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Vector3 from = default;
            int jumps = Mathf.Max(1, numJumps);
            return Play(new Tweener(target, duration, () => from = target.position, e =>
            {
                float f = e * jumps;
                f -= Mathf.Floor(f);
                if (e >= 1f) f = 0f;
                target.position = Lerp(from, endValue, e) + Vector3.up * (jumpPower * 4f * f * (1f - f));
            }));
        }

        /// <summary>Turns by byValue (Euler degrees) around the world axes, adding to any other rotation running at the same time.</summary>
        public static Tweener DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode)
        {
            float done = 0f;
            return Play(new Tweener(target, duration, () => { }, e =>
            {
                target.rotation = Quaternion.Euler(byValue * (e - done)) * target.rotation;
                done = e;
            }));
        }

        /// <summary>Fades the text's alpha to endValue.</summary>
        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            float from = 0f;
            return Play(new Tweener(target, duration, () => from = target.color.a, e =>
            {
                Color c = target.color;
                c.a = from + (endValue - from) * e;
                target.color = c;
            }));
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float e) { return a + (b - a) * e; }

        private static Tweener Play(Tweener t) { DOTween.Add(t); return t; }
    }
}
