// Working replacement of DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions and the UI
// ones): DOMove*, DOLocalMove*, DOScale*, DOAnchorPos*, DOFade, DOKill, as the callers in src/ use them.
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener F(object target, DOGetter<float> get, DOSetter<float> set, float end, float duration) =>
            TweenManager.Register(new ValueTweener<float>(target, get, set, end, duration, EaseMath.Lerp, EaseMath.Dist));

        static Tweener V(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration) =>
            TweenManager.Register(new ValueTweener<Vector3>(target, get, set, end, duration,
                (a, b, e) => new Vector3(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e, a.z + (b.z - a.z) * e),
                (a, b) => (b - a).magnitude));

        // Transform: world position
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            V(t, () => t.position, v => t.position = v, endValue, duration);
        /// <summary>
        /// In this stub, snapping is ignored by every move and anchor tween, so values stay
        /// fractional; DOTween rounds them to whole numbers when snapping is true.
        /// </summary>
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            F(t, () => t.position.x, x => { var p = t.position; p.x = x; t.position = p; }, endValue, duration);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            F(t, () => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, endValue, duration);
        public static Tweener DOMoveZ(this Transform t, float endValue, float duration, bool snapping = false) =>
            F(t, () => t.position.z, z => { var p = t.position; p.z = z; t.position = p; }, endValue, duration);

        // Transform: local position
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            V(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            F(t, () => t.localPosition.x, x => { var p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, duration);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            F(t, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration);

        // Transform: local scale
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            V(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScaleX(this Transform t, float endValue, float duration) =>
            F(t, () => t.localScale.x, x => { var s = t.localScale; s.x = x; t.localScale = s; }, endValue, duration);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
            F(t, () => t.localScale.y, y => { var s = t.localScale; s.y = y; t.localScale = s; }, endValue, duration);

        // RectTransform: anchored position
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false) =>
            F(t, () => t.anchoredPosition.x, x => { var p = t.anchoredPosition; p.x = x; t.anchoredPosition = p; }, endValue, duration);
        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false) =>
            F(t, () => t.anchoredPosition.y, y => { var p = t.anchoredPosition; p.y = y; t.anchoredPosition = p; }, endValue, duration);

        // Alpha
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) =>
            F(g, () => g.alpha, a => g.alpha = a, endValue, duration);
        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            F(g, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, endValue, duration);
        public static Tweener DOFade(this SpriteRenderer g, float endValue, float duration) =>
            F(g, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, endValue, duration);

        /// <summary>Kills the tweens started on this target (their OnComplete is not called).</summary>
        public static int DOKill(this Component target, bool complete = false) => TweenManager.KillTarget(target, complete);
        public static int DOKill(this Material target, bool complete = false) => TweenManager.KillTarget(target, complete);
    }
}
