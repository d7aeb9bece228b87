/*
 * Holds a wave challenge's list of opponent spawns. Each spawn has a delay, a side or custom start
 * transform, an angle in degrees, an index and an amount. SortSpawns reorders the list by
 * ascending delay and logs a warning if it runs during play.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace KeyboardSports.Waves
{
    [System.Serializable]
    public class Challenge : MonoBehaviour
    {
        public enum Side
        {
            Left,
            TopLeft,
            TopCenter,
            TopRight,
            Right,
            Custom
        }

        [System.Serializable]
        public class Spawn
        {
            public Opponent opponent;
            public float delay;
            public Side side;

            public int SpawnPositionDegrees;

            public int index;

            [Header("If custom start position")]
            public Transform CustomStartPosition;

            public int Amount = 1;
        }

        public List<Spawn> spawns;

        public void SortSpawns()
        {
            if (Application.isPlaying)
            {
                Debug.LogWarning("Spawn list is being sorted runtime. It should happen in editor or compile time.");
            }

            // OrderBy is stable, so spawns with equal delay keep their relative order; a new list
            // replaces the old one.
            spawns = spawns.OrderBy(s => s.delay).ToList();
        }
    }
}
