// Working replacement of DOTween (DG.Tweening): tweens, sequences, eases and the frame driver,
// written for the callers in src/. Tweens play on their own, are updated on the engine's frames by a
// hidden behaviour, read their start values when they start (after their delay), and are killed
// silently when their target object has been destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash
    }

    /// <summary>A tween or sequence. Time runs from 0 (its delay first, then each loop in turn).</summary>
    public abstract class Tween
    {
        internal object target;
        internal float delay, duration;
        internal int loops = 1;                 // -1: endless
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool speedBased, started, completed, killed, nested, ignoreTimeScale;
        internal float time;                    // elapsed, delay included
        internal int completedLoops;
        internal TweenCallback onComplete, onStepComplete;

        /// <summary>Whole length (delay and all loops); infinity when endless.</summary>
        internal float FullDuration => loops < 0 ? float.PositiveInfinity : delay + duration * loops;

        internal virtual void Startup() { }
        internal abstract void Render(float easedFraction, float rawFraction);
        internal virtual void OnLoopRestart() { }

        internal bool TargetGone() => target is UnityEngine.Object o && o == null;

        /// <summary>Moves the tween to time t (never before its last time, except after a rewind).</summary>
        internal void SetTime(float t)
        {
            if (killed || completed) return;
            if (TargetGone()) { killed = true; return; }
            time = t;
            if (t < delay) return;
            if (!started)
            {
                started = true;
                Startup();
            }
            float local = t - delay;
            int done = duration <= 0f
                ? (loops < 0 ? completedLoops + 1 : loops)
                : (int)Math.Floor((local + 1e-5f) / duration);   // tolerance for summed frame steps
            if (loops >= 0 && done > loops) done = loops;
            while (completedLoops < done)
            {
                RenderLoop(completedLoops, 1f);
                completedLoops++;
                onStepComplete?.Invoke();
                if (killed) return;
                if (loops >= 0 && completedLoops >= loops)
                {
                    completed = true;
                    onComplete?.Invoke();
                    if (!nested) killed = true;
                    return;
                }
                OnLoopRestart();
            }
            float frac = duration <= 0f ? 1f : Mathf.Clamp01((local - completedLoops * duration) / duration);
            RenderLoop(completedLoops, frac);
        }

        void RenderLoop(int loopIndex, float frac)
        {
            if (TargetGone()) { killed = true; return; }
            if (loopType == LoopType.Yoyo && (loopIndex & 1) == 1) frac = 1f - frac;
            Render(EaseMath.Evaluate(ease, frac), frac);
        }

        /// <summary>Back to time 0 (used when an enclosing sequence loops).</summary>
        internal virtual void Rewind()
        {
            time = 0f;
            completedLoops = 0;
            completed = false;
        }
    }

    /// <summary>A tween of one value from its start (read at start) to an end value.</summary>
    public abstract class Tweener : Tween { }

    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Core.DOGetter<T> getter;
        readonly Core.DOSetter<T> setter;
        readonly T end;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, float> distance;
        T start;

        internal ValueTweener(object target, Core.DOGetter<T> getter, Core.DOSetter<T> setter, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, float> distance)
        {
            this.target = target; this.getter = getter; this.setter = setter; this.end = end;
            this.duration = duration; this.lerp = lerp; this.distance = distance;
        }

        internal override void Startup()
        {
            start = getter();
            if (speedBased) duration = duration > 0f ? distance(start, end) / duration : 0f;
        }

        internal override void Render(float eased, float raw) => setter(lerp(start, end, eased));

        internal override void Rewind()
        {
            if (started && !TargetGone()) setter(start);
            base.Rewind();
        }
    }

    /// <summary>A tween that only waits (DOVirtual.DelayedCall, sequence intervals).</summary>
    internal sealed class WaitTween : Tweener
    {
        internal WaitTween(float duration) { this.duration = duration; ease = Ease.Linear; }
        internal override void Render(float eased, float raw) { }
    }

    /// <summary>A timeline of tweens placed one after another (Append) or at given times (Insert).</summary>
    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        float lastStart, end;

        internal Sequence() { ease = Ease.Linear; }

        static float Length(Tween t) => t.loops < 0 ? t.delay + t.duration : t.FullDuration;

        Sequence Add(float at, Tween t)
        {
            if (t == null) return this;
            TweenManager.Detach(t);
            t.nested = true;
            int i = items.Count;
            while (i > 0 && items[i - 1].at > at) i--;   // kept in timeline order
            items.Insert(i, (at, t));
            lastStart = at;
            end = Math.Max(end, at + Length(t));
            return this;
        }

        public Sequence Append(Tween t) => Add(end, t);
        public Sequence Join(Tween t) => Add(lastStart, t);
        public Sequence Insert(float atPosition, Tween t) => Add(atPosition, t);
        public Sequence AppendInterval(float interval) { end += interval; return this; }

        internal override void Startup()
        {
            float e = end;
            foreach (var (at, t) in items) e = Math.Max(e, at + Length(t));
            duration = e;
        }

        internal override void Render(float eased, float raw)
        {
            float seqTime = eased * duration;
            foreach (var (at, t) in items.ToArray())
            {
                if (t.killed || t.completed) continue;
                // An item starts (reads its start values) only once the timeline reaches it; at the
                // end of a loop every item is brought to its end.
                if (raw >= 1f) t.SetTime(Length(t));
                else if (seqTime >= at) t.SetTime(seqTime - at);
                if (killed) return;
            }
        }

        internal override void OnLoopRestart()
        {
            for (int i = items.Count - 1; i >= 0; i--) if (!items[i].tween.killed) items[i].tween.Rewind();
        }

        internal override void Rewind()
        {
            OnLoopRestart();
            base.Rewind();
        }

        internal void KillNested()
        {
            foreach (var (_, t) in items) { t.killed = true; if (t is Sequence s) s.KillNested(); }
        }
    }

    /// <summary>Keeps the playing tweens and updates them once a frame from a hidden behaviour.</summary>
    internal static class TweenManager
    {
        static readonly List<Tween> active = new List<Tween>();
        static DOTweenComponent runner;

        internal static T Register<T>(T t) where T : Tween
        {
            EnsureRunner();
            active.Add(t);
            return t;
        }

        internal static void Detach(Tween t) => active.Remove(t);

        static void EnsureRunner()
        {
            if (runner != null) return;
            if (!ReferenceEquals(runner, null)) active.Clear(); // the engine was reset: the old world's tweens go too
            var go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<DOTweenComponent>();
        }

        internal static void Update(DOTweenComponent from, float dt, float unscaledDt)
        {
            if (from != runner) return;
            var snapshot = active.ToArray();
            List<Exception> errors = null;
            foreach (var t in snapshot)
            {
                if (t.killed) continue;
                // A throwing callback or setter kills its tween; the others still run this frame and
                // the exception then goes to the engine like any thrown from an Update.
                try { t.SetTime(t.time + (t.ignoreTimeScale ? unscaledDt : dt)); }
                catch (Exception e) { t.killed = true; (errors ??= new List<Exception>()).Add(e); }
            }
            active.RemoveAll(t => t.killed);
            if (errors != null)
            {
                if (errors.Count == 1) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(errors[0]).Throw();
                throw new AggregateException(errors);
            }
        }

        internal static void Kill(Tween t)
        {
            t.killed = true;
            if (t is Sequence s) s.KillNested();
            active.Remove(t);
        }

        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (var t in active.ToArray())
            {
                if (t.killed || !Equals(t.target, target)) continue;
                t.Kill(complete);
                n++;
            }
            return n;
        }

        internal static int KillAll()
        {
            int n = active.Count;
            foreach (var t in active.ToArray()) Kill(t);
            active.Clear();
            return n;
        }
    }

    /// <summary>The hidden behaviour that drives tweens on the engine's frames.</summary>
    public sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() => TweenManager.Update(this, Time.deltaTime, Time.unscaledDeltaTime);
    }

    public static class DOTween
    {
        public static Sequence Sequence() => TweenManager.Register(new Sequence());

        public static Tweener To(Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration) =>
            TweenManager.Register(new ValueTweener<float>(null, getter, setter, endValue, duration, EaseMath.Lerp, EaseMath.Dist));

        public static int Kill(object targetOrId, bool complete = false) => TweenManager.KillTarget(targetOrId, complete);
        public static int KillAll(bool complete = false) => TweenManager.KillAll();
    }

    public static class DOVirtual
    {
        /// <summary>Calls back after delay; with SetLoops it calls back at the end of each loop.</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var t = new WaitTween(delay) { onStepComplete = callback, ignoreTimeScale = ignoreTimeScale };
            return TweenManager.Register(t);
        }
    }

    /// <summary>Settings and controls chained on tweens (null-safe where DOTween's are).</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null) t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t != null) { t.loops = loops < 0 ? -1 : Math.Max(1, loops); t.loopType = loopType; }
            return t;
        }
        /// <summary>The duration given becomes a speed (units per second); the real duration is set at start.</summary>
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { if (t != null) t.speedBased = isSpeedBased; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { if (t != null) t.ignoreTimeScale = isIndependentUpdate; return t; }
        /// <summary>Called once, after the last loop; never on Kill.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        /// <summary>Tweens play on their own; this is harmless.</summary>
        public static T Play<T>(this T t) where T : Tween => t;

        /// <summary>Stops the tween without calling OnComplete (unless complete is true). Safe on null.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            if (complete && t.loops >= 0 && !t.nested) t.SetTime(t.FullDuration);
            TweenManager.Kill(t);
        }

        public static bool IsActive(this Tween t) => t != null && !t.killed;
        public static bool IsPlaying(this Tween t) => t != null && !t.killed && !t.completed;
    }

    internal static class EaseMath
    {
        internal static float Lerp(float a, float b, float e) => a + (b - a) * e;
        internal static float Dist(float a, float b) => Math.Abs(b - a);

        internal static float Evaluate(Ease ease, float x)
        {
            const float c1 = 1.70158f, c3 = c1 + 1f;
            const float pi = (float)Math.PI;
            switch (ease)
            {
                case Ease.Linear: return x;
                case Ease.InSine: return 1f - (float)Math.Cos(x * pi / 2f);
                case Ease.OutSine: return (float)Math.Sin(x * pi / 2f);
                case Ease.InOutSine: return -((float)Math.Cos(pi * x) - 1f) / 2f;
                case Ease.InQuad: return x * x;
                case Ease.OutQuad: case Ease.Unset: return 1f - (1f - x) * (1f - x);
                case Ease.InOutQuad: return x < 0.5f ? 2f * x * x : 1f - (float)Math.Pow(-2f * x + 2f, 2) / 2f;
                case Ease.InCubic: return x * x * x;
                case Ease.OutCubic: return 1f - (float)Math.Pow(1f - x, 3);
                case Ease.InOutCubic: return x < 0.5f ? 4f * x * x * x : 1f - (float)Math.Pow(-2f * x + 2f, 3) / 2f;
                case Ease.InQuart: return x * x * x * x;
                case Ease.OutQuart: return 1f - (float)Math.Pow(1f - x, 4);
                case Ease.InQuint: return x * x * x * x * x;
                case Ease.OutQuint: return 1f - (float)Math.Pow(1f - x, 5);
                case Ease.InExpo: return x <= 0f ? 0f : (float)Math.Pow(2, 10 * x - 10);
                case Ease.OutExpo: return x >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * x);
                case Ease.InBack: return c3 * x * x * x - c1 * x * x;
                case Ease.OutBack: return 1f + c3 * (float)Math.Pow(x - 1f, 3) + c1 * (float)Math.Pow(x - 1f, 2);
                case Ease.InBounce: return 1f - OutBounce(1f - x);
                case Ease.OutBounce: return OutBounce(x);
                default: return x * x * (3f - 2f * x); // smoothstep for eases not written out here
            }
        }

        static float OutBounce(float x)
        {
            const float n1 = 7.5625f, d1 = 2.75f;
            if (x < 1f / d1) return n1 * x * x;
            if (x < 2f / d1) { x -= 1.5f / d1; return n1 * x * x + 0.75f; }
            if (x < 2.5f / d1) { x -= 2.25f / d1; return n1 * x * x + 0.9375f; }
            x -= 2.625f / d1; return n1 * x * x + 0.984375f;
        }
    }
}
