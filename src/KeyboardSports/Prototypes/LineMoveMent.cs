/*
 * Moves a Rigidbody across the keyboard in the horizontal plane and steers around obstacles by
 * landing on a nearby key instead. MoveTo sphere-casts from CastOrigin toward the goal. On a hit,
 * it gathers the keys within KeyRadius of the hit point and picks the one lying most back toward
 * the player. MoveStraight then sets velocity toward the chosen point and stores it as target.
 * FixedUpdate repeats MoveTo with that stored target, so a redirected walk keeps heading for the
 * substitute key.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
	[RequireComponent(typeof(Rigidbody))]
	public class LineMovement : WalkMovement
	{
		private Rigidbody rigidbody;

		/// <summary>
		/// Holds the last destination given to MoveStraight; after a blocked cast this is the
		/// substitute key, not the requested one.
		/// </summary>
		private Vector3 target;

		private KeyboardVisualizer keyboardVisualizer;

		public Transform CastOrigin;

		private RaycastHit info;

		private bool ready;

		[Range(0.1f, 10f)]
		public float runSpeed = 5f;

		[Range(1f, 5000f)]
		public float RotationVel = 1000f;

		public float CastRadius = 0.15f;

		public float KeyRadius = 1;

		/// <summary>
		/// GetKeysInRadius fills this list and GetSmallestAngleKey and the gizmos read it, so
		/// GetKeysInRadius must run first.
		/// </summary>
		private List<KeyboardVisualizer.VisualKey> keysInRadisu = new List<KeyboardVisualizer.VisualKey>();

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
			this.keyboardVisualizer = keyboardVisualizer;
			rigidbody = GetComponent<Rigidbody>();

			Teleport(startPosition, forward);

			ready = true;
		}

		public override void MoveTo(KeyboardVisualizer.VisualKey vk, float deltaTime)
		{
			MoveTo(vk.transform.position, deltaTime);
		}

		public override void MoveTo(Vector3 pos, float deltaTime)
		{
			Vector3 toTarget = (pos - transform.position);
			float distanceToTarget = toTarget.magnitude;
			toTarget.Normalize();

			Vector3 finalDestination = pos;
			if (Physics.SphereCast(CastOrigin.position, CastRadius, toTarget, out info, distanceToTarget))
			{
				Vector3 finalPos = info.point;
				// The hit is flattened to the keyboard plane at y = 0 before key distances are
				// measured.
				finalPos.y = 0;

				GetKeysInRadius(finalPos, KeyRadius);
				// The -toTarget direction favors keys on the near side of the obstacle; when no
				// key lies within KeyRadius, the walk is cancelled on the spot.
				KeyboardVisualizer.VisualKey smallestAngleKey = GetSmallestAngleKey(finalPos, -toTarget);
				if (smallestAngleKey == null)
				{
					rigidbody.velocity = Vector3.zero;
					IsMoving = false;
					return;
				}
				else
				{
					finalDestination = smallestAngleKey.transform.position;
				}
			}

			MoveStraight(finalDestination, deltaTime);
		}

		public virtual void FixedUpdate()
		{
			if (ready && IsMoving)
			{
				MoveTo(target, Time.deltaTime);
			}
		}

		public override void Teleport(KeyboardVisualizer.VisualKey vk, Vector3 lookDir)
		{
			Teleport(vk.transform.position, lookDir);
		}

		public override void Teleport(Vector3 position, Vector3 lookDir)
		{
			rigidbody.MovePosition(position);
			rigidbody.MoveRotation(Quaternion.LookRotation(lookDir, Up));
			IsMoving = false;
		}

		public void GetKeysInRadius(Vector3 pos, float radius)
		{
			keysInRadisu.Clear();
			foreach (var item in keyboardVisualizer.allKeys)
			{
				float dist = Vector3.Distance(item.transform.position, pos);
				// The comparison is strict, so a key exactly KeyRadius away is left out.
				if (dist < radius)
				{
					keysInRadisu.Add(item);
				}
			}
		}

		public KeyboardVisualizer.VisualKey GetSmallestAngleKey(Vector3 pos, Vector3 dir)
		{
			float angle = float.MaxValue;
			KeyboardVisualizer.VisualKey key = null;
			foreach (var item in keysInRadisu)
			{
				// Ties keep the earlier key in allKeys order, and an empty list returns null.
				float itemAngle = Mathf.Abs(Vector3.Angle(item.transform.position - pos, dir));
				if (itemAngle < angle)
				{
					angle = itemAngle;
					key = item;
				}
			}
			return key;
		}

		public override void LookTowards(Vector3 forward, float deltaTime, bool instant = false)
		{
			if (forward.sqrMagnitude > EPSILON)
			{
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
					float time = angle / RotationVel;

					Quaternion rotation = Quaternion.Lerp(transform.rotation, targetRotation, (deltaTime / time));
					Quaternion deltaQuaternion = rotation * Quaternion.Inverse(transform.rotation);
					float rotationDeltaInAngle;
					Vector3 rotationDeltaInAxis;
					deltaQuaternion.ToAngleAxis(out rotationDeltaInAngle, out rotationDeltaInAxis);
					if (rotationDeltaInAngle > 180.0f)
					{
						rotationDeltaInAngle -= 360.0f;
					}
					transform.rotation = rotation;
				}
			}
		}

		protected virtual void MoveStraight(Vector3 pos, float deltaTime, bool setTarget = true)
		{
			Vector3 toTarget = (pos - rigidbody.position);
			toTarget = Vector3.ProjectOnPlane(toTarget, Up);

			float dist = toTarget.magnitude;

			if (setTarget)
			{
				target = pos;
				// Arrival is declared once the horizontal distance drops below EPSILON.
				IsMoving = dist >= EPSILON;
			}

			LookTowards(toTarget, deltaTime);

			// Speed is clamped so the step does not overshoot: 0.04 remaining with deltaTime 0.02
			// gives 2 instead of runSpeed 5.
			float maxDistance = (dist / deltaTime);
			float myVel = Mathf.Min(runSpeed, maxDistance);
			// This replaces the whole velocity, including its vertical part.
			rigidbody.velocity = toTarget.normalized * myVel;
		}

		private void OnDrawGizmos()
		{
			if (CastOrigin != null)
			{
				Gizmos.color = Color.green;
				Gizmos.DrawWireSphere(CastOrigin.position, CastRadius);
			}

			if (keysInRadisu != null)
			{
				Gizmos.color = Color.red;

				foreach (var item in keysInRadisu)
				{
					Gizmos.DrawWireSphere(item.transform.position, 0.1f);
				}
			}

			Gizmos.color = Color.green;
			// Green marks the stored target, and yellow links it to the last cast hit flattened to
			// y = 0.
			Gizmos.DrawWireSphere(target, 0.15f);
			if (info.collider != null)
			{
				Gizmos.color = Color.yellow;
				Vector3 hit = info.point;
				hit.y = 0;
				Gizmos.DrawLine(target, hit);
			}
		}

		public override void Stop()
		{
			// The target is left as it is; clearing IsMoving alone stops FixedUpdate from resuming
			// the walk.
			IsMoving = false;
			rigidbody.velocity = Vector3.zero;
		}
	}
}
