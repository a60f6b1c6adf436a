// A small working replacement for DOTween's shortcut methods (DG.Tweening): the DO... calls the
// game makes on transforms, rect transforms, UI graphics and sprite renderers, each tweening the
// real value, and DOKill. A null target is allowed for DOKill, as the callers expect.
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static readonly Func<Vector3, Vector3, float, Vector3> LerpV3 = (a, b, t) => a + (b - a) * t;
        static readonly Func<Vector3, Vector3, Vector3> AddV3 = (a, b) => a + b;
        static readonly Func<float, float, float, float> LerpF = (a, b, t) => a + (b - a) * t;
        static readonly Func<float, float, float> AddF = (a, b) => a + b;
        static readonly Func<Color, Color, float, Color> LerpC = Color.Lerp;
        static readonly Func<Color, Color, Color> AddC = (a, b) => a + b;

        internal static TweenerCore<Vector3> V3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool snapping = false)
        {
            var t = DOTween.Add(new TweenerCore<Vector3>(target, get, set, end, duration, LerpV3, AddV3));
            t.options.snapping = snapping;
            return t;
        }

        static TweenerCore<float> F(object target, Func<float> get, Action<float> set, float end, float duration) =>
            DOTween.Add(new TweenerCore<float>(target, get, set, end, duration, LerpF, AddF));

        static TweenerCore<Color> C(object target, Func<Color> get, Action<Color> set, Color end, float duration) =>
            DOTween.Add(new TweenerCore<Color>(target, get, set, end, duration, LerpC, AddC));

        static float Snap(float v, bool snapping) => snapping ? Mathf.Round(v) : v;

        public static void DOKill(this Component target)
        {
            if (!(target is null)) DOTween.Kill(target);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            V3(t, () => t.localScale, v => t.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            F(t, () => t.position.x, x => t.position = new Vector3(Snap(x, snapping), t.position.y, t.position.z), endValue, duration);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            F(t, () => t.position.y, y => t.position = new Vector3(t.position.x, Snap(y, snapping), t.position.z), endValue, duration);

        /// <summary>
        /// snapping is ignored here, so the position is never rounded, whereas DOTween rounds it to
        /// whole values when snapping is true.
        /// </summary>
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            V3(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            F(t, () => t.localPosition.x, x => t.localPosition = new Vector3(Snap(x, snapping), t.localPosition.y, t.localPosition.z), endValue, duration);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            F(t, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, Snap(y, snapping), t.localPosition.z), endValue, duration);

        /// <summary>
        /// Euler angles are blended value by value here, so 350 to 10 degrees turns back 340
        /// degrees through 180; DOTween's default rotate mode takes the shortest way, 20 degrees.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) =>
            V3(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration);

        // Shakes the scale around where it started, fading out, and ends where it started.
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Vector3 start = Vector3.zero;
            var tween = V3(t, () => { start = t.localScale; return start; }, v => t.localScale = v, punch, duration);
            tween.ease = Ease.Linear;
            // elasticity is never used here, unlike DOTween, where it sets how far the scale
            // swings back past where it started.
            tween.custom = (a, b, k) => k >= 1 ? start : start + punch * (Mathf.Sin(k * vibrato * Mathf.PI) * (1 - k));
            return tween;
        }

        /// <summary>
        /// snapping is ignored here as well, unlike DOTween, which rounds the position when it is
        /// true.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            V3(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration);

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false) =>
            F(t, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(Snap(x, snapping), t.anchoredPosition.y), endValue, duration);

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false) =>
            F(t, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, Snap(y, snapping)), endValue, duration);

        // Moves to endValue in numJumps arcs of jumpPower height.
        public static Tweener DOJumpAnchorPos(this RectTransform t, Vector2 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            var tween = V3(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration);
            tween.custom = (a, b, k) =>
            {
                float u = k * numJumps % 1f;
                return a + (b - a) * k + new Vector3(0, k >= 1 ? 0 : jumpPower * 4 * u * (1 - u), 0);
            };
            return tween;
        }

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            C(g, () => g.color, c => g.color = c, endValue, duration);

        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            F(g, () => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), endValue, duration);

        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration) =>
            C(r, () => r.color, c => r.color = c, endValue, duration);
    }
}
