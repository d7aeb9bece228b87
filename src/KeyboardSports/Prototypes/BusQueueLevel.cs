/*
 * Runs a queuing stage in which the player must reach the exit key at the head of a key queue
 * shared with spawned queue persons. Initialize makes the exit key traversable, builds the
 * BusQueue from it and spawns the persons, who claim free positions. GameSequence gives control to
 * the player until they stand on the exit key. It then scripts them through enterBusNodes and
 * transitions out through the first connection, disabling the persons after a delay. QueueRetarget
 * maps a requested key to a free spot at or behind it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public class BusQueueLevel : StagesLevel
    {
        [SerializeField] private int nQueuePersons;
        [SerializeField] private int queueSize;
        [SerializeField] private QueuePerson queuePersonPrefab;
        [SerializeField] private Transform[] queueLeaveTargets;
        [SerializeField] float disableQueuersDelay = 6;
        [SerializeField] private float playerBlockDist = 1f;
        [SerializeField] private AudioClip[] queueRejectionSfx;
        [SerializeField] private AudioClip[] queueWhiningSfx;
        [SerializeField] private Collider[] environmentColliders;
        [SerializeField] private Transform[] enterBusNodes;
        [SerializeField] private Transform notBus;
        
        [SerializeField] private Animator busDriver;

        [SerializeField] private BusQueue queue;
        private List<QueuePerson> queuers;
        [SerializeField] private QueuePlayer queuePlayer;
        private KeyboardVisualizer.VisualKey exitKey;

        public override void Initialize(Keyboard keyboard)
        {
            base.Initialize(keyboard);

            // The exit key is made traversable before the queue is built from it, so it becomes
            // queue index 0.
            exitKey = _keyboardVisualizer.GetVisualKey(_connections[0].ExitKey);
            _keyboardVisualizer.Graph.SetKeyTraversability(exitKey, true);
            
            queue.Initialize(_keyboardVisualizer, exitKey, queueSize);
            
            queuers = new List<QueuePerson>();
            // Each person claims the first free position in its own Initialize; persons created
            // after every position is held get none and start no behaviour.
            for (int i = 0; i < nQueuePersons; i++)
            {
                QueuePerson queuePerson = Instantiate(queuePersonPrefab);
                queuePerson.transform.parent = notBus;
                queuePerson.gameObject.name = "QueuePerson " + i;
                queuePerson.Initialize(_keyboardVisualizer, _player, queue, HandleQueuePersonReachedBus);
                queuers.Add(queuePerson);
            }
        }

        protected override IEnumerator GameSequence()
        {
            yield return new WaitForSeconds(.1f); 
            
            queuePlayer.Initialize(queue);
            
            _automaticTransitionsCo = StartCoroutine(AutomaticTransitions());
            
            _playerKillable = _player.GetComponent<Killable>();

            if (_playerKillable != null)
            {
                _playerKillable.OnKill += Restart;
            }

            CameraFader.Instance.SetBlack(false);

            // Environment colliders are enabled only while the player has control.
            foreach (Collider col in environmentColliders)
            {
                col.enabled = true;
            }

            _player.IgnoreInput = false;
            
            // Control stays with the player until they are within 0.01 of the exit key.
            while (Vector3.Distance(exitKey.transform.position, _player.transform.position) > 0.01f)
            {
                yield return null;
            }

            _player.IgnoreInput = true;
            
            foreach (Collider col in environmentColliders)
            {
                col.enabled = false;
            }
            
            BlindMovement transitionMovement = _player.GetComponent<BlindMovement>();
            transitionMovement.Initialize(_keyboardVisualizer, _player.transform.position, _player.transform.forward);
            _player.Animator.Initialize(transitionMovement);

            // Visits the enter nodes in order. Each wait reissues the move if BlindMovement stops
            // 0.01 or more short, and ends within 0.01 of the node.
            for (int i = 0; i < enterBusNodes.Length; i++)
            {
                transitionMovement.MoveTo(enterBusNodes[i].position, Time.deltaTime);
                
                int i1 = i;
                yield return new WaitUntil(() =>
                {
                    float dist = Vector3.Distance(_player.transform.position, enterBusNodes[i1].position);
                    if (!transitionMovement.IsMoving && dist >= 0.01f)
                    {
                        Debug.Log("Tsk, tsk, tsk... Got stuck in the transition again. Had to use hotfix.");
                        transitionMovement.MoveTo(enterBusNodes[i1].position, Time.deltaTime);
                    }

                    return dist < 0.01f;
                });
            }
            // The animator goes back to the normal movement component, and queue input stops.
            transitionMovement.Ready = false;
            _player.Animator.Initialize(_player.Movement);
            queuePlayer.enabled = false;

            // Persons keep acting for disableQueuersDelay seconds during the transition and are
            // then deactivated.
            StartCoroutine(DisableQueuersAfter(disableQueuersDelay));

            StartCoroutine(TransitionOut(_connections[0]));
        }

        private IEnumerator DisableQueuersAfter(float delay)
        {
            yield return new WaitForSeconds(delay);
            foreach (QueuePerson person in queuers)
            {
                person.Disable();
            }
            Debug.Log("Queuers should now be disabled");
        }

        /// <summary>
        /// Given to each person as its OnReachedQueueHead callback.
        /// </summary>
        public void HandleQueuePersonReachedBus()
        {
            busDriver.SetTrigger("Head Shake");
        }
        
        public override void RestartCleanup()
        {
        }

        /// <summary>
        /// Returns the first queue key at or behind requestKey that is neither held nor blocked.
        /// For example, with index 2 requested, 2 and 3 held and 4 free, it returns Keys[4]. A key
        /// outside the queue returns requestKey; a search with no free spot also returns it, with a
        /// warning.
        /// </summary>
        public KeyboardVisualizer.VisualKey QueueRetarget(KeyboardVisualizer.VisualKey requestKey)
        {
            int reqIndex = -1;
            for (int i = 0; i < queue.Keys.Count; i++)
            {
                if (requestKey == queue.Keys[i])
                {
                    reqIndex = i;
                    break;
                }
            }

            if (reqIndex == -1)
            {
                return requestKey;
            }

            for (int i = reqIndex; i < queue.Keys.Count; i++)
            {
                if (!queue.Reserved[i] && _keyboardVisualizer.Graph.GetNodeFromKey(queue.Keys[i]).traversable)
                {
                    return queue.Keys[i];
                }
            }
            
            Debug.LogWarning("QueueRetarget failed.");
            return requestKey;
        }
    }
}
