/*
 * Shared particle emitter that emits ground-impact bursts on request; Awake stores the latest
 * instance in the static field.
 */
using UnityEngine;

public class FallingObjectsParticles : MonoBehaviour
{
    public static FallingObjectsParticles Instance;

    ParticleSystem particles;

    void Awake()
    {
        Instance = this;
        particles = GetComponent<ParticleSystem>();
    }

    public void HitGroundParticles(Vector3 pos, int amount)
    {
        // The height is pinned to -3.1 whatever the caller passes, and the emitter is then set one
        // unit along negative z.
        pos.y = -3.1f;
        this.transform.position = pos - Vector3.forward * 1f;
        particles.Emit(amount);
    }
}
