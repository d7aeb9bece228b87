using UnityEngine;

namespace KeyboardSports
{
	// public class for playerMovement that extends abstractPlayerMovement
	public class PlayerMovement : AbstractPlayerMovement
	{
		[SerializeField]
		public bool isUsingPathFinder;
		[SerializeField]
		public bool isStoppingAtTarget;
		[SerializeField]
		public bool isAbletoSpin;
		// Rate and sign (1 before any spin) of the last spin step, kept after the player stops.
		[HideInInspector]
		public float lastRotateSpeed;
		[HideInInspector]
		public float lastRotateDir = 1f;
		private Rigidbody rigid;
        public Vector3? targetPosition_xz = null;
		public Vector3 baseVelocity = Vector3.zero;
		Pathfinder pf;
		KeyboardGraph graph;
		KeyboardGraph.Node destNode, currentNode, nextNode;
		KeyboardVisualizer visualKeyboard;
		KeyboardVisualizer.VisualKey target;

		public bool IsInSpotlight { get; set; }

		/// <summary>
		/// The setter keeps the pathfinder's start node in step with the current node.
		/// </summary>
		public KeyboardGraph.Node CurrentNode
		{
			get => currentNode;
			set
			{
				currentNode = value;
				pf.Current = value;
			}
		}

		// sets visualKeyboard, graph and gets the rigidbody component, sets pathfinder, enables the script and sets isAtTarget to true
		public override void Initialize(KeyboardVisualizer kv, KeyboardGraph levelGraph, KeyCode startKey = KeyCode.None)
		{
			visualKeyboard = kv;
			graph = levelGraph;
			rigid = GetComponent<Rigidbody>();
			pf = new Pathfinder(graph);
			enabled = true;
			// Starts at rest. A startKey missing from the layout logs an error and leaves the
			// player unplaced, with no node.
			IsAtTarget = true;

			// if startKey is not None then get the visual key from the keyboardvisualizer and set the current node to the key
			if (startKey != KeyCode.None)
			{
				KeyboardVisualizer.VisualKey vk = kv.GetVisualKey(startKey);
				if (vk == null)
				{
					Debug.LogError("Keyboard layout doesn't contain necessary keys.");
					return;
				}
				WarpTo(vk);
				CurrentNode = graph.GetNodeFromKey(vk);
				// Targets the key already stood on, so the next FixedUpdate finds it reached.
				Target = vk;
			}
		}

