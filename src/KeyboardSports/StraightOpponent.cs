/*
 * Sends an opponent in a straight line across the arena and drives its sound, animation and death
 * flight. Awake subscribes to the Opponent's OnSpawn and OnDie events. On spawn it picks a heading
 * from where the opponent stands relative to four keyboard keys, sets the velocity and starts a
 * honk watcher. Update ties the loop volume and animator speed to the current velocity. When it
 * collides with another living opponent, both die.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports
{
    [RequireComponent(typeof(Opponent))]
    public class StraightOpponent : MonoBehaviour
    {
        public float OriginalSpeed
        {
            get
            {
                return _originalSpeed;
            }
            private set
            {
                _originalSpeed = value;
            }
        }
        [SerializeField]
        private AudioSource moveLoop;
        /// <summary>
        /// Half-depth along Z of the honk zone; its half-width along X is fixed at 2.
        /// </summary>
        [SerializeField]
        private float honkDist = 3f;
        [SerializeField]
        private List<AudioClip> ring;

        [SerializeField]
        private float speed;
        /// <summary>
        /// Setting Speed also applies it at once to the body's velocity along the current facing.
        /// </summary>
        public float Speed
        {
            get
            {
                return speed;
            }
            set
            {
                speed = value;
                opponent.rigid.velocity = speed * transform.forward;
            }
        }

        [SerializeField]
        private Vector3 torque;

        [SerializeField]
        private bool setAnimatorSpeed = true;
        private float _originalSpeed;
        private Opponent opponent;
        protected Rigidbody rigid;
        private Animator monsterAnimator;

        private void Awake()
        {
            rigid = GetComponent<Rigidbody>();
            opponent = GetComponent<Opponent>();
            monsterAnimator = GetComponentInChildren<Animator>();
            opponent.OnDie += Opponent_OnDie;
            opponent.OnSpawn += Opponent_OnSpawn;

            // OriginalSpeed starts at 0, so this records the serialized speed as the baseline.
            if (OriginalSpeed == 0)
            {
                OriginalSpeed = Speed;
            }
        }

        /// <summary>
        /// The four key positions mark the keyboard's edges. Each check that passes overrides the
        /// earlier ones, so the Z checks beat the X checks. Example: a position more than 0.5 left
        /// of LeftShift and also more than 0.5 above Alpha1 heads back, not right. When no check
        /// passes, it heads right.
        /// </summary>
        private void Opponent_OnSpawn(Opponent opponnent)
        {
            Vector3 keyboardposup = opponent.keyboardVisualizer.GetUnityKeyPosition(KeyCode.Alpha1);
            Vector3 keyboardposdown = opponent.keyboardVisualizer.GetUnityKeyPosition(KeyCode.LeftShift);
            Vector3 keyboardposleft = opponent.keyboardVisualizer.GetUnityKeyPosition(KeyCode.Backspace);
            Vector3 keyboardposright = opponent.keyboardVisualizer.GetUnityKeyPosition(KeyCode.Space);
            float tolerance = 0.5f;
            Vector3 dir = Vector3.right;
            if (transform.position.x < keyboardposdown.x - tolerance)
            {
                dir = Vector3.right;

            }
            if (transform.position.x > keyboardposleft.x + tolerance)
            {
                dir = Vector3.left;

            }
            if (transform.position.z > keyboardposup.z + tolerance)
            {
                dir = Vector3.back;

            }
            if (transform.position.z < keyboardposright.z - tolerance)
            {
                dir = Vector3.forward;

            }
            // LookAt turns the transform toward dir, so forward equals the chosen heading when the
            // velocity is set.
            transform.LookAt(transform.position + dir);
            opponent.rigid.velocity = speed * transform.forward;

            // Any nonzero torque releases all the constraints that ResetRigidbody set just before,
            // so the body can spin.
            if (torque != Vector3.zero)
            {
                rigid.constraints = RigidbodyConstraints.None;
            }
            opponentPlayerTransform = opponent.player.transform;
            opponnent.rigid.AddTorque(torque);

            StartCoroutine(IntroAnim());
            StartCoroutine(HonkWhenClose());

            // Volume starts at zero, and Update raises it with speed.
            if (moveLoop != null)
            {
                moveLoop.Play();
                moveLoop.loop = true;
                moveLoop.volume = 0;
                moveLoop.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
            }
        }

        private IEnumerator IntroAnim()
        {
            yield return new WaitForSeconds(0.1f);
        }

        private Transform opponentPlayerTransform;
        /// <summary>
        /// True when the player is within 2 units on X and within honkDist on Z; both bounds are
        /// strict.
        /// </summary>
        private bool IsInHonkDistance()
        {
            float distToPlayer = 2;

            Vector3 pos = transform.position;
            Vector3 playerPos = opponentPlayerTransform.position;

            return playerPos.x > pos.x - distToPlayer &&
                  playerPos.x < pos.x + distToPlayer &&
                  Mathf.Abs(playerPos.z - pos.z) < honkDist;
        }

        /// <summary>
        /// Polls once per frame until the player comes close, then plays a ring clip only once per
        /// spawn.
        /// </summary>
        private IEnumerator HonkWhenClose()
        {
            while (!IsInHonkDistance())
            {
                yield return null;
            }
            AudioManager.Instance.voices.Play(ring, s =>
            {
                s.pitch = UnityEngine.Random.Range(0.9f, 1.0f);
                s.volume = UnityEngine.Random.Range(0.5f, 0.65f);
            });
        }

        /// <summary>
        /// Releases the body and flings it at speed 25 in a random upward-tilted direction:
        /// insideUnitSphere has y of at least -1, so adding 3 up keeps y positive. Angular velocity
        /// reaches up to 55.
        /// </summary>
        private void Opponent_OnDie(Opponent opponent)
        {
            opponent.rigid.constraints = RigidbodyConstraints.None;

            float force = 25;
            float torqueforce = 55;
            opponent.rigid.velocity = (UnityEngine.Random.insideUnitSphere + Vector3.up * 3).normalized * (force);
            opponent.rigid.angularVelocity = UnityEngine.Random.insideUnitSphere * (torqueforce);

            if (moveLoop != null)
            {
                moveLoop.Stop();
                moveLoop.volume = 0;
            }
        }



        public virtual void Update()
        {
            if (moveLoop != null)
            {
                // Example: speed 0.5 gives Clamp01(0.4) * 0.8 = 0.32; at 1.25 or more the volume
                // tops out at 0.8.
                moveLoop.volume = Mathf.Clamp01(rigid.velocity.magnitude * 0.8f) * 0.8f;
            }

            if (monsterAnimator != null && setAnimatorSpeed)
            {
                monsterAnimator.SetFloat("Speed", rigid.velocity.magnitude);
            }
        }

        /// <summary>
        /// The first of the pair to handle the collision kills both, so the other one finds itself
        /// dead and does nothing.
        /// </summary>
        private void OnCollisionEnter(Collision col)
        {
            if (opponent.isAlive)
            {
                var o = col.gameObject.GetComponent<Opponent>();
                if (o != null && o.isAlive)
                {
                    o.Die();
                    opponent.Die();
                }
            }
        }
    }
}
