/*
 * Routes keyboard input to a WalkMovement and a PlayerAnimator for the Frogger level. Both
 * Initialize overloads run the base setup, then place the movement and hand it to the animator.
 * The movement goes on the start key, or at the current transform when the key is KeyCode.None.
 * Unless IgnoreInput is set, each key press sends the movement toward that key's visual. Contacts
 * with Trunk-tagged bodies keep the walk animation playing while riding and return to idle when
 * the player leaves.
 */
using UnityEngine;
using static KeyboardSports.Keyboard;

namespace KeyboardSports.Prototypes
{
	[RequireComponent(typeof(WalkMovement), typeof(PlayerAnimator))]
	public class FroggerPlayer : Player 
	{
		public WalkMovement Movement;
		public PlayerAnimator Animator;
		public Collider StandingCollider;
		public Collider CrouchingCollider;
		public bool CanCrouch = true;
		public float crouchDelay = 0.5f;

		public bool IgnoreInput;
		public Transform faceTransform;
		private bool wasIdle;
		private float idleStartTime = float.MaxValue;

		public KeyboardVisualizer KeyboardVisualizer
		{
			get { return _keyboardVisualizer; }
			set
			{
				// Setting the visualizer also refreshes _keyboard, so the two always refer to the
				// same keyboard.
				_keyboardVisualizer = value;
				_keyboard = _keyboardVisualizer.keyboard;
			}
		}

		public override void Initialize(KeyboardVisualizer keyboardVisualizer, Vector3 startPos)
		{
			base.Initialize(keyboardVisualizer, startPos);
			Movement.Initialize(keyboardVisualizer, startPos, this.transform.forward);
			Animator.Initialize(Movement);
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
		}

		protected override void OnDisable()
		{
			base.OnDisable();
		}

		public override void KeyDownHandler(Key key)
		{
			base.KeyDownHandler(key);
			if (!IgnoreInput)
			{
				KeyboardVisualizer.VisualKey vk = _keyboardVisualizer.VisualKeyLookup[key];
				// Passes the physics step length, the same step FixedUpdate uses when it resumes
				// the move.
				Movement.MoveTo (vk, Time.fixedDeltaTime);
			}
		}

		public override void KeyUpHandler(Key key)
		{
			base.KeyUpHandler (key);
			// Releasing a key while crouched stands the player back up to idle.
			if (!IgnoreInput && Animator.State == PlayerAnimator.AnimationState.crouch)
			{
				Animator.SetIdleState (false, true);
			}
		}

		public void Update()
		{
		}

		private void OnCollisionStay(Collision collision)
		{
			if(collision.collider.attachedRigidbody != null && collision.collider.attachedRigidbody.CompareTag("Trunk"))
			{
				// On a trunk the animation shows walking even though the player itself is not
				// moving.
				if(Animator.State != PlayerAnimator.AnimationState.walking)
				{
					Animator.SetWalkState(false);
				}
			}
			else
			{
				// Off trunks, the animation follows Movement.IsMoving: idle when stopped, walking
				// when moving.
				if(!Movement.IsMoving && Animator.State == PlayerAnimator.AnimationState.walking)
				{
					Animator.SetIdleState(false, true);
				}

				if(Movement.IsMoving && Animator.State != PlayerAnimator.AnimationState.walking)
				{
					Animator.SetWalkState(false);
				}
			}
		}

		private void OnCollisionExit(Collision collision)
		{
			if(collision.collider.attachedRigidbody != null && collision.collider.attachedRigidbody.CompareTag("Trunk"))
			{
				// Leaving a trunk always drops to idle, whatever the movement is doing.
				Animator.SetIdleState(false, true);
			}
		}
	}
}
