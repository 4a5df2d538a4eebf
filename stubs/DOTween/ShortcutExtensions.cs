// Stand-in for DOTween's shortcut tweens (DG.Tweening.ShortcutExtensions and its UI and audio modules; TMP text fades as a Graphic).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>Samples a Linear or Catmull-Rom path through points, by length.</summary>
    public static class PathSampler
    {
        public static Vector3 Point(Vector3[] p, PathType type, float k)
        {
            if (p.Length == 1 || k <= 0) return p[0];
            if (k >= 1) return p[p.Length - 1];
            float f = k * (p.Length - 1);
            int i = (int)f;
            float u = f - i;
            if (type == PathType.Linear) return p[i] + (p[i + 1] - p[i]) * u;
            Vector3 a = p[Math.Max(i - 1, 0)], b = p[i], c = p[i + 1], d = p[Math.Min(i + 2, p.Length - 1)];
            return ((b * 2f) + (c - a) * u + (a * 2f - b * 5f + c * 4f - d) * (u * u) + (b * 3f - a - c * 3f + d) * (u * u * u)) * 0.5f;
        }

        public static float Length(Vector3[] p, PathType type)
        {
            float len = 0;
            Vector3 prev = p[0];
            for (int i = 1; i <= 50; i++) { var q = Point(p, type, i / 50f); len += (q - prev).magnitude; prev = q; }
            return len;
        }
    }
}

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener F(object target, DOGetter<float> get, DOSetter<float> set, float end, float duration) =>
            DOTween.Make(target, get, set, end, duration, (a, b, k) => a + (b - a) * k, (a, b) => a + b);

        static Tweener V3(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration, Func<Vector3, Vector3, Vector3> fix = null) =>
            DOTween.Make(target, get, set, end, duration, (a, b, k) => a + (b - a) * k, (a, b) => a + b, fix);

        static Tweener C(object target, DOGetter<Color> get, DOSetter<Color> set, Color end, float duration) =>
            DOTween.Make(target, get, set, end, duration, (a, b, k) => a + (b - a) * k, (a, b) => a + b);

        static Tweener Alpha(object target, DOGetter<Color> get, DOSetter<Color> set, float end, float duration) =>
            F(target, () => get().a, a => { var c = get(); c.a = a; set(c); }, end, duration);

        static Vector3 With(Vector3 v, int axis, float x) => axis == 0 ? new Vector3(x, v.y, v.z) : new Vector3(v.x, x, v.z);

        static float Delta(float a, float b) { float d = (b - a) % 360; return d > 180 ? d - 360 : d < -180 ? d + 360 : d; }

        static Vector3 Shortest(Vector3 a, Vector3 b) => a + new Vector3(Delta(a.x, b.x), Delta(a.y, b.y), Delta(a.z, b.z));

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        /// <summary>
        /// Every snapping argument in this stub is ignored, while DOTween rounds the tweened values
        /// to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            V3(target, () => target.position, v => target.position = v, endValue, duration);
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            F(target, () => target.position.x, x => target.position = With(target.position, 0, x), endValue, duration);
        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            F(target, () => target.position.y, x => target.position = With(target.position, 1, x), endValue, duration);
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            F(target, () => target.localPosition.x, x => target.localPosition = With(target.localPosition, 0, x), endValue, duration);
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            F(target, () => target.localPosition.y, x => target.localPosition = With(target.localPosition, 1, x), endValue, duration);
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            V3(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScaleX(this Transform target, float endValue, float duration) =>
            F(target, () => target.localScale.x, x => target.localScale = With(target.localScale, 0, x), endValue, duration);
        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            F(target, () => target.localScale.y, x => target.localScale = With(target.localScale, 1, x), endValue, duration);
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            V3(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, Shortest);
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            V3(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, Shortest);

        /// <summary>Moves along the current position followed by `path`; speed-based, `duration` is units per second.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // pathMode, resolution and gizmoColor are ignored in this stub. DOTween uses
            // resolution to set how finely curved paths are subdivided.
            var t = new Tweener { target = target, duration = duration };
            Vector3[] pts = null;
            float look = -1;
            t.setup = () =>
            {
                pts = new Vector3[path.Length + 1];
                pts[0] = target.position;
                path.CopyTo(pts, 1);
            };
            t.length = () => PathSampler.Length(pts, pathType);
            t.lookAt = a => look = a;
            t.apply = (k, loop) =>
            {
                var p = PathSampler.Point(pts, pathType, k);
                if (look >= 0)
                {
                    var d = PathSampler.Point(pts, pathType, Math.Min(1, k + look)) - p;
                    if (d.sqrMagnitude > 0) target.eulerAngles = new Vector3(0, 0, MathF.Atan2(d.y, d.x) * 180 / MathF.PI);
                }
                target.position = p;
            };
            return DOTween.Add(t);
        }

        static Sequence Jump(Transform target, bool local, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            var s = DOTween.Sequence();
            Vector3 start = default;
            var t = new Tweener { target = target, duration = duration, ease = Ease.Linear };
            t.setup = () => start = local ? target.localPosition : target.position;
            t.apply = (k, loop) =>
            {
                float f = k * Math.Max(1, numJumps) % 1;
                var p = k >= 1 ? endValue : start + (endValue - start) * k + Vector3.up * (jumpPower * 4 * f * (1 - f));
                if (local) target.localPosition = p; else target.position = p;
            };
            return s.Append(DOTween.Add(t));
        }

        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) =>
            Jump(target, false, endValue, jumpPower, numJumps, duration);
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) =>
            Jump(target, true, endValue, jumpPower, numJumps, duration);

        /// <summary>Shakes around the start position (deterministically) and ends there.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90,
            bool snapping = false, bool fadeOut = true)
        {
            // randomness and snapping are ignored in this stub, and z never moves: the offset
            // follows fixed sine waves. DOTween picks shake directions at random within randomness
            // degrees.
            Vector3 s = default;
            var t = new Tweener { target = target, duration = duration };
            t.setup = () => s = target.position;
            t.apply = (k, loop) =>
            {
                float a = k * vibrato * 2 * MathF.PI, amp = k >= 1 ? 0 : fadeOut ? 1 - k : 1;
                target.position = s + new Vector3(strength.x * MathF.Sin(a), strength.y * MathF.Sin(a * 1.3f + 1), 0) * amp;
            };
            return DOTween.Add(t);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90,
            bool snapping = false, bool fadeOut = true) =>
            DOShakePosition(target, duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);

        /// <summary>Swings the rotation by `punch` back and forth, ending where it started.</summary>
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            // elasticity is ignored in this stub: the swing always goes past the start by up to
            // the full punch on both sides and fades linearly. In DOTween, elasticity sets how far
            // past the start rotation the swing goes back, from 0 (not past it) to 1 (a full
            // opposite swing).
            Vector3 s = default;
            var t = new Tweener { target = target, duration = duration };
            t.setup = () => s = target.localEulerAngles;
            t.apply = (k, loop) => target.localEulerAngles = k >= 1 ? s : s + punch * (MathF.Sin(k * (vibrato + 1) * MathF.PI) * (1 - k));
            return DOTween.Add(t);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            DOTween.Make(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, (a, b, k) => a + (b - a) * k, (a, b) => a + b);
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            F(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            C(target, () => target.color, c => target.color = c, endValue, duration);
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            F(target, () => target.fillAmount, x => target.fillAmount = x, endValue, duration);
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            F(target, () => target.alpha, x => target.alpha = x, endValue, duration);
        public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
            F(target, () => target.volume, x => target.volume = x, endValue, duration);
        public static Tweener DOPitch(this AudioSource target, float endValue, float duration) =>
            F(target, () => target.pitch, x => target.pitch = x, endValue, duration);
        public static Tweener DOCutoffFrequency(this AudioLowPassFilter target, float endValue, float duration) =>
            F(target, () => target.cutoffFrequency, x => target.cutoffFrequency = x, endValue, duration);
        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration) =>
            F(target, () => target.orthographicSize, x => target.orthographicSize = x, endValue, duration);
        public static Tweener DORect(this Camera target, Rect endValue, float duration) =>
            DOTween.Make(target, () => target.rect, r => target.rect = r, endValue, duration,
                (a, b, k) => new Rect(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k, a.width + (b.width - a.width) * k, a.height + (b.height - a.height) * k),
                (a, b) => new Rect(a.x + b.x, a.y + b.y, a.width + b.width, a.height + b.height));
    }
}
