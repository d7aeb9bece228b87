/*
 * Describes a link from this stage's exit key to a key in another stage, and resolves both keys
 * against a keyboard when the stage initializes. With findClosest set, each key becomes the visual
 * key nearest to its stored centre, which is read in the keyboard transform's local space.
 * Otherwise ExitVisualKey is looked up from ExitKey, and EntryKey stays as set.
 */
using UnityEngine;
using UnityEngine.Events;

namespace KeyboardSports.Prototypes {
    [System.Serializable]
    public class Connection {
        public StagesLevel Level;

        [Tooltip("Key that triggers transition")]
        public KeyCode ExitKey;

        [Tooltip("Key to which player moves during transition")]
        public KeyCode EntryKey;

        public bool findClosest;

        /// <summary>
        /// Local-space positions on the keyboard, read by Initialize only when findClosest is set.
        /// </summary>
        public Vector3 ExitKeyCenter;
        public Vector3 EntryKeyCenter;

        public KeyboardVisualizer.VisualKey ExitVisualKey;

        /// <summary>
        /// Must run before ExitVisualKey is read, because StagesLevel.AutomaticTransitions compares
        /// the player's last key against it.
        /// </summary>
        public void Initialize(KeyboardVisualizer keyboard) {
            if (findClosest) {
                ExitVisualKey = keyboard.GetClosestKey(keyboard.transform.TransformPoint(ExitKeyCenter));
                ExitKey = keyboard.GetKeyCode(ExitVisualKey);
            }
            else {
                ExitVisualKey = keyboard.GetVisualKey(ExitKey);
            }
            if (findClosest) {
                EntryKey = keyboard.GetKeyCode(keyboard.GetClosestKey(keyboard.transform.TransformPoint(EntryKeyCenter)));
            }
        }
    }

    [System.Serializable]
    public class NonTraversableKey {
        public KeyCode Code;
        public Vector3 KeyCenter;
    }
}
