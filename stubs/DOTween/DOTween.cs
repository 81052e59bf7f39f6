// DOTween replacement (outside code that cannot be had here): a small working tween engine driven by the engine stand-in's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Tween factory and manager. The engine stand-in calls EngineTick once per frame and EngineReset between worlds.</summary>
    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        public static float defaultEaseOvershootOrAmplitude = 1.70158f;
        public static float defaultEasePeriod = 0f;
        public static bool defaultAutoKill = true;
        public static LoopType defaultLoopType = LoopType.Restart;
        public static float timeScale = 1f;

        static readonly List<Tween> live = new List<Tween>();

        internal static void Register(Tween t) { live.Add(t); }
        internal static void Unregister(Tween t) { live.Remove(t); }

        /// <summary>Advances every live top-level tween by one frame (tweens created during the tick start next frame).</summary>
        internal static void EngineTick(float deltaTime)
        {
            if (live.Count == 0) return;
            foreach (Tween t in live.ToArray())
            {
                if (!t.active || t.parent != null) continue;
                float dt = deltaTime * timeScale;
                t.Tick(dt * t.timeScale);
            }
        }

        /// <summary>Kills every tween without callbacks.</summary>
        internal static void EngineReset()
        {
            Tween[] all = live.ToArray();
            live.Clear();
            foreach (Tween t in all) t.DoKill(false);
        }

        /// <summary>Runs a tween callback like DOTween's safe mode: an exception is logged, the tween goes on.</summary>
        internal static void Call(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- value tweens ----
        internal static readonly Ops<float> FloatOps = new Ops<float> { Sub = (a, b) => a - b, Mad = (a, b, t) => a + b * t, Round = a => (float)Math.Round(a) };
        internal static readonly Ops<Vector2> V2Ops = new Ops<Vector2> { Sub = (a, b) => a - b, Mad = (a, b, t) => a + b * t, Round = a => new Vector2((float)Math.Round(a.x), (float)Math.Round(a.y)) };
        internal static readonly Ops<Vector3> V3Ops = new Ops<Vector3> { Sub = (a, b) => a - b, Mad = (a, b, t) => a + b * t, Round = Round };
        internal static readonly Ops<Color> ColorOps = new Ops<Color> { Sub = (a, b) => a - b, Mad = (a, b, t) => a + b * t, Round = a => a };

        internal static Vector3 Round(Vector3 v) => new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));

        internal static Tweener Make<T>(Ops<T> ops, object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<T>(ops, getter, setter, endValue, duration) { target = target, snapping = snapping };
        }

        /// <summary>Tweens only the alpha of a color, keeping its current rgb each frame.</summary>
        internal static Tweener Alpha(object target, DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Make(FloatOps, target, () => getter().a, a => { Color c = getter(); c.a = a; setter(c); }, endValue, duration);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) => Make(FloatOps, null, getter, setter, endValue, duration);

        /// <summary>Virtual float tween from startValue to endValue, reported through setter.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            float v = startValue;
            return To(() => v, x => { v = x; setter(x); }, endValue, duration);
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) => Alpha(null, getter, setter, endValue, duration);

        public static Sequence Sequence() => new Sequence();

        // ---- global / filtered control (by target, top-level tweens only, like DOTween) ----
        static bool Matches(Tween t, object targetOrId) =>
            targetOrId != null && ReferenceEquals(t.target, targetOrId);

        static int Each(object targetOrId, bool all, Action<Tween> action)
        {
            int n = 0;
            foreach (Tween t in live.ToArray())
            {
                if (!t.active || t.parent != null || !(all || Matches(t, targetOrId))) continue;
                n++;
                action(t);
            }
            return n;
        }

        public static int Kill(object targetOrId, bool complete = false) => Each(targetOrId, false, t => t.Kill(complete));
    }
}