		private void FixedUpdate()
		{
			// targetPosition_xz is in keyboard-local space and is converted each step, so it
			// follows the keyboard. Speed is capped at distance / fixedDeltaTime so the last step
			// lands on the point: 0.1 units at 0.02 s caps speed at 5. MoveDir is taken before
			// that scaling.
			if (targetPosition_xz != null)
			{
				// calculates the target position in world space
				Vector3 targetPosition_world = visualKeyboard.transform.TransformPoint(targetPosition_xz.Value);

				// current position of the player projected onto the xz plane
				Vector3 currentPosition_xz = new Vector3(transform.position.x, 0f, transform.position.z);

				// speed is calculated by taking the minimum value between the actual speed and the distance between the target and the current position
				Vector3 toTarget = targetPosition_world - currentPosition_xz - baseVelocity * Time.fixedDeltaTime;
				float speed = Mathf.Min(runSpeed, toTarget.magnitude / Time.fixedDeltaTime);

				// calculates the velocity of the player by adding the baseVelocity to the normalized difference between the target and current position
				rigid.velocity = baseVelocity + (targetPosition_world - currentPosition_xz).normalized;

				// sets the player's move direction to the player's velocity
				MoveDir = rigid.velocity;

				// adds the base velocity to the direction scaled by the calculated speed
				rigid.velocity = baseVelocity + toTarget.normalized * speed;

				// Arrival needs the player within 1 mm of the target in the xz plane.
				if (Vector3.Distance(targetPosition_world, currentPosition_xz) < 0.001)
				{
					if (isUsingPathFinder)
					{
						// if using pathfinder and the pf is done set target to null
						if (pf.Done)
						{
							Clear();
						}
						// if the pf is not done then set the current node to the next node and get the next node from the pathfinder and set the target, setting the 'y' temporarily for accurate calculation
						else
						{
							// This assigns the field rather than CurrentNode, so pf.Current is not
							// set here. y is zeroed so the stored target lies on the keyboard
							// plane.
							currentNode = nextNode;
							nextNode = pf.Next;
							target = nextNode.key;
                            Vector3 targetPosition = target.transform.position;
                            targetPosition.y = 0f;
                            //create targetPosition_xz by using the InverseTransformPoint on targetPosition, which is the target position relative to the keyboard
                            targetPosition_xz = visualKeyboard.transform.InverseTransformPoint(targetPosition);
						}
					}
					// when the player is stopped at a target, this sets the target to null
					else if (isStoppingAtTarget)
					{
						Clear();
					}
				}
				// While short of the target the skater spins about Y, 8 degrees per unit moved,
				// clockwise seen from above when moving toward +x.
				else if (isAbletoSpin)
				{
					lastRotateSpeed = speed;
					lastRotateDir = Mathf.Sign(MoveDir.x);
					transform.Rotate(Vector3.up, Time.fixedDeltaTime * lastRotateSpeed * 8f * lastRotateDir);
				}
			}
		}
		// sets target position and isAtTarget to false
		public void SetTargetPosition(Vector3 position)
        {
            // Unlike Target, this sets no key and computes no path.
            position.y = 0f;
            IsAtTarget = false;
            targetPosition_xz = visualKeyboard.transform.InverseTransformPoint(position);
        }
		public override KeyboardVisualizer.VisualKey Target
		{
			get => target;
            // if the value is not null then sets the current visual key position to target_position then transforms it from world space to local space
            set
			{
				if (value != null)
				{
					Vector3 targetPosition = value.transform.position;
					targetPosition.y = 0f;
					IsAtTarget = false;
					targetPosition_xz = visualKeyboard.transform.InverseTransformPoint(targetPosition);

					// set target when found the node
					target = value;
                    // With the pathfinder on, the direct target just set is replaced by the first
                    // node of the path.
                    if (isUsingPathFinder)
					{
						// calculates the destination node based off of the visual key
						destNode = graph.GetNodeFromKey(value);

						// if the new node is not traversable looks for a new closest key around given key on the new keyboard visualizer
						int loopBreaker = 10;
                        // While the destination is not traversable, it takes the closest key, then
                        // steps 0.5 units back toward the player, up to 10 times. After that the
                        // last node found is used as it is.
                        Vector3 destination = destNode.position;
                        Vector3 dir = (destination - transform.position).normalized;
                        while (!destNode.traversable && loopBreaker > 0)
						{
							loopBreaker--;
							destNode = graph.GetNodeFromKey(visualKeyboard.GetClosestKey(destination));
							destination -= dir * 0.5f;
						}

						// A path that is Done straight after calculation stops the player.
						pf.CalculatePath(destNode);

						// if the pf wasn't able to computer a path it will stop, if not, the node is set to pf.next using pf.next which gets the next node in pf and the target is set to the nextnode key
						if (pf.Done)
						{
							Clear();
						} 
						else
						{
							nextNode = pf.Next;
							target = nextNode.key;
							Vector3 nextTargetPosition = target.transform.position;
							nextTargetPosition.y = 0f;
							targetPosition_xz = visualKeyboard.transform.InverseTransformPoint(nextTargetPosition);
						}
					}	
				}
				// when it's not, it clears the target and stops the player
				else
				{
					Clear();
				}
			}
		}


		// sets the flags and values back to defaults
		public void Clear()
		{
			// Velocity is set to baseVelocity rather than zero, so any base drift continues.
			IsAtTarget = true;
			targetPosition_xz = null;
			target = null;
			rigid.velocity = baseVelocity;
		}

		// ends the skating movement, and with it the spin; the last spin values stay for the outro
		public void StopSkate()
		{
			Clear();
		}

		// gets the current node from the visual key, then puts the rigidbody to sleep, sets the position of the player to the new position
		public override void WarpTo(KeyboardVisualizer.VisualKey vk)
		{
			// The rigidbody sleeps before the teleport. target is set to the key, but no path is
			// computed.
			CurrentNode = graph.GetNodeFromKey(vk);
			rigid.Sleep();
			Vector3 position = vk.transform.position;
			position.y = 0f;
			transform.position = position;
			target = vk;
			IsAtTarget = true;
		}
	}
}
