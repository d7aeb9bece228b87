/*
 * A walking player that can shoot arrows. While a key is held as LastKey, pressing a different key
 * fires an arrow toward that key, turns to face it and stores it as shootDirectionKey; all other
 * presses fall through to walking. Releasing the held key walks to the stored shooting key and
 * makes it the new held key. Arrows come from a pool warmed with 40 instances that recycle
 * themselves on death, and shots are rate-limited by shootCoolDown. Update swaps the standing and
 * crouching colliders to match the animation state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using KeyboardSports.Waves;

namespace KeyboardSports.Prototypes
{
	[RequireComponent(typeof(WalkMovement))]
	[RequireComponent(typeof(PlayerAnimator))]
	public class BowPlayer : WalkPlayer
	{
		public bool canShoot = true;

		public Keyboard.Key shootDirectionKey;

		[SerializeField] Arrow arrowPrefab;
		[SerializeField] float arrowSpeed;
		[SerializeField] float shootCoolDown = .1f;
		float nextShootTime;

		Pool<Arrow> pool;

		public Action<Arrow> onShoot;
		[SerializeField] List<AudioClip> sfxShoot;

		public CrossBow crossbow;

		private void Awake()
		{
			// The factory reads the pool field when it runs, and the field is already assigned by
			// then, so each arrow's OnDie can hand it back.
			pool = new Pool<Arrow>(() =>
			{
				Arrow arrow = Instantiate<Arrow>(arrowPrefab);
				arrow.OnDie += pool.Recycle;
				arrow.gameObject.SetActive(false);

				return arrow;
			});

			pool.WarmUp(40);
		}

		public override void Initialize(KeyboardVisualizer keyboardVisualizer, Vector3 startPos)
		{
			base.Initialize(keyboardVisualizer, startPos);
			Movement.Initialize(keyboardVisualizer, startPos, transform.forward);

			Animator.Initialize(Movement);
		}

		public override void Initialize(KeyboardVisualizer keyboardVisualizer, KeyCode startKey)
	    {
		    base.Initialize(keyboardVisualizer, startKey);
		    
		    KeyboardVisualizer.VisualKey startVisualKey = null;
		    if (startKey != KeyCode.None)
		    {
			    startVisualKey = keyboardVisualizer.GetVisualKey(startKey);
			    Movement.Initialize(keyboardVisualizer, startVisualKey, transform.forward);
		    }
		    else
		    {
			    Movement.Initialize(keyboardVisualizer, transform.position, transform.forward);
		    }
		    

		    Animator.Initialize(Movement);
	    }

		protected override void OnDisable()
		{
			base.OnDisable();
		}

		public override void KeyDownHandler(Keyboard.Key key)
		{
			if (IgnoreInput) return;

			KeyboardVisualizer.VisualKey vKey = _keyboardVisualizer.VisualKeyLookup[key];
			// A non-null LastKey means a key is already held, so a second, different key aims and
			// shoots instead of walking.
			if (canShoot && LastKey != null && key != LastKey)
			{
				if (vKey != null)
				{
					ShootArrow(vKey);

					Vector3 dir = vKey.transform.position - transform.position;
					// Flattening the direction keeps the turn horizontal.
					dir.y = 0;
					Movement.LookTowards(dir.normalized, Time.deltaTime, true);
				}
	            // Stored even when the key has no visual, so a later release still sees it as the
	            // aim key.
	            shootDirectionKey = key;
			}
			else
			{
				base.KeyDownHandler(key);
			}
		}

		public override void KeyUpHandler(Keyboard.Key key)
		{
			// The base handler runs even when input is ignored.
			base.KeyUpHandler(key);
			if (IgnoreInput) return;
			if (LastKey == key)
			{
				LastKey = null;
				if (shootDirectionKey != null)
				{
					Movement.MoveTo(_keyboardVisualizer.VisualKeyLookup[shootDirectionKey], Time.deltaTime);
					LastKey = shootDirectionKey;
					shootDirectionKey = null;
				}
				else if (Animator.State == PlayerAnimator.AnimationState.crouch)
				{ 
					Animator.SetIdleState(instant:false, endStepSfx:true);
				}
			}
			// Releasing the aim key itself drops it, so a later release of the held key won't walk
			// there.
			if (shootDirectionKey == key)
			{ 
				shootDirectionKey = null;
			}
		}

		public void Update()
		{
			if (CanCrouch)
			{
				if (Animator.State == PlayerAnimator.AnimationState.crouch)
				{
					StandingCollider.enabled = false;
					CrouchingCollider.enabled = true;
				}
				else
				{
					StandingCollider.enabled = true;
					CrouchingCollider.enabled = false;
				}
			}
		}
		
		private void ShootArrow(KeyboardVisualizer.VisualKey target)
		{
			if (Time.time > nextShootTime)
			{
				// With the default 0.1, presses within 0.1 s of a shot fire nothing, though
				// KeyDownHandler still turns the player.
				nextShootTime = Time.time + shootCoolDown;

				// animacion
				crossbow.ShootAnim();

				// sonido
				AudioManager.Instance.shortEffects.Play(sfxShoot, s =>
				{
					s.pitch = UnityEngine.Random.Range(0.96f, 1.04f);
					s.volume = UnityEngine.Random.Range(0.6f, 0.8f);
				}, true);

				// flecha
				Arrow arrow = pool.New();
				// Reset runs first because pooled arrows are reused.
				arrow.Reset();
				Vector3 dir = target.transform.position - transform.position;
				dir.y = 0;
				arrow.Initialize(
					crossbow.bow.transform.position,
					dir, 
					arrowSpeed);
				if (onShoot != null)
				{
					onShoot.Invoke(arrow);
				}
			}
		}
	}
}
