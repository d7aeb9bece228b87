/*
 * Moves a Rigidbody character across keyboard keys, either by walking straight or by hopping.
 * MoveTo casts one ray from the center of mass to a standing target and one to a front target. It
 * walks when both rays hit the same collider, jumps when the front ray misses or hits something
 * else, and does nothing when the standing ray hits nothing. While IsMoving is set, FixedUpdate
 * keeps walking by calling MoveTo again with the stored target, and each physics step it eases the
 * facing toward lookDir. Initialize must run first: it caches the Rigidbody and sets Ready, which
 * gates FixedUpdate and the collision handlers.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes
{
	[RequireComponent(typeof(Rigidbody))]
	public class FroggerMovement : WalkMovement 
	{
		[Range(0.1f, 10.0f)]
		public float runSpeed = 5.0f;
		[Range(1.0f, 5000.0f)]
		public float RotationVel = 1000;
		public float ObstacleSeparationForce = 500.0f;
		public float CollisionIgnoreInputTime = 0.25f;
		public float Gravity = -9.8f;
        public float jumpForce = 5.0f;
		public float maxHorizontalTravel = 3.0f;

		protected float _fallVelocity;
		public float jumpDistance;
		public float jumpDuration;
		public AnimationCurve jumpHeightCurve;
		public float raycastOffset;
		public UnityEngine.Transform standingRaycastTarget;
		public UnityEngine.Transform frontRaycastTarget;

		private Rigidbody _rigidbody;
		/// <summary>
		/// Destination that FixedUpdate keeps steering toward while IsMoving is set; MoveStraight
		/// and Jump write it.
		/// </summary>
		private Vector3 _target;
		public bool Ready = false;
		private bool collision = false;

		private float jumpStartTime;
		private Vector3 jumpStart;
		private Vector3 jumpTarget;

		private KeyboardVisualizer keyboardVisualizer;

		/// <summary>
		/// Facing that LookTowards eases toward each physics step; movement direction and trunk
		/// contacts overwrite it.
		/// </summary>
		private Vector3 lookDir;

		protected Vector3 Up
		{
			get { return Vector3.up; }
		}

		public override void Initialize(KeyboardVisualizer keyboardVisualizer, KeyboardVisualizer.VisualKey startKey, Vector3 forward)
		{
			Initialize(keyboardVisualizer, startKey.transform.position, forward);
		}

		public override void Initialize(KeyboardVisualizer keyboardVisualizer, Vector3 startPosition, Vector3 forward)
		{
			_rigidbody = GetComponent<Rigidbody>();
			Teleport(startPosition, forward);

			this.keyboardVisualizer = keyboardVisualizer;

			lookDir = transform.forward;

			Ready = true;
		}

		public override void MoveTo(KeyboardVisualizer.VisualKey vk, float deltaTime)
		{
			MoveTo(vk.transform.position, deltaTime);
		}

		public override void MoveTo(Vector3 pos, float deltaTime)
		{
			if (collision) {
				return;
			}
			
			RaycastHit standingHit;
			Vector3 standDirThing = standingRaycastTarget.position - _rigidbody.worldCenterOfMass;
			// If the standing ray hits nothing, the character is treated as airborne and the
			// request is dropped.
			if (Physics.Raycast(_rigidbody.worldCenterOfMass, standDirThing, out standingHit, standDirThing.magnitude, -1, QueryTriggerInteraction.Ignore))
			{
				Debug.DrawLine(pos + Vector3.up * raycastOffset, pos + Vector3.up * raycastOffset + Vector3.down * raycastOffset * 2, Color.red, 3.0f);
				standDirThing = frontRaycastTarget.position - _rigidbody.worldCenterOfMass;
				RaycastHit frontCollisionHit;
				// Walking is chosen only when the front probe hits the very collider being stood
				// on; a gap or a different surface ahead means a hop.
				if (!Physics.Raycast (_rigidbody.worldCenterOfMass, standDirThing, out frontCollisionHit, standDirThing.magnitude, -1, QueryTriggerInteraction.Ignore) || standingHit.collider.attachedRigidbody != null && frontCollisionHit.collider.attachedRigidbody != null && standingHit.collider.attachedRigidbody != frontCollisionHit.collider.attachedRigidbody || standingHit.collider != frontCollisionHit.collider) 
				{
					Debug.DrawLine(pos + Vector3.up * raycastOffset, pos + Vector3.up * raycastOffset + Vector3.down * raycastOffset * 2, Color.green, 3.0f);
					RaycastHit hit;
					// Probes straight down at the destination from raycastOffset above it. If
					// there is no ground there, the jump is forced to full range.
					if (Physics.Raycast (pos + Vector3.up * raycastOffset, Vector3.down, out hit, raycastOffset * 2, -1, QueryTriggerInteraction.Ignore)) 
					{
						Jump (pos, false);
					} 
					else 
					{
						Jump (pos, true);
					}
				}
				else
				{
					MoveStraight(pos, deltaTime);
				}
			}
		}

		public virtual void FixedUpdate()
		{
			if(Ready)
			{
				if(IsMoving)
				{
					// Inside FixedUpdate, Time.deltaTime returns the fixed step, so MoveStraight's
					// speed clamp works per physics step.
					MoveTo(_target, Time.deltaTime);
				}
				LookTowards(lookDir, Time.deltaTime);
			}
		}

		public void ApplyFakeGravity(float deltaTime)
		{
			// Treats the body as grounded when something lies within 0.1 below its position. This
			// ray starts 0.1 above the position and reaches 0.2.
			if(Physics.Raycast(_rigidbody.position + Vector3.up * 0.1f, Vector3.down, 0.2f))
			{
				_fallVelocity = 0.0f;
			}
			else
			{
				// The fall speed builds up across steps. For example, with Gravity -9.8 and a 0.02
				// s step, the first airborne step adds -0.196 upward speed, and the next step adds
				// -0.392.
				_fallVelocity += Gravity * deltaTime;
				_rigidbody.velocity += _fallVelocity * Vector3.up;
			}
		}

		public override void Teleport(KeyboardVisualizer.VisualKey vk, Vector3 lookDir)
		{
			Teleport(vk.transform.position, lookDir);
		}

		public override void Teleport(Vector3 position, Vector3 lookDir)
		{
			_rigidbody.MovePosition(position);
			_rigidbody.MoveRotation(Quaternion.LookRotation(lookDir, Up));
			// Clearing IsMoving stops FixedUpdate from resuming an earlier walk after the jump in
			// position.
			IsMoving = false;
		}

		public override void LookTowards(Vector3 forward, float deltaTime, bool instant = false)
		{

			if(forward.sqrMagnitude > EPSILON)
			{
				// Removes the vertical part so the character only yaws. When forward is almost
				// straight up or down, the current facing is kept.
				Vector3 flatForward = forward - Vector3.Dot(forward, Up) * Up;
				if(flatForward.sqrMagnitude < EPSILON)
				{
					flatForward = transform.forward;
				}
				flatForward.Normalize();
				Quaternion lookRot = Quaternion.LookRotation(flatForward, Up);

				if(instant)
				{
					transform.rotation = lookRot;
				}
				else
				{
					// Get time to rotate based on desired angle
					float angle = Vector3.Angle(transform.forward, forward);
					angle = Mathf.Abs(angle);
					// Turn time scales with the angle. For example, 90° at RotationVel 1000 gives
					// 0.09 s, so a 0.02 s step lerps about 22% of the way. Quaternion.Lerp clamps
					// t, so a zero angle with an infinite t just snaps to the target.
					float time = angle / RotationVel;

					Quaternion lerpedRot = Quaternion.Lerp(transform.rotation, lookRot, deltaTime / time);
					transform.rotation = lerpedRot;
				}
			}
		}

		protected virtual void MoveStraight(Vector3 pos, float deltaTime)
		{
			Vector3 dif = pos - _rigidbody.position;
			float dist = dif.magnitude;

			_target = pos;

			if(_rigidbody.isKinematic)
			{
				// Kinematic bodies are stepped by MovePosition and never set IsMoving true here,
				// so only a caller that already set it keeps them moving.
				if(dist < EPSILON)
				{
					IsMoving = false;
				}
				else
				{
					Vector3 nextPos = transform.position + dif.normalized * Mathf.Min(dist, runSpeed * deltaTime);
					_rigidbody.MovePosition(nextPos);
					lookDir = dif;
				}
			}
			else
			{
				if(dist < EPSILON)
				{
					IsMoving = false;
					_rigidbody.velocity = Vector3.zero;
				}
				else
				{
					IsMoving = true;
					// The dist/deltaTime cap stops the body from overshooting. For example, with
					// runSpeed 5, a 0.02 s step and 0.05 left, the speed is 2.5, which covers
					// exactly the remaining distance in one step.
					float speed = Mathf.Min(runSpeed, dist / deltaTime);
					_rigidbody.velocity = dif.normalized * speed;
					lookDir = dif;
				}
				// Runs after the velocity is set, so the fall speed is added on top of the
				// horizontal walk velocity.
				ApplyFakeGravity(deltaTime);
			}
		}

		private void Jump(Vector3 pos, bool forceMaxDistance = false)
		{
			_target = pos;
			Vector3 diff = pos - this.transform.position;
			lookDir = diff;

            float jumpHeight = jumpForce;
            Vector3 jumpDir = pos - this.transform.position;
            jumpDir.y = 0.0f;
            // The horizontal reach is capped at maxHorizontalTravel, or set to it outright when no
            // ground was found at the destination.
            float horizontalTravel = forceMaxDistance ? maxHorizontalTravel : Mathf.Min (jumpDir.magnitude, maxHorizontalTravel);
			Debug.DrawLine (this.transform.position, this.transform.position + horizontalTravel * jumpDir.normalized, Color.red, 3.0f);
			jumpDir.Normalize ();
			Vector3 jumpPos = this.transform.position + jumpDir * horizontalTravel;
			// The landing point is snapped to the nearest key, so the hop always aims at a key
			// center rather than the raw destination.
			KeyboardVisualizer.VisualKey vk = keyboardVisualizer.GetClosestKey (jumpPos);

			Vector3 to = vk.transform.position - this.transform.position;
			to.y = 0.0f;

			// jumpForce is used as the upward launch speed, and this is the time a ballistic rise
			// and fall at that speed takes. For example, 5 at gravity 9.81 gives about 1.02 s, so
			// a 3 m hop needs about 2.94 m/s horizontally.
			float jumpTravelTime = 2.0f * jumpHeight / Mathf.Abs(Physics.gravity.y);
			Vector3 jumpDirVelocity = to / jumpTravelTime;
			_rigidbody.velocity = jumpDirVelocity + jumpHeight * Vector3.up;
			// The jump is a single impulse-like velocity set; clearing IsMoving keeps FixedUpdate
			// from steering mid-air.
			IsMoving = false;
		}
		
		private void OnCollisionEnter(Collision collision)
		{
			if(Ready)
			{
				// Any contact halts movement, including landing from a jump.
				Stop();
			}
		}

		private void OnCollisionStay(Collision collision)
		{
			if(Ready && collision.collider.attachedRigidbody != null && collision.collider.attachedRigidbody.CompareTag("Trunk"))
			{
				// Faces against the trunk's motion while riding it. A trunk at rest normalizes to
				// zero, and LookTowards ignores a zero direction.
				lookDir = -collision.collider.attachedRigidbody.velocity.normalized;
			}
		}

		private void OnCollisionExit(Collision collision)
		{
			if(Ready && collision.collider.attachedRigidbody != null && collision.collider.attachedRigidbody.CompareTag("Trunk"))
			{
				lookDir = -collision.collider.attachedRigidbody.velocity.normalized;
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
