/*
 * A player that reacts only to the keys on one KeyboardIsland. Initialization follows the Frogger
 * player, but also lets the island claim its keys and caches the Rigidbody. Key events for keys
 * outside the island are dropped before they reach the base handlers. LateUpdate keeps the
 * standing and crouching colliders matched to the animation. It also tracks idle spells and
 * crouches a still player who keeps holding the last key past crouchDelay.
 */
using UnityEngine;
using static KeyboardSports.Keyboard;

namespace KeyboardSports.Prototypes
{
	[RequireComponent(typeof(WalkMovement), typeof(PlayerAnimator))]
	public class KeyboardIslandPlayer : Player 
	{
		public WalkMovement Movement;
		public PlayerAnimator Animator;
		public Collider StandingCollider;
		public Collider CrouchingCollider;
		public bool CanCrouch = true;
		public float crouchDelay = 0.5f;

		public bool IgnoreInput;
		public Transform faceTransform;
		public KeyboardIsland island;
		private bool wasIdle;
		private float idleStartTime = float.MaxValue;

		private Rigidbody rigidbody;

		public KeyboardVisualizer KeyboardVisualizer
		{
			get { return _keyboardVisualizer; }
			set
			{
				_keyboardVisualizer = value;
				_keyboard = _keyboardVisualizer.keyboard;
			}
		}

		public override void Initialize(KeyboardVisualizer keyboardVisualizer, Vector3 startPos)
		{
			base.Initialize(keyboardVisualizer, startPos);
			Movement.Initialize(keyboardVisualizer, startPos, this.transform.forward);
			Animator.Initialize(Movement);
			island.Initialize (keyboardVisualizer);
			rigidbody = GetComponent<Rigidbody>();
		}

		public override void Initialize(KeyboardVisualizer keyboardVisualizer, KeyCode startKey)
		{
			base.Initialize(keyboardVisualizer, startKey);
			KeyboardVisualizer.VisualKey vk = null;
			if (startKey != KeyCode.None)
			{
				vk = keyboardVisualizer.GetVisualKey(startKey);
				Movement.Initialize(keyboardVisualizer, vk, this.transform.forward);
			}
			else
			{
				Movement.Initialize(keyboardVisualizer, this.transform.position, this.transform.forward);
			}
			Animator.Initialize(Movement);
			// The island must claim its keys here, before any key events call Contains.
			island.Initialize (keyboardVisualizer);
			rigidbody = GetComponent<Rigidbody>();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
		}

		public override void KeyDownHandler(Key key)
		{
			// @NOTE: Only allow player movement if pressed keys are on their island
			KeyboardVisualizer.VisualKey vk = _keyboardVisualizer.VisualKeyLookup[key];
			if (island.Contains (vk))
			{
				base.KeyDownHandler (key);
				if (!IgnoreInput)
				{
					Movement.MoveTo (vk, Time.fixedDeltaTime);
				}
			}
		}

		public override void KeyUpHandler(Key key)
		{
			KeyboardVisualizer.VisualKey vk = _keyboardVisualizer.VisualKeyLookup[key];
			if (island.Contains(vk)) 
			{
				base.KeyUpHandler (key);
				// Only releasing the key compared as LastKey, which LateUpdate waits on before
				// crouching, ends the crouch.
				if (!IgnoreInput && Animator.State == PlayerAnimator.AnimationState.crouch && LastKey == key)
				{
					Animator.SetIdleState(false, true);
				}
			}
		}

		public void LateUpdate()
		{
			if (Movement.IsMoving) 
			{
				Debug.Log (gameObject.name + " Is Moving");
			}

			if(CanCrouch) 
			{
				if (Animator.State == PlayerAnimator.AnimationState.crouch)
				{
					// Exactly one of the two colliders is enabled, matching whether the animation
					// is crouching.
					StandingCollider.enabled = false;
					CrouchingCollider.enabled = true;
				}
				else
				{
					StandingCollider.enabled = true;
					CrouchingCollider.enabled = false;
				}
			}
				
			// With crouching turned off, an active crouch is cancelled to idle and the standing
			// collider is restored.
			if(!CanCrouch)
			{
				if (Animator.State == PlayerAnimator.AnimationState.crouch)
				{
					Animator.SetIdleState(false, true);

					StandingCollider.enabled = true;
					CrouchingCollider.enabled = false;
				}
			}

			// A player who has never pressed a key does not count as idle, even when motionless.
			bool isPlayerIdle = LastKey != null && !Movement.IsMoving;
			if (Animator.State == PlayerAnimator.AnimationState.idle) 
			{
				// The start time is recorded only on the first idle frame; wasIdle keeps later
				// frames from moving it.
				if (isPlayerIdle && !wasIdle) 
				{
					idleStartTime = Time.time;
					wasIdle = true;
				}
			}
			// Any other state, or any movement, resets the timer to float.MaxValue and rearms the
			// first-frame capture.
			if (Animator.State != PlayerAnimator.AnimationState.idle || !isPlayerIdle) 
			{
				idleStartTime = float.MaxValue;
				wasIdle = false;
			}

			if(CanCrouch && Animator.State != PlayerAnimator.AnimationState.crouch && IsHoldingDownLastKey)
			{
				// For example, with crouchDelay 0.5 and a key pressed at 2.0 s and still held, a
				// motionless player crouches on the first frame after 2.5 s.
				if (isPlayerIdle && Time.time - lastKeyDownTime > crouchDelay)
				{
					Animator.SetCrouchState(false);

					StandingCollider.enabled = false;
					CrouchingCollider.enabled = true;
				}
			}
		}
	}
}
