// A small working replacement for DOTween (DG.Tweening): tweens move real values over time in the
// Host frame loop with the named ease, delays, loops (Restart and Yoyo, -1 forever), relative end
// values, OnComplete, sequences (Append, Insert), DOKill and DOTween.Clear. A tween starts on the
// frame after it is made and takes its start value when its delay is over, as DOTween does.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// Only these five eases are defined here, while DOTween's Ease also has the In, Out and InOut
    /// forms of every curve, plus Flash and others.
    /// </summary>
    public enum Ease { Linear, OutSine, OutQuad, InBack, OutBack }
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal object target;
        internal float delay, duration, elapsed;
        internal int loops = 1, bornFrame = Host.frame;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, started, completed, killed;
        internal TweenCallback onComplete;

        internal float FullDuration => delay + (loops < 0 ? float.PositiveInfinity : duration * Math.Max(1, loops));

        // Puts the tween at pos seconds after it was made (its delay included); true once it has ended.
        internal virtual bool Goto(float pos)
        {
            if (killed || completed) return true;
            if (pos < delay) return false;
            if (!started) { started = true; Startup(); }
            float p = pos - delay;
            int count = Math.Max(1, loops);
            int loop = duration <= 0 ? count : (int)(p / duration);
            if (loops >= 0 && loop >= count)
            {
                Apply(loopType == LoopType.Yoyo && count % 2 == 0 ? 0 : 1);
                Complete();
                return true;
            }
            float t = (p - loop * duration) / duration;
            Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t);
            return false;
        }

        internal abstract void Startup();
        internal abstract void Apply(float t);

        internal void Complete()
        {
            completed = true;
            try { onComplete?.Invoke(); } catch (Exception e) { Host.Error(e); }
        }

        internal virtual bool TargetGone => target is UnityEngine.Object o && o == null;

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                default: return -t * (t - 2);
            }
        }
    }

    public abstract class Tweener : Tween { }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();

        public Sequence Append(Tween t) => Insert(duration, t);

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.active.Remove(t);
            items.Add((atPosition, t));
            duration = Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }

        /// <summary>
        /// Loops, loop type and ease set on a sequence are ignored here: it plays its items once
        /// and completes, unlike DOTween, where a sequence can loop (Restart or Yoyo) and its ease
        /// shapes its whole timeline.
        /// </summary>
        internal override bool Goto(float pos)
        {
            if (killed || completed) return true;
            if (pos < delay) return false;
            float p = pos - delay;
            foreach (var (at, tween) in items)
                if (p >= at) tween.Goto(p - at);
            if (p < duration) return false;
            Complete();
            return true;
        }

        internal override void Startup() { }
        internal override void Apply(float t) { }
        internal override bool TargetGone => items.Any(i => i.tween.TargetGone);
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            active.Add(t);
            return t;
        }

        public static Sequence Sequence() => Add(new Sequence());

        public static void Clear()
        {
            foreach (Tween t in active) t.killed = true;
            active.Clear();
        }

        internal static void Kill(object target)
        {
            foreach (Tween t in active.Where(t => ReferenceEquals(t.target, target))) t.killed = true;
            active.RemoveAll(t => t.killed);
        }

        internal static void Tick(float dt)
        {
            foreach (Tween t in active.ToArray())
            {
                if (t.killed || t.completed || t.bornFrame >= Host.frame) continue;
                if (t.TargetGone) { t.killed = true; continue; }
                t.elapsed += dt;
                t.Goto(t.elapsed);
            }
            active.RemoveAll(t => t.killed || t.completed);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}

namespace DG.Tweening.Core
{
    // A tween of one value read and written through a getter and a setter.
    public class TweenerCore<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        readonly T endValue;
        internal VectorOptions options;
        internal Func<T, T, float, T> custom;
        T from, to;

        internal TweenerCore(object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.target = target; this.getter = getter; this.setter = setter; this.endValue = endValue;
            this.duration = duration; this.lerp = lerp; this.add = add;
        }

        internal override void Startup()
        {
            from = getter();
            to = relative ? add(from, endValue) : endValue;
        }

        internal override void Apply(float t)
        {
            T value = custom != null ? custom(from, to, Evaluate(ease, t)) : lerp(from, to, Evaluate(ease, t));
            if (options.snapping && value is Vector3 v) value = (T)(object)new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
            setter(value);
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
        public bool snapping;
    }
}
