/*
 * Drives a Unity Animator through named states, copies its upcoming state back into State, and
 * plays footstep sounds. Each LateUpdate reads the state and, when CanChangeState allows, switches
 * between walk and idle to match the movement's IsMoving. While walking, it plays a step every
 * _walkSfxInterval seconds. Initialize must supply the movement before the first LateUpdate.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
	public class PlayerAnimator : MonoBehaviour
	{
		public Animator Anim;

		[SerializeField]
		private List<AudioClip> _runClips;

		[SerializeField]
		private AudioClip _faintClips;

		[HideInInspector]
		public bool CanChangeState;

		private WalkMovement _movement;

		private bool _isLeftFoot;

		private float _lastWalkSfx;

		public bool ShouldPlayWalkSfx = true;

		[SerializeField]
		private float _walkSfxInterval = 0.15f;

		public enum AnimationState
		{
			idle, walking, sitting, crouch, faint, down
		}

		public AnimationState State { get; protected set; }

		public virtual void Initialize(WalkMovement movement)
		{
			_movement = movement;
			CanChangeState = true;
		}

		public virtual void SetIdleState(bool instant = false, bool endStepSfx = true)
		{
			// Setting instant jumps straight to the state with Play; otherwise a trigger lets the
			// controller's transition run.
			if (instant)
			{
				Anim.Play("Idle");
			}
			else
			{
				Anim.SetTrigger("Idle");
			}

			// Leaving a walk plays one quieter closing step, pitched 0.9 to 1.0, plus 0.2 when the
			// last step was the left foot.
			if (endStepSfx && State == AnimationState.walking)
			{
				AudioManager.Instance.shortEffects.Play(_runClips, delegate (AudioSource s)
				{
					s.volume = Random.Range(0.04f, 0.045f);
					s.pitch = Random.Range(0.9f, 1.0f) + (_isLeftFoot ? 0.2f : 0f);
				});
			}
		}

		public virtual void SetCrouchState(bool instant = false)
		{
			if (instant)
			{
				Anim.Play("Crouch");
			}
			else
			{
				Anim.SetTrigger("Crouch");
			}
		}

		public virtual void SetFaintState(bool instant = false)
		{
			if (instant)
			{
				Anim.Play("Faint");
			}
			else
			{
				Anim.SetTrigger("Faint");
			}
		}

		public virtual void SetDownState(bool instant = false)
		{
			if (instant)
			{
				Anim.Play("Down");
			}
			else
			{
				Anim.SetTrigger("Down");
			}
		}

		public virtual void SetSitState(bool instant = false)
		{
			if (instant)
			{
				Anim.Play("Sit");
			}
			else
			{
				Anim.SetTrigger("Sit");
			}
		}

		public virtual void SetWalkState(bool instant = false)
		{
			if (instant)
			{
				Anim.Play("Walk");
			}
			else
			{
				Anim.SetTrigger("Walk");
			}

			// Restarting the step timer delays the first footstep by a full interval after the
			// walk begins.
			_lastWalkSfx = Time.time;
		}

		protected virtual void LateUpdate()
		{
			UpdateState();
			if (CanChangeState)
			{
				if (!_movement.IsMoving && State == AnimationState.walking)
				{
					SetIdleState(false);
				}

				// Any state other than walking, crouch included, switches to walk as soon as the
				// movement reports IsMoving.
				if (_movement.IsMoving && State != AnimationState.walking)
				{
					SetWalkState(false);
				}
			}

			// The timer resets every interval whether or not a step sounds; PlayWalkSfx itself
			// checks for walking.
			if (Time.time - _lastWalkSfx > _walkSfxInterval)
			{
				PlayWalkSfx();
				_lastWalkSfx = Time.time;
			}
		}

		public void UpdateState()
		{
			// State changes only when the next state's name matches one of these; otherwise it
			// keeps its last value.
			var nextAnimState = Anim.GetNextAnimatorStateInfo(0);

			if (nextAnimState.IsName("Idle"))
			{
				State = AnimationState.idle;
			}
			else if (nextAnimState.IsName("Walk"))
			{
				State = AnimationState.walking;
			}
			else if (nextAnimState.IsName("Sit"))
			{
				State = AnimationState.sitting;
			}
			else if (nextAnimState.IsName("Crouch"))
			{
				State = AnimationState.crouch;
			}
			else if (nextAnimState.IsName("Faint"))
			{
				State = AnimationState.faint;
			}
			else if (nextAnimState.IsName("Down"))
			{
				State = AnimationState.down;
			}
		}

		public void PlayWalkSfx()
		{
			if (ShouldPlayWalkSfx && State == AnimationState.walking)
			{
				_isLeftFoot = !_isLeftFoot;
				AudioManager.Instance.shortEffects.Play(_runClips, delegate (AudioSource s)
				{
					s.volume = Random.Range(0.12f, 0.16f);
					// Because the feet alternate, the left foot gets a pitch of 1.45 to 1.55 and
					// the right foot 1.25 to 1.35.
					s.pitch = 0.3f + Random.Range(0.95f, 1.05f) + (_isLeftFoot ? 0.2f : 0f);
				});
			}
		}
	}
}
