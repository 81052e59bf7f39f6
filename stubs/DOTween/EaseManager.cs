// DOTween replacement (outside code that cannot be had here): a small working tween engine driven by the engine stand-in's frames.
using System;

namespace DG.Tweening
{
    /// <summary>Robert Penner's easing equations on normalized time (0..1 in, eased 0..1 out, may overshoot).</summary>
    public static class EaseManager
    {
        const float TwoPi = (float)(Math.PI * 2), HalfPi = (float)(Math.PI / 2);

        public static float Evaluate(Ease ease, float t, float overshootOrAmplitude = 1.70158f, float period = 0f)
        {
            float s = overshootOrAmplitude;
            switch (ease)
            {
                case Ease.Linear: case Ease.INTERNAL_Custom: case Ease.Flash: return t;   // Flash eases: no flashing here
                case Ease.INTERNAL_Zero: return 1f;
                case Ease.InSine: return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine: return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: case Ease.InFlash: return t * t;
                case Ease.Unset: case Ease.OutQuad: case Ease.OutFlash: return -t * (t - 2f);
                case Ease.InOutQuad: case Ease.InOutFlash: t *= 2f; return t < 1f ? 0.5f * t * t : -0.5f * ((t - 1f) * (t - 3f) - 1f);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
                case Ease.InOutCubic: t *= 2f; if (t < 1f) return 0.5f * t * t * t; t -= 2f; return 0.5f * (t * t * t + 2f);
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: t -= 1f; return -(t * t * t * t - 1f);
                case Ease.InOutQuart: t *= 2f; if (t < 1f) return 0.5f * t * t * t * t; t -= 2f; return -0.5f * (t * t * t * t - 2f);
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: t -= 1f; return t * t * t * t * t + 1f;
                case Ease.InOutQuint: t *= 2f; if (t < 1f) return 0.5f * t * t * t * t * t; t -= 2f; return 0.5f * (t * t * t * t * t + 2f);
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t <= 0f) return 0f;
                    if (t >= 1f) return 1f;
                    t *= 2f;
                    return t < 1f ? 0.5f * (float)Math.Pow(2, 10 * (t - 1f)) : 0.5f * (2f - (float)Math.Pow(2, -10 * (t - 1f)));
                case Ease.InCirc: return -((float)Math.Sqrt(1f - t * t) - 1f);
                case Ease.OutCirc: t -= 1f; return (float)Math.Sqrt(1f - t * t);
                case Ease.InOutCirc:
                    t *= 2f;
                    if (t < 1f) return -0.5f * ((float)Math.Sqrt(1f - t * t) - 1f);
                    t -= 2f; return 0.5f * ((float)Math.Sqrt(1f - t * t) + 1f);
                case Ease.InElastic: case Ease.OutElastic: case Ease.InOutElastic: return Elastic(ease, t, s, period);
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.InOutBack:
                    s *= 1.525f; t *= 2f;
                    if (t < 1f) return 0.5f * (t * t * ((s + 1f) * t - s));
                    t -= 2f; return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - t * 2f)) * 0.5f : OutBounce(t * 2f - 1f) * 0.5f + 0.5f;
                default: return t;
            }
        }

        static float Elastic(Ease ease, float t, float a, float p)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            if (p == 0f) p = ease == Ease.InOutElastic ? 0.45f : 0.3f;
            float s0;
            if (a < 1f) { a = 1f; s0 = p / 4f; }
            else s0 = p / TwoPi * (float)Math.Asin(1f / a);
            if (ease == Ease.InElastic) { t -= 1f; return -(a * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t - s0) * TwoPi / p)); }
            if (ease == Ease.OutElastic) return a * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t - s0) * TwoPi / p) + 1f;
            t = t * 2f - 1f;
            if (t < 0f) return -0.5f * (a * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t - s0) * TwoPi / p));
            return a * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t - s0) * TwoPi / p) * 0.5f + 1f;
        }

        static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
        }
    }
}
