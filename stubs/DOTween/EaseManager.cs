// DOTween replacement (outside code that cannot be had here): a small working tween engine driven by the engine stand-in's frames.
using System;

namespace DG.Tweening
{
    /// <summary>Robert Penner's easing equations on normalized time (0..1 in, eased 0..1 out, may overshoot).</summary>
    public static class EaseManager
    {
        const float TwoPi = (float)(Math.PI * 2);

        public static float Evaluate(Ease ease, float t, float overshootOrAmplitude = 1.70158f, float period = 0f)
        {
            float s = overshootOrAmplitude;
            switch (ease)
            {
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.Unset: case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
                case Ease.InOutCubic: t *= 2f; if (t < 1f) return 0.5f * t * t * t; t -= 2f; return 0.5f * (t * t * t + 2f);
                case Ease.OutQuart: t -= 1f; return -(t * t * t * t - 1f);
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
                case Ease.OutElastic: return OutElastic(t, s, period);
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.InOutBack:
                    s *= 1.525f; t *= 2f;
                    if (t < 1f) return 0.5f * (t * t * ((s + 1f) * t - s));
                    t -= 2f; return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
                // Any ease not listed here falls back to linear in this stub, whereas DOTween
                // evaluates every Ease value with its own curve.
                default: return t;   // Linear
            }
        }

        static float OutElastic(float t, float a, float p)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            if (p == 0f) p = 0.3f;
            float s0;
            if (a < 1f) { a = 1f; s0 = p / 4f; }
            else s0 = p / TwoPi * (float)Math.Asin(1f / a);
            return a * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t - s0) * TwoPi / p) + 1f;
        }
    }
}
