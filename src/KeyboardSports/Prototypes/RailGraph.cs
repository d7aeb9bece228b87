/*
 * Abstract base for rail networks. It holds the serialized connection list, the node list built
 * from it and the tolerance for counting a point as on a node. It also declares the queries carts
 * use to find, follow and orient along the rails.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public abstract class RailGraph : MonoBehaviour
    {
        public PathConnection[] Connections;
        public List<RailNode> Nodes = new List<RailNode>();
        /// <summary>
        /// Positions closer than this to a node count as being at that node.
        /// </summary>
        public float DistanceEpsilon = 0.05f;

        public abstract void Initialize();
        public abstract RailNode ClosestNode(Vector3 point, out float dist);
        public abstract bool IsAtNode(Vector3 position, out RailNode node);
        public abstract Vector3 ClosestPathPoint(Vector3 other);
        public abstract PathConnection BestConnection(Vector3 position, Vector3 direction);
        public abstract Vector3 ForwardNearPointBetween(Vector3 point, RailNode a, RailNode b);
        public abstract Vector3 UpNearPointBetween(Vector3 point, RailNode a, RailNode b);
    }
}
