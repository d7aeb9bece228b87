/*
 * Moves across keyboard keys by path search on the KeyboardGraph, leaving the actual motion,
 * turning and teleporting to betweenNodesMovement. MoveTo with a key computes a path when the
 * target changes or the mover is stopped. Each step it then heads for the Pathfinder's current
 * key, or for Next once within EPSILON of it. MoveTo with a position skips path search, and
 * FixedUpdate repeats whichever kind of move came last while IsMoving. Without a graph, Initialize
 * logs a warning and leaves ready false, so every move and teleport is ignored.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes
{
	[RequireComponent(typeof(Rigidbody))]
	public class KeyPathMovement : WalkMovement
	{
		public WalkMovement betweenNodesMovement;

		KeyboardVisualizer keyboardVisualizer;
		KeyboardGraph graph;
		
		public Pathfinder Pathfinder { get; set; }

		KeyboardVisualizer.VisualKey keyTarget;
		Vector3 posTarget;
		bool ready = false;

		public bool findClosest = true;

		public Vector3 Up => Vector3.up;

		public override void Initialize(KeyboardVisualizer keyboardVisualizer, KeyboardVisualizer.VisualKey startKey, Vector3 forward)
		{
			this.keyboardVisualizer = keyboardVisualizer;
			graph = keyboardVisualizer.Graph;
			if (graph == null)
			{
				Debug.LogWarning(GetType().Name + " can't be initialized without a KeyboardGraph.");
				return;
			}
			Pathfinder = new Pathfinder(graph);

			betweenNodesMovement.Initialize(keyboardVisualizer, startKey, forward);

			Teleport(startKey, forward);

			ready = true;
		}

		public override void Initialize(KeyboardVisualizer keyboardVisualizer, Vector3 startPosition, Vector3 forward)
		{
			this.keyboardVisualizer = keyboardVisualizer;
			graph = keyboardVisualizer.Graph;
			if (graph == null)
			{
				Debug.LogWarning(GetType().Name + " can't be initialized without a KeyboardGraph.");
				return;
			}
			Pathfinder = new Pathfinder(graph);

			betweenNodesMovement.Initialize(keyboardVisualizer, startPosition, forward);

			Teleport(startPosition, forward);

			ready = true;
		}

		public override void MoveTo(KeyboardVisualizer.VisualKey vk, float deltaTime)
		{
			if (!ready)
				return;
			MovePathfinding(vk, deltaTime);
		}

		public override void MoveTo(Vector3 pos, float deltaTime)
		{
			if (!ready)
				return;
			betweenNodesMovement.MoveTo(pos, deltaTime);
			// Mirrors the inner mover so FixedUpdate stops once it arrives.
			IsMoving = betweenNodesMovement.IsMoving;

			// Clearing keyTarget sends FixedUpdate down the position branch.
			keyTarget = null;
			posTarget = pos;
		}

		public virtual void FixedUpdate()
		{
			if (ready && IsMoving)
			{
				if (keyTarget != null)
				{
					MoveTo(keyTarget, Time.deltaTime);
				}
				else
				{
					MoveTo(posTarget, Time.deltaTime);
				}
			}
		}

		// VISUALS

		public override void Teleport(KeyboardVisualizer.VisualKey vk, Vector3 lookDir)
	    {
			if (!ready)
				return;

			betweenNodesMovement.Teleport(vk, lookDir);
			Pathfinder.Clear();
			Pathfinder.SetCurrent(vk);
			IsMoving = false;
	    }

	    public override void Teleport(Vector3 position, Vector3 lookDir)
	    {
			if (!ready)
				return;

			betweenNodesMovement.Teleport(position, lookDir);

			Pathfinder.Clear();
			IsMoving = false;
		}

		protected virtual void MovePathfinding(KeyboardVisualizer.VisualKey vk, float deltaTime)
	    {
			// A path is computed only for a new target or after stopping; otherwise the step
			// continues the existing path.
			if(keyTarget != vk || !IsMoving)
			{
				var closest = keyboardVisualizer.GetClosestKey(transform.position);
				if(Pathfinder.Current == null)
				{
					Pathfinder.SetCurrent(closest);
				}
				else if(Pathfinder.Current.key != closest)
				{
					var closestDir = closest.transform.position - transform.position;
					var currentDir = Pathfinder.Current.key.transform.position - transform.position;
					var targetDir = vk.transform.position - transform.position;
					// Keeps whichever of the nearest key and the current node lies more toward the
					// target, so the start of the path doesn't double back.
					if (Mathf.Abs(Vector3.Angle(closestDir, targetDir)) < Mathf.Abs(Vector3.Angle(currentDir, targetDir)))
					{
						Pathfinder.SetCurrent(closest);
					}
					else
					{
						Pathfinder.SetCurrent(Pathfinder.Current);
					}
				}

				if(findClosest)
				{
					KeyboardGraph.Node node = keyboardVisualizer.Graph.GetNodeFromKey(vk);
					// For a non-traversable target, each pass takes the key nearest a probe point
					// and then moves the probe 0.5 back toward the player, up to 10 passes (5
					// units). If no traversable key is found, the last key tried is kept.
					int iters = 10;
					Vector3 pos = node.position;
					Vector3 dir = (pos - transform.position).normalized;
					while (!node.traversable && iters > 0)
					{
						iters--;
						node = graph.GetNodeFromKey(keyboardVisualizer.GetClosestKey(pos));
						pos -= .5f * dir;
					}
					vk = node.key;
				}

				// On failure nothing moves and keyTarget is unchanged, so the next call tries
				// again.
				if (Pathfinder.CalculatePath(vk))
				{
					keyTarget = vk;
					IsMoving = true;
				}
				else
				{
					return;
				}
			}
			if(Pathfinder.Current == null)
			{
				var initialKey = keyboardVisualizer.GetClosestKey(transform.position);
				Pathfinder.SetCurrent(initialKey);
			}

			KeyboardVisualizer.VisualKey target = null;
			float distance = Vector3.Distance(transform.position, Pathfinder.Current.key.transform.position);
			// At the current key it advances along the path; between keys it first heads back to
			// the current key.
			if (distance < EPSILON) // it's on the key already
			{
				if(!Pathfinder.Done) //not done, So go to the next one.
	            {
					target = Pathfinder.Next.key;
					IsMoving = true;
				}
				else
	            {
					target = Pathfinder.Current.key;
					IsMoving = false;
				}
			}
			else // between  the current key and the next one. Let's go to the current.
			{
				target = Pathfinder.Current.key;
				IsMoving = true;
			}
			// Only a position is passed down, so the inner mover sets the velocity and facing for
			// this step.
			betweenNodesMovement.MoveTo(target.transform.position, deltaTime);
	    }

		public override void Stop()
		{
			IsMoving = false;
			keyTarget = null;

			betweenNodesMovement.Stop();
		}

		public override void LookTowards(Vector3 forward, float deltaTime, bool instant = false)
		{
			betweenNodesMovement.LookTowards(forward, deltaTime, instant);
		}
	}
}
