/*
 * A player that moves across the keyboard and fires pooled arrows. The first key held becomes the
 * movement target. Pressing a different key while one is held fires an arrow toward that key's
 * visual, turns the player toward it and records it as shootDirectionKey. Releasing the held key
 * hands movement to that shoot key. Arrows come from a pool filled in Awake and go back to it
 * through their OnDie event.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Beldevik.Services;
using KeyboardSports.Waves;
using UnityEngine;

namespace KeyboardSports {
    public class BowPlayer : Player {
        public Action<Arrow> OnShoot;

        public float Duration = .2f;
        public float Magnitude = 1;

        [SerializeField] private float shootCoolDown = 0.1f;
        [SerializeField] private List<AudioClip> sfxShoot;

        // Should we have the bow aiming towards some direction at all times ?
        public bool CanShoot = true;
        public CrossBow crossbow;
        public Keyboard.Key lastKeyPress;
        // The key that the bow would otherwise be aiming towards.
        // GROSS hack - redesigned movement toward shoot key so clicking 
        // the shoot key doesn't send you chasing it.
        //
        public Keyboard.Key shootDirectionKey;
        private float stringKeyTime = float.NegativeInfinity;

        // The DOWN key for the bow gets held when getting a shot off
        // The DOWN key for the string gets pulsed. Maybe press and ignore DOWNs for a few ms??
        private Keyboard.Key bowKey;
        private Keyboard.Key stringKey;

        [SerializeField] private Arrow arrowPrefab;
        [SerializeField] private float arrowSpeed;

        private float nextShootTime;

        private Pool<Arrow> _pool;

        private void Awake() {
	        // Each new arrow is wired to RecycleArrow once, at creation, and starts inactive. The
	        // pool is warmed with 40 up front.
	        _pool = new Pool<Arrow>(() => {
	        	var arrow = Instantiate( arrowPrefab);
				arrow.OnDie += RecycleArrow;
				arrow.gameObject.SetActive( false );
				return arrow;	
	        });
	        
	        _pool.WarmUp( 40 );

        }

        private void RecycleArrow(Arrow arrow) {
	        _pool.Recycle(arrow);
        }

        public void Initialize( KeyboardVisualizer kv, KeyboardGraph levelGraph, KeyCode startKey = KeyCode.None) {
            keyboardVisualizer = kv;

            movement = GetComponent<AbstractPlayerMovement>();
            movement.Initialize( kv, levelGraph );

            rigid = GetComponent<Rigidbody>();
            animator = GetComponent<AbstractPlayerAnimator>();

            if( animator != null ) {
                animator.Initialize( this );
            }

            kv.keyboard.OnKeyDown += key => {
                // Shooting needs a key already held. With CanShoot false or nothing held, every
                // press is treated as a move.
                if (CanShoot && lastKeyPress != null && key != lastKeyPress ) {
                    if (keyboardVisualizer.VisualKeyLookup.TryGetValue( key,  out var visualKey )) { 
                        ShootArrow( visualKey );
						var lookAtDir = (visualKey.transform.position - transform.position).normalized;
			            (animator as PlayerAnimator).LookTowards( lookAtDir, true );
                        movement.MoveDir = lookAtDir;
                    }
                    // This is recorded whether or not the key has a visual.
                    shootDirectionKey = key;
                }  else {
                    lastKeyPress = key;
                    lastKeyTime = Time.time;
                    MoveToKey(key);
                }
            };

            kv.keyboard.OnKeyUp += key => {
                // if they let up on most recent key press, move toward latest, 
                //    otherwise reset shootHint
                //   
                if( lastKeyPress == key ) {
                    lastKeyPress = null;
                    if( shootDirectionKey != null ) {
                        MoveToKey( shootDirectionKey );
                        lastKeyPress = shootDirectionKey;
                        shootDirectionKey = null;
                    }
                }
                
                // Releasing the shoot key itself just forgets it.
                if( shootDirectionKey == key ) {
                    shootDirectionKey = null;
                }
            };
        }
        
        private void MoveToKey( Keyboard.Key key ) {
	        // Does nothing while isAbleToMove is false or the key has no visual.
	        if( isAbleToMove && keyboardVisualizer.VisualKeyLookup.TryGetValue( key,  out var visualKey ) && visualKey != null ) {
                movement.Target = visualKey;
	        }
        }

        private void ShootArrow(KeyboardVisualizer.VisualKey target) {
            // Cooldown gate: with shootCoolDown 0.1, a shot at 5.00 s blocks further shots until
            // just after 5.10 s.
            if (Time.time > nextShootTime) {
                nextShootTime = Time.time + shootCoolDown;
                crossbow.ShootAnim();
                AudioManager.Instance.shortEffects.Play( sfxShoot, s => {
							s.pitch = UnityEngine.Random.Range(0.96f, 1.04f);
							s.volume = UnityEngine.Random.Range(0.6f, .8f);
	                    } 
					);
                
                var arrow = _pool.New();
                // Reset runs before Initialize. Reset reactivates the arrow and restores its
                // flight state, then Initialize places it and sets its velocity.
                arrow.Reset();
                var shootDir =  target.transform.position - transform.position;
                // Flattening the direction keeps arrows flying level whatever the height of the
                // target key.
                shootDir.y = 0;
				arrow.Initialize(crossbow.bow.transform.position, shootDir, this.arrowSpeed);
                OnShoot?.Invoke(arrow);
            }
        }

        public void ShowCrossbow(bool show) {
            crossbow.gameObject.SetActive(show);
        }


    }
}
