/*
 * Moves the player on the horizontal plane by setting the rigidbody velocity in FixedUpdate toward
 * a target point. The motion is projected onto the level's forward axis and a side axis tilted by
 * the level's z rotation, while Update pins the local height to zero. Both Target and
 * TargetPosition set the point with y dropped and clear IsAtTarget. FixedUpdate sets IsAtTarget
 * again on arrival.
 */
using UnityEngine;

namespace KeyboardSports
{
	public class PlayerBalanceMovement : AbstractPlayerMovement
	{
		#region Editor fields
		[SerializeField]
		private Rigidbody rigid;
		#endregion

		private Vector3? targetPosition_xz;
		private Transform level;
		private KeyboardVisualizer.VisualKey target;

		public override void Initialize(KeyboardVisualizer kv, KeyboardGraph levelGraph, KeyCode startKey = KeyCode.None)
		{
			// The serialized rigidbody is replaced by the one on this object.
			rigid = GetComponent<Rigidbody>();

			enabled = true;

			// The first Level found supplies the forward axis and roll angle used for steering.
			level = FindObjectOfType<Level>().transform;
		}

		void Update()
		{
			transform.localPosition = new Vector3(transform.localPosition.x, 0f, transform.localPosition.z);
		}

		private void FixedUpdate()
		{
			if (targetPosition_xz.HasValue)
			{
				// next is where one step would land. It is used only for direction and for the
				// arrival test.
				var next = Vector3.MoveTowards(new Vector3(transform.position.x, 0, transform.position.z), targetPosition_xz.Value, runSpeed * Time.deltaTime);

				Vector3 dif = (targetPosition_xz.Value - next).normalized;

				var axis = level.forward;
				var local = new Vector3(Mathf.Cos(level.eulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(level.eulerAngles.z * Mathf.Deg2Rad), 0);

				// Only the parts of the direction along the two plane axes are kept.
				var p = axis * Vector3.Dot(axis, dif) + local * Vector3.Dot(local, dif);

				p = p.normalized * runSpeed;
				rigid.velocity = p;

				// Arrival is tested from the projected next point. At runSpeed 2 with a 0.02 step,
				// that point is 0.04 ahead.
				if (Vector3.Distance(targetPosition_xz.Value, next) <= 0.1f)
				{
					IsAtTarget = true;
					targetPosition_xz = null;

					rigid.velocity = Vector3.zero;
				}
			}
		}

		public Vector3? TargetPosition
		{
			get
			{
				return targetPosition_xz;
			}
			set
			{
				if (value.HasValue)
				{
					var t = value.Value;
					t.y = 0;
					IsAtTarget = false;
					targetPosition_xz = t;
				}
				else
				{
					targetPosition_xz = null;
				}
			}
		}

		public override KeyboardVisualizer.VisualKey Target
		{
			get
			{
				return target;
			}
			set
			{
				if (value != null)
				{
					var t = value.transform.position;
					t.y = 0;
					IsAtTarget = false;
					targetPosition_xz = t;
					var p = transform.position;
					p.y = 0;
					MoveDir = targetPosition_xz.Value - p;
				}

				// A null value is stored but leaves the existing point target untouched.
				target = value;
			}
		}
		public override void WarpTo(KeyboardVisualizer.VisualKey vk)
		{
			TargetPosition = vk.transform.position;
			// Placing the body on its own target lets the next FixedUpdate register arrival.
			transform.position = TargetPosition.Value;
		}
		public override void WarpTo(Vector3 pos)
		{
			TargetPosition = pos;
			transform.position = pos;
		}
		public override void Reset()
		{
			// Always throws, so callers must not rely on Reset here.
			throw new System.NotImplementedException("Reset method has not been specified in " + GetType().Name);
		}
	}
}
