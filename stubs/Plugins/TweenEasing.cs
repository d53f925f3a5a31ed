// Stand-in helper for the tween plug-ins (LeanTween, iTween): the easing curves they are asked for, as functions of 0 .. 1.
using System;

static class TweenEasing
{
    public enum Curve { Linear, InOutQuad, InCubic, OutCubic, InOutCubic, InQuart, OutQuart, InOutQuart, InOutSine, OutExpo, InBack, OutBack, InOutBack, OutBounce }

    const float Overshoot = 1.70158f;

    public static float Apply(Curve curve, float t)
    {
        if (t <= 0f) return 0f;
        if (t >= 1f) return 1f;
        switch (curve)
        {
            case Curve.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case Curve.InCubic: return t * t * t;
            case Curve.OutCubic: return 1f - Pow(1f - t, 3);
            case Curve.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Pow(2f - 2f * t, 3) / 2f;
            case Curve.InQuart: return Pow(t, 4);
            case Curve.OutQuart: return 1f - Pow(1f - t, 4);
            case Curve.InOutQuart: return t < 0.5f ? 8f * Pow(t, 4) : 1f - Pow(2f - 2f * t, 4) / 2f;
            case Curve.InOutSine: return (1f - (float)Math.Cos(Math.PI * t)) / 2f;
            case Curve.OutExpo: return 1f - (float)Math.Pow(2, -10 * t);
            case Curve.InBack: return t * t * ((Overshoot + 1f) * t - Overshoot);
            case Curve.OutBack: { float u = t - 1f; return 1f + u * u * ((Overshoot + 1f) * u + Overshoot); }
            case Curve.InOutBack:
                {
                    float s = Overshoot * 1.525f;
                    return t < 0.5f
                        ? (2f * t) * (2f * t) * ((s + 1f) * 2f * t - s) / 2f
                        : ((2f * t - 2f) * (2f * t - 2f) * ((s + 1f) * (2f * t - 2f) + s) + 2f) / 2f;
                }
            case Curve.OutBounce:
                if (t < 1f / 2.75f) return 7.5625f * t * t;
                if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
            default: return t;
        }
    }

    static float Pow(float value, int power) { return (float)Math.Pow(value, power); }
}
