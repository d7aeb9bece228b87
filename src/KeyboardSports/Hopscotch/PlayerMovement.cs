/*
 * Moves a player across a keyboard graph in hopping jumps. Setting Target asks the Pathfinder for
 * a route and queues its first node. FixedUpdate then glides across the ground plane toward each
 * queued point while jumpCurve lifts the player. On each landing it updates CurrentNode and takes
 * the next node until the path is done. Initialize must run first, because the setters and warps
 * use the graph, pathfinder and Rigidbody it sets up. Fall and StopFall hand motion to the
 * Rigidbody's gravity and back.
 */
using System.Collections.Generic;
using UnityEngine;
using KeyboardSports;

namespace KeyboardSports.Hopscotch
{
    public class PlayerMovement : AbstractPlayerMovement
    {
        [SerializeField] private List<AudioClip> runClips;

        private Rigidbody rigid;

        /// <summary>
        /// Ground-plane (y = 0) point of the jump in progress; null means standing still, which
        /// FixedUpdate checks before moving.
        /// </summary>
        private Vector3? next_xz;

        private KeyboardGraph graph;
        private Pathfinder pf;
        private KeyboardVisualizer visualKeyboard;

        private KeyboardGraph.Node currentNode;
        private KeyboardGraph.Node nextNode;
        private KeyboardGraph.Node targetNode;

        [SerializeField] private AnimationCurve jumpCurve;
        private float jumpLength;
        private Vector3 jumpDir;

        private KeyboardVisualizer.VisualKey target;
        public KeyboardGraph.Node CurrentNode
        {
            get => currentNode;
            // Setting this keeps the pathfinder's start node in step with where the player stands.
            set
            {
                currentNode = value;
                pf.Current = value;
            }
        }

        public float fallSpeedXZScaleFactor = 0.25f;
        public float fallSpeedYScaleFactor = 1.5f;

        public override KeyboardVisualizer.VisualKey Target
        {
            get => target;
            set
            {
                if (value != null)
                {
                    // With no known position (no usable start key, or after a JumpTo to a point)
                    // the player warps instead of pathing.
                    if (CurrentNode == null)
                    {
                        WarpTo(value);
                    }
                    else if (targetNode != null)
                    {
                        // Already travelling: the new route is planned from the node being jumped
                        // to, so the current hop finishes before the reroute.
                        targetNode = graph.GetNodeFromKey(value);
                        pf.Current = nextNode;
                        pf.CalculatePath(targetNode);
                        IsAtTarget = false;
                    }
                    else
                    {
                        // Asking for the key already stood on ends in Clear, and the early return
                        // skips the assignment below, leaving Target null.
                        if (CurrentNode == graph.GetNodeFromKey(value))
                        {
                            Clear();
                            return;
                        }
                        targetNode = graph.GetNodeFromKey(value);
                        pf.CalculatePath(targetNode);
                        var nextKey = pf.Next;
                        SetNext(pf.Next);
                        IsAtTarget = false;
                    }
                }
                target = value;
            }
        }

        public override void Initialize(KeyboardVisualizer kv, KeyboardGraph levelGraph, KeyCode startKey = KeyCode.None)
        {
            visualKeyboard = kv;
            graph = levelGraph;
            rigid = GetComponent<Rigidbody>();
            pf = new Pathfinder(graph);
            enabled = true;
            IsAtTarget = true;
            // If the layout lacks startKey, the error returns before WarpTo, leaving CurrentNode
            // null so the first Target assignment warps.
            if (startKey != KeyCode.None)
            {
                var vk = kv.GetVisualKey(startKey);
                if(vk == null)
                {
                    Debug.LogError("Keyboard layout doesn't contain necessary keys.");
                    return;
                }
                WarpTo(vk);
            }
        }

