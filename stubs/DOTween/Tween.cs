// DOTween replacement (outside code that cannot be had here): a small working tween engine driven by the engine stand-in's frames.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>Base of every tween: delay, then elapsed time over duration (with loops and ease), OnComplete once, then death.</summary>
    public abstract class Tween
    {
        public object target;
        public float timeScale = 1f;
        public TweenCallback onComplete;

        internal bool active = true, isPlaying = true, started, isComplete, selfEase;
        internal bool autoKill = DOTween.defaultAutoKill;
        internal float delay, elapsedDelay, duration, position;
        internal int loops = 1, completedLoops;
        internal LoopType loopType = DOTween.defaultLoopType;
        internal Ease easeType = DOTween.defaultEaseType;
        internal float overshoot = DOTween.defaultEaseOvershootOrAmplitude, period = DOTween.defaultEasePeriod;
        internal Sequence parent;

        internal Tween() { DOTween.Register(this); }

        internal virtual float Span => duration;
        internal float FullDuration => loops < 0 ? float.PositiveInfinity : Span * loops;
        /// <summary>Captures the start values (called once, when the tween first plays after its delay).</summary>
        internal abstract void Startup();
        /// <summary>Applies the eased progress t (0..1, may overshoot) of loop number <paramref name="loop"/>.</summary>
        internal abstract void Apply(float t, int loop);

        /// <summary>True when the target is a Unity object that was destroyed (safe mode kills such tweens).</summary>
        internal bool TargetDestroyed() => target is UnityEngine.Object o && !ReferenceEquals(o, null) && o == null;

        internal void Tick(float dt)
        {
            if (!active || !isPlaying) return;
            if (TargetDestroyed()) { DoKill(false); return; }
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
            }
            Goto(position + dt);
        }

        /// <summary>Moves to time <paramref name="pos"/> (after the delay, loops included); fires OnComplete at the end.</summary>
        internal void Goto(float pos)
        {
            float d = Span, full = FullDuration;
            bool done = pos >= full || d <= 0f;
            int loop;
            try
            {
                if (!started)
                {
                    started = true;
                    Startup();
                    if (!active) return;
                }
                position = done && !float.IsInfinity(full) ? full : Math.Max(0f, pos);
                float tl;
                if (done) { loop = Math.Max(loops, 1) - 1; tl = 1f; }
                else { loop = (int)(position / d); tl = position / d - loop; }
                if (loopType == LoopType.Yoyo && (loop & 1) == 1) tl = 1f - tl;
                Apply(selfEase ? tl : EaseManager.Evaluate(easeType, tl, overshoot, period), loop);
            }
            catch (Exception e)
            {
                // Safe mode: a tween whose getter/setter fails (e.g. a destroyed target) dies quietly.
                UnityEngine.Debug.LogWarning("DOTween: a tween was killed after an error in its target: " + e.Message);
                DoKill(false);
                return;
            }
            if (!active) return;
            int finished = done ? Math.Max(loops, 1) : loop;
            if (finished < completedLoops) completedLoops = finished;   // rewound by a parent sequence's loop
            while (completedLoops < finished && active) completedLoops++;
            if (!active) return;
            if (!done) { isComplete = false; return; }
            if (isComplete) return;
            isComplete = true;
            DOTween.Call(onComplete);
            if (active && autoKill && parent == null) DoKill(true);
        }

        /// <summary>Jumps to the end (no effect on infinite loops or nested tweens); fires OnComplete if not yet fired.</summary>
        internal void DoComplete()
        {
            if (!active || loops < 0 || isComplete || parent != null) return;
            elapsedDelay = delay;
            Goto(FullDuration);
        }

        internal void DoKill(bool callbacks)
        {
            if (!active) return;
            active = false;
            isPlaying = false;
            DOTween.Unregister(this);
            if (this is Sequence s) s.KillChildren();
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() { }
    }

    /// <summary>Table of the arithmetic a value tween needs.</summary>
    internal sealed class Ops<T>
    {
        internal Func<T, T, T> Sub;
        internal Func<T, T, float, T> Mad;   // a + b * t
        internal Func<T, T> Round;
    }

    /// <summary>Tween of one value from its getter's value at startup to an end value.</summary>
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly Ops<T> ops;
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly T endValue;
        internal bool snapping;
        internal Func<T, T> changeFilter;   // e.g. shortest rotation; not used for relative tweens
        T start, change;

        internal TweenerCore(Ops<T> ops, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration)
        {
            this.ops = ops; this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = duration;
        }

        internal override void Startup()
        {
            start = getter();
            change = ops.Sub(endValue, start);
            if (changeFilter != null) change = changeFilter(change);
        }

        internal override void Apply(float t, int loop)
        {
            T from = loopType == LoopType.Incremental && loop > 0 ? ops.Mad(start, change, loop) : start;
            T v = ops.Mad(from, change, t);
            setter(snapping ? ops.Round(v) : v);
        }
    }

    /// <summary>Tween whose startup builds its own apply function (paths, punches, shakes, jumps).</summary>
    internal sealed class CustomTweener : Tweener
    {
        readonly Func<Tween, Action<float>> build;
        Action<float> apply;

        internal CustomTweener(float duration, Func<Tween, Action<float>> build) { this.duration = duration; this.build = build; }
        internal override void Startup() { apply = build(this); }
        internal override void Apply(float t, int loop) { apply(t); }
    }

    /// <summary>Timeline of nested tweens; nested tweens start (capture their values) when reached.</summary>
    public sealed class Sequence : Tween
    {
        sealed class Item { internal float at; internal Tween tween; }

        readonly List<Item> items = new List<Item>();
        float length;

        internal Sequence() { easeType = Ease.Linear; }

        internal override float Span => length;
        internal override void Startup() { }

        internal Sequence AddTween(float at, Tween t)
        {
            if (t == null || !t.active || t.parent != null || t == this) return this;
            DOTween.Unregister(t);
            t.parent = this;
            at += t.delay;
            t.delay = t.elapsedDelay = 0f;
            if (t.loops < 0) t.loops = 1;
            t.autoKill = false;
            t.isPlaying = true;
            items.Add(new Item { at = at, tween = t });
            length = Math.Max(length, at + t.FullDuration);
            return this;
        }

        internal void KillChildren()
        {
            foreach (Item it in items) if (it.tween != null && it.tween.active) { it.tween.active = false; it.tween.isPlaying = false; }
        }

        internal override void Apply(float t, int loop)
        {
            float now = t * length;
            for (int i = 0; i < items.Count && active; i++)
            {
                Item it = items[i];
                Tween c = it.tween;
                if (!c.active) continue;
                if (c.TargetDestroyed()) { c.DoKill(false); continue; }
                float full = c.FullDuration, ct = now >= it.at + full ? full : now - it.at;   // exact end despite float sums
                if (ct < 0f ? (!c.started || c.position <= 0f) : (c.isComplete && ct >= full)) continue;
                c.Goto(Math.Max(0f, ct));
            }
        }
    }
}
