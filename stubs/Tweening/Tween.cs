// Small working replacement of the tween library (DG.Tweening), written from the game's calls: tweens
// start when made and run on the engine's frames, eases shape the curve, sequences take over the tweens
// appended to them, callbacks fire on completion and kill, and a tween whose target is destroyed is
// killed quietly.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InQuad, OutQuad, InBack, OutBack }

    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete, onKill;
        internal bool killed, completed, started;
        float _elapsed;

        /// <summary>The length of one loop, delay left out.</summary>
        internal abstract float Duration { get; }
        internal abstract void Startup();
        /// <summary>Puts the values at this time of one loop.</summary>
        internal abstract void Goto(float time);
        internal virtual void Rewind() => Goto(0);

        internal virtual bool TargetDestroyed => target is Object o && !o;

        /// <summary>Advances a tween that no sequence owns.</summary>
        internal void Advance(float dt)
        {
            _elapsed += dt;
            var t = _elapsed - delay;
            if (t < 0) return;
            if (!started)
            {
                started = true;
                Startup();
            }
            var d = Duration;
            if (loops < 0 || loops > 1)
            {
                var loop = d <= 0 ? 0 : (int)(t / d);
                if (loops > 0 && loop >= loops)
                {
                    Goto(d);
                    Complete();
                    return;
                }
                if (loop > 0 && d > 0 && (int)((t - dt) / d) < loop) Rewind();
                Goto(d <= 0 ? 0 : t - loop * d);
                return;
            }
            if (t >= d)
            {
                Goto(d);
                Complete();
            }
            else Goto(t);
        }

        void Complete()
        {
            completed = true;
            onComplete?.Invoke();
            Kill();
        }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete && !completed)
            {
                if (!started) Startup();
                Goto(Duration);
                completed = true;
                onComplete?.Invoke();
            }
            killed = true;
            DOTween.Running.Remove(this);
            onKill?.Invoke();
        }

        /// <summary>Waits until the tween completes or is killed.</summary>
        public CustomYieldInstruction WaitForCompletion() => new WaitUntil(() => killed || completed);

        internal float Eased(float t) => EaseFunctions.Evaluate(ease, Duration <= 0 ? 1 : t / Duration);
    }

    /// <summary>A tween of one value, from where it was when it started to where it is sent.</summary>
    public class Tweener : Tween
    {
        readonly float _duration;
        readonly Action _startup;
        readonly Action<float> _apply;
        readonly bool _raw;

        /// <summary>apply gets the eased fraction, or with raw the plain fraction (shakes and punches).</summary>
        internal Tweener(object target, float duration, Action startup, Action<float> apply, bool raw = false)
        {
            this.target = target;
            _duration = duration;
            _startup = startup;
            _apply = apply;
            _raw = raw;
            DOTween.Running.Add(this);
        }

        internal override float Duration => _duration;
        internal override void Startup() => _startup();

        internal override void Goto(float time)
        {
            if (TargetDestroyed) return;
            _apply(_raw ? (_duration <= 0 ? 1 : Mathf.Clamp01(time / _duration)) : Eased(time));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> _items = new();
        float _duration;

        internal Sequence(object target)
        {
            this.target = target;
            // Sequence.Goto never applies ease, so SetEase on a Sequence does nothing in this
            // stub, unlike DOTween, where it shapes the sequence's whole timeline.
            ease = Ease.Linear;
            DOTween.Running.Add(this);
        }

        internal override float Duration => _duration;
        internal override bool TargetDestroyed => base.TargetDestroyed || _items.Any(i => i.tween.TargetDestroyed);

        public Sequence Append(Tween t)
        {
            DOTween.Running.Remove(t);
            _items.Add((_duration, t));
            // An appended tween's loops are left out of both its length and its Goto, unlike
            // DOTween, which plays a nested tween's loops inside the sequence.
            _duration += t.delay + t.Duration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            _duration += interval;
            return this;
        }

        internal override void Startup() { }

        internal override void Goto(float time)
        {
            foreach (var (at, t) in _items)
            {
                var local = time - at - t.delay;
                if (local < 0 || t.completed) continue;
                if (!t.started)
                {
                    t.started = true;
                    t.Startup();
                }
                if (local >= t.Duration)
                {
                    t.Goto(t.Duration);
                    t.completed = true;
                    t.onComplete?.Invoke();
                }
                else t.Goto(local);
            }
        }

        internal override void Rewind()
        {
            for (var i = _items.Count - 1; i >= 0; i--)
            {
                var t = _items[i].tween;
                t.completed = false;
                if (t.started) t.Rewind();
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> Running = new();

        public static Sequence Sequence() => new(null);
        public static Sequence Sequence(object target) => new(target);

        public static Tweener To(Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration)
        {
            var start = 0f;
            return new Tweener(null, duration, () => start = getter(), p => setter(Mathf.LerpUnclamped(start, endValue, p)));
        }

        /// <summary>Kills the tweens of a target; returns how many.</summary>
        internal static int Kill(object target, bool complete)
        {
            var found = Running.Where(t => ReferenceEquals(t.target, target)).ToList();
            foreach (var t in found) t.Kill(complete);
            return found.Count;
        }

        internal static void Step(float dt)
        {
            foreach (var t in Running.ToList())
            {
                if (t.killed) continue;
                if (t.TargetDestroyed)
                {
                    t.killed = true;
                    Running.Remove(t);
                    continue;
                }
                t.Advance(dt);
            }
        }

        internal static void ResetAll() => Running.Clear();
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>Tweens start when made: playing one that runs does nothing.</summary>
        public static T Play<T>(this T t) where T : Tween => t;
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        /// <summary>-1 loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>The curves of the eases the game names; Unset means the default, OutQuad.</summary>
    public static class EaseFunctions
    {
        const float C1 = 1.70158f, C3 = C1 + 1;

        public static float Evaluate(Ease ease, float t) => ease switch
        {
            Ease.Linear => t,
            Ease.InQuad => t * t,
            Ease.InBack => C3 * t * t * t - C1 * t * t,
            Ease.OutBack => 1 + C3 * (t - 1) * (t - 1) * (t - 1) + C1 * (t - 1) * (t - 1),
            _ => t * (2 - t),
        };
    }
}
