/*
 * Builds an undirected, weighted neighbour graph over the on-screen keyboard's keys and answers
 * lookups on it. The constructor turns each visual key into a Node stored under that key, then
 * compares every key with every other key; pairs judged to be touching get links in both
 * directions, weighted by the distance between key centres. Each node carries a traversable flag
 * that callers change through SetKeyTraversability. The lookups by key, scancode and name log an
 * error and return null when nothing matches, and the nearest-node search returns null when no
 * node is traversable.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace KeyboardSports
{
    public class KeyboardGraph
    {
        /// <summary>
        /// Maps each visual key to its node. It is filled only in the constructor, so a key added
        /// to the visualizer afterwards has no node.
        /// </summary>
        public Dictionary<KeyboardVisualizer.VisualKey, Node> Nodes;

        private KeyboardVisualizer keyboard;
        /// <summary>
        /// Tolerance in world units for how far apart two facing key edges may be and still count
        /// as touching. It is used both for side-by-side gaps and for gaps between rows.
        /// </summary>
        private float distBetweenAdjKeys = 0.25f;
        /// <summary>
        /// Limit on neighbours gathered while a key is the one being scanned. Reverse links added
        /// during other keys' scans skip this check, so a node can end up with more than this many.
        /// </summary>
        private int maxAdj = 8;
        /// <summary>
        /// Two keys whose centres differ in z by less than this are treated as the same row and are
        /// tested only for side-by-side contact.
        /// </summary>
        private float maxVerticalInRowOffset = 0.25f;

        public KeyboardGraph(KeyboardVisualizer keyboard)
        {
            this.keyboard = keyboard;
            this.Nodes = new Dictionary<KeyboardVisualizer.VisualKey, Node>();
            List<KeyboardVisualizer.VisualKey> allKeys = keyboard.allKeys;

            // Convert each visual key into a node with a world position,
            // then determine adjacencies between nodes

            Node currNode;
            Node adjNode;
            float currNavCost;
            
            // Quadratic pass in which each key is compared with every key, itself included;
            // AreKeysAdjacent rejects the self pair. A node may already exist because an earlier
            // key created it as a neighbour, which is why both nodes are fetched or created.
            foreach (KeyboardVisualizer.VisualKey currKey in allKeys)
            {
                // Get or create current node
                bool foundCurrNode = Nodes.TryGetValue(currKey, out currNode);
                if (!foundCurrNode)
                {
                    // The node's position is a snapshot of the key's world position at
                    // construction time.
                    currNode = new Node(currKey.transform.position, true, currKey);
                    Nodes.Add(currKey, currNode);
                }

                // Loop over all other keys, finding and evaluating adjacency
                foreach (KeyboardVisualizer.VisualKey adjKey in allKeys)
                {
                    // Stop if max adjacents reached
                    if(currNode.adjacent.Count >= maxAdj) break;

                    // navCost only means something when this returns true; otherwise it is
                    // infinity.
                    if(AreKeysAdjacent(currKey, adjKey, out currNavCost))
                    {
                        // Get or create adjacent node
                        bool foundAdjNode = Nodes.TryGetValue(adjKey, out adjNode);
                        if (!foundAdjNode)
                        {
                            adjNode = new Node(adjKey.transform.position, true, adjKey);
                            Nodes.Add(adjKey, adjNode);
                        }

                        // Bidirectionally add
                        if (!currNode.adjacent.ContainsKey(adjNode))
                        {
                            // The ContainsKey guards stop Dictionary.Add from throwing when a pair
                            // is already linked. For example, A and B are linked while scanning A,
                            // and the same pair comes up again when B is scanned.
                            currNode.adjacent.Add(adjNode, currNavCost);
                        }
                        if (!adjNode.adjacent.ContainsKey(currNode))
                        {
                            adjNode.adjacent.Add(currNode, currNavCost);
                        }
                    }

                }
            }
        }

        /* V3: Evaluates the adjacency by checking each edge
         */
        private bool AreKeysAdjacent(KeyboardVisualizer.VisualKey k1, KeyboardVisualizer.VisualKey k2, out float navCost)
        {
            // Infinity is the cost reported for every pair that is not adjacent, including a key
            // compared with itself.
            navCost = float.PositiveInfinity;
            if (k1 == k2) return false;

            // Get key global X min/max
            Vector3 k1widthVec = Vector3.right * k1.key.widthValue / 2f;
            Vector3 k1heightVec = Vector3.forward * k1.key.heightValue / 2f;

            Vector3 k2widthVec = Vector3.right * k2.key.widthValue / 2f;
            Vector3 k2heightVec = Vector3.forward * k2.key.heightValue / 2f;

            // Corners lie in the xz plane: width spans x, height spans z (Vector3.forward), and y
            // plays no part. tl and tr have the larger z. For example, a 1×1 key centred at the
            // origin gives tl (-0.5, 0, 0.5) and br (0.5, 0, -0.5).
            Vector3 k1tl = k1.transform.position + k1heightVec - k1widthVec;
            Vector3 k1tr = k1.transform.position + k1heightVec + k1widthVec;
            Vector3 k1bl = k1.transform.position - k1heightVec - k1widthVec;
            Vector3 k1br = k1.transform.position - k1heightVec + k1widthVec;

            Vector3 k2tl = k2.transform.position + k2heightVec - k2widthVec;
            Vector3 k2tr = k2.transform.position + k2heightVec + k2widthVec;
            Vector3 k2bl = k2.transform.position - k2heightVec - k2widthVec;
            Vector3 k2br = k2.transform.position - k2heightVec + k2widthVec;

            // First check horizontal offset condition for keys that lie on a similar horizontal line (same visual row)
            if (Mathf.Abs(k1.transform.position.z - k2.transform.position.z) < maxVerticalInRowOffset)
            {
                // Determine if a side of one key is aligned on the x axis with another. This efficiently catches left and right adjacencies.
                if(Mathf.Abs(k1tl.x - k2tr.x) < distBetweenAdjKeys  ||  Mathf.Abs(k1tr.x - k2tl.x) < distBetweenAdjKeys)
                {
                    // If we got here, they are adjacent. Evaluate nav cost.
                    navCost = Vector3.Distance(k1.transform.position, k2.transform.position);
                    // Same-row example: key A at x 0 and key B at x 1.1, both 1 wide. A's right
                    // edge is at 0.5 and B's left edge at 0.6; they differ by 0.1, which is under
                    // 0.25, so the keys are adjacent with cost 1.1. Either key may be the left
                    // one.
                    return true;
                }
                else return false;
            }
            else  // If not in the same row, check and see if they are adjacent along the y axis and have some x alignment
            {
                // Check that there is some alignment along the x
                if( (k1tl.x >= k2tl.x && k1tl.x <= k2tr.x) ||
                    (k1tr.x >= k2tl.x && k1tr.x <= k2tr.x) ||
                    (k2tl.x >= k1tl.x && k2tl.x <= k1tr.x) ||
                    (k2tr.x >= k1tl.x && k2tr.x <= k1tr.x))
                {
                    // Check if keys are in adjacent rows
                    if(Mathf.Abs(k1tl.z - k2bl.z) < distBetweenAdjKeys ||
                        Mathf.Abs(k1tr.z - k2br.z) < distBetweenAdjKeys ||
                        Mathf.Abs(k1tr.z - k2bl.z) < distBetweenAdjKeys ||
                        Mathf.Abs(k1tl.z - k2br.z) < distBetweenAdjKeys ||

                        Mathf.Abs(k1bl.z - k2tl.z) < distBetweenAdjKeys ||
                        Mathf.Abs(k1br.z - k2tr.z) < distBetweenAdjKeys ||
                        Mathf.Abs(k1br.z - k2tl.z) < distBetweenAdjKeys ||
                        Mathf.Abs(k1bl.z - k2tr.z) < distBetweenAdjKeys)
                    {
                        // Cross-row example: A centred at (0, 0, 0) and B at (0.3, 0, -1.1), both
                        // 1×1. Their x ranges overlap, and A's bottom z (-0.5) and B's top z
                        // (-0.6) differ by 0.1, so they link with a cost of about 1.14. The eight
                        // corner pairings cover B lying either above or below A.
                        navCost = Vector3.Distance(k1.transform.position, k2.transform.position);
                        return true;
                    }
                    else return false;
                }
                else {
                    // Keys in different rows with no overlap in x get no link, even if their rows
                    // touch.
                    return false;
                }
            }
        }

        /// <summary>
        /// Debug aid that draws the key's rectangle in the editor for 10 seconds, one colour per
        /// edge. It uses the same corner arithmetic as AreKeysAdjacent.
        /// </summary>
        private void DrawKeyBorder(KeyboardVisualizer.VisualKey key)
        {

            // Get key global X min/max
            Vector3 k1widthVec = Vector3.right * key.key.widthValue / 2f;
            Vector3 k1heightVec = Vector3.forward * key.key.heightValue / 2f;

            Vector3 k1tl = key.transform.position + k1heightVec - k1widthVec;
            Vector3 k1tr = key.transform.position + k1heightVec + k1widthVec;
            Vector3 k1bl = key.transform.position - k1heightVec - k1widthVec;
            Vector3 k1br = key.transform.position - k1heightVec + k1widthVec;

            
            Debug.DrawLine(k1tl, k1tr, Color.red, 10f);
            Debug.DrawLine(k1tl, k1bl, Color.blue, 10f);
            Debug.DrawLine(k1tr, k1br, Color.green, 10f);
            Debug.DrawLine(k1bl, k1br, Color.black, 10f);
        }

        /*
         * V1: Evaluates the adjacency based on distance between keys in units of world space distance
         */
        private bool adjacencyV1(KeyboardVisualizer.VisualKey k1, KeyboardVisualizer.VisualKey k2, out float navCost)
        {
            // Centre-based test. When the z values are equal within Mathf.Approximately, it
            // compares facing x edges; in every other case it compares facing z edges, and x
            // positions are not considered there.
            navCost = float.PositiveInfinity;

            // Evaluate world position adjacency
            // Same y value:
            if( Mathf.Approximately(k1.transform.position.z - k2.transform.position.z, 0) )
            {
                // Determine left-right adjacency
                if (k1.transform.position.x > k2.transform.position.x)
                {
                    // k1 lies to the right, so k1's left edge is compared with k2's right edge.
                    // This uses <=, where AreKeysAdjacent uses a strict <.
                    if (Mathf.Abs((k1.transform.position.x - k1.key.widthValue / 2f) - (k2.transform.position.x + k2.key.widthValue / 2f)) <= distBetweenAdjKeys)
                    {
                        navCost = Vector3.Distance(k1.transform.position, k2.transform.position);
                        return true;
                    }
                    else return false;
                }
                else  // k2 to the right of k1
                {
                    if (Mathf.Abs((k2.transform.position.x - k2.key.widthValue / 2f) - (k1.transform.position.x + k1.key.widthValue / 2f)) <= distBetweenAdjKeys)
                    {
                        navCost = Vector3.Distance(k1.transform.position, k2.transform.position);
                        return true;
                    }
                    else return false;
                }
            }
            else  // Vertically adjacent
            {
                
                // Determine up-down adjacency
                if (k1.transform.position.z > k2.transform.position.z)
                { 
                    if (Mathf.Abs((k1.transform.position.z - k1.key.heightValue / 2f) - (k2.transform.position.z + k2.key.heightValue / 2f)) <= distBetweenAdjKeys)
                    {
                        navCost = Vector3.Distance(k1.transform.position, k2.transform.position);
                        return true;
                    }
                    else return false;
                }
                else
                {
                    if (Mathf.Abs((k2.transform.position.z - k2.key.heightValue / 2f) - (k1.transform.position.z + k1.key.heightValue / 2f)) <= distBetweenAdjKeys)
                    {
                        navCost = Vector3.Distance(k1.transform.position, k2.transform.position);
                        return true;
                    }
                    else return false;
                }
            }
            
        }
        
        /* Returns true if a node was found for the given visual key
         */
        public bool TryGetNodeFromKey(KeyboardVisualizer.VisualKey key, out Node node)
        {
            if(Nodes.TryGetValue(key, out node))
            {
                return true;
            }
            return false;
        }

        public void SetKeyTraversability(KeyboardVisualizer.VisualKey key, bool traversable)
        {
            // An unknown key is ignored without a log, unlike GetNodeFromKey.
            if (Nodes.TryGetValue(key, out var node))
            {
                node.traversable = traversable;
            }
        }

        public Node GetNodeFromKey(KeyboardVisualizer.VisualKey key)
        {
            if (Nodes.TryGetValue(key, out var node))
            {
                return node;
            }
            // Pathfinder treats this null as a failed lookup.
            Debug.LogError("Keyboard graph couldn't find any node for the visual key with name " + key.key.humanName);
            return null;
        }

        public Node GetNodeFromScancode(string scancode)
        {
            try
            {
                // Linear scan over all nodes. First throws when no key has this scancode, and the
                // catch turns that into a logged error and null. If scancodes repeat, the first
                // match in dictionary enumeration order wins.
                var node = Nodes.Where(n => n.Key.key.scancode == scancode).First();
                return node.Value;
            }
            catch
            {
                Debug.LogError("Keyboard graph couldn't find any node for the scancode " + scancode);
                return null;
            }
        }

        public Node GetNodeFromHumanName(string humanName)
        {
            try
            {
                // Same approach as the scancode lookup, but matching on humanName.
                var node = Nodes.Where(n => n.Key.key.humanName == humanName).First();
                return node.Value;
            }
            catch
            {
                Debug.LogError("Keyboard graph couldn't find any node for the key name " + humanName);
                return null;
            }
        }

        /// <summary>
        /// Linear search for the nearest node whose traversable flag is set. It returns null if the
        /// graph is empty or every node is blocked.
        /// </summary>
        public Node GetClosestTraversableNode(Vector3 pos)
        {
            Node closest = null;
            float closestDist = float.PositiveInfinity;
            foreach(var n in Nodes)
            {
                if (n.Value.traversable == false) continue;

                // Measures to the key's current transform rather than the node's stored position,
                // so a key moved after construction is judged where it is now.
                float dist = Vector3.Distance(pos, n.Value.key.transform.position);
                // The strict < keeps the first node found when distances tie.
                if (dist < closestDist)
                {
                    closestDist = dist;
                    closest = n.Value;
                }
            }
            return closest;
        }

        /// <summary>
        /// Node overrides neither Equals nor GetHashCode, so the adjacency dictionaries match nodes
        /// by reference.
        /// </summary>
        public class Node
        {
            public KeyboardVisualizer.VisualKey key;
            public Vector3 position;
            public bool traversable;
            /// <summary>
            /// Maps each neighbour to its edge cost, which the graph constructor sets to the
            /// distance between centres.
            /// </summary>
            public Dictionary<Node, float> adjacent;

            public Node(Vector3 _position, bool _traversable, KeyboardVisualizer.VisualKey _key)
            {
                position = _position;
                traversable = _traversable;
                key = _key;
                this.adjacent = new Dictionary<Node, float>();
            }

            /// <summary>
            /// Copies the given entries into a new dictionary, so later edits to either dictionary
            /// do not affect the other. The neighbour Node objects themselves are shared.
            /// </summary>
            public Node(Vector3 _position, bool _traversable, KeyboardVisualizer.VisualKey _key, Dictionary<Node, float> _adjacent)
            {
                position = _position;
                traversable = _traversable;
                key = _key;
                
                this.adjacent = new Dictionary<Node, float>();
                var adjElems = _adjacent.GetEnumerator();
                while (adjElems.MoveNext())
                {
                    adjacent.Add(adjElems.Current.Key, adjElems.Current.Value);
                }
            }
        }
    }
}
