// DOTween replacement (DG.Tweening): creates tweens and advances every live one on the engine's frame loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static DOTweenComponent _driver;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new ValueTweener<float>(getter, setter, endValue, duration, Lerp.Float, (a, b) => System.Math.Abs(b - a)));
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Add(new ValueTweener<Vector2>(getter, setter, endValue, duration, Lerp.Vec2, Lerp.Distance));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new ValueTweener<Vector3>(getter, setter, endValue, duration, Lerp.Vec3, Lerp.Distance));
        }

        /// <summary>Moves through endValues in turn, the i-th part taking durations[i] seconds.</summary>
        public static Tweener ToArray(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3[] endValues, float[] durations)
        {
            return Add(new ArrayTweener(getter, setter, endValues, durations));
        }

        /// <summary>
        /// Registers a new tween, creating the driver when there is none. A missing driver means the
        /// engine was reset, so the tweens of the world before are dropped.
        /// </summary>
        internal static T Add<T>(T tween) where T : Tween
        {
            if (_driver == null)
            {
                _tweens.Clear();
                var driverObject = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(driverObject);
                _driver = driverObject.AddComponent<DOTweenComponent>();
            }
            _tweens.Add(tween);
            return tween;
        }

        /// <summary>Kills the live tweens of a target; returns how many.</summary>
        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween tween in _tweens.ToArray())
            {
                if (!tween.killed && tween.target == target)
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        /// <summary>Advances every live tween; tweens made during the step start on the next one.</summary>
        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in _tweens.ToArray())
            {
                tween.Update(deltaTime);
            }
            _tweens.RemoveAll(t => t.killed);
        }
    }

    /// <summary>The driver on a DontDestroyOnLoad object: each frame advances the tweens by Time.deltaTime.</summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
