using UnityEngine;

namespace KeyboardSports.Prototypes {
    public class RoadSection : MonoBehaviour {

        #if UNITY_EDITOR
        [Tooltip("Leave this blank except for editor debugging.")]
        public KeyboardVisualizer keyboardViz;
        #endif

        // aspects
        public float Width;

        public Vector3 Leftmost { get { return transform.position; } }
        public Vector3 Rightmost { get { return transform.position + Vector3.right * Width; } }

        void OnDrawGizmos() {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(Leftmost, Rightmost);
        }
    }
}
