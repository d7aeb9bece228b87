/*
 * Builds a line of keyboard keys that serves as a queue and tracks which of its positions are
 * held. Index 0 is the starting key. Initialize walks from that key, stepping each time to the
 * adjacent node with the smallest x. Keys, Nodes and Reserved are parallel lists indexed by queue
 * position, and KeyIndices maps a key back to its index. Callers claim positions with
 * TakeQueuePosition and release them with FreeQueuePosition. Every release is announced through
 * OnQueueMoved, so holders behind that position can move up.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public class BusQueue : MonoBehaviour
    {
        public List<KeyboardVisualizer.VisualKey> Keys { get; set; }
        public List<KeyboardGraph.Node> Nodes { get; set; }
        /// <summary>
        /// True where a position is held.
        /// </summary>
        public List<bool> Reserved;
        public Dictionary<KeyboardVisualizer.VisualKey, int> KeyIndices { get; set; }

        public delegate void QueueMovedHandler(int freeSpot);

        public event QueueMovedHandler OnQueueMoved;

        /// <summary>
        /// OnQueueMoved fires synchronously, so a handler may claim the spot before this call
        /// returns.
        /// </summary>
        public void FreeQueuePosition(int index)
        {
            Reserved[index] = false;
            OnQueueMoved?.Invoke(index);
        }

        /// <summary>
        /// Returns false and changes nothing if the spot is already held.
        /// </summary>
        public bool TakeQueuePosition(int index)
        {
            if (!Reserved[index])
            {
                Reserved[index] = true;
                return true;
            }
            return false;
        }
        
        public void Initialize(KeyboardVisualizer keyboard, KeyboardVisualizer.VisualKey firstKey, int size)
        {
            Nodes = new List<KeyboardGraph.Node>(size);
            Keys = new List<KeyboardVisualizer.VisualKey>(size);
            Reserved = new List<bool>(size);
            KeyIndices = new Dictionary<KeyboardVisualizer.VisualKey, int>(size);
            
            KeyboardVisualizer.VisualKey visualKey = firstKey;
            KeyboardGraph.Node key = keyboard.Graph.GetNodeFromKey(visualKey);
            for (int i = 0; i < size; i++)
            {
                // Dictionary.Add throws if the walk reaches a key that is already in the queue.
                KeyIndices.Add(visualKey, Keys.Count);
                Keys.Add(visualKey);
                Nodes.Add(key);
                Reserved.Add(false);

                // The next key is the neighbour with the smallest x. It is computed even after the
                // last entry, so every key in the walk needs at least one neighbour.
                float minDist = float.MaxValue;
                KeyboardGraph.Node nextKey = null;

                foreach (KeyValuePair<KeyboardGraph.Node, float> pair in key.adjacent)
                {
                    KeyboardGraph.Node adjacen = pair.Key;
                    if (adjacen.key.transform.position.x < minDist)
                    {
                        minDist = adjacen.key.transform.position.x;
                        nextKey = adjacen;
                    }
                }

                key = nextKey;
                visualKey = nextKey.key;
            }
        }

        /// <summary>
        /// Red marks held spots and green marks free ones; a wire sphere is a traversable node and
        /// a solid sphere is a blocked one.
        /// </summary>
        public void OnDrawGizmos()
        {
            for (int i = 0; i < Reserved.Count; i++)
            {
                if (Reserved[i])
                {
                    Gizmos.color = Color.red;
                }
                else
                {
                    Gizmos.color = Color.green;
                }

                if (Nodes[i].traversable)
                {
                    Gizmos.DrawWireSphere(Nodes[i].position, 0.4f);
                }
                else
                {
                    Gizmos.DrawSphere(Nodes[i].position, 0.4f);
                }
                
            }
        }
    }
}
