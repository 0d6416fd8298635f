// Stand-in for DOTween's plugins namespace (imported by the scripts): the easing curves used by the tweens.
using System;

namespace DG.Tweening.Plugins
{
    /// <summary>The easing formulas: position 0..1 in, eased position out.</summary>
    internal static class EaseCurves
    {
        /// <summary>The eased position of t (0..1) on the given curve.</summary>
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.InOutSine:
                    return (1f - MathF.Cos(MathF.PI * t)) / 2f;
                case Ease.InCirc:
                    return 1f - MathF.Sqrt(MathF.Max(0f, 1f - t * t));
                case Ease.OutCirc:
                    return MathF.Sqrt(MathF.Max(0f, 1f - (t - 1f) * (t - 1f)));
                case Ease.InExpo:
                    return t <= 0f ? 0f : MathF.Pow(2f, 10f * (t - 1f));
                case Ease.OutBack:
                    const float s = 1.70158f;
                    float u = t - 1f;
                    return 1f + (s + 1f) * u * u * u + s * u * u;
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }
}
