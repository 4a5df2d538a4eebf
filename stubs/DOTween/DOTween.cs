// Stand-in for DOTween (DG.Tweening): a scheduler ticked by the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// This stub has only these eases, while DOTween's Ease has many more; Linear, which has no
    /// case in Eval, falls back to plain t.
    /// </summary>
    public enum Ease { Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InExpo, OutExpo, InOutExpo, OutCirc, OutElastic, InBack, OutBack, InOutBack, OutBounce }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Full3D, Sidescroller2D }
    public enum RotateMode { Fast }

    /// <summary>A timed animation: delay, then `loops` cycles of `duration` seconds, eased.</summary>
    public abstract class Tween
    {
        internal object target, id;
        internal float delay, waited, duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal bool unscaled, relative, speedBased, started, completed, killed, paused, backwards, nested, autoKill = true;
        internal TweenCallback onStart, onComplete, onKill, onUpdate;

        internal float Full => loops < 0 ? float.PositiveInfinity : duration * loops;
        internal bool Done => loops >= 0 && elapsed >= Full;
        internal virtual void Startup() { }
        internal abstract void Render(float k, int loop);

        /// <summary>Moves to `pos` seconds after the delay, starting the tween first if needed.</summary>
        internal void Goto(float pos)
        {
            if (!started) { started = true; Startup(); onStart?.Invoke(); }
            elapsed = Math.Max(0, Math.Min(pos, Full));
            int loop = 0;
            float local = 1;
            if (duration > 0)
            {
                loop = (int)(elapsed / duration);
                local = elapsed / duration - loop;
                if (loops >= 0 && loop >= loops) { loop = loops - 1; local = 1; }
            }
            else if (loops > 0) loop = loops - 1;
            if (loopType == LoopType.Yoyo && (loop & 1) == 1) local = 1 - local;
            Render(curve != null && curve.length > 0 ? curve.Evaluate(local) : Eval(ease, local), loop);
            onUpdate?.Invoke();
        }

        internal void Advance(float dt)
        {
            if (backwards)
            {
                Goto(elapsed - dt);
                completed = false;
                if (elapsed <= 0) paused = true;
                return;
            }
            if (waited < delay)
            {
                waited += dt;
                if (waited < delay) return;
                dt = waited - delay;
                waited = delay;
            }
            Goto(elapsed + dt);
            if (Done && !killed) Finish();
        }

        internal void Finish()
        {
            if (completed) return;
            completed = true;
            onComplete?.Invoke();
            if (nested) return;
            if (autoKill) DoKill(); else paused = true;
        }

        internal void DoComplete()
        {
            if (killed || loops < 0) return;
            waited = delay;
            backwards = false;
            for (int i = 0; i < 100 && !Done && !killed; i++) Goto(Full);
            if (!killed) Finish();
        }

        internal virtual void DoKill()
        {
            if (killed) return;
            killed = true;
            DOTween.active.Remove(this);
            onKill?.Invoke();
        }

        internal static float Eval(Ease e, float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1, p = MathF.PI;
            if (t >= 1) return 1;
            switch (e)
            {
                case Ease.InSine: return 1 - MathF.Cos(t * p / 2);
                case Ease.OutSine: return MathF.Sin(t * p / 2);
                case Ease.InOutSine: return (1 - MathF.Cos(p * t)) / 2;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2 - t);
                case Ease.InOutQuad: return t < .5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InExpo: return t <= 0 ? 0 : MathF.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return 1 - MathF.Pow(2, -10 * t);
                case Ease.InOutExpo: return t <= 0 ? 0 : t < .5f ? MathF.Pow(2, 20 * t - 10) / 2 : (2 - MathF.Pow(2, 10 - 20 * t)) / 2;
                case Ease.OutCirc: return MathF.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.OutElastic: return t <= 0 ? 0 : MathF.Pow(2, -10 * t) * MathF.Sin((t * 10 - .75f) * 2 * p / 3) + 1;
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: { float u = t - 1; return 1 + c3 * u * u * u + c1 * u * u; }
                case Ease.InOutBack:
                {
                    const float c2 = c1 * 1.525f;
                    float u = 2 * t;
                    return t < .5f ? u * u * ((c2 + 1) * u - c2) / 2 : ((u - 2) * (u - 2) * ((c2 + 1) * (u - 2) + c2) + 2) / 2;
                }
                case Ease.OutBounce:
                {
                    const float n = 7.5625f, d = 2.75f;
                    if (t < 1 / d) return n * t * t;
                    if (t < 2 / d) { t -= 1.5f / d; return n * t * t + .75f; }
                    if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + .9375f; }
                    t -= 2.625f / d;
                    return n * t * t + .984375f;
                }
                default: return t;
            }
        }
    }

    /// <summary>A tween of one value: `setup` captures the start, `apply` renders an eased fraction.</summary>
    public class Tweener : Tween
    {
        internal Action setup;
        internal Action<float, int> apply;
        internal Action<bool> from;
        internal Func<float> length;
        internal Action<float> lookAt;

        internal override void Startup()
        {
            setup?.Invoke();
            if (speedBased) duration = duration > 0 && length != null ? length() / duration : 0;
        }

        internal override void Render(float k, int loop)
        {
            if (target is UnityEngine.Object o && o == null) return;
            apply(k, loop);
        }
    }

    /// <summary>A timeline of nested tweens and callbacks, each placed at a time.</summary>
    public class Sequence : Tween
    {
        internal class Item { public float at; public Tween tween; public TweenCallback callback; public bool fired; }
        readonly List<Item> items = new List<Item>();
        List<Item> order = new List<Item>();
        internal float lastAt;
        int lastLoop;

        internal Sequence() { ease = Ease.Linear; }

        internal void Add(float at, Tween t, TweenCallback cb)
        {
            if (killed) return;
            if (t != null)
            {
                if (t.nested || t.killed) return;
                t.nested = true;
                DOTween.active.Remove(t);
                lastAt = at;
                duration = Math.Max(duration, at + t.delay + t.Full);
            }
            else duration = Math.Max(duration, at);
            items.Add(new Item { at = at, tween = t, callback = cb });
            order = items.OrderBy(i => i.at).ToList();
        }

        internal override void Render(float k, int loop)
        {
            if (loop > lastLoop)
            {
                Play(1);
                foreach (var it in items) { it.fired = false; if (it.tween != null) it.tween.completed = false; }
                lastLoop = loop;
            }
            Play(k);
        }

        void Play(float k)
        {
            float pos = duration > 0 ? Math.Max(0, Math.Min(1, k)) * duration : 0;
        again:
            var snapshot = order;
            foreach (var it in snapshot)
            {
                if (killed) return;
                if (it.callback != null)
                {
                    if (!it.fired && pos >= it.at) { it.fired = true; it.callback(); }
                }
                else if (!it.tween.killed && !it.tween.completed && pos >= it.at + it.tween.delay)
                {
                    it.tween.Goto(pos - it.at - it.tween.delay);
                    if (it.tween.Done) it.tween.Finish();
                }
                if (order != snapshot) goto again;
            }
        }

        internal override void DoKill()
        {
            if (killed) return;
            base.DoKill();
            foreach (var it in items) it.tween?.DoKill();
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        static int lastFrame;

        /// <summary>Engine.Reset sets the frame count back: tweens left from before it are dropped silently.</summary>
        static void Sync()
        {
            if (Time.frameCount < lastFrame) { foreach (var t in active) t.killed = true; active.Clear(); }
            lastFrame = Time.frameCount;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            Sync();
            Engine.Ticked -= Tick;
            Engine.Ticked += Tick;
            active.Add(t);
            return t;
        }

        internal static Tweener Make<T>(object target, DOGetter<T> get, DOSetter<T> set, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, T> fix = null)
        {
            var t = new Tweener { target = target, duration = duration };
            T s = default, e = endValue;
            bool fixedFrom = false;
            t.setup = () =>
            {
                if (fixedFrom) return;
                s = get();
                e = t.relative ? add(s, e) : fix != null ? fix(s, e) : e;
            };
            t.apply = (k, loop) =>
            {
                float x = t.loopType == LoopType.Incremental ? loop + k : k;
                set(x == 1 ? e : lerp(s, e, x));
            };
            t.from = rel =>
            {
                var now = get();
                s = rel ? add(now, e) : e;
                e = now;
                fixedFrom = true;
                set(s);
            };
            t.length = () => (s, e) switch
            {
                (Vector3 a, Vector3 b) => (b - a).magnitude,
                (float a, float b) => Math.Abs(b - a),
                _ => 0
            };
            return Add(t);
        }

        static void Tick()
        {
            Sync();
            foreach (var t in active.ToArray())
            {
                if (t.killed || t.paused) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.DoKill(); continue; }
                try { t.Advance(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e) { Debug.LogWarning("DOTween: a tween callback threw, the tween is killed: " + e); t.DoKill(); }
            }
        }

        static int Each(object targetOrId, Action<Tween> act)
        {
            if (targetOrId == null) return 0;
            var found = active.Where(t => !t.killed && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId))).ToList();
            foreach (var t in found) act(t);
            return found.Count;
        }

        public static Sequence Sequence() => Add(new Sequence());

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Make(null, getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k, (a, b) => a + b);

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            Make(null, getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k, (a, b) => a + b);

        public static int Kill(object targetOrId, bool complete = false) => Each(targetOrId, t => t.Kill(complete));

        /// <summary>
        /// withCallbacks is ignored in this stub, so completing a Sequence always fires its
        /// inserted callbacks. In DOTween those fire only when withCallbacks is true.
        /// </summary>
        public static int Complete(object targetOrId, bool withCallbacks = false) => Each(targetOrId, t => t.DoComplete());
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t) { s.Add(s.duration, t, null); return s; }
        public static Sequence Join(this Sequence s, Tween t) { s.Add(s.lastAt, t, null); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(atPosition, t, null); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { if (!s.killed) s.duration += interval; return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.Add(s.duration, null, callback); return s; }
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { s.Add(atPosition, null, callback); return s; }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.curve = curve; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetSpeedBased<T>(this T t) where T : Tween { t.speedBased = true; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }

        /// <summary>Jumps the target to the given value now and tweens it back to where it was.</summary>
        public static Tweener From(this Tweener t, bool isRelative = false)
        {
            if (!t.started) t.from?.Invoke(isRelative || t.relative);
            return t;
        }

        /// <summary>Path tweens: turns the target along the path, looking `lookAhead` of it ahead.</summary>
        public static Tweener SetLookAt(this Tweener t, float lookAhead, bool? stableZRotation = null) { t.lookAt?.Invoke(lookAhead); return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            if (complete) t.DoComplete();
            t.DoKill();
        }

        public static void Complete(this Tween t) => Complete(t, false);
        /// <summary>
        /// As in DOTween.Complete here, withCallbacks is ignored and nested Sequence callbacks
        /// always fire.
        /// </summary>
        public static void Complete(this Tween t, bool withCallbacks) { if (t != null) t.DoComplete(); }
        public static bool IsActive(this Tween t) => t != null && !t.killed;
        public static bool IsPlaying(this Tween t) => t.IsActive() && !t.paused && !t.completed;
    }
}
