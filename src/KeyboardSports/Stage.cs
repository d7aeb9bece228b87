/*
 * Serializable bundle for one play area: its visualizer, camera anchor, entry and exit keys, and
 * events. Graph and Keyboard come from the visualizer, and DrawGizmos marks the anchor as a blue
 * wire sphere of radius 0.5.
 */
using UnityEngine;
using UnityEngine.Events;

namespace KeyboardSports
{
    [System.Serializable]
    public class Stage
    {
        public KeyboardVisualizer KeyboardVisualizer;
        public Transform CamPos;
        public KeyCode EntryKey;
        public KeyCode ExitKey;
        public Stage NextStage;
        public UnityEvent StageHandler;
        public UnityEvent Reset;
        public KeyCode[] BlockedKeys;
        public KeyboardGraph Graph => KeyboardVisualizer.Graph;
        public Keyboard Keyboard => KeyboardVisualizer.keyboard;

        public void DrawGizmos()
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(CamPos.position, .5f);
        }
    }
}
