// Stand-in for the engine's particle system: it keeps its settings and the particles it was given
// or emitted, and simulates and draws nothing. Its modules are handles onto the system, as in the
// engine, so a change made through a copied module reaches the system.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; internal set; }
    }

    public static class ParticlePhysicsExtensions
    {
        /// <summary>No collisions are detected, so there are none to report.</summary>
        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            return 0;
        }
    }

    public class ParticleSystem : Component
    {
        internal Burst[] bursts = new Burst[0];
        internal bool emissionEnabled = true;
        internal MinMaxCurve rate;
        internal float duration = 5;
        internal Vector3 shapeScale = Vector3.one;
        internal List<Particle> particles = new List<Particle>();

        public Color startColor { get; set; } = Color.white;
        public int maxParticles { get; set; } = 1000;
        public bool enableEmission { get => emissionEnabled; set => emissionEnabled = value; }
        internal bool playing;
        public EmissionModule emission => new EmissionModule { system = this };
        public MainModule main => new MainModule { system = this };
        public ShapeModule shape => new ShapeModule { system = this };

        public void Play() => playing = true;

        public void Emit(int count)
        {
            for (int i = 0; i < count && particles.Count < maxParticles; i++)
                particles.Add(new Particle { position = transform.position, startColor = startColor, startLifetime = duration });
        }

        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, this.particles.Count);
            this.particles.CopyTo(0, particles, 0, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size) => this.particles = new List<Particle>(particles[..size]);

        public struct Burst
        {
            public short minCount { get; set; }
            public short maxCount { get; set; }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { this.constant = constant; }
            public float constant { get; set; }
        }

        public struct Particle
        {
            public Color32 startColor { get; set; }
            public Vector3 position { get; set; }
            public float startLifetime { get; set; }
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get => system.emissionEnabled; set => system.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => system.rate; set => system.rate = value; }
            public int burstCount { get => system.bursts.Length; set => Array.Resize(ref system.bursts, value); }

            public int GetBursts(Burst[] bursts)
            {
                int n = Math.Min(bursts.Length, system.bursts.Length);
                Array.Copy(system.bursts, bursts, n);
                return n;
            }

            public void SetBursts(Burst[] bursts) => system.bursts = (Burst[])bursts.Clone();
        }

        public struct MainModule
        {
            internal ParticleSystem system;
            public float duration { get => system.duration; set => system.duration = value; }
        }

        public struct ShapeModule
        {
            internal ParticleSystem system;
            public Vector3 scale { get => system.shapeScale; set => system.shapeScale = value; }
        }
    }
}
