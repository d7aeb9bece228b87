/*
 * Connects Player input to a WalkMovement and a PlayerAnimator on the same object. A key press
 * walks the player toward that key's visual. Holding the key after arriving on it makes the player
 * crouch and swaps the standing collider for the crouching one. Releasing the key from a crouch
 * returns the player to idle.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes
{
	[RequireComponent(typeof(WalkMovement), typeof(PlayerAnimator))]
	public class WalkPlayer : Player
	{
		public WalkMovement Movement;
		public PlayerAnimator Animator;

		public KeyboardVisualizer KeyboardVisualizer
		{
			get { return _keyboardVisualizer; }
			// The setter also rebinds _keyboard, but key event subscriptions stay with the
			// keyboard given to Initialize.
			set
			{
				_keyboardVisualizer = value;
				_keyboard = _keyboardVisualizer.keyboard;
			}
		}

		public Collider StandingCollider;
		public Collider CrouchingCollider;
		public bool CanCrouch = true;
		public bool IgnoreInput;
		public Transform faceTransform;

		public float crouchDelay = 0.5f;

		private bool wasIdle;
		private float idleStartTime = float.MaxValue;
		public override void Initialize(KeyboardVisualizer keyboardVisualizer, Vector3 startPos)
		{
			base.Initialize(keyboardVisualizer, startPos);

			Movement.Initialize(keyboardVisualizer, startPos, transform.forward);
			Animator.Initialize(Movement);
		}

		public override void Initialize(KeyboardVisualizer keyboardVisualizer, KeyCode startKey)
		{
			base.Initialize(keyboardVisualizer, startKey);
			KeyboardVisualizer.VisualKey startKeyVk = null;
			// KeyCode.None keeps the player where it stands; any other key places the player on
			// that key.
			if (startKey != KeyCode.None)
			{
				startKeyVk = keyboardVisualizer.GetVisualKey(startKey);

				Movement.Initialize(keyboardVisualizer, startKeyVk, transform.forward);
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
			// The base call runs first so LastKey and the press time update even while input is
			// ignored.
			base.KeyDownHandler(key);
			if (!IgnoreInput)
			{
				KeyboardVisualizer.VisualKey vk = _keyboardVisualizer.VisualKeyLookup[key];
				Movement.MoveTo(vk, Time.fixedDeltaTime);
			}
		}

		public override void KeyUpHandler(Keyboard.Key key)
		{
			base.KeyUpHandler(key);

			if (!IgnoreInput && Animator.State == PlayerAnimator.AnimationState.crouch)
			{
				Animator.SetIdleState();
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

			// If crouching is turned off mid-crouch, the player stands back up and the standing
			// collider returns.
			if(!CanCrouch && Animator.State == PlayerAnimator.AnimationState.crouch)
			{
				Animator.SetIdleState();
				StandingCollider.enabled = true;
				CrouchingCollider.enabled = false;
			}

			// True when the player is within 0.1 of the last pressed key's visual.
			bool isLastKey = (LastKey != null && Vector3.Distance(_keyboardVisualizer.VisualKeyLookup[LastKey].transform.position, transform.position) < 0.1f);

			if(Animator.State == PlayerAnimator.AnimationState.idle)
			{
				if(isLastKey && !wasIdle)
				{
					idleStartTime = Time.time;
					wasIdle = true;
				}
			}

			if(Animator.State != PlayerAnimator.AnimationState.idle || !isLastKey)
			{
				idleStartTime = float.MaxValue;
				wasIdle = false;
			}

			if (CanCrouch && Animator.State != PlayerAnimator.AnimationState.crouch && IsHoldingDownLastKey)
			{
				// The crouch delay counts from the press, not from arrival: with crouchDelay 0.5,
				// a press at 3.0 and arrival at 3.2, the player crouches on the first frame after
				// 3.5.
				if (isLastKey && Time.time - lastKeyDownTime > crouchDelay)
				{
					Animator.SetCrouchState();
					StandingCollider.enabled = false;
					CrouchingCollider.enabled = true;
				}
			}
		}
	}
}
