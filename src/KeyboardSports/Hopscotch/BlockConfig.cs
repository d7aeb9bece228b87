/*
 * Serializable record pairing a visualized key with a position, a moves flag and three timing
 * values.
 */
using System;
using UnityEngine;

namespace KeyboardSports.Hopscotch {
    [Serializable]
    public class BlockConfig
    {
        public KeyboardVisualizer.VisualKey vk { get; set; }
        public Vector3 position;
        public bool moves;
        public float hiddenTime;
        public float visibleTime;
        public float delay;
    }
}
