/*
 * Moves a spotlight around an ellipse of offsets centred on the start key, parked on the first
 * point until Initialize sets shouldStart. After that, each frame it decides whether the player is
 * inside its radius and writes the answer to PlayerMovement.IsInSpotlight, which the level reads.
 * Only the time the player spends inside advances the animation. First the initial wait elapses,
 * then the ellipse shrinks, the centre slides to the end key and the scale goes to endScale. When
 * the animation completes, the light settles on the end key and calls the done listener once.
 */
using UnityEngine;
using System.Collections;
using KeyboardSports;
using System;

namespace Skating
{
	public class SpotLight : MonoBehaviour
	{
		/// <summary>
		/// Offsets lie in the x-z plane, with radiusX along x and radiusY along z; the start key is
		/// the centre and the end key is the final destination.
		/// </summary>
		[System.Serializable]
		private class EllipticalPath
		{
			public int numOfPoints = 50;
			public float radiusX = 6f;
			public float radiusY = 3f;
			public KeyCode startKey = KeyCode.H;
			public KeyCode endKey = KeyCode.T;
		}

		[Header("Animation"), SerializeField]
		private float waitBeforeShrinkingSeconds;
		[SerializeField, Range(0f, 1f)]
		private float moveSpeed;
		/// <summary>
		/// Each second the player spends inside adds shrinkSpeed × 0.01 to the animation progress;
		/// a value of 10 finishes in 10 seconds of inside time.
		/// </summary>
		[SerializeField, Range(0, 30)]
		private float shrinkSpeed;
		[SerializeField]
		private Vector3 endScale;
		[Header("Path"), SerializeField]
		private EllipticalPath path;

		/// <summary>
		/// Half the x scale, recomputed only inside the shrink loop, so it reads 0 until the
		/// spotlight has started.
		/// </summary>
		public float CurRadius
		{
			get;
			private set;
		}

		private bool shouldStart = false;

		private Action doneCallback;

		private Transform playerTrans;
		private PlayerMovement playerMovement;

		/// <summary>
		/// The light's own starting height; every orbit target is held at this y.
		/// </summary>
		private float startY;

		private IEnumerator Start()
		{
			startY = transform.position.y;

			KeyboardVisualizer keyboardVisualizer = FindObjectOfType<KeyboardVisualizer>();
			Vector3 startKeyPos = keyboardVisualizer.GetVisualKey(path.startKey).transform.position;
			Vector3 endKeyPos = keyboardVisualizer.GetVisualKey(path.endKey).transform.position;
			Vector3 pathCenter = startKeyPos;

			Vector3[] startPositions = null;
			CreateEllipse(ref startPositions, path.numOfPoints, path.radiusX, path.radiusY);

			// Working copy, so startPositions keeps the unscaled ellipse that each frame rescales
			// from.
			Vector3[] curPositions = new Vector3[path.numOfPoints];
			Array.Copy(startPositions, curPositions, path.numOfPoints);

			int curIndex = 0;
			bool isDoneWithInitialWait = false;
			float initialWaitCounter = 0f;
			float animationstatus = 0f;
			float distanceToSwitchTargetPos = 0.25f;
			Vector3 velocity = Vector3.zero;
			Vector3 startScale = transform.localScale;

			transform.position = pathCenter + curPositions[curIndex];

			yield return new WaitUntil(() => { return shouldStart;});


			while (animationstatus < 1f)
			{
				CurRadius = transform.localScale.x * 0.5f;

				Vector3 comparePos = transform.position;
				comparePos.y = playerTrans.position.y;
				// The light's y is matched to the player's first, so this is a horizontal
				// distance, with a 0.2 margin beyond the radius.
				playerMovement.IsInSpotlight = Vector3.Distance(playerTrans.position, comparePos) < (CurRadius + 0.2f);

				if (playerMovement.IsInSpotlight)
				{
					// While the player is outside, neither the wait nor the shrink advances, but
					// the light keeps orbiting.
					if (isDoneWithInitialWait)
					{
						animationstatus += Time.deltaTime * shrinkSpeed * 0.01f;
						pathCenter = Vector3.Lerp(startKeyPos, endKeyPos, animationstatus);
						transform.localScale = Vector3.Lerp(startScale, endScale, animationstatus);
						for (int i = 0; i < path.numOfPoints; ++i)
						{
							curPositions[i] = startPositions[i] * (1f - animationstatus);
						}
					}
					else
					{
						initialWaitCounter += Time.deltaTime;
						// Time accumulates only while the player is inside, and it need not be
						// continuous; a 2-second wait needs 2 seconds of inside time in total.
						isDoneWithInitialWait = initialWaitCounter / waitBeforeShrinkingSeconds >= 1f;
					}
				}
				// Moves on to the next point once within 0.25 units of the current one, wrapping
				// back to point 0 after the last.
				Vector3 switchPos = pathCenter + curPositions[curIndex];
				switchPos.y = startY;
				if (Vector3.Distance(transform.position, switchPos) < distanceToSwitchTargetPos)
				{
					curIndex = (curIndex + 1) % path.numOfPoints;
				}
				Vector3 target = pathCenter + curPositions[curIndex];
				target.y = startY;
				transform.position = Vector3.MoveTowards(transform.position, target, Time.deltaTime * moveSpeed);
				yield return null;
			}


			// The final approach targets the end key's own position, including its y rather than
			// startY, and eases in until within 0.05 units.
			while (Vector3.Distance(transform.position, endKeyPos) > 0.05f)
			{
				transform.position = Vector3.SmoothDamp(transform.position, endKeyPos, ref velocity, 0.3f);
				yield return null;
			}

			// Cleared after the call, so the listener fires once per completed run.
			if (doneCallback != null)
			{
				doneCallback();
				doneCallback = null;
			}
		}

		/// <summary>
		/// Point i sits at angle i / n × 2π, with sine on x and cosine on z; 2π itself is never
		/// reached, so the first point is not repeated. With n = 4 the points are (0,0,ry),
		/// (rx,0,0), (0,0,-ry) and (-rx,0,0).
		/// </summary>
		private void CreateEllipse(ref Vector3[] points, int numOfPoints, float radiusX, float radiusY)
		{
			points = new Vector3[numOfPoints];

			for (int i = 0; i < numOfPoints; ++i)
			{
				float ratio = i * 1f / numOfPoints;
				float angle = ratio * Mathf.PI * 2f;

				Vector3 pos = new Vector3(Mathf.Sin(angle) * radiusX, 0, Mathf.Cos(angle) * radiusY);
				points[i] = pos;
			}
		}


		/// <summary>
		/// Sets shouldStart, which releases the waiting Start coroutine on its next check.
		/// </summary>
		public void Initialize(PlayerMovement playerMove)
		{
			playerTrans = playerMove.transform;
			playerMovement = playerMove;
			shouldStart = true;
		}

		/// <summary>
		/// Replaces rather than adds, so only the latest listener is called.
		/// </summary>
		public void SetIsDoneListener(Action callback)
		{
			doneCallback = null;
			doneCallback = callback;
		}
	}
}
