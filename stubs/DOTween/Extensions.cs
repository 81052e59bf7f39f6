// DOTween replacement (outside code that cannot be had here): a small working tween engine driven by the engine stand-in's frames.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Chained settings (return the same tween so calls can be chained), callbacks and Sequence building.</summary>
    public static class TweenSettingsExtensions
    {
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

        /// <summary>Delays the start (start values are captured when the delay ends). No effect once started or nested.</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null && !t.started && t.parent == null) { t.delay = delay; t.elapsedDelay = 0f; } return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }

        // ---- Sequence building (no effect once the sequence has started) ----
        static bool Locked(Sequence s) => s == null || !s.active || s.started;

        public static Sequence Append(this Sequence s, Tween t) => Locked(s) ? s : s.AddTween(s.Span, t);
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

        public static T Play<T>(this T t) where T : Tween
        {
            if (t == null || !t.active || t.isPlaying) return t;
            t.isPlaying = true;
            return t;
        }

        /// <summary>For coroutines: `yield return tween.WaitForCompletion();` waits until the tween completes or is killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new DOTweenCYInstruction.WaitForCompletion(t);
    }

    public static class DOTweenCYInstruction
    {
        public class WaitForCompletion : CustomYieldInstruction
        {
            readonly Tween t;
            public WaitForCompletion(Tween tween) { t = tween; }
            public override bool keepWaiting => t != null && t.active && !t.isComplete;
        }
    }
}
