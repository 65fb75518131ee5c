// Engine stand-in (UnityEngine): ParticleSystem and the modules the code uses: values are kept, Play/Stop/Emit tracked, nothing is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            private float _constant;

            public MinMaxCurve(float constant)
            {
                _constant = constant;
            }

            public float constant { get { return _constant; } set { _constant = value; } }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        public struct Burst
        {
            public Burst(float _time, short _count)
            {
                time = _time;
                count = _count;
            }

            public float time { get; set; }
            public short count { get; set; }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public float startSize { get; set; }
        }

        internal sealed class Data
        {
            public float duration = 5f;
            public bool loop = true;
            public MinMaxCurve startLifetime = 5f;
            public MinMaxCurve startSize = 1f;
            public int maxParticles = 1000;
            public MinMaxCurve rateOverTime = 10f;
            public Burst[] bursts = new Burst[0];
            public Vector3 shapePosition;
            public Vector3 shapeScale = Vector3.one;
            public bool velocityEnabled;
            public bool sizeEnabled;
            public bool colorEnabled;
        }

        public struct MainModule
        {
            internal Data d;
            public float duration { get { return d.duration; } set { d.duration = value; } }
            public MinMaxCurve startLifetime { get { return d.startLifetime; } set { d.startLifetime = value; } }
            public int maxParticles { get { return d.maxParticles; } set { d.maxParticles = value; } }
        }

        public struct EmissionModule
        {
            internal Data d;
            public MinMaxCurve rateOverTime { get { return d.rateOverTime; } set { d.rateOverTime = value; } }
            public void SetBursts(Burst[] bursts) { d.bursts = bursts == null ? new Burst[0] : (Burst[])bursts.Clone(); }
        }

        public struct ShapeModule
        {
            internal Data d;
            public Vector3 position { get { return d.shapePosition; } set { d.shapePosition = value; } }
            public Vector3 scale { get { return d.shapeScale; } set { d.shapeScale = value; } }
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
        }

        public struct ColorOverLifetimeModule
        {
            internal Data d;
            public bool enabled { get { return d.colorEnabled; } set { d.colorEnabled = value; } }
        }

        private Data _data = new Data();
        private bool _playing;
        private float _startedAt;
        private List<Particle> _particles = new List<Particle>();

        public MainModule main { get { return new MainModule { d = _data }; } }
        public EmissionModule emission { get { return new EmissionModule { d = _data }; } }
        public ShapeModule shape { get { return new ShapeModule { d = _data }; } }
        public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule { d = _data }; } }
        public SizeOverLifetimeModule sizeOverLifetime { get { return new SizeOverLifetimeModule { d = _data }; } }
        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule { d = _data }; } }

        /// True from Play until Stop, or (not looping) until the duration and a particle's lifetime have passed.
        public bool isPlaying
        {
            get
            {
                // The stop is judged by time alone: once duration plus the constant start lifetime
                // has passed, the system counts as stopped and its particles are cleared, whatever
                // is left. This is checked only when isPlaying is read. Unity instead tracks live
                // particles.
                if (_playing && !_data.loop && Time.time - _startedAt >= _data.duration + _data.startLifetime.constant)
                {
                    _playing = false;
                    _particles.Clear();
                }
                return _playing;
            }
        }

        public void Play()
        {
            if (!_playing)
            {
                _startedAt = Time.time;
            }
            _playing = true;
            foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
            {
                if ((object)child != this && !child._playing)
                {
                    child._playing = true;
                    child._startedAt = Time.time;
                }
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
            {
                child._playing = false;
            }
            _playing = false;
        }

        public void Emit(int count)
        {
            for (int i = 0; i < count && _particles.Count < _data.maxParticles; i++)
            {
                float life = _data.startLifetime.constant;
                // Emitted particles sit at the transform position plus the shape offset and are
                // never moved or aged, while Unity spreads them over the shape and simulates them.
                // rateOverTime and bursts emit nothing here, so only Emit adds particles.
                _particles.Add(new Particle
                {
                    position = transform.position + _data.shapePosition,
                    remainingLifetime = life,
                    startLifetime = life,
                    startSize = _data.startSize.constant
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
    }
}
