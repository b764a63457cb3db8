// Stands in for Unity's UnityEngine.ParticleSystem: keeps its modules' values, whether it plays, and how long emitted particles live.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Nothing is simulated or drawn. Emit adds particles that live for main.startLifetime seconds of
    /// scaled time; Play starts the system and Stop ends it after main.duration unless main.loop.
    /// The modules are views of the system, as in the engine: changing a copy changes the system.
    /// </summary>
    public class ParticleSystem : Component
    {
        private readonly List<float> _deathTimes = new List<float>();
        private bool _playing;
        private float _playStart;

        private float _duration = 5f;
        private bool _loop = true;
        private MinMaxCurve _startLifetime = new MinMaxCurve(5f);
        private bool _emissionEnabled = true;
        private List<Burst> _bursts = new List<Burst>();
        private Vector3 _shapeRotation;
        private float _flipU;

        public MainModule main => new MainModule(this);

        public EmissionModule emission => new EmissionModule(this);

        public ShapeModule shape => new ShapeModule(this);

        public TextureSheetAnimationModule textureSheetAnimation => new TextureSheetAnimationModule(this);

        public bool isPlaying => _playing && (_loop || Time.time - _playStart < _duration);

        public int particleCount
        {
            get
            {
                RemoveDead();
                return _deathTimes.Count;
            }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            if (!isPlaying)
            {
                // Playing adds no particles here, not even the bursts set on the emission module,
                // so particleCount stays 0 until Emit is called; in Unity a playing system emits
                // by its rate and bursts.
                _playing = true;
                _playStart = Time.time;
            }

            if (withChildren)
            {
                foreach (var child in Children())
                {
                    child.Play(false);
                }
            }
        }

        /// <summary>
        /// Stops emitting; particles already out live on.
        /// </summary>
        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            _playing = false;
            if (withChildren)
            {
                foreach (var child in Children())
                {
                    child.Stop(false);
                }
            }
        }

        /// <summary>
        /// Removes every particle.
        /// </summary>
        public void Clear()
        {
            Clear(true);
        }

        public void Clear(bool withChildren)
        {
            _deathTimes.Clear();
            if (withChildren)
            {
                foreach (var child in Children())
                {
                    child.Clear(false);
                }
            }
        }

        /// <summary>
        /// Adds count particles now, each living for a start lifetime (a random one between the two
        /// constants in that mode).
        /// </summary>
        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // In Curve and TwoCurves modes this stub uses constant, where Unity evaluates the
                // curves.
                float lifetime = _startLifetime.mode == ParticleSystemCurveMode.TwoConstants
                    ? Random.Range(_startLifetime.constantMin, _startLifetime.constantMax)
                    : _startLifetime.constant;
                _deathTimes.Add(Time.time + lifetime);
            }
        }

        public bool IsAlive()
        {
            return IsAlive(true);
        }

        /// <summary>
        /// True while a particle lives or the system is playing with emission on; with children, also
        /// while any child system under this one is alive.
        /// </summary>
        public bool IsAlive(bool withChildren)
        {
            if (particleCount > 0 || (isPlaying && _emissionEnabled))
            {
                return true;
            }

            if (withChildren)
            {
                foreach (var child in Children())
                {
                    if (child.IsAlive(false))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private void RemoveDead()
        {
            float now = Time.time;
            _deathTimes.RemoveAll(t => t <= now);
        }

        /// <summary>
        /// The particle systems on the objects below this one, at any depth.
        /// </summary>
        private List<ParticleSystem> Children()
        {
            var result = new List<ParticleSystem>();
            CollectChildren(transform, result);
            return result;
        }

        private static void CollectChildren(Transform parent, List<ParticleSystem> result)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                var system = child.GetComponent<ParticleSystem>();
                if (system != null)
                {
                    result.Add(system);
                }

                CollectChildren(child, result);
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public float duration
            {
                get => _system._duration;
                set => _system._duration = value;
            }

            public bool loop
            {
                get => _system._loop;
                set => _system._loop = value;
            }

            public MinMaxCurve startLifetime
            {
                get => _system._startLifetime;
                set => _system._startLifetime = value;
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system)
            {
                _system = system;
            }

            public bool enabled
            {
                get => _system._emissionEnabled;
                set => _system._emissionEnabled = value;
            }

            public int burstCount => _system._bursts.Count;

            public Burst GetBurst(int index)
            {
                return _system._bursts[index];
            }

            public void SetBurst(int index, Burst burst)
            {
                _system._bursts[index] = burst;
            }

            public void SetBursts(Burst[] bursts)
            {
                _system._bursts = new List<Burst>(bursts ?? new Burst[0]);
            }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem _system;

            internal ShapeModule(ParticleSystem system)
            {
                _system = system;
            }

            /// <summary>
            /// Euler angles in degrees.
            /// </summary>
            public Vector3 rotation
            {
                get => _system._shapeRotation;
                set => _system._shapeRotation = value;
            }
        }

        public struct TextureSheetAnimationModule
        {
            private readonly ParticleSystem _system;

            internal TextureSheetAnimationModule(ParticleSystem system)
            {
                _system = system;
            }

            /// <summary>
            /// Share of particles mirrored horizontally, 0..1.
            /// </summary>
            public float flipU
            {
                get => _system._flipU;
                set => _system._flipU = value;
            }
        }

        public struct Burst
        {
            public Burst(float time, short count)
            {
                this.time = time;
                this.count = new MinMaxCurve(count);
            }

            public Burst(float time, short minCount, short maxCount)
            {
                this.time = time;
                this.count = new MinMaxCurve(minCount, maxCount);
            }

            public Burst(float time, MinMaxCurve count)
            {
                this.time = time;
                this.count = count;
            }

            public float time { get; set; }

            public MinMaxCurve count { get; set; }
        }

        public struct MinMaxCurve
        {
            private ParticleSystemCurveMode _mode;
            private float _constantMin;
            private float _constantMax;

            public MinMaxCurve(float constant)
            {
                _mode = ParticleSystemCurveMode.Constant;
                _constantMin = constant;
                _constantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                _mode = ParticleSystemCurveMode.TwoConstants;
                _constantMin = min;
                _constantMax = max;
            }

            public ParticleSystemCurveMode mode
            {
                get => _mode;
                set => _mode = value;
            }

            /// <summary>
            /// The value in Constant mode (the same store as constantMax, as in the engine).
            /// </summary>
            public float constant
            {
                get => _constantMax;
                set => _constantMax = value;
            }

            public float constantMin
            {
                get => _constantMin;
                set => _constantMin = value;
            }

            public float constantMax
            {
                get => _constantMax;
                set => _constantMax = value;
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }
    }

    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3
    }
}
