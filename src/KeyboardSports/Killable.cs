/*
 * Kills its object once on contact with an Opponent or an object tagged "ThingThatKills". It calls
 * OnKill and OnDeath, frees the rigidbody constraints and throws the body. Start caches the
 * original constraints and the maximum angular velocity so that Reset can restore them.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace KeyboardSports
{
	/// <summary>
	/// When on something that has a collider and a rigidbody, will kill the object and throw it away with rigid variables.
	/// </summary>
	public class Killable : MonoBehaviour
	{
		public bool FallOverInstead;
		/// <summary>
		/// The owner must set this; a kill without it logs an error but still dies.
		/// </summary>
		public Action OnKill;

		public float ThrowVelocity = 100f;
		public float ThrowAngVelocity = 50f;
		
		private Rigidbody _rigid;
		private RigidbodyConstraints _constraints;
		private float _maxAngVel;

		public UnityEvent OnDeath;

		public bool dead = false;
		
		void Start()
		{
			this._rigid = GetComponent<Rigidbody>();
			this._constraints = _rigid.constraints;
			this._maxAngVel = _rigid.maxAngularVelocity;
			dead = false;
		}

		/// <summary>
		/// Restores the values cached by Start, so Start must have run first.
		/// </summary>
		public void Reset()
		{
			this._rigid.velocity = Vector3.zero;
			_rigid.angularVelocity = Vector3.zero;
			_rigid.constraints = _constraints;
			_rigid.maxAngularVelocity = _maxAngVel;
			dead = false;
		}
	
		private void OnTriggerEnter(Collider other)
		{
			// Checks the attached rigidbody's object first, so a child collider of a car still
			// counts.
			var op = other.attachedRigidbody != null ? other.attachedRigidbody.GetComponent<Opponent>() : other.GetComponent<Opponent>();
			var thingThatKills = other.attachedRigidbody != null
				? other.attachedRigidbody.gameObject.tag == "ThingThatKills"
				: other.gameObject.tag == "ThingThatKills";
			if (op != null || thingThatKills) {
				// Defaults to the opposite of this body's velocity. When the other collider has a
				// rigidbody, it uses the direction from the other's center of mass to this one's
				// instead.
				var impact = -this._rigid.velocity;
				
				if (other.attachedRigidbody != null)
				{
					impact = this._rigid.worldCenterOfMass - other.attachedRigidbody.worldCenterOfMass;
				}
				Die(impact);
			}
		}

		private void OnCollisionEnter(Collision collision)
		{
			OnTriggerEnter(collision.collider);
		}

		private void Die(Vector3 impactDir)
		{
			// dead makes every later contact do nothing until Reset.
			if (dead) return;
			dead = true;
			if (OnKill != null)
			{
				OnKill();
			}
			else
			{
				Debug.LogError("Killable component was not initialized with a callback.");
			}
			OnDeath.Invoke();

			this._rigid.constraints = RigidbodyConstraints.None;

			if (FallOverInstead)
			{
				var col = GetComponent<Collider>();
				if (col != null) col.isTrigger = false;
				
				// An impact of (1,0,0) becomes (1,3,0)/√10 ≈ (0.32,0.95,0), scaled by
				// ThrowVelocity.
				_rigid.velocity = (impactDir.normalized + Vector3.up * 3f).normalized * ThrowVelocity;
				var rndThrow = UnityEngine.Random.insideUnitSphere * ThrowAngVelocity;
				this._rigid.maxAngularVelocity = ThrowAngVelocity;
				this._rigid.angularVelocity = rndThrow;
			
				var shake = Camera.main.gameObject.GetComponent<ArenaCameraShake>();
				if (shake != null)
				{
					shake.ShakeCamera("PlayerDeath");
				}
			}
			else
			{
				var magnitude = ThrowVelocity;
				var angMagnitude = ThrowAngVelocity;
				Vector3 dir;

				// Like the fall-over throw, but also tilted backward along -z before normalizing.
				dir = (impactDir.normalized + Vector3.up * 3f - Vector3.forward * 1f).normalized * magnitude;

				this._rigid.velocity = dir;

				var rndThrow = UnityEngine.Random.insideUnitSphere * angMagnitude;
				this._rigid.maxAngularVelocity = angMagnitude;
				this._rigid.angularVelocity = rndThrow;
			}

		}
	}
}
