// DOTween replacement (DG.Tweening): the extension methods the game calls on transforms and tweens.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return onTarget(DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration), target);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return onTarget(DOTween.To(() => target.localPosition.x, x =>
            {
                Vector3 position = target.localPosition;
                position.x = snapping ? (float)System.Math.Round(x) : x;
                target.localPosition = position;
            }, endValue, duration), target);
        }

        /// <summary>Moves the transform from where it is through the waypoints; resolution and gizmoColor only matter to an editor.</summary>
        public static PathTweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return DOTween.Add(new PathTweener(target, path, duration, pathType));
        }

        /// <summary>Kills every tween whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        private static Tweener onTarget(Tweener tween, Transform target)
        {
            tween.target = target;
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>loops -1 repeats forever; 0 or 1 plays once.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        /// <summary>The duration given at creation becomes a speed: units (of value or path length) per second.</summary>
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            t.speedBased = isSpeedBased;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>Called at the end of each loop, the last one included.</summary>
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStepComplete = action;
            return t;
        }

        /// <summary>Turns the target towards the point lookAhead (a fraction of the path) further on.</summary>
        public static PathTweener SetLookAt(this PathTweener t, float lookAhead, Vector3? forwardDirection = null, Vector3? up = null)
        {
            t.LookAhead(lookAhead);
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween for good; with complete, it first jumps to the end and fires OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (complete)
            {
                t.Complete();
            }
            t.killed = true;
        }

        /// <summary>False once the tween is killed or complete.</summary>
        public static bool IsActive(this Tween t)
        {
            return !t.killed;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.isPlaying = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (!t.IsComplete)
            {
                t.isPlaying = true;
            }
            return t;
        }

        /// <summary>Seconds of one loop, or of all loops (infinity when looping forever).</summary>
        public static float Duration(this Tween t, bool includeLoops = true)
        {
            return t.TotalDuration(includeLoops);
        }
    }
}
