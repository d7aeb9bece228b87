/*
 * Runs one reusable arena opponent through spawn, life and death. Awake hides the object until
 * Initialize activates it, scales its health by difficulty and raises OnSpawn. Update kills it
 * when it stays away from the player too long. Trigger contacts with arrows wear its health down,
 * and kill triggers remove it quietly. Die raises OnDie and, after a pTween sequence, hides the
 * object and raises OnDead; DieWithoutExplode skips straight to OnDead. Components such as
 * StraightOpponent subscribe to these events to steer and animate the body.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace KeyboardSports
{
    public class Opponent : MonoBehaviour
    {
        /// <summary>
        /// Seconds the opponent may stay away from the player before dying on its own; zero or less
        /// turns the timeout off.
        /// </summary>
        [SerializeField]
        private float lifeSpanSeconds;
        /// <summary>
        /// Collider isTrigger value applied when Initialize first looks up the collider.
        /// </summary>
        public bool TriggerState = true;

        public bool CameraShakeOnDeath;

        public bool isAlive;

        /// <summary>
        /// Serialized health captured in Awake, so every Initialize rebuilds health from the same
        /// base.
        /// </summary>
        private float startHealth;

        /// <summary>
        /// Time the lifespan countdown last restarted, either at spawn or while the player was
        /// near.
        /// </summary>
        private float startLifespanTime;

        private System.Collections.IEnumerator currentSequence;

        private ArenaCameraShake _cameraShaker;

        public List<AudioClip> sfxDeathClips;

#pragma warning disable

        public GameObject PostDeathSpawnObject;

        [HideInInspector]
        public Player oldPlayer;

        [HideInInspector]
        public KeyboardSports.Prototypes.Player newPlayer;

        [HideInInspector]
        public KeyboardVisualizer keyboardVisualizer;

        [HideInInspector]
        public Rigidbody rigid;
        public Collider col;

        public float health = 1;

        public float DeathTimer = 1;

        /// <summary>
        /// Returns oldPlayer when it is set and newPlayer otherwise; the setter chooses the field
        /// by the value's runtime type.
        /// </summary>
        public MonoBehaviour player
        {
            get
            {
                if (oldPlayer)
                {
                    return oldPlayer;
                }
                return newPlayer;
            }
            set
            {
                if (value is Player)
                {
                    oldPlayer = (Player)value;
                }
                else if (value is KeyboardSports.Prototypes.WalkPlayer)
                {
                    newPlayer = (KeyboardSports.Prototypes.Player)value;
                }
            }
        }


        /// <summary>
        /// Each event wraps a private delegate, so other classes can subscribe but only this class
        /// can raise it.
        /// </summary>
        Action<Opponent> onDie;
        public event Action<Opponent> OnDie
        {
            add { onDie += value; }
            remove { onDie -= value; }
        }

        Action<Opponent> onDead;
        public event Action<Opponent> OnDead
        {
            add { onDead += value; }
            remove { onDead -= value; }
        }

        Action<Opponent> onSpawn;
        public event Action<Opponent> OnSpawn
        {
            add { onSpawn += value; }
            remove { onSpawn -= value; }
        }

        Action<Opponent> onHit;
        public event Action<Opponent> OnHit
        {
            add { onHit += value; }
            remove { onHit -= value; }
        }

        /// <summary>
        /// Hides the object at once, so it stays dormant until Initialize activates it.
        /// </summary>
        private void Awake()
        {
            gameObject.SetActive(false);
            rigid = GetComponent<Rigidbody>();
            startHealth = health;
            startLifespanTime = Time.time;

            if (CameraShakeOnDeath)
            {
                _cameraShaker = Camera.main.gameObject.GetComponent<ArenaCameraShake>();
            }
        }

        /// <summary>
        /// The collider and rigidbody are reset before onSpawn runs, so spawn handlers can override
        /// the constraints. Example: base health 1 with CurrentDifficulty 2 gives 3, which takes
        /// three arrow hits.
        /// </summary>
        public void Initialize(Vector3 pos, KeyboardVisualizer keyboardVisualizer, MonoBehaviour player)
        {
            gameObject.SetActive(true);
            this.player = player;
            this.keyboardVisualizer = keyboardVisualizer;
            transform.position = pos;
            isAlive = true;
            enabled = true;
            // The collider is looked up only once, so TriggerState is applied only then; later
            // respawns keep the isTrigger state that death left.
            if (col == null)
            {
                col = GetComponentInChildren<Collider>();
                col.isTrigger = TriggerState;
            }
            ResetRigidbody();
            health = startHealth + Waves.Spawner.CurrentDifficulty;
            startLifespanTime = Time.time;
            if (onSpawn != null) onSpawn(this);
        }

        /// <summary>
        /// Zeroes all motion and freezes vertical movement and X/Z rotation, so the body slides on
        /// the floor plane and only turns about Y.
        /// </summary>
        public virtual void ResetRigidbody()
        {
            if (rigid != null)
            {
                rigid.velocity = Vector3.zero;
                rigid.angularVelocity = Vector3.zero;
                rigid.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
            }
        }

        void Update()
        {
            if (isAlive)
            {
                if (currentSequence != null)
                {
                    currentSequence.MoveNext();
                }


                // Being within 3.5 units of the player restarts the countdown. With
                // lifeSpanSeconds 5, the opponent dies 5 seconds after it was last that close.
                if (lifeSpanSeconds > 0)
                {
                    if (Vector3.Distance(player.transform.position, rigid.position) < 3.5f)
                    {
                        startLifespanTime = Time.time;

                    }
                    else if (Time.time - startLifespanTime > lifeSpanSeconds)
                    {
                        Die();
                    }
                }
            }
        }

       public void Die()
        {
              
            // OnDie fires only while the opponent is still alive; isAlive is cleared just below,
            // so a second call does not raise it again.
            if (isAlive && onDie != null) onDie(this);
            

            // Making the collider a trigger again stops it from colliding physically while it is
            // flung away.
            col.isTrigger = true;

            isAlive = false;
            // The completion callback hides the object and raises OnDead once the pTween sequence
            // built from DeathTimer completes, so OnDead subscribers hear later than OnDie
            // subscribers.
            StartCoroutine(
            pTween.Then(pTween.To(DeathTimer, (t) =>
            {

            }), () =>
            {
                gameObject.SetActive(false);

                if (onDead != null) onDead(this);


            })
                );

            // Random.value above 0.8 gives roughly a one-in-five chance of leaving the spawn
            // object where the opponent died.
            if (PostDeathSpawnObject != null && UnityEngine.Random.value > 0.8f)
            {
                Instantiate(PostDeathSpawnObject, transform.position, Quaternion.identity);
            }

            if (sfxDeathClips != null)
            {
                AudioManager.Instance.shortEffects.Play(sfxDeathClips, (AudioSource s) =>
                {
                    s.pitch = 0.3f;
                });
            }

            if (CameraShakeOnDeath && _cameraShaker != null)
            {
                _cameraShaker.ShakeCamera("Death");
            }
        }

        /// <summary>
        /// Removes the opponent immediately, with no OnDie, effects or delay; OnDead is raised
        /// while isAlive is still true.
        /// </summary>
        public void DieWithoutExplode()
        {
            if (onDead != null) onDead(this);
            col.isTrigger = true;
            isAlive = false;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Drops every OnDead subscriber at once, including those added by other components.
        /// </summary>
        public void ClearOnDeadAction()
        {
            onDead = null;
        }

        /// <summary>
        /// Contacts are ignored once the opponent is dead. A kill trigger ends it silently.
        /// Entering the playing field makes the collider solid so it can collide with others. Each
        /// unspent arrow costs one health point.
        /// </summary>
        private void OnTriggerEnter(Collider otherCol)
        {
            if (!isAlive)
            {
                return;
            }
            var killer = otherCol.GetComponent<KillTrigger>();
            if (killer != null)
            {
                DieWithoutExplode();
                return;
            }
            var playingfield = otherCol.GetComponent<PlayingField>();
            if (playingfield != null)
            {
                col.isTrigger = false;
            }


            var arrow = otherCol.GetComponent<Arrow>();
            // didHit keeps one arrow from being counted twice; ArrowHitSomething runs before
            // health drops.
            if (arrow != null && !arrow.didHit)
            {
                arrow.ArrowHitSomething();

                health--;
                if (onHit != null) onHit(this);
                // Any health at or below zero counts as dead; only hits the opponent survives
                // shake the camera with "Hit".
                if (health <= 0)
                {
                    Die();
                }
                else if (_cameraShaker != null)
                {
                    _cameraShaker.ShakeCamera("Hit");
                }
            }
        }
    }
}
