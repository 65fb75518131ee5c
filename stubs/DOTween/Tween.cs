// DOTween replacement (DG.Tweening): a tween's timeline (delay, duration, loops, time scale, easing) and the tweeners that move values.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Advanced every frame by the DOTween driver. The start value is taken when the tween starts
    /// (after its delay); a speed-based tween then turns its duration (a speed) into the time its
    /// distance takes. The end of each loop fires OnStepComplete; completing fires OnComplete and
    /// kills the tween, so a tween that loops forever never fires OnComplete. A tween whose engine
    /// target is destroyed, or whose setter throws, is killed.
    /// </summary>
    public abstract class Tween
    {
        /// <summary>Multiplies the time the tween advances by each frame.</summary>
        public float timeScale = 1;

        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal Ease ease = Ease.Unset;
        internal bool speedBased;
        internal TweenCallback onComplete;
        internal TweenCallback onStepComplete;
        internal object target;
        internal bool isPlaying = true;
        internal bool killed;

        private bool _started;
        private bool _complete;
        private float _delayElapsed;
        private int _completedLoops;
        private float _position;
        private bool _firing;

        /// <summary>Time since the start (after the delay), counting the loops already done.</summary>
        public float fullPosition
        {
            get { return _completedLoops * duration + _position; }
            set { goTo(value, false); }
        }

        internal bool IsComplete
        {
            get { return _complete; }
        }

        internal void Update(float deltaTime)
        {
            if (killed || !isPlaying || _complete)
            {
                return;
            }
            var engineTarget = target as UnityEngine.Object;
            if (!ReferenceEquals(engineTarget, null) && engineTarget == null)
            {
                killed = true;
                return;
            }
            float step = deltaTime * timeScale;
            if (!_started)
            {
                _delayElapsed += step;
                if (_delayElapsed < delay)
                {
                    return;
                }
                step = _delayElapsed - delay;
            }
            else if (step <= 0)
            {
                return;
            }
            goTo(fullPosition + step, true);
        }

        /// <summary>Jumps to the end, firing OnComplete; a tween that loops forever is left as it is.</summary>
        internal void Complete()
        {
            if (!killed && !_complete && loops > 0)
            {
                goTo(duration * loops, true);
            }
        }

        internal float TotalDuration(bool includeLoops)
        {
            if (!includeLoops)
            {
                return duration;
            }
            return loops < 0 ? float.PositiveInfinity : duration * loops;
        }

        /// <summary>Takes the start value (and, when speed-based, turns the speed into a duration).</summary>
        protected abstract void Startup();

        /// <summary>Sets the target to the value at fraction t (0..1) of one loop, before easing.</summary>
        protected abstract void Apply(float t);

        protected float Eased(float t)
        {
            return EaseCurve.Evaluate(ease, t);
        }

        /// <summary>Moves to a time; advancing is false when the time is set from outside (fullPosition).</summary>
        private void goTo(float to, bool advancing)
        {
            if (killed)
            {
                return;
            }
            if (!_started)
            {
                _started = true;
                if (!safely(Startup))
                {
                    return;
                }
            }
            bool finite = loops > 0;
            int loopsDone;
            float position;
            if (duration <= 0)
            {
                loopsDone = advancing || finite ? _completedLoops + 1 : _completedLoops;
                position = 0;
            }
            else
            {
                to = Math.Max(0, to);
                loopsDone = (int)Math.Floor(to / duration);
                position = to - loopsDone * duration;
            }
            if (finite && loopsDone >= loops)
            {
                _completedLoops = loops - 1;
                _position = duration;
                _complete = true;
                isPlaying = false;
                if (safely(() => Apply(1)))
                {
                    fire(onStepComplete);
                    fire(onComplete);
                }
                killed = true;
                return;
            }
            bool loopEnded = loopsDone > _completedLoops;
            _completedLoops = loopsDone;
            _position = position;
            if (safely(() => Apply(duration <= 0 ? 1 : position / duration)) && loopEnded)
            {
                fire(onStepComplete);
            }
        }

        private bool safely(Action step)
        {
            try
            {
                step();
                return true;
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: a tween's target failed and the tween was killed: " + e.Message);
                killed = true;
                return false;
            }
        }

        private void fire(TweenCallback callback)
        {
            if (callback == null || _firing)
            {
                return;
            }
            _firing = true;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogError("DOTween: a callback threw " + e);
            }
            finally
            {
                _firing = false;
            }
        }
    }

    /// <summary>A tween that moves one value.</summary>
    public abstract class Tweener : Tween
    {
    }

    /// <summary>Moves a value from the getter's value at the start to the end value.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> _getter;
        private readonly DOSetter<T> _setter;
        private readonly T _end;
        private readonly Func<T, T, float, T> _lerp;
        private readonly Func<T, T, float> _distance;
        private T _start;

        public ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, float> distance)
        {
            _getter = getter;
            _setter = setter;
            _end = end;
            this.duration = duration;
            _lerp = lerp;
            _distance = distance;
        }

        protected override void Startup()
        {
            _start = _getter();
            if (speedBased)
            {
                duration = _distance(_start, _end) / duration;
            }
        }

        protected override void Apply(float t)
        {
            _setter(_lerp(_start, _end, Eased(t)));
        }
    }

    /// <summary>Moves a Vector3 through several end values in turn, each over its own duration, easing each part.</summary>
    internal sealed class ArrayTweener : Tweener
    {
        private readonly DOGetter<Vector3> _getter;
        private readonly DOSetter<Vector3> _setter;
        private readonly Vector3[] _ends;
        private readonly float[] _durations;
        private Vector3 _start;

        public ArrayTweener(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3[] ends, float[] durations)
        {
            _getter = getter;
            _setter = setter;
            _ends = ends;
            _durations = durations;
            for (int i = 0; i < durations.Length; i++)
            {
                duration += durations[i];
            }
        }

        protected override void Startup()
        {
            _start = _getter();
        }

        protected override void Apply(float t)
        {
            float time = t * duration;
            Vector3 from = _start;
            for (int i = 0; i < _ends.Length; i++)
            {
                float part = i < _durations.Length ? _durations[i] : 0;
                if (time <= part || i == _ends.Length - 1)
                {
                    _setter(Lerp.Vec3(from, _ends[i], Eased(part <= 0 ? 1 : Math.Min(1, time / part))));
                    return;
                }
                time -= part;
                from = _ends[i];
            }
        }
    }

    /// <summary>
    /// Moves a transform along waypoints starting at its position, at even speed along the path's
    /// length: straight segments (Linear) or a Catmull-Rom curve through the points (CatmullRom).
    /// </summary>
    public sealed class PathTweener : Tweener
    {
        private const int CurveSamplesPerSegment = 10;

        private readonly Transform _transform;
        private readonly Vector3[] _waypoints;
        private readonly PathType _pathType;
        private Vector3[] _points;
        private float[] _lengths;
        private float _length;
        private float _lookAhead = -1;

        internal PathTweener(Transform transform, Vector3[] waypoints, float duration, PathType pathType)
        {
            _transform = transform;
            _waypoints = waypoints;
            _pathType = pathType;
            this.duration = duration;
            target = transform;
        }

        /// <summary>Turns the transform, each step, towards the point this fraction of the path further on.</summary>
        internal void LookAhead(float lookAhead)
        {
            _lookAhead = lookAhead;
        }

        protected override void Startup()
        {
            var nodes = new Vector3[_waypoints.Length + 1];
            nodes[0] = _transform.position;
            Array.Copy(_waypoints, 0, nodes, 1, _waypoints.Length);
            _points = _pathType == PathType.CatmullRom ? curve(nodes) : nodes;
            _lengths = new float[_points.Length];
            for (int i = 1; i < _points.Length; i++)
            {
                _lengths[i] = _lengths[i - 1] + Lerp.Distance(_points[i - 1], _points[i]);
            }
            _length = _lengths[_lengths.Length - 1];
            if (speedBased)
            {
                duration = _length / duration;
            }
        }

        protected override void Apply(float t)
        {
            float progress = Eased(t);
            Vector3 position = pointAt(progress);
            _transform.position = position;
            if (_lookAhead >= 0)
            {
                Vector3 ahead = pointAt(Math.Min(1, progress + _lookAhead));
                if (Lerp.Distance(ahead, position) > 0)
                {
                    _transform.LookAt(ahead);
                }
            }
        }

        private Vector3 pointAt(float progress)
        {
            float distance = progress * _length;
            for (int i = 1; i < _points.Length; i++)
            {
                if (distance <= _lengths[i] || i == _points.Length - 1)
                {
                    float segment = _lengths[i] - _lengths[i - 1];
                    return Lerp.Vec3(_points[i - 1], _points[i], segment <= 0 ? 1 : (distance - _lengths[i - 1]) / segment);
                }
            }
            return _points[0];
        }

        private static Vector3[] curve(Vector3[] nodes)
        {
            if (nodes.Length < 2)
            {
                return nodes;
            }
            var points = new Vector3[(nodes.Length - 1) * CurveSamplesPerSegment + 1];
            for (int i = 0; i < nodes.Length - 1; i++)
            {
                Vector3 p0 = nodes[Math.Max(0, i - 1)];
                Vector3 p1 = nodes[i];
                Vector3 p2 = nodes[i + 1];
                Vector3 p3 = nodes[Math.Min(nodes.Length - 1, i + 2)];
                for (int s = 0; s < CurveSamplesPerSegment; s++)
                {
                    points[i * CurveSamplesPerSegment + s] = catmullRom(p0, p1, p2, p3, (float)s / CurveSamplesPerSegment);
                }
            }
            points[points.Length - 1] = nodes[nodes.Length - 1];
            return points;
        }

        private static Vector3 catmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t;
            float t3 = t2 * t;
            Func<float, float, float, float, float> axis = (a, b, c, d) =>
                0.5f * (2 * b + (c - a) * t + (2 * a - 5 * b + 4 * c - d) * t2 + (3 * b - a - 3 * c + d) * t3);
            return new Vector3(axis(p0.x, p1.x, p2.x, p3.x), axis(p0.y, p1.y, p2.y, p3.y), axis(p0.z, p1.z, p2.z, p3.z));
        }
    }

    /// <summary>Interpolation and distance of the value types the tweens move.</summary>
    internal static class Lerp
    {
        public static float Float(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        public static Vector2 Vec2(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(Float(a.x, b.x, t), Float(a.y, b.y, t));
        }

        public static Vector3 Vec3(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Float(a.x, b.x, t), Float(a.y, b.y, t), Float(a.z, b.z, t));
        }

        public static float Distance(Vector2 a, Vector2 b)
        {
            return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
        }
    }
}
