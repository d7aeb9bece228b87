/*
 * The first time a collider with a Player in its parents enters this trigger, didHit is set. Later
 * entries are ignored.
 */
using UnityEngine;

namespace KeyboardSports {
	public class EndWeightHit : MonoBehaviour {
		public bool didHit;

		void OnTriggerEnter(Collider col) {
			Player player = col.GetComponentInParent<Player>();
			if (player != null && !didHit) {
				Debug.Log ("Trigger entered");
				didHit = true;
			}
		}
	}
}
