/*
 * Makes a shelf react when the player bumps it. It pushes the player away horizontally from the
 * contact point and throws every rigidbody inside the shake box upward with a random sideways
 * tilt. It also plays the shelf's animation, if it has one, and one of the shake sounds at the
 * shelf's position. Awake caches the Rigidbody and Animation components. The collision handler
 * uses only the Animation, and skips it when it is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Supermarket
{
    public class ShakyShelf : MonoBehaviour
    {
        [SerializeField]
        private float bounciness = 20;
        [SerializeField]
        private float shakeForce = 10;
        [SerializeField]
        private BoxCollider shakeCollider;
        [SerializeField]
        private List<AudioClip> sfxShake;
        [SerializeField]
        private LayerMask shakableLayer;

        Rigidbody rigid;
        Transform model;
        Player player;
        GameObject playerGo;
        Animation anim;
        bool shake;

        private void Awake()
        {
            rigid = GetComponent<Rigidbody>();
            anim = GetComponent<Animation>();
        }

        void OnCollisionEnter(Collision col)
        {
            if (col.collider.attachedRigidbody != null && col.collider.attachedRigidbody.gameObject.tag == "Player")
            {
                if (player != null)
                {
                    player.movement.Target = null;
                }

                // The push points from the contact to the player's rigidbody, flattened, and is
                // scaled by mass so any player mass gets the same acceleration.
                Vector3 dir = col.collider.attachedRigidbody.position - col.contacts[0].point;
                dir.y = 0; // Remove vertical component
                col.collider.attachedRigidbody.AddForce(dir.normalized * bounciness * col.collider.attachedRigidbody.mass);

                // Shake all objcts in collider
                if (shakeCollider != null)
                {
                    // The box is the shake collider's bounds moved into world space: its center
                    // goes through TransformPoint, its half extents are size/2, and it turns with
                    // this object. Only colliders on shakableLayer are returned.
                    var shakables = Physics.OverlapBox(transform.TransformPoint(shakeCollider.center), shakeCollider.size/2, transform.rotation, shakableLayer);
                    foreach (var sh in shakables)
                    {
                        if (sh.attachedRigidbody != null)
                        {
                            var rnd = UnityEngine.Random.insideUnitCircle;
                            // Each item gets an upward component of 1 plus a random horizontal
                            // part inside the unit circle, applied as a mass-scaled impulse.
                            var force = new Vector3(rnd.x, 1, rnd.y);
                            sh.attachedRigidbody.AddForce(force * shakeForce * sh.attachedRigidbody.mass, ForceMode.Impulse);
                        }
                    }
                }
                if (anim != null)
                {
                    anim.Play();
                }

                // Volume between 0.7 and 0.9 and pitch between 0.9 and 1.1 are drawn per play so
                // repeated bumps sound different.
                AudioManager.Instance.shortEffects.Play(sfxShake, s =>
                {
                    s.transform.position = transform.position;
                    s.volume = UnityEngine.Random.Range(0.7f, 0.9f);
                    s.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
                }, restrictRepeatedClips: true);
            }
        }

        private void OnDrawGizmosSelected()
        {
            if (shakeCollider != null)
            {
                Gizmos.color = Color.red;
                var pos = transform.TransformPoint(shakeCollider.center);
                // Draws one red diagonal across the shake box, from its min corner to its max
                // corner, with the size turned by the object's rotation.
                var size = transform.rotation * shakeCollider.size;
                var max = pos + size / 2;
                var min = pos - size / 2;
                Gizmos.DrawLine(max, min);
            }
        }
    }
}
