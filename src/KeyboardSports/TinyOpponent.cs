/*
 * Drives an Opponent that charges the player. On spawn it faces the player on the horizontal
 * plane, moves at a fixed speed and honks once when close. Each frame, Update scales the engine
 * loop and animator with velocity. It starts ArenaBorderReached when a ray along the velocity hits
 * the playing field collider within 1 unit, or when the car drops below 75% of its speed. That
 * routine stops the car, turns it back toward the player and relaunches it. On death the rigidbody
 * is freed and flung upward with a random spin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using KeyboardSports.Waves;



using pstudio.tweening;
using NaughtyAttributes;
using System;

namespace KeyboardSports {
    [RequireComponent(typeof(Opponent))]
    public class TinyOpponent : MonoBehaviour {

        [SerializeField]
        private AudioSource moveLoop;

        [SerializeField]
        private List<AudioClip> ring;

        [SerializeField]
        private float honkDist = 3.0f;

        /// <summary>
        /// Setting Speed immediately re-applies velocity along the current forward direction.
        /// </summary>
        public float Speed {
            get { return speed; }
            set {
                speed = value;
                opponent.rigid.velocity = speed * transform.forward;
            }
        }

        [SerializeField]
        private float speed;

        private Opponent opponent;
        private Rigidbody rigid;
        private Vector3 lookDir;

        private Coroutine turnAroundRoutine;

        private Vector3 endPos;
        private PlayingField playingField;
        private Animator monsterAnimator;
        private Player _player;

        private void Awake() {
            rigid = GetComponent<Rigidbody>();
            opponent = GetComponent<Opponent>();
            monsterAnimator = GetComponentInChildren<Animator>();
            opponent.OnDie += Opponent_OnDie;
            opponent.OnSpawn += Opponent_OnSpawn;
            playingField = FindObjectOfType<PlayingField>();
            _player = FindObjectOfType<Player>();
        }

        private void Opponent_OnSpawn(Opponent opponnent) {
            opponent.isAlive = true;

            Vector3 diff = opponent.player.transform.position - transform.position;

            lookDir = diff.normalized;
            // The height difference is zeroed, so the car turns only around the vertical axis and
            // drives level.
            lookDir.y = 0.0f;

            transform.LookAt(transform.position + lookDir, Vector3.up);

            endPos = transform.position + diff * 2;
            opponent.rigid.velocity = speed * transform.forward;

            StartCoroutine(HonkWhenClose());
            // Starts silent at a random pitch; Update raises the volume as the car speeds up.
            if(moveLoop != null) {
                moveLoop.Play();
                moveLoop.loop = true;
                moveLoop.volume = 0;
                moveLoop.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
            }
        }

        /// <summary>
        /// Waits until the player is within 2 units on x and within honkDist on z, then plays one
        /// ring per spawn.
        /// </summary>
        private IEnumerator HonkWhenClose() {
            float xRange = 2;
            yield return new WaitUntil(() => opponent.player.transform.position.x > transform.position.x - xRange
                && opponent.player.transform.position.x < transform.position.x + xRange
                && Mathf.Abs(opponent.player.transform.position.z - transform.position.z) < honkDist);

            AudioManager.Instance.shortEffects.Play(
                ring,
                s => {
                    s.pitch = UnityEngine.Random.Range(0.85f, 1.1f);
                    s.volume = UnityEngine.Random.Range(0.8f, 0.9f);
                });
        }

        private void Opponent_OnDie(Opponent opponent) {
            // Constraints are removed so the body can tumble. Adding 3 up before normalizing makes
            // the launch mostly upward at 5 units per second.
            opponent.rigid.constraints = RigidbodyConstraints.None;

            float launchSpeed = 5f;
            float randomRotationSpeed = 15f;
            opponent.rigid.velocity = (UnityEngine.Random.insideUnitSphere + Vector3.up * 3).normalized * launchSpeed;
            opponent.rigid.angularVelocity = UnityEngine.Random.insideUnitSphere * randomRotationSpeed;
            

            if(moveLoop != null) {
                moveLoop.Stop();
                moveLoop.volume = 0;
            }

        }

        private void Update() {

            if(moveLoop != null) {
                // Volume grows with speed up to 0.8: a speed of 0.5 gives 0.4 × 0.8 = 0.32, and
                // from 1.25 upward it stays at 0.8.
                moveLoop.volume = Mathf.Clamp01(rigid.velocity.magnitude * 0.8f) * 0.8f;
            }
            if(monsterAnimator != null) {
                monsterAnimator.SetFloat("Speed", rigid.velocity.magnitude);
            }
        
            if(rigid.velocity != Vector3.zero) {

                RaycastHit hit;
                playingField.PlayingFieldCollider.Raycast(new Ray(transform.position, rigid.velocity.normalized), out hit, 50f);

                // The turnAroundRoutine check keeps the routine from starting twice while a turn
                // is in progress.
                if(opponent.isAlive && turnAroundRoutine == null && hit.transform != null && hit.distance < 1f) {
                    turnAroundRoutine = StartCoroutine(ArenaBorderReached());
                }
            }

            // Also catches a car that has been slowed or stopped, for example by a collision, even
            // when no border is near.
            if(opponent.isAlive && turnAroundRoutine == null && rigid.velocity.magnitude < speed * 0.75f) {
                turnAroundRoutine = StartCoroutine(ArenaBorderReached());
            }

            // RotateTowards turns at most 50 degrees per second toward the direction of travel.
            if(rigid.velocity.normalized != Vector3.zero) {
                transform.rotation = Quaternion.RotateTowards(
                    transform.rotation,
                    Quaternion.LookRotation(rigid.velocity.normalized, Vector3.up),
                    Time.deltaTime * 50f);
            }
        }

        /// <summary>
        /// Halts, waits 0.5 s, slerps toward the player over 0.5 s with smoothstep easing, snaps to
        /// a level heading, then relaunches at speed. The handle is cleared at the end so a new
        /// turn can start.
        /// </summary>
        IEnumerator ArenaBorderReached() {
            rigid.velocity = Vector3.zero;
            yield return new WaitForSeconds(0.5f);

            var startRot = transform.rotation;
            yield return StartCoroutine(pTween.To(0.5f, t => {
                transform.rotation = Quaternion.Slerp(startRot, Quaternion.LookRotation((opponent.player.transform.position - transform.position).normalized, Vector3.up), Mathf.SmoothStep(0f, 1f, t));
            }));

            lookDir = (opponent.player.transform.position - transform.position).normalized;
            lookDir.y = 0.0f;

            transform.LookAt(transform.position + lookDir, Vector3.up);
            
            opponent.rigid.velocity = speed * transform.forward;
            turnAroundRoutine = null;
        }
        private void OnCollisionEnter(Collision col) {

            if(opponent.isAlive) {
                Opponent otherOpponent = col.gameObject.GetComponent<Opponent>();
                if(otherOpponent != null && otherOpponent.isAlive && otherOpponent == otherOpponent.player) {
                    otherOpponent.Die();
                    opponent.Die();
                }
            }
        }

    }
}
