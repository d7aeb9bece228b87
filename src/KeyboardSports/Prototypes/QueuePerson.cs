/*
 * Drives one non-player character in the shared BusQueue. InQueueBehavior moves it forward one
 * spot at a time to index 0, raises OnReachedQueueHead, then releases the spot. OutOfQueueBehavior
 * paths to the queue's tail, retargets when the tail shifts, and hands back to InQueueBehavior on
 * arrival. Each frame, both states clear the nodes this person blocked and block those around it
 * again, so paths of others route around it. Contact with a Player-tagged rigidbody stops the
 * current state, releases the spot and slides the person to a nearby node before it rejoins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public class QueuePerson : MonoBehaviour
    {
        [SerializeField] private float preStartleWait = 0.5f;
        [SerializeField] private float postStartleWait = 1.5f;
        [SerializeField] private float cutQueueDelay = 1f;
        /// <summary>
        /// Nodes nearer than this are blocked each frame; OutOfQueueBehavior also treats the target
        /// as reached within this distance.
        /// </summary>
        [SerializeField] private float keyBlockDistance = 1f;
        [SerializeField] private float throwDistance = 1f;
        [SerializeField] private KeyPathMovement movement;
        [SerializeField] private Animator animator;
        [SerializeField] private bool throwWithChicken;
        [SerializeField] private floatRange postCollisionDelay;
        
        private KeyboardVisualizer keyboard;
        private Player player;

        private BusQueue queue;
        /// <summary>
        /// Index held or last held; it is -1 if Initialize found no free spot.
        /// </summary>
        private int queuePosition;
        
        /// <summary>
        /// Nodes this person set non-traversable; UnblockKeys makes them traversable and empties
        /// the list.
        /// </summary>
        private List<KeyboardGraph.Node> blockedKeys = new List<KeyboardGraph.Node>();
        
        private Rigidbody rigidbody;
        private Collider collider;
        
        private KeyboardVisualizer.VisualKey blockedKey;
        /// <summary>
        /// Every bit is set, giving a mask for all layers.
        /// </summary>
        private const int raycastLayers = ~0;
        
        /// <summary>
        /// True while queuePosition is held; QueueMoved acts only when it is set.
        /// </summary>
        bool hasReserved;

        /// <summary>
        /// Facing for a person that starts at index 0, which has no key ahead.
        /// </summary>
        private Vector3 enterLookDir = new Vector3(0.3f,0, 1);
        
        public enum QueuePersonState {InQueue, OutOfQueue}
        public QueuePersonState State;

        public delegate void HandleReachedQueueHead();

        public event HandleReachedQueueHead OnReachedQueueHead;
        
        /// <summary>
        /// Queue index targeted while out of the queue.
        /// </summary>
        private int targetIndex;

        /// <summary>
        /// Moves the claim up one spot when the spot directly ahead is freed. Freeing the old spot
        /// raises OnQueueMoved synchronously, so the person behind can move up within the same
        /// call, rippling down the line. Because queuePosition is still the old value at that
        /// moment, this person's own handler ignores the event. The walk to the new key is started
        /// by InQueueBehavior.
        /// </summary>
        public void QueueMoved(int freePosition)
        {
            if (hasReserved && freePosition == queuePosition - 1)
            {
                if (queue.TakeQueuePosition(freePosition))
                {
                    Debug.Log(gameObject.name + " reserved " + freePosition + " (queuemoved)");
                    queue.FreeQueuePosition(queuePosition);
                    queuePosition--;
                    queue.Nodes[freePosition].traversable = false;
                    blockedKeys.Add(queue.Nodes[freePosition]);
                    hasReserved = true;
                }
            }

        }
        
        private void Awake()
        {
            animator.SetFloat("Offset", UnityEngine.Random.Range(0f, 1f));
        }

        /// <summary>
        /// Claims the first free position, blocks its node and starts InQueueBehavior; with no free
        /// spot, only the references and callback are stored. That starting node is not added to
        /// blockedKeys.
        /// </summary>
        public void Initialize(KeyboardVisualizer keyboard, Player player, BusQueue queue, HandleReachedQueueHead callback)
        {
            this.keyboard = keyboard;
            this.player = player;
            this.queue = queue;
            OnReachedQueueHead += callback;
            rigidbody = GetComponent<Rigidbody>();
            collider = GetComponent<Collider>();

            
            KeyboardGraph.Node node = null;
            queuePosition = -1;
            for (int i = 0, n = queue.Nodes.Count; i < n; i++)
            {
                if (!queue.Reserved[i])
                {
                    queuePosition = i;
                    node = queue.Nodes[i];
                    break;
                }
            }

            if (node != null)
            {
                Vector3 rotation;
                if (queuePosition == 0)
                {
                    rotation = enterLookDir;
                }
                else
                {
                    // Faces from this key toward the key ahead in the queue.
                    rotation = queue.Keys[queuePosition - 1].transform.position - queue.Keys[queuePosition].transform.position;
                }
                movement.Initialize(keyboard, node.key, rotation);
                queue.Nodes[queuePosition].traversable = false;
                queue.TakeQueuePosition(queuePosition);
                hasReserved = true;
                queue.OnQueueMoved += QueueMoved;
                StartCoroutine(InQueueBehavior());
            }
        }

        void Update()
        {
            animator.SetBool("Walk", movement.IsMoving);
        }

        private void UnblockKeys()
        {
            foreach (KeyboardGraph.Node b in blockedKeys)
            {
                b.traversable = true;
            }
            blockedKeys.Clear();
        }

        /// <summary>
        /// Blocks each traversable node within keyBlockDistance, plus the pathfinder's current node
        /// and, while a path remains, its next node, recording all of them. Callers run UnblockKeys
        /// first, so the set follows the latest position.
        /// </summary>
        private void BlockKeys()
        {
            foreach (KeyValuePair<KeyboardVisualizer.VisualKey, KeyboardGraph.Node> pair in keyboard.Graph.Nodes)
            {
                KeyboardGraph.Node node = pair.Value;
                if (node.traversable)
                {
                    if (Vector3.Distance(node.position, transform.position) < keyBlockDistance)
                    {
                        blockedKeys.Add(node);
                        node.traversable = false;
                    }
                }
            }

            if (movement.Pathfinder.Current != null)
            {
                blockedKeys.Add(movement.Pathfinder.Current); 
                movement.Pathfinder.Current.traversable = false;
            }

            if (!movement.Pathfinder.Done)
            {
                blockedKeys.Add(movement.Pathfinder.Path.Peek());
                movement.Pathfinder.Path.Peek().traversable = false;
            }
        }

        IEnumerator InQueueBehavior()
        {
            State = QueuePersonState.InQueue;
            
            // Waits one frame before the first check.
            yield return null;
            while (queuePosition != 0)
            {
                // Clearing this person's own blocks first keeps the traversable checks below from
                // being tripped by nodes it blocked last frame.
                UnblockKeys();
                
                int next = queuePosition - 1;
                // Freeing the current spot before moving up lets the person behind react through
                // OnQueueMoved.
                if (!queue.Reserved[next] && queue.Nodes[next].traversable)
                {
                    queue.FreeQueuePosition(queuePosition);
                    queuePosition = next;
                    queue.TakeQueuePosition(queuePosition);
                    Debug.Log(gameObject.name + " reserved " + queuePosition + " (inqueue loop)");
                    hasReserved = true;
                    movement.MoveTo(queue.Nodes[queuePosition].key, Time.deltaTime);
                    queue.Nodes[queuePosition].traversable = false;
                    blockedKeys.Add(queue.Nodes[queuePosition]);
                }
                else if(!movement.IsMoving && Vector3.Distance(transform.position, queue.Keys[queuePosition].transform.position) > 0.1f)
                {
                    // If movement has stopped more than 0.1 from the held key, the move is
                    // reissued; this also starts the walk after QueueMoved.
                    movement.MoveTo(queue.Nodes[queuePosition].key, Time.deltaTime);
                }

                BlockKeys();
                yield return null;
            }
            // At index 0, the person keeps walking until within 0.1 of the head key.
            float dist = Vector3.Distance(transform.position, queue.Keys[0].transform.position);
            while (dist > .1f)
            {
                UnblockKeys();
                if (!movement.IsMoving)
                {
                    movement.MoveTo(queue.Nodes[0].key, Time.deltaTime);
                }

                BlockKeys();
                yield return null;
                dist = Vector3.Distance(transform.position, queue.Keys[0].transform.position);
            }
            // In BusQueueLevel this triggers the driver's head shake.
            if (OnReachedQueueHead != null)
            {
                OnReachedQueueHead();
            }

            yield return new WaitForSeconds(preStartleWait);
            animator.SetTrigger("Startle");

            yield return new WaitForSeconds(postStartleWait);
            // Releasing index 0 raises OnQueueMoved(0), so the person at index 1 can advance.
            queue.FreeQueuePosition(queuePosition);
            hasReserved = false;
            StartCoroutine(OutOfQueueBehavior());
        }

        IEnumerator OutOfQueueBehavior()
        {
            State = QueuePersonState.OutOfQueue;

            UnblockKeys();

            targetIndex = FindQueueTail();
            movement.MoveTo(queue.Keys[targetIndex], Time.deltaTime);
            
            BlockKeys();
            
            float distToTarget = Vector3.Distance(transform.position, queue.Keys[targetIndex].transform.position);
            // Arrival means coming within keyBlockDistance of the target; InQueueBehavior finishes
            // the walk.
            while (distToTarget > keyBlockDistance)
            {
                UnblockKeys();
                
                // Retargets when the target becomes blocked or held, or when the spot ahead of it
                // is free, because then the target is no longer directly behind the line.
                if (!queue.Nodes[targetIndex].traversable || queue.Reserved[targetIndex] || ((targetIndex > 0) && !queue.Reserved[targetIndex - 1]))
                {
                    targetIndex = FindQueueTail();
                    movement.MoveTo(queue.Keys[targetIndex], Time.deltaTime);
                }
                else if(!movement.Pathfinder.Done)
                {
                    // Keeps the target but re-paths when the current or next path node has become
                    // blocked.
                    if (!movement.Pathfinder.Path.Peek().traversable || !movement.Pathfinder.Current.traversable)
                    {
                        movement.MoveTo(queue.Nodes[targetIndex].key, Time.deltaTime);
                    }
                }
                
                BlockKeys();
                
                yield return null;
                distToTarget = Vector3.Distance(transform.position, queue.Keys[targetIndex].transform.position);
            }
            
            //switch back to InQueue state when reached back of queue
            queuePosition = targetIndex;
            // Claims the reached index and resumes queuing from there.
            queue.TakeQueuePosition(queuePosition);
            hasReserved = true;
            StartCoroutine(InQueueBehavior());
        }

        public void Disable()
        {
            StopAllCoroutines();
            movement.Stop();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Scans from the back for the highest free, traversable spot whose predecessor is held;
        /// Reserved [T,T,F,T,F] gives 4. Index 0 qualifies if it is free and traversable. Otherwise
        /// the first free, traversable spot from the front is used; if there is none, it warns and
        /// returns 0.
        /// </summary>
        private int FindQueueTail()
        {
            for (int i = queue.Nodes.Count - 1; i >= 0; i--)
            {
                if (i == 0)
                {
                    if (!queue.Reserved[0] && queue.Nodes[0].traversable)
                    {
                        return 0;
                    }
                }
                else if (!queue.Reserved[i] && queue.Reserved[i - 1] && queue.Nodes[i].traversable)
                {
                    return i;
                }
            }

            for (int i = 0; i < queue.Nodes.Count; i++)
            {
                if (!queue.Reserved[i] && queue.Nodes[i].traversable)
                {
                    return i;
                }
            }

            Debug.LogWarning(name + " couldn't find the queue's tail. Will stay at head.");
            return 0;
        }

        /// <summary>
        /// A held spot is released at once, so the person behind can move up.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (other.attachedRigidbody != null && other.attachedRigidbody.gameObject.tag == "Player")
            {
                StopAllCoroutines();

                if (hasReserved)
                {
                    queue.FreeQueuePosition(queuePosition);
                    hasReserved = false;
                }
                StartCoroutine(HandleCollision(other.attachedRigidbody.transform));
                Debug.Log(name + " was pushed");
            }
        }
        
        IEnumerator HandleCollision(Transform player)
        {
            animator.SetTrigger("Startle");
            
            // If no clip is named Startle, duration stays 0 and the person rejoins at once without
            // sliding.
            float duration = 0;
            RuntimeAnimatorController ac = animator.runtimeAnimatorController;
            for(int i = 0; i<ac.animationClips.Length;i++)
            {
                if(ac.animationClips[i].name == "Startle")
                {
                    duration = ac.animationClips[i].length;
                    break;
                }
            }
            
            UnblockKeys();
            // The nearest traversable node is recorded in blockedKeys, so the UnblockKeys in
            // OutOfQueueBehavior releases it.
            KeyboardGraph.Node target = keyboard.Graph.GetClosestTraversableNode(transform.position);
            target.traversable = false;
            blockedKeys.Add(target);

            Vector3 start = transform.position;
            // t counts seconds and Vector3.Lerp clamps it at 1, so a 0.6 s clip ends the slide 60%
            // of the way to the node.
            for (float t = 0; t < duration; t += Time.deltaTime)
            {
                transform.position = Vector3.Lerp(start, target.position, t);
                yield return null;
            }

            StartCoroutine(OutOfQueueBehavior());
        }

        /// <summary>
        /// Draws the remaining path in yellow, from the current node through each path node in
        /// enumeration order; nothing is drawn once the path is done.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (movement == null || movement.Pathfinder == null || movement.Pathfinder.Done)
            {
                return;
            }

            Gizmos.color = Color.yellow;

            List<KeyboardGraph.Node> pathList = movement.Pathfinder.Path.ToList();

            for (int i = -1, n = pathList.Count - 1; i < n; i++)
            {
                if (i == -1)
                {
                    Gizmos.DrawLine(movement.Pathfinder.Current.key.transform.position, pathList[i + 1].key.transform.position);
                }
                else
                {
                    Gizmos.DrawLine(pathList[i].key.transform.position, pathList[i + 1].key.transform.position);
                }
            }
        }
    }
}
