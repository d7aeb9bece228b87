/*
 * Offers a hit callback that Hit invokes only when a handler is subscribed.
 */
using UnityEngine;

namespace KeyboardSports.StarFox
{
	public class Shootable : MonoBehaviour
	{
		public OnHitDelegate OnHit;

		public void Hit()
		{
			if(OnHit != null)
			{
				OnHit();
			}
		}

		public delegate void OnHitDelegate();
	}
}
