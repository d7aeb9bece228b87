/*
 * Makes a physics object react when a player, another such object or an Arrow touches its trigger.
 * It is pushed flat away from the contact, or toward the KnockOverBoard when hitBoard is set, and
 * plays a kick sound on a short cooldown. Entering a WaterCollider plays one splash, and ordinary
 * collisions play impact sounds scaled by hit speed. IsClean, called from outside, lengthens that
 * impact cooldown.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.House
{
    public class Cleanable : MonoBehaviour
    {
        /// <summary>
        /// Incremented by each instance when its Start runs.
        /// </summary>
        public static int CleanableCount;

        [SerializeField] private float pushForce = 10f;
        [SerializeField] private bool avoidInstantCollisionSound = true;

        [SerializeField] private List<AudioClip> sfxCollision;
        [SerializeField] private List<AudioClip> sfxKick;
        [SerializeField] private List<AudioClip> sfxSplashes;
        [SerializeField] private List<AudioClip> sfxKickVoice;
        [SerializeField] [Range(0, 1)] private float playerKickSoundChance = 0.1f;

        [SerializeField] private bool hitBoard = false;

        private Rigidbody rigid;
        private float nextCollisionSound;

        private bool isclean = false;
        private bool isInWater;

        private void Start()
        {
            // With avoidInstantCollisionSound set, collision and kick sounds are held back for the
            // first 5 seconds after Start.
            nextCollisionSound = Time.time + (avoidInstantCollisionSound ? 5 : 0);
            rigid = GetComponent<Rigidbody>();
            CleanableCount++;
        }

        public void IsClean()
        {
            isclean = true;
        }

        private void OnTriggerEnter(Collider other)
        {
            var water = other.GetComponent<WaterCollider>();
            // isInWater is only ever set to true, so only the first water entry splashes.
            if(water != null && isInWater == false)
            {
                isInWater = true;
                AudioManager.Instance.shortEffects.Play(sfxSplashes, s => 
                {
                    s.transform.position = transform.position;
                    s.spatialBlend = 0.3f;
                    s.volume = UnityEngine.Random.Range(0.9f, 1f);
                    s.pitch = UnityEngine.Random.Range(0.9f, 1.2f);
                });
            }

            if (other.attachedRigidbody && (other.attachedRigidbody.gameObject.GetComponent<Player>() || other.attachedRigidbody.gameObject.GetComponent<Cleanable>()))
            {
                OnObjectCollision(other);

                var player = other.attachedRigidbody.gameObject.GetComponent<Player>();
                // The roll exceeds 1 minus the chance with about that probability: at 0.1 the
                // voice plays when the roll is above 0.9.
                if (player != null && UnityEngine.Random.Range(0f, 1f) > (1f - playerKickSoundChance))
                {
                    AudioManager.Instance.voices.Play(sfxKickVoice, s => 
                    {
                        s.volume = 0.6f;
                        s.spatialBlend = 0;
                    });
                }
            }
            else
            {
                // Arrows are matched on the collider's own object rather than its Rigidbody, and
                // they push without a voice line.
                var theArrow = other.gameObject.GetComponent<Arrow>();
                if (theArrow != null)
                {
                    OnObjectCollision(other);
                }
            }
        }

        private void OnObjectCollision(Collider other)
        {
            // Horizontal unit vector pointing from the other collider toward this object.
            Vector3 force = (transform.position - other.transform.position);
            force.y = 0;
            force.Normalize();
            if (hitBoard)
            {
                var board = GameObject.FindObjectOfType<KnockOverBoard>();
                if (board != null)
                {
                    // Board mode ignores the contact direction and skips the random 0.6 to 1.2
                    // force scaling.
                    rigid.AddForce(((board.transform.position - transform.position).normalized * pushForce));
                }
            }
            else
            {
                rigid.AddForce(force * pushForce * UnityEngine.Random.Range(0.6f, 1.2f));
            }

            // Kick sounds share nextCollisionSound with impact sounds, so either one mutes the
            // other for at least 0.1 s.
            if (Time.time > nextCollisionSound)
            {
                nextCollisionSound = Time.time + 0.1f;

                AudioManager.Instance.shortEffects.Play(sfxKick, s => 
                {
                    s.transform.position = transform.position;
                    s.volume = UnityEngine.Random.Range(0.9f, 1.0f);
                    // Dividing by scale lowers the pitch for larger objects: a y scale of 2 halves
                    // it.
                    s.pitch = UnityEngine.Random.Range(0.9f, 1.2f) / transform.localScale.y;
                });
            }
        }

        private void OnCollisionEnter(Collision col)
        {
            if (Time.time > nextCollisionSound)
            {
                // Impacts only make a sound while the object is above y = 0.
                if (transform.position.y > 0)
                {
                    nextCollisionSound = Time.time + 0.1f;
                    if (isclean)
                    {
                        // Once cleaned, impacts sound at most every 3 seconds.
                        nextCollisionSound = Time.time + 3f;
                    }

                    AudioManager.Instance.shortEffects.Play(sfxCollision, s => 
                    {
                        s.transform.position = transform.position;
                        // Volume grows with impact speed: a relative speed of 2 gives 0.8 plus 0.1
                        // to 0.15, and 2.5 or more caps the speed part at 1.
                        s.volume = UnityEngine.Random.Range(0.1f, 0.15f) + Mathf.Clamp01(col.relativeVelocity.magnitude * 0.4f);
                        s.pitch = UnityEngine.Random.Range(0.9f, 1.2f) / transform.localScale.y;
                    });
                }
            }
        }
    }
}
