// DOTween replacement (outside code that cannot be had here): a small working tween engine driven by the engine stand-in's frames.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Transform / Material / Component shortcuts. Each tween records its target, so target.DOKill() finds it.</summary>
    public static class ShortcutExtensions
    {
        // ---- move ----
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.Make(DOTween.V3Ops, target, () => target.position, x => target.position = x, endValue, duration, snapping);
        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) => MoveAxis(target, false, 1, endValue, duration, snapping);
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.Make(DOTween.V3Ops, target, () => target.localPosition, x => target.localPosition = x, endValue, duration, snapping);
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) => MoveAxis(target, true, 0, endValue, duration, snapping);
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) => MoveAxis(target, true, 1, endValue, duration, snapping);

        // ---- scale ----
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Make(DOTween.V3Ops, target, () => target.localScale, x => target.localScale = x, endValue, duration);
        public static Tweener DOScale(this Transform target, float endValue, float duration) => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        // ---- rotate (Euler angles; Fast = shortest way per axis, FastBeyond360 = the full amount) ----
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, () => target.localEulerAngles, x => target.localEulerAngles = x, endValue, duration, mode);

        // ---- jump: a Sequence (eased OutQuad like DOTween) moving straight to endValue with numJumps parabolic hops ----
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) =>
            Jump(target, () => target.position, x => target.position = x, endValue, jumpPower, numJumps, duration, snapping);
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) =>
            Jump(target, () => target.localPosition, x => target.localPosition = x, endValue, jumpPower, numJumps, duration, snapping);

        // ---- punch / shake: waypoints around the start value, ending back on it ----
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            Waypoints(target, () => target.localScale, x => target.localScale = x, Punch(punch, duration, vibrato, elasticity, out float[] w), w, duration, false);

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
            target.DOShakePosition(duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
            Waypoints(target, () => target.position, x => target.position = x, Shake(strength, duration, vibrato, randomness, fadeOut, out float[] w), w, duration, snapping);

        // ---- path: straight segments through the points at constant speed ----
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null) =>
            Waypoints(target, () => target.position, x => target.position = x, path, null, duration, false);

        // ---- Material ----
        public static Tweener DOFade(this Material target, float endValue, float duration) =>
            DOTween.Alpha(target, () => target.color, x => target.color = x, endValue, duration);

        // ---- control by target ----
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        // ---- helpers ----
        static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        static Vector3 With(Vector3 v, int axis, float f) { if (axis == 0) v.x = f; else if (axis == 1) v.y = f; else v.z = f; return v; }

        static Tweener MoveAxis(Transform tr, bool local, int axis, float endValue, float duration, bool snapping) =>
            DOTween.Make(DOTween.FloatOps, tr, () => Get(local ? tr.localPosition : tr.position, axis),
                x => { if (local) tr.localPosition = With(tr.localPosition, axis, x); else tr.position = With(tr.position, axis, x); },
                endValue, duration, snapping);

        static float Wrap180(float d) { d %= 360f; if (d > 180f) d -= 360f; else if (d < -180f) d += 360f; return d; }

        static Tweener Rotate(Transform tr, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            var t = new TweenerCore<Vector3>(DOTween.V3Ops, getter, setter, endValue, duration) { target = tr };
            // Every mode other than Fast tweens straight to endValue as absolute Euler angles in
            // this stub, whereas DOTween treats its axis-add modes as an amount to add around
            // world or local axes.
            if (mode == RotateMode.Fast) t.changeFilter = c => new Vector3(Wrap180(c.x), Wrap180(c.y), Wrap180(c.z));
            return t;
        }

        static Sequence Jump(Transform tr, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping)
        {
            if (numJumps < 1) numJumps = 1;
            var move = new CustomTweener(duration, tw =>
            {
                Vector3 start = getter();
                return t =>
                {
                    float x = t * numJumps, u = t >= 1f ? 0f : x - (float)Math.Floor(x);
                    Vector3 v = start + (endValue - start) * t;
                    v.y += jumpPower * 4f * u * (1f - u);
                    setter(snapping ? DOTween.Round(v) : v);
                };
            }) { target = tr, easeType = Ease.Linear };
            Sequence s = DOTween.Sequence().SetTarget(tr).SetEase(DOTween.defaultEaseType);
            return s.Append(move);
        }

        /// <summary>Moves through start + offsets (or the given points) segment by segment. weights = relative segment
        /// durations with the ease applied per segment (punch/shake); null = constant speed with the ease over the whole path.</summary>
        static Tweener Waypoints(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3[] pointsOrOffsets, float[] weights, float duration, bool snapping)
        {
            bool offsets = weights != null;
            var tween = new CustomTweener(duration, tw =>
            {
                Vector3 start = getter();
                int n = pointsOrOffsets == null ? 0 : pointsOrOffsets.Length;
                var p = new Vector3[n + 1];
                p[0] = start;
                for (int i = 0; i < n; i++) p[i + 1] = offsets ? start + pointsOrOffsets[i] : pointsOrOffsets[i];
                var ends = new float[n];   // cumulative end of each segment, 0..1
                float sum = 0f;
                for (int i = 0; i < n; i++) { sum += offsets ? weights[i] : (p[i + 1] - p[i]).magnitude; ends[i] = sum; }
                for (int i = 0; i < n; i++) ends[i] = sum > 0f ? ends[i] / sum : (i + 1f) / n;
                return t =>
                {
                    if (n == 0) { setter(start); return; }
                    int i = 0;
                    while (i < n - 1 && t > ends[i]) i++;
                    float from = i == 0 ? 0f : ends[i - 1], len = ends[i] - from;
                    float u = len > 0f ? (t - from) / len : 1f;
                    if (offsets) u = EaseManager.Evaluate(tw.easeType, Math.Max(0f, Math.Min(1f, u)), tw.overshoot, tw.period);
                    Vector3 v = p[i] + (p[i + 1] - p[i]) * u;
                    setter(snapping ? DOTween.Round(v) : v);
                };
            }) { target = target, selfEase = offsets };
            return tween;
        }

        static Vector3 ClampMagnitude(Vector3 v, float max) { float m = v.magnitude; return m > max && m > 0f ? v * (max / m) : v; }

        /// <summary>DOTween's punch: the punch, then alternating decaying rebounds (scaled by elasticity), then back to start.</summary>
        static Vector3[] Punch(Vector3 direction, float duration, int vibrato, float elasticity, out float[] weights)
        {
            elasticity = Math.Max(0f, Math.Min(1f, elasticity));
            float strength = direction.magnitude;
            int count = Math.Max(2, (int)(vibrato * duration));
            float decay = strength / count;
            weights = new float[count];
            var tos = new Vector3[count];
            for (int i = 0; i < count; i++)
            {
                weights[i] = (i + 1f) / count;
                if (i == count - 1) { tos[i] = Vector3.zero; break; }
                tos[i] = i == 0 ? direction : i % 2 != 0 ? ClampMagnitude(direction, strength * elasticity) * -1f : ClampMagnitude(direction, strength);
                strength -= decay;
            }
            return tos;
        }

        /// <summary>Random offsets in the XY plane, each roughly opposite the previous one, fading out; ends back at start.</summary>
        static Vector3[] Shake(Vector3 strength, float duration, int vibrato, float randomness, bool fadeOut, out float[] weights)
        {
            int count = Math.Max(2, (int)(vibrato * duration));
            weights = new float[count];
            var tos = new Vector3[count];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 0; i < count; i++)
            {
                weights[i] = fadeOut ? (i + 1f) / count : 1f;
                if (i == count - 1) { tos[i] = Vector3.zero; break; }
                if (i > 0) angle = angle - 180f + UnityEngine.Random.Range(-randomness, randomness);
                float k = fadeOut ? 1f - (float)i / count : 1f, rad = angle * (float)Math.PI / 180f;
                tos[i] = new Vector3(strength.x * (float)Math.Cos(rad) * k, strength.y * (float)Math.Sin(rad) * k, 0f);
            }
            return tos;
        }
    }

    /// <summary>UI shortcuts (Graphic/Image/CanvasGroup/RectTransform).</summary>
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            DOTween.Alpha(target, () => target.color, x => target.color = x, endValue, duration);
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.Make(DOTween.FloatOps, target, () => target.alpha, x => target.alpha = x, endValue, duration);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            DOTween.Make(DOTween.V2Ops, target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, snapping);
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            DOTween.Make(DOTween.FloatOps, target, () => target.anchoredPosition.x, x => { Vector2 p = target.anchoredPosition; p.x = x; target.anchoredPosition = p; }, endValue, duration, snapping);
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            DOTween.Make(DOTween.FloatOps, target, () => target.anchoredPosition.y, x => { Vector2 p = target.anchoredPosition; p.y = x; target.anchoredPosition = p; }, endValue, duration, snapping);
    }

    /// <summary>SpriteRenderer shortcuts.</summary>
    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            DOTween.Alpha(target, () => target.color, x => target.color = x, endValue, duration);
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            DOTween.Make(DOTween.ColorOps, target, () => target.color, x => target.color = x, endValue, duration);
    }

    /// <summary>Inspector-configured tween component; the game only destroys it, so it carries no behaviour here.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
    }
}
