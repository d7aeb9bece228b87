/*
 * Builds an undirected graph of rail nodes from the serialized connection list and answers spatial
 * queries against it: the nearest node, whether a point sits on a node, the nearest point on the
 * nearest segment, which segment best matches a heading, and the travel and up vectors along a
 * segment. Initialize must run before the queries, because it fills Nodes, the neighbour lists and
 * the per-direction forward table that ClosestNode, BestConnection and ForwardNearPointBetween
 * read. Segments are straight lines between node positions, so points along them come from linear
 * interpolation. The editor gizmo pass rebuilds the graph on each draw and can preview
 * ClosestPathPoint for a chosen transform.
 */
using System;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
   public class LinearRailGraph : RailGraph
    {
        /// <summary>
        /// Optional; when set, OnDrawGizmos marks the rail point nearest to this transform with a
        /// magenta cube.
        /// </summary>
        public Transform DebugggingTransform;

        public LinearRailGraph() : base() { }

        public override void Initialize()
        {
            // Clearing first lets Initialize be called repeatedly, as OnDrawGizmos does on every
            // draw, without duplicating nodes; the neighbour lists and ForwardLookup are not
            // cleared, so the Contains checks and the indexer assignment keep them free of
            // duplicates.
            Nodes.Clear();

            if(Connections != null)
            {
                foreach(PathConnection connection in Connections)
                {
                    // Each connection adds both endpoints once and links them both ways, so a
                    // connection listed as A-B also lets travel go from B to A.
                    if(!Nodes.Contains(connection.Start))
                    {
                        Nodes.Add(connection.Start);
                    }

                    if (!Nodes.Contains(connection.End))
                    {
                        Nodes.Add(connection.End);
                    }

                    if(!connection.Start.Neighbors.Contains(connection.End))
                    {
                        connection.Start.Neighbors.Add(connection.End);
                    }

                    if (!connection.End.Neighbors.Contains(connection.Start))
                    {
                        connection.End.Neighbors.Add(connection.Start);
                    }

                    // Unit direction from Start to End; for Start at (0,0,0) and End at (0,0,4)
                    // this stores (0,0,1) for Start to End and (0,0,-1) for End to Start.
                    Vector3 forward = connection.End.position - connection.Start.position;
                    forward.Normalize();
                    // Each direction stores its own travel vector, so the forward looked up
                    // from End toward Start points from End to Start.
                    connection.Start.ForwardLookup[connection.End] = forward;
                    connection.End.ForwardLookup[connection.Start] = -forward;
                }
            }
        }

        /// <summary>
        /// Linear scan over every node; with an empty Nodes list it returns null and leaves dist at
        /// float.MaxValue. On ties the earlier node is kept, since only a strictly smaller distance
        /// replaces the choice.
        /// </summary>
        public override RailNode ClosestNode(Vector3 point, out float dist)
        {
            RailNode voted = null;
            dist = float.MaxValue;

            foreach (RailNode node in Nodes)
            {
                float d = Vector3.Distance(node.position, point);

                if (d < dist)
                {
                    dist = d;
                    voted = node;
                }
            }

            return voted;
        }

        public override bool IsAtNode(Vector3 position, out RailNode closest)
        {
            if(Nodes == null || Nodes.Count == 0)
            {
                Debug.LogWarning("Rail Graph doesn't have enough RailNodes.");
                closest = null;
                return false;
            }

            float dist;
            closest = ClosestNode(position, out dist);
            // A position counts as on a node only when it is strictly closer than DistanceEpsilon
            // to the nearest node.
            return dist < DistanceEpsilon;
        }

        public override Vector3 ClosestPathPoint(Vector3 other)
        {
            if (Nodes == null || Nodes.Count == 0)
            {
                Debug.LogWarning("Rail Graph doesn't have enough RailNodes.");
                return other;
            }

            float dist;
            RailNode closestNode = ClosestNode(other, out dist);
            // Offset from the nearest node to the query point; the neighbour whose direction makes
            // the smallest angle with it picks the segment to project onto.
            Vector3 forward = other - closestNode.position;

            RailNode targetNode = null;
            float angleDist = float.MaxValue;

            foreach(RailNode neighbour in closestNode.Neighbors)
            {
                float angle = Mathf.Abs(Vector3.Angle(forward, neighbour.position - closestNode.position));

                if(angle < angleDist)
                {
                    angleDist = angle;
                    targetNode = neighbour;
                }
            }

            // Projects the point onto the chosen segment and clamps t to [0,1], so the result
            // stays between the two nodes. Example: nearest node at x=2, its only neighbour at x=0
            // and the query at x=2.6 give t = -0.3, clamped to 0, which returns the node at x=2.
            float val = Mathf.Clamp(OHelper.InverseLerp(closestNode.position, targetNode.position, other), 0f, 1f);
            Vector3 p = Vector3.Lerp(closestNode.position, targetNode.position, val);
            return p;
        }

        /// <summary>
        /// Picks the segment leaving the nearest node that best matches a heading: on a node the
        /// given direction is used, off a node the offset from that node is used instead, so the
        /// segment the position already lies along wins. Start is the nearest node and End the
        /// neighbour with the smallest angle.
        /// </summary>
        public override PathConnection BestConnection(Vector3 position, Vector3 direction)
        {
            if (Nodes == null || Nodes.Count == 0)
            {
                Debug.LogWarning("Rail Graph doesn't have enough RailNodes.");
                return new PathConnection();
            }

            RailNode pos;
            Vector3 forward;

            if (IsAtNode(position, out pos))
            {
                forward = direction;
            }
            else
            {
                forward = position - pos.position;
            }

            RailNode voted = null;
            float dist = float.MaxValue;

            foreach(RailNode neighbour in pos.Neighbors)
            {
                float angle = Mathf.Abs(Vector3.Angle(forward, neighbour.position - pos.position));

                if(angle < dist)
                {
                    dist = angle;
                    voted = neighbour;
                }
            }

            return new PathConnection()
            {
                Start = pos,
                End = voted
            };
        }

        /// <summary>
        /// Returns the unit direction stored from a toward b, so point is not used and Initialize
        /// must already have linked a and b.
        /// </summary>
        public override Vector3 ForwardNearPointBetween(Vector3 point, RailNode a, RailNode b)
        {
            return a.ForwardLookup[b];
        }

        /// <summary>
        /// Blends the two nodes' up vectors by how far point projects along a to b; t is not
        /// clamped here, so a point beyond b extrapolates.
        /// </summary>
        public override Vector3 UpNearPointBetween(Vector3 point, RailNode a, RailNode b)
        {
            float val = OHelper.InverseLerp(a.position, b.position, point);
            return Vector3.Lerp(a.up, b.up, val);
        }

        public void OnDrawGizmos()
        {
            if (Connections != null)
            {
                // Rebuilding on every gizmo draw makes edits to Connections in the editor show up
                // right away.
                Initialize();

                foreach (PathConnection connection in Connections)
                {
                    // A connection with a missing endpoint is drawn red and skips the line and
                    // arrow, which both need two positions.
                    bool error = connection.Start == null || connection.End == null;
                    Gizmos.color = error ? Color.red : Color.green;

                    if (connection.Start != null)
                    {
                        Gizmos.DrawWireSphere(connection.Start.position, 0.1f);
                    }

                    if (connection.End != null)
                    {
                        Gizmos.DrawWireSphere(connection.End.position, 0.1f);
                    }

                    if (!error)
                    {
                        Gizmos.DrawLine(connection.Start.position, connection.End.position);
                        Vector3 midpoint = (connection.Start.position + connection.End.position) / 2f;
                        // Arrow at the segment midpoint: two 0.2-unit strokes along the
                        // End-to-Start direction, turned by plus and minus 20 degrees about world
                        // up.
                        Vector3 forward = connection.Start.position - connection.End.position;
                        forward.Normalize();

                        Gizmos.DrawLine(midpoint, midpoint + Quaternion.AngleAxis(20f, Vector3.up) * forward * 0.2f);
                        Gizmos.DrawLine(midpoint, midpoint + Quaternion.AngleAxis(-20f, Vector3.up) * forward * 0.2f);
                    }
                }
            }

            if (DebugggingTransform)
            {
                Gizmos.color = Color.magenta;
                Gizmos.DrawWireCube(ClosestPathPoint(DebugggingTransform.position), Vector3.one * 0.1f);
            }
        }
    }
}
