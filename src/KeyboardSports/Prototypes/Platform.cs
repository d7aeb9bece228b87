/*
 * Exposes the world height of a platform's top surface as its Y position plus a serialized offset,
 * and draws that height in the editor as a two-unit yellow line.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public class Platform : MonoBehaviour
    {
        [SerializeField] private float yOffsetToTop;

        private float top;
        private bool topReady;

        public float Top
        {
            get
            {
                // While topReady is false, each read recomputes the value from the current
                // transform.
                if (!topReady)
                {
                    top = transform.position.y + yOffsetToTop;
                }

                return top;
            }
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(transform.position + Vector3.up * yOffsetToTop + Vector3.left, transform.position + Vector3.up * yOffsetToTop + Vector3.right);
        }
    }
}
