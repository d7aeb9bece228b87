/*
 * Copies the min and max counts of the particle system's first emission burst on wake. On each
 * collision it then emits a random count from min up to max minus one.
 */
using UnityEngine;

namespace KeyboardSports
{
    public class ParticleTrigger : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem particles;

        private int min;
        private int max;

        private void Awake()
        {
            var bursts = new ParticleSystem.Burst[1];
            particles.emission.GetBursts(bursts);

            min = bursts[0].minCount;
            max = bursts[0].maxCount;
        }

        private void OnCollisionEnter(Collision col)
        {
            particles.Emit(Random.Range(min, max));
        }
    }
}
