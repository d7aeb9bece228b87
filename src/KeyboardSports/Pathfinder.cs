using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports
{
    /* This pathfinding algorithm uses Dijkstra's algorithm,
     * implemented naively with no optimizations, for clarity's sake.
     * Note: Modifying the graph from the outside world will cause the Pathfinding to compute incorrect paths.
     * Avoid modifying the graph at the same time as you run pathfinding algorithms.
     * Note: Calculated paths do include the Current node (aka the start node)
     */
    public class Pathfinder
    {
        /// <summary>
        /// Path is a stack from Current to the destination, with Current on top. The first Next
        /// returns the start node itself.
        /// </summary>
        private Stack<KeyboardGraph.Node> path = new Stack<KeyboardGraph.Node>();
        private KeyboardGraph graph;
        private KeyboardGraph.Node current;

        public Pathfinder(KeyboardGraph graph, string startingNode, bool isScancode)
        {
            this.path = new Stack<KeyboardGraph.Node>();
            this.graph = graph;
            this.SetCurrent(startingNode, isScancode);
        }

        public Pathfinder(KeyboardGraph graph, KeyboardGraph.Node startingNode)
        {
            this.path = new Stack<KeyboardGraph.Node>();
            this.graph = graph;
            this.Current = startingNode;
        }

        public Pathfinder(KeyboardGraph graph)
        {
            this.path = new Stack<KeyboardGraph.Node>();
            this.graph = graph;
        }

        public Stack<KeyboardGraph.Node> Path
        {
            get {
                return this.path;
            }
        }

        public KeyboardGraph.Node Current {
            get {
                return this.current;
            }
            set {
                this.current = value;
            }
        }

        /// <summary>
        /// Reading Next pops the stack and moves Current. When the path is empty it sets Current to
        /// null, so reading it has side effects.
        /// </summary>
        public KeyboardGraph.Node Next
        {
            get
            {
                if (!Done)
                {
                    Current = path.Pop();
                } else
                {
                    Current = null;
                }
                return Current;
            }
        }

        public bool Done
        {
            get
            {
                return this.path.Count == 0;
            }
        }

        public void Clear()
        {
            path.Clear();
            Current = null;
        }

        // Sets the current key for pathfinding. Must be called if you are switching scenes or instantiating new pathfindingAI
        public void SetCurrent(string destKey, bool isScancode)
        {
            if (isScancode)
            {
                Current = graph.GetNodeFromScancode(destKey);
            }
            else
            {
                Current = graph.GetNodeFromHumanName(destKey);
            }
        }

        public void SetCurrent(KeyboardGraph.Node node)
        {
            Current = node;
        }

        public void SetCurrent(KeyboardVisualizer.VisualKey key)
        {
            Current = graph.GetNodeFromKey(key);
        }

        public bool CalculatePath(string destKey, bool isScancode)
        {
            KeyboardGraph.Node destNode;
            if (isScancode)
            {
                destNode = graph.GetNodeFromScancode(destKey);
            } else
            {
                destNode = graph.GetNodeFromHumanName(destKey);
            }

            if (destNode == null) return false;

            return CalculatePath(destNode);
        }

        public bool CalculatePath(KeyboardVisualizer.VisualKey destKey)
        {
            KeyboardGraph.Node destNode = graph.GetNodeFromKey(destKey);
            if (destNode == null) return false;

            return CalculatePath(destNode);
        }

        // Fills Path with a stack of nodes that can be popped off to get the next node to visit

        Dictionary<KeyboardGraph.Node, float> _dist = new Dictionary<KeyboardGraph.Node, float>();
        Dictionary<KeyboardGraph.Node, KeyboardGraph.Node> _prev = new Dictionary<KeyboardGraph.Node, KeyboardGraph.Node>();
        List<KeyboardGraph.Node> _unvisited = new List<KeyboardGraph.Node>();
        public bool CalculatePath(KeyboardGraph.Node destNode)
        {
            if (Current == null)
            {
                Debug.LogWarning("Pathfinder can't calculate path with undefined Current node.");
                return false;
            }

            _dist.Clear();
            _unvisited.Clear();

            foreach (var n in graph.Nodes)
            {
                _dist.Add(n.Value, float.MaxValue);
                _unvisited.Add(n.Value);
            }
            // The start node is searched even when it is not traversable, so a player standing on
            // a blocked key can still leave it.
            _dist[Current] = 0;

            KeyboardGraph.Node minNode = null;
            bool found = false;
            while (_unvisited.Count > 0)
            {
                minNode = null;
                float minDist = float.MaxValue;
                foreach(var unvis in _unvisited)
                {
                    float d = _dist[unvis];
                    if (d < minDist)
                    {
                        minDist = d;
                        minNode = unvis;
                    }
                }

                // Shouldn't be any unreached nodes in a completely connected graph. Perhaps one step isn't in a graph, check for this edge case.
                if (minNode == null)
                {
                    // No unvisited node has a finite distance, so the destination cannot be
                    // reached from Current.
                    return false;
                }

                // Blocked nodes are dropped without being expanded, so routes never pass through
                // them.
                if (!minNode.traversable && minNode != Current)
                {
                    _unvisited.Remove(minNode);
                    continue;
                }

                // The search stops as soon as the destination has the smallest distance. At that
                // point its distance is final.
                if (minNode == destNode)
                {
                    found = true;
                    break;
                }

                // Visit the node
                _unvisited.Remove(minNode);

                // Perform update distance calcs
                foreach (var childNode in minNode.adjacent)
                {
                    // An edge into a blocked node costs infinity, so it never improves a distance.
                    float alt_dist = _dist[minNode] + (!childNode.Key.traversable ? Mathf.Infinity : childNode.Value);
                    if (alt_dist < _dist[childNode.Key])
                    {
                        _dist[childNode.Key] = alt_dist;
                        _prev[childNode.Key] = minNode;
                    }
                }
            }

            // _prev is never cleared between calls, so links from earlier searches can remain. The
            // walk back is capped by the node count to catch a cycle.
            path.Clear();

            // Retrace the steps to destination node to the head, aka start node
            KeyboardGraph.Node node;
            while(_prev.TryGetValue(minNode, out node) && Current != minNode)
            {
                path.Push(minNode);
                minNode = node;

                if (path.Count > graph.Nodes.Count)
                {
                    Debug.LogWarning("Pathfinding circular path error");
                    return false;
                }

            }
            // The start node is always pushed last, so it sits on top. A single-node path holds
            // only minNode.
            path.Push(minNode);

            return found;
        }

    }
}
