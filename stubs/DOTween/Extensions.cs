// DOTween replacement (outside code that cannot be had here): a small working tween engine driven by the engine stand-in's frames.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Chained settings (return the same tween so calls can be chained), callbacks and Sequence building.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { if (t != null && t.parent == null) t.autoKill = autoKillOnCompletion; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { if (t != null) t.id = id; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { if (t != null) t.target = target; return t; }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t == null || t.started || t.parent != null) return t;
            t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || t.started || t.parent != null) return t;
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) { t.easeType = ease == Ease.Unset ? DOTween.defaultEaseType : ease; t.overshoot = DOTween.defaultEaseOvershootOrAmplitude; t.period = DOTween.defaultEasePeriod; }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { t.SetEase(ease); if (t != null) t.overshoot = overshoot; return t; }
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween { t.SetEase(ease, amplitude); if (t != null) t.period = period; return t; }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { if (t != null && !t.started && !(t is Sequence)) t.isRelative = isRelative; return t; }

        /// <summary>Delays the start (start values are captured when the delay ends). No effect once started or nested.</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null && !t.started && t.parent == null) { t.delay = delay; t.elapsedDelay = 0f; } return t; }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { if (t != null) t.isIndependentUpdate = isIndependentUpdate; return t; }
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween { if (t != null) { t.updateType = updateType; t.isIndependentUpdate = isIndependentUpdate; } return t; }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onPlay = action; return t; }
        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onPause = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onKill = action; return t; }

        // ---- Sequence building (no effect once the sequence has started) ----
        static bool Locked(Sequence s) => s == null || !s.active || s.started;

        public static Sequence Append(this Sequence s, Tween t) => Locked(s) ? s : s.AddTween(s.Length, t);
        public static Sequence Join(this Sequence s, Tween t) => Locked(s) ? s : s.AddTween(s.LastInsert, t);
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => Locked(s) ? s : s.AddTween(atPosition, t);

        public static Sequence Prepend(this Sequence s, Tween t)
        {
            if (Locked(s) || t == null || !t.active || t.parent != null) return s;
            s.Shift(t.delay + t.FullDuration);
            return s.AddTween(0f, t);
        }

        public static Sequence AppendInterval(this Sequence s, float interval) { if (!Locked(s)) s.Length += interval; return s; }
        public static Sequence PrependInterval(this Sequence s, float interval) => Locked(s) ? s : s.Shift(interval);
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => Locked(s) ? s : s.AddCallback(s.Length, callback);
        public static Sequence PrependCallback(this Sequence s, TweenCallback callback) => Locked(s) ? s : s.AddCallback(0f, callback);
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) => Locked(s) ? s : s.AddCallback(atPosition, callback);
    }

    /// <summary>Control and queries on a tween.</summary>
    public static class TweenExtensions
    {
        /// <summary>Kills the tween; with complete=true it first jumps to the end and fires OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete) t.DoComplete();
            t.DoKill(true);
        }

        public static void Complete(this Tween t) { if (t != null) t.DoComplete(); }
        public static void Complete(this Tween t, bool withCallbacks) { if (t != null) t.DoComplete(); }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t == null || !t.active || t.isPlaying) return t;
            t.isPlaying = true;
            DOTween.Call(t.onPlay);
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t == null || !t.active || !t.isPlaying) return t;
            t.isPlaying = false;
            DOTween.Call(t.onPause);
            return t;
        }

        public static void TogglePause(this Tween t) { if (t != null && t.isPlaying) t.Pause(); else t.Play(); }

        /// <summary>Rewinds to the start values (already captured) and plays again.</summary>
        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active || t.parent != null) return;
            t.elapsedDelay = includeDelay ? 0f : t.delay;
            t.isComplete = false;
            t.completedLoops = 0;
            if (t.started) t.Goto(0f);
            t.position = 0f;
            t.Play();
        }

        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.isPlaying;
        public static bool IsComplete(this Tween t) => t != null && t.active && t.isComplete;
        public static int Loops(this Tween t) => t == null ? 0 : t.loops;
        public static int CompletedLoops(this Tween t) => t == null ? 0 : t.completedLoops;
        public static float Delay(this Tween t) => t == null ? 0f : t.delay;
        public static float Duration(this Tween t, bool includeLoops = true) => t == null ? 0f : includeLoops ? t.FullDuration : t.Span;
        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            if (t == null) return 0f;
            if (includeLoops || t.Span <= 0f) return t.position;
            return t.isComplete ? t.Span : t.position - t.completedLoops * t.Span;
        }
        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            float d = t.Duration(includeLoops);
            return d <= 0f || float.IsInfinity(d) ? (t != null && t.isComplete ? 1f : 0f) : t.Elapsed(includeLoops) / d;
        }

        /// <summary>For coroutines: `yield return tween.WaitForCompletion();` waits until the tween completes or is killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new DOTweenCYInstruction.WaitForCompletion(t);
        public static CustomYieldInstruction WaitForCompletion(this Tween t, bool returnCustomYieldInstruction) => new DOTweenCYInstruction.WaitForCompletion(t);
        public static CustomYieldInstruction WaitForKill(this Tween t) => new DOTweenCYInstruction.WaitForKill(t);
    }

    public static class DOTweenCYInstruction
    {
        public class WaitForCompletion : CustomYieldInstruction
        {
            readonly Tween t;
            public WaitForCompletion(Tween tween) { t = tween; }
            public override bool keepWaiting => t != null && t.active && !t.isComplete;
        }

        public class WaitForKill : CustomYieldInstruction
        {
            readonly Tween t;
            public WaitForKill(Tween tween) { t = tween; }
            public override bool keepWaiting => t != null && t.active;
        }
    }
}
