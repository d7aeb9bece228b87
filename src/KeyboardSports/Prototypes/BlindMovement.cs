/*
 * Moves a Rigidbody in a straight line by setting its velocity toward a point, capped by runSpeed.
 * While IsMoving, FixedUpdate keeps re-issuing the move toward the stored target. A short downward
 * raycast decides whether to build up a custom fall speed. Contact with a MovementObstacle pushes
 * the body away along the contact normal and blocks MoveTo until the contact ends, when Stop
 * zeroes all velocity. Initialize must run before FixedUpdate or the collision callbacks act,
 * since they check Ready.
 */
using System;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
	[RequireComponent(typeof(Rigidbody))]
	public class BlindMovement : WalkMovement
	{
		/// <summary>Run speed in meters per second.</summary>
		[Range(.1f, 10f)] public float runSpeed = 5;

		/// <summary>Speed of turning towards the target.</summary>
		[Range(1f, 5000f)] public float RotationVel = 1000;

		/// <summary>Force the moving object gets when it collides with scenario.</summary>
		public float ObstacleSeparationForce = 500;

		public float CollisionIgnoreInputTime = .25f;

		/// <summary>Custom gravity value for the prototype, where the character tries to always hover above the ground.</summary>
		public float Gravity = -9.8f;

		/// <summary>
		/// Grows every step while airborne and resets to zero once the ground ray hits.
		/// </summary>
		protected float _fallVelocity;

		protected Vector3 Up => Vector3.up;

		Rigidbody _rigidbody;
		Vector3 _target;
		public bool Ready = false;

		public override void Initialize(KeyboardVisualizer keyboardVisualizer, KeyboardVisualizer.VisualKey startKey, Vector3 forward)
		{
			Initialize(keyboardVisualizer, startKey.transform.position, forward);
		}

		public override void Initialize(KeyboardVisualizer keyboardVisualizer, Vector3 startPosition, Vector3 forward)
		{
			_rigidbody = GetComponent<Rigidbody>();
			Teleport(startPosition, forward);
			Ready = true;
		}

		public override void MoveTo(KeyboardVisualizer.VisualKey vk, float deltaTime)
		{
			MoveTo(vk.transform.position, deltaTime);
		}

		public override void MoveTo(Vector3 pos, float deltaTime)
		{
			// While an obstacle contact is active, every move request is dropped, including the
			// one FixedUpdate re-issues.
			if (collision) return;
			MoveStraight(pos, deltaTime);
		}

		bool collision;

		public virtual void FixedUpdate()
		{
			if (Ready && IsMoving)
			{
				MoveTo(_target, Time.deltaTime);
			}
		}

		public void ApplyFakeGravity(float deltaTime)
		{
			// The ray starts 0.1 above the body and is 0.2 long, so it finds ground up to 0.1
			// below the body's position.
			if(Physics.Raycast(_rigidbody.position + Vector3.up * .1f, Vector3.down, .2f))
			{
				_fallVelocity = 0f;
			}
			else
			{
				_fallVelocity += Gravity * deltaTime;
				// Adds the accumulated fall speed on top of the velocity MoveStraight just set, so
				// the drop speeds up each step.
				_rigidbody.velocity += Vector3.up * _fallVelocity;
			}
		}

		// VISUALS

		public override void Teleport(KeyboardVisualizer.VisualKey vk, Vector3 lookDir)
		{
			Teleport(vk.transform.position, lookDir);
		}

		public override void Teleport(Vector3 position, Vector3 lookDir)
		{
			_rigidbody.MovePosition(position);
			_rigidbody.MoveRotation(Quaternion.LookRotation(lookDir, Up));
			IsMoving = false;
		}


		/// <summary>Turns towards where the entity needs to be moving when given a velocity.</summary>
		public override void LookTowards(Vector3 forward, float deltaTime, bool instant = false)
		{
			if (forward.sqrMagnitude > EPSILON)
			{
				// Removes the vertical part so the body only yaws; a purely vertical input falls
				// back to the current facing.
				var direction = forward - Vector3.Dot(forward, Up) * Up;
				if (direction.sqrMagnitude < EPSILON)
					direction = transform.forward;
				direction.Normalize();

				var desiredRotation = Quaternion.LookRotation(direction, Up);
				if (instant) transform.rotation = desiredRotation;
				else
				{
					// Turns the angle into seconds at RotationVel degrees per second; for example,
					// 90° at 1000 gives 0.09 s, so a 0.02 s step lerps about 22% of the way.
					float distance = Mathf.Abs(Vector3.Angle(transform.forward, forward)) / RotationVel;
					Quaternion targetRotation = Quaternion.Lerp(transform.rotation, desiredRotation, deltaTime / distance);
					transform.rotation = targetRotation;
				}
			}
		}

		protected virtual void MoveStraight(Vector3 pos, float deltaTime)
		{
			Vector3 dir = pos - _rigidbody.position;
			float distance = dir.magnitude;

			_target = pos;

			// On arrival IsMoving is cleared, which stops FixedUpdate from re-issuing the move.
			if (distance < EPSILON)
			{
				IsMoving = false;
				_rigidbody.velocity = Vector3.zero;
			}
			else
			{
				IsMoving = true;

				LookTowards(dir, deltaTime);

				// Caps speed so one step cannot overshoot; for example, 0.05 m left with a 0.02 s
				// step gives 2.5 m/s, which is below runSpeed 5, so the body lands on the target.
				float vel = Mathf.Min(runSpeed, distance / deltaTime);
				_rigidbody.velocity = dir.normalized * vel;
			}

			ApplyFakeGravity(deltaTime);
		}

		private void OnCollisionStay(Collision collision)
		{
			if (!Ready) return;
			// The tag is read from the attached Rigidbody when there is one, otherwise from the
			// collider's own object.
			if ((collision.collider.attachedRigidbody == null && collision.collider.gameObject.CompareTag("MovementObstacle"))
				|| (collision.collider.attachedRigidbody != null && collision.collider.attachedRigidbody.CompareTag("MovementObstacle")))
			{
				IsMoving = false;
				// Scaling by mass makes the push acceleration the same whatever the body's mass.
				_rigidbody.AddForceAtPosition(collision.contacts[0].normal * _rigidbody.mass * ObstacleSeparationForce, collision.contacts[0].point);
				this.collision = true;
			}
		}

		private void OnCollisionExit(Collision collision)
		{
			if (!Ready) return;
			// Only ends a contact that OnCollisionStay flagged, so exits from other colliders
			// don't call Stop.
			if (!this.collision) return;
			if ((collision.collider.attachedRigidbody == null && collision.collider.gameObject.CompareTag("MovementObstacle"))
				|| (collision.collider.attachedRigidbody != null && collision.collider.attachedRigidbody.CompareTag("MovementObstacle")))
			{
				Stop();
				this.collision = false;
			}
		}

		public override void Stop()
		{
			IsMoving = false;
			_rigidbody.velocity = Vector3.zero;
			_rigidbody.angularVelocity = Vector3.zero;
		}
	}
}