        private void FixedUpdate()
        {
            if(next_xz.HasValue)
            {
                var a = new Vector3(transform.position.x, 0, transform.position.z);
                var n = Vector3.MoveTowards(a, next_xz.Value, runSpeed * Time.fixedDeltaTime);
                var d = Vector3.Distance(next_xz.Value, n);
                // Height follows jumpCurve over progress from 0 to 1: with jumpLength 2 and 0.5
                // left, the curve is read at 0.75; within 0.01 of landing it is forced to 0.
                float h = d < 0.01f ? 0 : jumpCurve.Evaluate((jumpLength - d)/ jumpLength);
                transform.position = n + h*Vector3.up;
                // Because h is 0 near landing, this full 3D check can pass against the y = 0
                // point.
                if(Vector3.Distance(transform.position, next_xz.Value) < 0.01f)
                {
                    AudioManager.Instance.shortEffects.Play(runClips, s => 
                    {
                        s.volume = UnityEngine.Random.Range(0.25f, 0.3f);
                        s.pitch = UnityEngine.Random.Range(0.95f, 1.05f);
                    });
                    // Landing commits the node, then either finishes or queues the path's next
                    // node.
                    CurrentNode = nextNode;
                    if (pf.Done)
                    {
                        Clear();
                    }else{
                        SetNext(pf.Next);
                    }
                }
            }
        }

        public void JumpTo(KeyboardVisualizer.VisualKey vk)
        {
            Clear();
            SetNext(graph.GetNodeFromKey(vk));
            this.target = vk;
            IsAtTarget = false;
        }

        public void JumpTo(Vector3 target)
        {
            Clear();
            // No graph node here, so landing sets CurrentNode to null.
            nextNode = null;
            var ty = target;
            ty.y = 0;
            next_xz = ty;
            jumpLength = Vector3.Distance(next_xz.Value, new Vector3(transform.position.x, 0, transform.position.z));
            jumpDir = ty - transform.position;
            jumpDir.y = 0;
            jumpDir.Normalize();
            MoveDir = jumpDir;
            IsAtTarget = false;
        }

        public override void WarpTo(KeyboardVisualizer.VisualKey vk)
        {
            CurrentNode = graph.GetNodeFromKey(vk);
            rigid.Sleep();
            // Teleports onto the key's position flattened to y = 0 and marks the target as
            // reached.
            var p = vk.transform.position;
            p.y = 0;
            transform.position = p;
            this.target = vk;
            IsAtTarget = true;
        }

        private void SetNext(KeyboardGraph.Node next)
        {
            nextNode = next;
            var ty = next.position;
            ty.y = 0;
            next_xz = ty;
            // Length is measured from where the player now stands, giving FixedUpdate its progress
            // baseline; jumpDir is the flat unit heading, exposed via MoveDir and reused by Fall.
            jumpLength = Vector3.Distance(next_xz.Value, new Vector3(transform.position.x, 0, transform.position.z));
            jumpDir = ty - transform.position;
            jumpDir.y = 0;
            jumpDir.Normalize();
            MoveDir = jumpDir;
        }

        private void Clear()
        {
            IsAtTarget = true;
            next_xz = null;
            targetNode = null;
            target = null;
        }

        public override void Reset()
        {
            Clear();
        }

        public void Fall()
        {
            Clear();
            float xi = 0.75f;
            // Launch velocity continues the last hop: 0.75 of its flat length scaled by
            // fallSpeedXZScaleFactor plus a vertical term, all divided by 0.25; jumpLength 2 with
            // factor 0.25 gives 1.5 units per second horizontally.
            var g = (jumpDir*jumpLength) * xi * fallSpeedXZScaleFactor + (transform.position.y - jumpCurve.Evaluate(xi))*Vector3.up * fallSpeedYScaleFactor;
            rigid.velocity = g / 0.25f;
            rigid.useGravity = true;
        }

        public void StopFall()
        {
            // Undoes Fall, holding the body still until the next move.
            rigid.useGravity = false;
            rigid.velocity = Vector3.zero;
        }
    }
}
