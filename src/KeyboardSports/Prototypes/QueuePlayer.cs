using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace KeyboardSports.Prototypes {

    /// <summary>
    /// This class lets a walking player queue up on keys, moving to the next free key when the requested one is taken.
    /// </summary>
    [RequireComponent(typeof(WalkPlayer))]
    public class QueuePlayer : MonoBehaviour {

        // component of this gameobject
        private WalkPlayer walker;

        /// <summary>
        /// Supplies the queue's keys, their indices and which of them are reserved; null until
        /// Initialize runs.
        /// </summary>
        private BusQueue queue;

        // shortcut to the movement
        private KeyPathMovement pfMovement;

        // this is set when queue is set
        private bool ready;

        // target the player will walk to
        private KeyboardVisualizer.VisualKey target;

        /// <summary>
        /// Nodes this player has made non-traversable this frame, so they can be restored before
        /// the next search.
        /// </summary>
        private List<KeyboardGraph.Node> blockedKeys = new List<KeyboardGraph.Node>();
        private List<KeyboardGraph.Node> tempBlockedKeys = new List<KeyboardGraph.Node>();

        /// <summary>
        /// World distance under which a graph node near the player counts as occupied and is
        /// blocked for other walkers.
        /// </summary>
        [SerializeField] private float keyBlockDistance = 0.5f;

        /// <summary>
        /// Must run before Update does anything, because ready stays false until the end; if the
        /// movement is not KeyPathMovement it returns early and the player never becomes ready.
        /// </summary>
        public void Initialize(BusQueue queue) {
            this.queue = queue;

            this.walker = GetComponent<WalkPlayer>();

            if (walker.Movement is KeyPathMovement) {
                this.pfMovement = (KeyPathMovement)walker.Movement;
            } else {
                Debug.LogError("QueuePlayer requires a WalkPlayer with using KeyPathMovement");
                return;
            }

            // hack this into the right movement
            walker.Animator.Initialize(walker.Movement);

            ListenToKeyboard();

            ready = true;
        }

        /// <summary>
        /// Removing before adding keeps exactly one subscription even if this is called twice, and
        /// unhooks the walker's own handlers so every key press goes through the queue logic first.
        /// </summary>
        private void ListenToKeyboard() {

            if (walker.KeyboardVisualizer.keyboard != null) {
                walker.KeyboardVisualizer.keyboard.OnKeyDown -= walker.KeyDownHandler;
                walker.KeyboardVisualizer.keyboard.OnKeyUp -= walker.KeyUpHandler;

                walker.KeyboardVisualizer.keyboard.OnKeyDown -= KeyDownHandler;
                walker.KeyboardVisualizer.keyboard.OnKeyUp -= KeyUpHandler;

                walker.KeyboardVisualizer.keyboard.OnKeyDown += KeyDownHandler;
                walker.KeyboardVisualizer.keyboard.OnKeyUp += KeyUpHandler;
            }
        }

        /// <summary>
        /// Restores traversability before a new path is requested, so the player's own blocks never
        /// stop its own pathfinding.
        /// </summary>
        private void UnblockKeys() {
            foreach (var key in blockedKeys) {
                key.traversable = true;
            }
            blockedKeys.Clear();
        }

        /// <summary>
        /// Blocks nodes near the player, its current node and its next path node, so that other
        /// walkers route around them.
        /// </summary>
        private void BlockKeys() {
            // block all visual keys within a distance
            foreach (var kvp in walker.KeyboardVisualizer.Graph.Nodes) {
                var node = kvp.Value;
                if (node.traversable && Vector3.Distance(node.position, transform.position) < keyBlockDistance) {
                    blockedKeys.Add(node);
                    node.traversable = false;
                }
            }

            // block the current target
            if (pfMovement.Pathfinder.Current != null) {
                blockedKeys.Add(pfMovement.Pathfinder.Current);
                pfMovement.Pathfinder.Current.traversable = false;
            }

            // block the first node that has not been visited
            if (!pfMovement.Pathfinder.Done) {
                // Path is non-empty whenever Done is false, so Peek here does not throw.
                blockedKeys.Add(pfMovement.Pathfinder.Path.Peek());
                pfMovement.Pathfinder.Path.Peek().traversable = false;
            }
        }

        protected void KeyDownHandler(Keyboard.Key key) {
            if (walker.IgnoreInput) {
                return;
            }

            // Own blocks are cleared first so the requested key and the search below see the graph
            // as others leave it.
            UnblockKeys();

            // Throws if the key has no visual counterpart, because the indexer is used rather than
            // TryGetValue.
            var vk = walker.KeyboardVisualizer.VisualKeyLookup[key];
            int keyIndex;
            // Keys outside the queue are passed straight through to the walker.
            if (!queue.KeyIndices.TryGetValue(vk, out keyIndex)) {
                // forward the input
                walker.KeyDownHandler(key);
                target = vk;
            } else {
                if (!queue.Reserved[keyIndex]) {
                    // it's free!
                    walker.KeyDownHandler(key);
                    target = vk;
                } else {
                    // find the next available key
                    // loop forward in the queue
                    for (int i = keyIndex; i < queue.Keys.Count; ++i) {
                        if (queue.Reserved[i] == false) {
                            walker.KeyDownHandler(queue.Keys[i].key);
                            target = queue.Keys[i];
                            break;
                        }

                        // stop looking if this is the current node we're moving to
                        if (pfMovement.Pathfinder.Current != null && queue.Keys[i] == pfMovement.Pathfinder.Current.key) {
                            break;
                        }
                    }
                }
            }

            BlockKeys();
        }

        protected void KeyUpHandler(Keyboard.Key key) {
            walker.KeyUpHandler(key);
        }

        /// <summary>
        /// Unblocking, re-pathing and blocking every frame keeps the blocked set in step with the
        /// player's movement.
        /// </summary>
        public void Update() {
            if (ready) {

                UnblockKeys();

                // have to check every frame because a node can get blocked without any input
                if (target != null && !walker.KeyboardVisualizer.Graph.Nodes[target].traversable) {
                    walker.KeyDownHandler(target.key);
                }

                BlockKeys();
            }
        }

        void OnDisable() {

            if (walker.KeyboardVisualizer.keyboard != null) {
                walker.KeyboardVisualizer.keyboard.OnKeyDown -= KeyDownHandler;
                walker.KeyboardVisualizer.keyboard.OnKeyUp -= KeyUpHandler;
            }
        }

        private void OnDrawGizmos() {

            Gizmos.color = Color.green;
            foreach (var node in blockedKeys) {
                Gizmos.DrawSphere(node.position, 0.4f);
            }

            // if empty, return
            if (pfMovement == null || pfMovement.Pathfinder.Done) {
                return;
            }

            // Draw the path.
            Gizmos.color = Color.magenta;
            var list = pfMovement.Pathfinder.Path.ToList();
            // Index -1 draws the segment from the current node to the first queued node; the
            // remaining indices connect consecutive path nodes.
            for (int i = -1, ci = list.Count - 1; i < ci; ++i) {
                if (i == -1) {
                    Gizmos.DrawLine(pfMovement.Pathfinder.Current.key.transform.position, list[i + 1].key.transform.position);
                } else {
                    Gizmos.DrawLine(list[i].key.transform.position, list[i + 1].key.transform.position);
                }
            }
        }
    }
}
