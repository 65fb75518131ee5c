// DOTween replacement (DG.Tweening): the easing functions, from elapsed fraction to progress.
using System;

namespace DG.Tweening
{
    internal static class EaseCurve
    {
        /// <summary>
        /// Back overshoot is fixed in this stub; DOTween takes it from the overshoot argument of
        /// SetEase, with this value as its default.
        /// </summary>
        private const double BackOvershoot = 1.70158;

        /// <summary>Maps t in 0..1 to eased progress (0 at t=0, 1 at t=1; Back and Elastic overshoot).</summary>
        public static float Evaluate(Ease ease, float time)
        {
            double t = time;
            switch (ease)
            {
                case Ease.Linear: return time;
                case Ease.InSine: return (float)(1 - Math.Cos(t * Math.PI / 2));
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return (float)(-(Math.Cos(Math.PI * t) - 1) / 2);
                case Ease.InQuad: return power(t, 2, 0);
                case Ease.OutQuad: case Ease.Unset: return power(t, 2, 1);
                case Ease.InOutQuad: return power(t, 2, 2);
                case Ease.InCubic: return power(t, 3, 0);
                case Ease.OutCubic: return power(t, 3, 1);
                case Ease.InOutCubic: return power(t, 3, 2);
                case Ease.InQuart: return power(t, 4, 0);
                case Ease.OutQuart: return power(t, 4, 1);
                case Ease.InOutQuart: return power(t, 4, 2);
                case Ease.InQuint: return power(t, 5, 0);
                case Ease.OutQuint: return power(t, 5, 1);
                case Ease.InOutQuint: return power(t, 5, 2);
                case Ease.InExpo: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t >= 1 ? 1 : (float)(1 - Math.Pow(2, -10 * t));
                case Ease.InOutExpo:
                    if (t <= 0 || t >= 1) return time;
                    return (float)(t < 0.5 ? Math.Pow(2, 20 * t - 10) / 2 : (2 - Math.Pow(2, -20 * t + 10)) / 2);
                case Ease.InCirc: return (float)(1 - Math.Sqrt(1 - t * t));
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc:
                    return (float)(t < 0.5 ? (1 - Math.Sqrt(1 - 4 * t * t)) / 2 : (Math.Sqrt(1 - Math.Pow(-2 * t + 2, 2)) + 1) / 2);
                // Elastic eases here use a fixed amplitude and period, unlike DOTween, which takes
                // both from SetEase and by default sets the period from the tween's duration.
                case Ease.InElastic:
                    if (t <= 0 || t >= 1) return time;
                    return (float)(-Math.Pow(2, 10 * t - 10) * Math.Sin((10 * t - 10.75) * (2 * Math.PI / 3)));
                case Ease.OutElastic:
                    if (t <= 0 || t >= 1) return time;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((10 * t - 0.75) * (2 * Math.PI / 3)) + 1);
                case Ease.InOutElastic:
                    if (t <= 0 || t >= 1) return time;
                    double c5 = 2 * Math.PI / 4.5;
                    return (float)(t < 0.5
                        ? -(Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125) * c5)) / 2
                        : Math.Pow(2, -20 * t + 10) * Math.Sin((20 * t - 11.125) * c5) / 2 + 1);
                case Ease.InBack: return (float)((BackOvershoot + 1) * t * t * t - BackOvershoot * t * t);
                case Ease.OutBack: return (float)(1 + (BackOvershoot + 1) * Math.Pow(t - 1, 3) + BackOvershoot * Math.Pow(t - 1, 2));
                case Ease.InOutBack:
                    double c2 = BackOvershoot * 1.525;
                    return (float)(t < 0.5
                        ? Math.Pow(2 * t, 2) * ((c2 + 1) * 2 * t - c2) / 2
                        : (Math.Pow(2 * t - 2, 2) * ((c2 + 1) * (t * 2 - 2) + c2) + 2) / 2);
                case Ease.InBounce: return (float)(1 - bounceOut(1 - t));
                case Ease.OutBounce: return (float)bounceOut(t);
                case Ease.InOutBounce: return (float)(t < 0.5 ? (1 - bounceOut(1 - 2 * t)) / 2 : (1 + bounceOut(2 * t - 1)) / 2);
                default: return time;
            }
        }

        /// <summary>t^p eased in (side 0), out (side 1) or in-out (side 2).</summary>
        private static float power(double t, int p, int side)
        {
            if (side == 0)
            {
                return (float)Math.Pow(t, p);
            }
            if (side == 1)
            {
                return (float)(1 - Math.Pow(1 - t, p));
            }
            return (float)(t < 0.5 ? Math.Pow(2, p - 1) * Math.Pow(t, p) : 1 - Math.Pow(-2 * t + 2, p) / 2);
        }

        private static double bounceOut(double t)
        {
            const double n1 = 7.5625;
            const double d1 = 2.75;
            if (t < 1 / d1)
            {
                return n1 * t * t;
            }
            if (t < 2 / d1)
            {
                t -= 1.5 / d1;
                return n1 * t * t + 0.75;
            }
            if (t < 2.5 / d1)
            {
                t -= 2.25 / d1;
                return n1 * t * t + 0.9375;
            }
            t -= 2.625 / d1;
            return n1 * t * t + 0.984375;
        }
    }
}
