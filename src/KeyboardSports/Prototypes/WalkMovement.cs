/*
 * Abstract contract shared by movement components: start, walk toward a key or point, teleport,
 * stop, and turn. IsMoving is the flag that animators and players read.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes
{
	public abstract class WalkMovement : MonoBehaviour
	{
		/// <summary>
		/// This threshold is used for both distances and squared magnitudes when deciding arrival
		/// or whether a direction is usable.
		/// </summary>
		public const float EPSILON = 0.01f;

		public bool IsMoving;

		public abstract void Initialize(KeyboardVisualizer keyboardVisualizer, KeyboardVisualizer.VisualKey startKey, Vector3 forward);
		public abstract void Initialize(KeyboardVisualizer keyboardVisualizer, Vector3 startPosition, Vector3 forward);

		public abstract void MoveTo(KeyboardVisualizer.VisualKey vk, float deltaTime);
		public abstract void MoveTo(Vector3 pos, float deltaTime);

		public abstract void Teleport(KeyboardVisualizer.VisualKey vk, Vector3 lookDir);
		public abstract void Teleport(Vector3 position, Vector3 lookDir);

		public abstract void Stop();

		public abstract void LookTowards(Vector3 forward, float deltaTime, bool instant = false);
	}
}
