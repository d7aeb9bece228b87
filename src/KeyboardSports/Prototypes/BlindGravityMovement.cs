/*
 * Moves a Rigidbody toward a target key along the walkable surface beneath it. The physics engine
 * keeps control of the velocity along the surface normal. MoveTo stores the key and calls
 * MoveStraight, and FixedUpdate repeats that each physics step while Ready and IsMoving are set.
 * LateUpdate probes the ground again each frame to decide whether IsMoving stays on, and calls
 * Stop once the target is reached or no ground is found. Initialize must run first, since it
 * fetches the Rigidbody that every other method uses.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes
{
	[RequireComponent(typeof(Rigidbody))]
	public class BlindGravityMovement : WalkMovement
	{
		/// <summary>
		/// ~0 sets every bit, so the ground rays test all layers.
		/// </summary>
		private const int layerMask = ~0;

		[Range(0.1f, 10f)]
		public float runSpeed = 5f;

		[Range(1f, 5000f)]
		public float RotationVel = 1000f;

		public Transform[] raycastTargets;

		public float ObstacleSeparationForce = 500f;

		public float CollisionIgnoreInputTime = 0.25f;

		private bool collision;

		private Rigidbody _rigidbody;

		/// <summary>
		/// This is the key being walked to; MoveTo sets it, Stop clears it, and LateUpdate treats
		/// null as idle.
		/// </summary>
		private KeyboardVisualizer.VisualKey _target;
		public bool Ready;

		public float maxWalkableAngle = 45f;

		protected Vector3 Up { get { return Vector3.up; } }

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
			_target = vk;
			MoveStraight(vk.transform.position, deltaTime);
		}

		public override void MoveTo(Vector3 pos, float deltaTime)
		{
		}

		public virtual void FixedUpdate()
		{
			// Only LateUpdate turns IsMoving on, so steering repeats here only after a LateUpdate
			// has confirmed that distance remains.
			if (Ready && IsMoving)
			{
				MoveTo(_target, Time.deltaTime);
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
			// Clearing IsMoving stops FixedUpdate from steering back toward the old target.
			IsMoving = false;
		}

		public override void LookTowards(Vector3 forward, float deltaTime, bool instant = false)
		{
			if (forward.sqrMagnitude > EPSILON)
			{
				// Removing the vertical part keeps turning about the up axis; a vector pointing
				// straight up or down leaves nothing, so the current facing is kept.
				Vector3 dir = forward - Vector3.Dot(forward, Up) * Up;

				if (dir.sqrMagnitude < EPSILON)
				{
					dir = transform.forward;
				}
				dir.Normalize();

				Quaternion targetRotation = Quaternion.LookRotation(dir, Up);

				if (instant)
				{
					transform.rotation = targetRotation;
				}
				else
				{
					float angle = Mathf.Abs(Vector3.Angle(transform.forward, forward));
					// The Lerp fraction is deltaTime * RotationVel / angle; for example, 90
					// degrees off with RotationVel 1000 and deltaTime 0.02 turns about 0.22 of the
					// way this step, and Quaternion.Lerp clamps the fraction at 1.
					float time = angle / RotationVel;

					Quaternion rotation = Quaternion.Lerp(transform.rotation, targetRotation, (deltaTime / time));
					transform.rotation = rotation;
				}
			}
		}

		protected virtual void MoveStraight(Vector3 pos, float deltaTime)
		{
			Vector3 pivotPosition = _rigidbody.worldCenterOfMass;


			RaycastHit didRayHit;

			didRayHit = new RaycastHit();
			bool foundGround = false;

			// The first ray toward a raycastTargets point that hits a surface within
			// maxWalkableAngle of up is used; with no such hit there is no steering this step.
			foreach (Transform t in raycastTargets)
			{
				Debug.DrawLine(pivotPosition, t.position, Color.red);
				Vector3 toTarget = t.position - pivotPosition;
				if (
					Physics.Raycast(
					pivotPosition,
					toTarget,
					out didRayHit,
					toTarget.magnitude,
					layerMask,
					QueryTriggerInteraction.Ignore)
					&& Vector3.Angle(Vector3.up, didRayHit.normal) < maxWalkableAngle
					)
				{
					foundGround = true;
					break;
				}
			}

			if (!foundGround)
			{
				return;
			}

			Vector3 toTarget2 = (pos - transform.position);
			float dist = toTarget2.magnitude;

			Vector3 pos2 = Vector3.ProjectOnPlane(toTarget2, didRayHit.normal);

			float dist2 = pos2.magnitude;

			LookTowards(toTarget2, deltaTime);


			// Speed is capped so one step cannot pass the target: with runSpeed 5, 0.03 remaining
			// and deltaTime 0.02, the speed is 1.5.
			float maxDistance = dist2 / deltaTime;
			float velocity = Mathf.Min(maxDistance, runSpeed);

			// Subtracting the in-plane part leaves only the component along the surface normal, so
			// falling or pressing into the ground carries on while the planar velocity is
			// replaced.
			_rigidbody.velocity -= Vector3.ProjectOnPlane(_rigidbody.velocity, didRayHit.normal);

			_rigidbody.velocity += velocity * pos2.normalized;
		}

		private void LateUpdate()
		{
			if (_target == null)
			{
				IsMoving = false;
				return;
			}
			Vector3 pivotPosition = _rigidbody.worldCenterOfMass;


			RaycastHit didRayHit;

			didRayHit = new RaycastHit();
			bool foundGround = false;

			foreach (Transform t in raycastTargets)
			{
				Debug.DrawLine(pivotPosition, t.position, Color.red);
				Vector3 toTarget = t.position - pivotPosition;
				if (
					Physics.Raycast(
					pivotPosition,
					toTarget,
					out didRayHit,
					toTarget.magnitude,
					layerMask,
					QueryTriggerInteraction.Ignore)
					&& Vector3.Angle(Vector3.up, didRayHit.normal) < maxWalkableAngle
					)
				{
					foundGround = true;
					break;
				}
			}

			if (!foundGround)
			{
				IsMoving = false;
				return;
			}

			Vector3 toTarget2 = _target.transform.position - transform.position;
			float dist = toTarget2.magnitude;

			Vector3 pos2 = Vector3.ProjectOnPlane(toTarget2, didRayHit.normal);

			float dist2 = pos2.magnitude;

			// On ground with its own Rigidbody, movement continues only while the two speeds
			// differ by more than EPSILON and distance remains.
			Rigidbody attachedRigidbody = didRayHit.collider.attachedRigidbody;
			if (attachedRigidbody != null)
			{
				float diff = Mathf.Abs(attachedRigidbody.velocity.magnitude - (_rigidbody.velocity).magnitude);
				IsMoving = diff > EPSILON && dist2 > EPSILON;
			}
			else
			{
				IsMoving = dist2 > EPSILON;
				Debug.Log(dist2);
			}
			Debug.DrawLine(transform.position, transform.position + pos2, Color.magenta);

			if (!IsMoving)
			{
				Stop();
			}

			Debug.Log(_rigidbody.velocity);
		}

		public override void Stop()
		{
			_target = null;
			IsMoving = false;
			_rigidbody.velocity = Vector3.zero;
			_rigidbody.angularVelocity = Vector3.zero;
		}
	}
}
