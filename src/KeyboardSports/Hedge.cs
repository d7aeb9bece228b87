/*
 * Makes a hedge react to collisions with physics and sound. A hit from a Player is handled at most
 * once every 0.2 s. The hedge is pushed at the contact point, lifted, spun in a random direction,
 * and the FakeSportsLevel camera shakes. Hits faster than 3 units per second also play a sound:
 * the first-hit clip the first time, and quieter clips after that. Any other collision only plays
 * a small hit sound, at most once every 0.1 s and not during the first 3 s after Awake.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports
{
    [RequireComponent(typeof(Rigidbody))]
    public class Hedge : MonoBehaviour
    {
        [SerializeField]
        private List<AudioClip> sfxFirstPlayerHit;
        [SerializeField]
        private List<AudioClip> sfxSmallHit;

        [SerializeField]
        private List<AudioClip> sfxHitPlayer;

        public float smallvolume = 1;
        public float firstHitVolume = 1;

        [SerializeField]
        private float randomRotation = 50f;

        [SerializeField]
        private float upForce = 2, pushForce = 2;

        private float nextPush;
        private Rigidbody rigid;
        private float nextCollisionSound;

        private bool didPlayFirstPlayerHit;
        FakeSportsLevel level;

        private void Awake()
        {
            this.rigid = GetComponent<Rigidbody>();
            // Starts asleep so it stays still until something hits it.
            this.rigid.Sleep();
            
            // Non-player impact sounds stay silent for the first 3 seconds.
            this.nextCollisionSound = Time.time + 3;
            // Found once here; ShakeCamera further down needs a FakeSportsLevel in the scene.
            level = FindObjectOfType<FakeSportsLevel>();
        }

        public void OnCollisionEnter(Collision col)
        {
            if (Time.time > nextPush)
            {
                if (col.gameObject.GetComponent<Player>() != null)
                {
                    nextPush = Time.time + 0.2f;
                    Vector3 impact = col.relativeVelocity;

                    // Clamp velocity
                    if (impact.magnitude > 3)
                    {
                        impact = impact.normalized * 3;
                        if (!didPlayFirstPlayerHit)
                        {
                            didPlayFirstPlayerHit = true;
                            AudioManager.Instance.shortEffects.Play(sfxFirstPlayerHit, (s) =>
                            {
                                s.transform.position = transform.position;
                                s.volume = Random.Range(0.9f, 1) * firstHitVolume;
                                s.pitch = Random.Range(0.8f, 1.2f);
                            });
                            // There is a 40% chance of also playing a voice clip on the first hard
                            // hit.
                            if (UnityEngine.Random.value > 0.6f)
                            AudioManager.Instance.voices.Play(sfxHitPlayer, (s) =>
                            {
                                s.spatialBlend = 0;
                                s.transform.position = transform.position;
                                s.volume = 0.4f;
                            });
                        }
                        else
                        {
                            // Later hard hits use the first-hit clips 20% of the time and the
                            // small clips otherwise.
                            AudioManager.Instance.shortEffects.Play(Random.value > 0.8f ? sfxFirstPlayerHit : sfxSmallHit, (s) =>
                            {
                                s.transform.position = transform.position;
                                s.volume = Random.Range(0.4f, 0.6f) * smallvolume;
                                s.pitch = Random.Range(0.8f, 1.2f);
                            });
                        }
                    }
                    
                    // Halves a negative x component, so pushes toward -x are weaker. For example,
                    // -2 becomes -1.
                    if (impact.x < 0)
                        impact.x = impact.x * 0.5f;
                    // Applying the force at the first contact point instead of the center also
                    // tips the hedge over.
                    rigid.AddForceAtPosition(impact * pushForce,
                        col.contacts[0].point, ForceMode.Force);

                    rigid.AddForce((Vector3.up * upForce), ForceMode.Force);

                    // add torque
                    rigid.AddTorque(Random.onUnitSphere * randomRotation, ForceMode.Force);

                    // A normal shake, which does not lengthen a shake that is already running.
                    level.ShakeCamera();


                }
                else if (Time.time > nextCollisionSound)
                {
                    nextCollisionSound = Time.time + 0.1f;
                    AudioManager.Instance.shortEffects.Play(sfxSmallHit, (s) =>
                    {
                        s.transform.position = transform.position;
                        s.volume = Random.Range(0.5f, 0.6f) * smallvolume;
                        s.pitch = Random.Range(0.8f, 1.2f);
                    });
                }
            }
        }
    }
}
