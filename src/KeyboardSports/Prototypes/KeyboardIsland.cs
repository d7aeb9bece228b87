/*
 * Claims the keyboard keys that lie inside a rectangle on this object's local XZ plane. Initialize
 * reparents each such key to this transform, so the keys move with it, and caches the Rigidbody.
 * Contains converts a key's world position to local space and tests it against keyArea.
 */
using UnityEngine;
using System.Linq;

namespace KeyboardSports.Prototypes
{
	public class KeyboardIsland : MonoBehaviour 
	{
		[SerializeField]
		private Rect keyArea;
		[SerializeField]
		private Rigidbody player;

		public Rigidbody rigidbody;

		public void Initialize (KeyboardVisualizer keyboard) 
		{
			foreach (KeyboardVisualizer.VisualKey vk in keyboard.allKeys) 
			{
				if (Contains (vk)) 
				{
					vk.transform.parent = transform;
				}
			}

			rigidbody = GetComponent<Rigidbody> ();
		}

		public bool Contains(KeyboardVisualizer.VisualKey vk)
		{
			Vector3 p = transform.InverseTransformPoint (vk.transform.position);
			// The Rect's y axis is local z; the height above the island plays no part in the test.
			Vector2 p2 = new Vector2 (p.x, p.z);

			return keyArea.Contains (p2);
		}

		private void OnDrawGizmos()
		{
			Gizmos.color = Color.blue;

			// Draws the rectangle's outline at local height 0 so the area can be seen in the
			// editor.
			Vector3 p1 = transform.TransformPoint(new Vector3 (keyArea.min.x, 0.0f, keyArea.min.y));
			Vector3 p2 = transform.TransformPoint(new Vector3 (keyArea.max.x, 0.0f, keyArea.min.y));
			Vector3 p3 = transform.TransformPoint(new Vector3 (keyArea.min.x, 0.0f, keyArea.max.y));
			Vector3 p4 = transform.TransformPoint(new Vector3 (keyArea.max.x, 0.0f, keyArea.max.y));

			Gizmos.DrawLine (p1, p2);
			Gizmos.DrawLine (p1, p3);
			Gizmos.DrawLine (p2, p4);
			Gizmos.DrawLine (p3, p4);
		}
	}
}
