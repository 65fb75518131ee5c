// Engine stand-in (UnityEngine): ParticleSystem and its modules: values are kept, Play/Stop/Emit tracked, nothing is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3
    }

    public enum ParticleSystemShapeType
    {
        Sphere = 0,
        Hemisphere = 2,
        Cone = 4,
        Box = 5,
        Circle = 10,
        Edge = 12,
        Rectangle = 18
    }

    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            private ParticleSystemCurveMode _mode;
            private float _min;
            private float _max;
            private AnimationCurve _curve;

            public MinMaxCurve(float constant)
            {
                _mode = ParticleSystemCurveMode.Constant;
                _min = constant;
                _max = constant;
                _curve = null;
            }

            public MinMaxCurve(float min, float max)
            {
                _mode = ParticleSystemCurveMode.TwoConstants;
                _min = min;
                _max = max;
                _curve = null;
            }

            public MinMaxCurve(float multiplier, AnimationCurve curve)
            {
                _mode = ParticleSystemCurveMode.Curve;
                _min = multiplier;
                _max = multiplier;
                _curve = curve;
            }

            public ParticleSystemCurveMode mode { get { return _mode; } set { _mode = value; } }
            public float constant { get { return _max; } set { _max = value; _min = value; } }
            public float constantMin { get { return _min; } set { _min = value; } }
            public float constantMax { get { return _max; } set { _max = value; } }
            public float curveMultiplier { get { return _max; } set { _max = value; } }
            public AnimationCurve curve { get { return _curve; } set { _curve = value; } }

            public float Evaluate(float time)
            {
                if (_mode == ParticleSystemCurveMode.Curve && _curve != null)
                {
                    return _curve.Evaluate(time) * _max;
                }
                return _max;
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            private Color _color;
            private Gradient _gradient;

            public MinMaxGradient(Color color)
            {
                _color = color;
                _gradient = null;
            }

            public MinMaxGradient(Gradient gradient)
            {
                _color = Color.white;
                _gradient = gradient;
            }

            public Color color { get { return _color; } set { _color = value; } }
            public Gradient gradient { get { return _gradient; } set { _gradient = value; } }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }

            public static implicit operator MinMaxGradient(Gradient gradient)
            {
                return new MinMaxGradient(gradient);
            }
        }

        public struct Burst
        {
            public Burst(float _time, short _count)
            {
                time = _time;
                count = _count;
                cycleCount = 1;
                repeatInterval = 0.01f;
            }

            public Burst(float _time, MinMaxCurve _count)
            {
                time = _time;
                count = _count;
                cycleCount = 1;
                repeatInterval = 0.01f;
            }

            public float time { get; set; }
            public MinMaxCurve count { get; set; }
            public int cycleCount { get; set; }
            public float repeatInterval { get; set; }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public float startSize { get; set; }
            public Color32 startColor { get; set; }
            public float rotation { get; set; }
        }

        internal sealed class Data
        {
            public float duration = 5f;
            public bool loop = true;
            public MinMaxCurve startLifetime = 5f;
            public MinMaxCurve startSpeed = 5f;
            public MinMaxCurve startSize = 1f;
            public MinMaxCurve startDelay = 0f;
            public MinMaxCurve gravityModifier = 0f;
            public MinMaxGradient startColor = Color.white;
            public int maxParticles = 1000;
            public float simulationSpeed = 1f;
            public bool playOnAwake = true;
            public bool emissionEnabled = true;
            public MinMaxCurve rateOverTime = 10f;
            public Burst[] bursts = new Burst[0];
            public bool shapeEnabled = true;
            public Vector3 shapePosition;
            public Vector3 shapeScale = Vector3.one;
            public Vector3 shapeRotation;
            public float shapeRadius = 1f;
            public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            public bool velocityEnabled;
            public bool sizeEnabled;
            public MinMaxCurve size = 1f;
            public bool colorEnabled;
            public MinMaxGradient color = Color.white;
        }

        public struct MainModule
        {
            internal Data d;
            public float duration { get { return d.duration; } set { d.duration = value; } }
            public bool loop { get { return d.loop; } set { d.loop = value; } }
            public MinMaxCurve startLifetime { get { return d.startLifetime; } set { d.startLifetime = value; } }
            public MinMaxCurve startSpeed { get { return d.startSpeed; } set { d.startSpeed = value; } }
            public MinMaxCurve startSize { get { return d.startSize; } set { d.startSize = value; } }
            public MinMaxCurve startDelay { get { return d.startDelay; } set { d.startDelay = value; } }
            public MinMaxCurve gravityModifier { get { return d.gravityModifier; } set { d.gravityModifier = value; } }
            public MinMaxGradient startColor { get { return d.startColor; } set { d.startColor = value; } }
            public int maxParticles { get { return d.maxParticles; } set { d.maxParticles = value; } }
            public float simulationSpeed { get { return d.simulationSpeed; } set { d.simulationSpeed = value; } }
            public bool playOnAwake { get { return d.playOnAwake; } set { d.playOnAwake = value; } }
        }

        public struct EmissionModule
        {
            internal Data d;
            public bool enabled { get { return d.emissionEnabled; } set { d.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return d.rateOverTime; } set { d.rateOverTime = value; } }
            public int burstCount { get { return d.bursts.Length; } set { Array.Resize(ref d.bursts, value); } }
            public void SetBursts(Burst[] bursts) { d.bursts = bursts == null ? new Burst[0] : (Burst[])bursts.Clone(); }
            public void SetBursts(Burst[] bursts, int size) { SetBursts(bursts); burstCount = size; }
            public int GetBursts(Burst[] bursts) { int n = Math.Min(bursts.Length, d.bursts.Length); Array.Copy(d.bursts, bursts, n); return n; }
        }

        public struct ShapeModule
        {
            internal Data d;
            public bool enabled { get { return d.shapeEnabled; } set { d.shapeEnabled = value; } }
            public Vector3 position { get { return d.shapePosition; } set { d.shapePosition = value; } }
            public Vector3 scale { get { return d.shapeScale; } set { d.shapeScale = value; } }
            public Vector3 rotation { get { return d.shapeRotation; } set { d.shapeRotation = value; } }
            public float radius { get { return d.shapeRadius; } set { d.shapeRadius = value; } }
            public ParticleSystemShapeType shapeType { get { return d.shapeType; } set { d.shapeType = value; } }
        }

        public struct VelocityOverLifetimeModule
        {
            internal Data d;
            public bool enabled { get { return d.velocityEnabled; } set { d.velocityEnabled = value; } }
        }

        public struct SizeOverLifetimeModule
        {
            internal Data d;
            public bool enabled { get { return d.sizeEnabled; } set { d.sizeEnabled = value; } }
            public MinMaxCurve size { get { return d.size; } set { d.size = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            internal Data d;
            public bool enabled { get { return d.colorEnabled; } set { d.colorEnabled = value; } }
            public MinMaxGradient color { get { return d.color; } set { d.color = value; } }
        }

        private Data _data = new Data();
        private bool _playing;
        private bool _paused;
        private float _startedAt;
        private List<Particle> _particles = new List<Particle>();

        public MainModule main { get { return new MainModule { d = _data }; } }
        public EmissionModule emission { get { return new EmissionModule { d = _data }; } }
        public ShapeModule shape { get { return new ShapeModule { d = _data }; } }
        public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule { d = _data }; } }
        public SizeOverLifetimeModule sizeOverLifetime { get { return new SizeOverLifetimeModule { d = _data }; } }
        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule { d = _data }; } }

        public bool isPlaying
        {
            get
            {
                if (_playing && !_data.loop && Time.time - _startedAt >= _data.duration + _data.startLifetime.constantMax)
                {
                    _playing = false;
                    _particles.Clear();
                }
                return _playing;
            }
        }

        public bool isStopped
        {
            get { return !isPlaying && !_paused; }
        }

        public bool isPaused
        {
            get { return _paused; }
        }

        public bool isEmitting
        {
            get { return isPlaying; }
        }

        public float time
        {
            get { return _playing ? Time.time - _startedAt : 0f; }
            set { _startedAt = Time.time - value; }
        }

        public int particleCount
        {
            get { return _particles.Count; }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            if (!_playing)
            {
                _startedAt = Time.time;
            }
            _playing = true;
            _paused = false;
            if (withChildren)
            {
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
                {
                    if ((object)child != this)
                    {
                        child.Play(false);
                    }
                }
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            _playing = false;
            _paused = false;
            if (withChildren)
            {
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
                {
                    if ((object)child != this)
                    {
                        child.Stop(false);
                    }
                }
            }
        }

        public void Pause()
        {
            _paused = true;
            _playing = false;
        }

        public void Clear()
        {
            _particles.Clear();
        }

        public void Simulate(float t)
        {
        }

        public void Emit(int count)
        {
            for (int i = 0; i < count && _particles.Count < _data.maxParticles; i++)
            {
                float life = _data.startLifetime.constantMax;
                _particles.Add(new Particle
                {
                    position = transform.position + _data.shapePosition,
                    remainingLifetime = life,
                    startLifetime = life,
                    startSize = _data.startSize.constantMax,
                    startColor = _data.startColor.color
                });
            }
        }

        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, _particles.Count);
            _particles.CopyTo(0, particles, 0, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            _particles = new List<Particle>();
            for (int i = 0; i < size && i < particles.Length; i++)
            {
                _particles.Add(particles[i]);
            }
        }

        public void SetParticles(Particle[] particles)
        {
            SetParticles(particles, particles.Length);
        }
    }
}
