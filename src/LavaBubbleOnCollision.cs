/*
 * Spawns one splash particle system at start. When a collider on a HitMask layer enters the
 * trigger, it moves the system under that object at height -1.6 and emits a burst.
 */
using DigitalRuby.PyroParticles;
using UnityEngine;

public class LavaBubbleOnCollision : MonoBehaviour {
    public GameObject   SplashPrefab;
    public LayerMask HitMask;
    private ParticleSystem _particleSystem;
    public int ParticlesToEmit = 10;

    private void Awake() {
        _particleSystem = Instantiate(SplashPrefab, transform.position, SplashPrefab.transform.rotation).GetComponent<ParticleSystem>();
    }

    private void OnTriggerEnter(Collider other) {
        // For example, a collider on layer 8 passes only if bit 256 is set in the mask.
        if ((HitMask & (1 << other.gameObject.layer)) == (1 << other.gameObject.layer)) {
            _particleSystem.transform.position =
                new Vector3(other.transform.position.x, -1.6f, other.transform.position.z);
            _particleSystem.Emit(ParticlesToEmit);
        }
    }
}
