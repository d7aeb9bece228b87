/*
 * Follow has to be called from elsewhere on each frame. It smooth-damps the camera toward the
 * target's position plus the offset captured in Awake, so target must be assigned before Awake
 * runs.
 */
namespace KeyboardSports
{
	using UnityEngine;

	public class CameraFollow : MonoBehaviour
	{
		// The position that that camera will be following.
		public Transform target;
		private Vector3 offset;		
		private Vector3 velocity;
		public float tweenTime = 0.2f;

		void Awake()
		{
			// Calculate the initial offset.
			offset = transform.position - target.position;
			currentPosition = transform.position;
		}

		/// <summary>
		/// This holds the damped position between calls, and velocity holds SmoothDamp's state
		/// across frames.
		/// </summary>
		Vector3 currentPosition;

		public void Follow()
		{
			Vector3 current = target.position;
			current.y = transform.position.y;
			current.z = transform.position.z;
			currentPosition = Vector3.SmoothDamp(currentPosition, target.position + offset, ref velocity, tweenTime);
			transform.position = currentPosition;
		}
	}
}
