/*
 * A pooled projectile that flies straight until a short forward raycast finds the
 * ArenaArrowBlocker layer or it enters a KillTrigger. On a hit it bounces back under gravity as
 * debris, stays for LifeTime seconds, sinks for two more and then deactivates. It raises OnDie so
 * its owner can reuse it, and Reset and Initialize ready it for the next shot.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace KeyboardSports {
	[RequireComponent(typeof(Rigidbody))]
	public class Arrow : MonoBehaviour {
		
		public event Action<Arrow> OnDie;
		public float ReflectForce = 1;
		public float LifeTime = 20;
		
		public bool didHit;
		public MeshCollider ArrowCollider;
		
		private Rigidbody rb;
		private bool isDying;
		
		private float dyingTimer;
		
		public void Initialize(Vector3 pos, Vector3 dir, float speed) {
			rb.Sleep();
			transform.position =  pos;
			var target = pos + dir;
			transform.LookAt(target);
			rb.velocity = dir.normalized * speed;
		}
		
		private void Awake() {
			rb = GetComponent<Rigidbody>();
			didHit = false;
		}

		private void Update() {
			
			RaycastHit hit;
			if( Physics.Raycast( transform.position, transform.forward, out hit, 0.5f, 1 << LayerMask.NameToLayer( "ArenaArrowBlocker" ) ) ) {
				ArrowHitSomething();
			}
			
			if (didHit) {
				dyingTimer += Time.deltaTime;
				if (dyingTimer > LifeTime && !isDying) {
					ArrowCollider.enabled = false;
					rb.useGravity = false;
					

					// E.g. with LifeTime 20, sinking begins after 20 s and the arrow is disabled
					// at 22 s.
					StartCoroutine( pTween.To( 2, t => {
						transform.Translate( Vector3.down / 100, Space.World );
					}  )) ;							
							
					isDying = true;
				}
				if (dyingTimer >= (LifeTime + 2)) {
					dyingTimer = 0;
					gameObject.SetActive(false);
					OnDie?.Invoke(this);
				}
			}
		}

		public void ArrowHitSomething() {
			// Reflecting forward about -forward gives -forward, so the arrow flies straight back
			// at ReflectForce.
			rb.velocity = Vector3.Reflect( transform.forward, -transform.forward ).normalized * ReflectForce;
			rb.angularVelocity = transform.up + transform.right * UnityEngine.Random.Range( -5f, 5f);
			rb.useGravity = true;
			ArrowCollider.enabled = true;
			didHit = true;
			
			gameObject.layer = LayerMask.NameToLayer( "ArenaDebris" );
		}

		private void OnTriggerEnter(Collider other) {
			if (other.gameObject.GetComponent<KillTrigger>()) {
				gameObject.SetActive(false);
				OnDie?.Invoke(this);
			} else if (other.gameObject.GetComponent<PlayingField>()) {
			}
		}

		/// <summary>
		/// Puts the arrow back on the flight layer and clears the hit and dying state, so a
		/// recycled arrow behaves like a fresh one.
		/// </summary>
		public void Reset() {
			gameObject.SetActive( true );
			rb.useGravity = false;
			ArrowCollider.enabled = false;
			didHit = false;
			gameObject.layer = LayerMask.NameToLayer("ArenaBullet");
			isDying = false;
			dyingTimer = 0;

			
		}

		

	}
}
