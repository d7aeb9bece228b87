/*
 * A drone with a spotlight that watches for the player and moves through three alert states,
 * tinting the spotlight to show them. The trigger callbacks set playerInSight from a line-of-sight
 * raycast and record the player's last position, velocity and sighting time. Each Update first
 * advances the state from the in-sight and out-of-sight timers, then acts on that state. Patrol
 * keeps path following on. Searching turns path following off and moves toward where the player
 * should be by now. Alert calls level.Restart on every frame.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes
{
	public class SpotlightDrone : MonoBehaviour 
	{
		enum AlertState
		{
			Patrol,
			Searching,
			Alert
		}

		[SerializeField]
		private LoopMovement patrolPathMovement;
		[SerializeField]
		private MeshRenderer spotlightRenderer;
		[SerializeField]
		private Color patrolColor;
		[SerializeField]
		private Color searchingColor;
		[SerializeField]
		private Color alertColor;
		[SerializeField]
		private BaseLevel level;
		[SerializeField]
		private float searchingMoveSpeed = 3.0f;

		// State machine
		[SerializeField]
		private float delayPatrolToSearching = 0.1f;
		[SerializeField]
		private float delaySearchingToPatrol = 3.0f;
		[SerializeField]
		private float delaySearchingToAlert = 3.0f;
		private Color targetColor;
		/// <summary>
		/// Each timer grows only while its condition holds. The other condition resets it, and
		/// every state change zeroes both.
		/// </summary>
		private float timeInSight, timeOutOfSight;

		private Vector3 lastKnownPlayerVel;
		private Vector3 lastKnownPlayerPos;
		private float lastSightingTime;
		private bool playerInSight;

		private AlertState state;

		private Rigidbody rigidbody;

		/// <summary>
		/// -1 selects every layer, so any non-trigger collider can block sight.
		/// </summary>
		private const int layerMask = -1;

		// Use this for initialization
		void Start () 
		{
			targetColor = patrolColor;
			state = AlertState.Patrol;
			rigidbody = GetComponent<Rigidbody>();
		}
		
		// Update is called once per frame
		void Update () 
		{
			StateTransitions();
			StateExecution();
			// Update color for visualization
			spotlightRenderer.material.SetColor("_TintColor", targetColor);
		}

		private void StateTransitions()
		{
			if(playerInSight)
			{
				timeOutOfSight = 0.0f;
				timeInSight += Time.deltaTime;
			}
			else
			{
				timeInSight = 0.0f;
				timeOutOfSight += Time.deltaTime;
			}

			if(state == AlertState.Patrol)
			{
				// For example, with the 0.1 s delay at 60 frames per second, about seven frames of
				// unbroken sight start a search.
				if(timeInSight > delayPatrolToSearching)
				{
					state = AlertState.Searching;
					timeInSight = 0.0f;
					timeOutOfSight = 0.0f;
				}
			}
			else if(state == AlertState.Searching)
			{
				// The out-of-sight check comes first, so if both timers have passed their limits,
				// the drone returns to patrol.
				if(timeOutOfSight > delaySearchingToPatrol)
				{
					state = AlertState.Patrol;
					timeInSight = 0.0f;
					timeOutOfSight = 0.0f;
				}
				else if(timeInSight > delaySearchingToAlert)
				{
					state = AlertState.Alert;
					timeInSight = 0.0f;
					timeOutOfSight = 0.0f;
				}
			}
			else if(state == AlertState.Alert)
			{
			}
		}

		private void StateExecution()
		{
			if(state == AlertState.Patrol)
			{
				targetColor = patrolColor;
				patrolPathMovement.enabled = true;
			}
			else if(state == AlertState.Searching)
			{
				// Each ratio measures progress toward one exit, and the color blends toward
				// whichever exit is closer. For example, with a 3 s alert delay, 1.5 s of sight
				// gives 0.5, which is halfway from the searching color to the alert color.
				// Color.Lerp clamps values past 1.
				float tSearchToAlert = timeInSight / delaySearchingToAlert;
				float tSearchToPatrol = timeOutOfSight / delaySearchingToPatrol;

				if(tSearchToAlert > tSearchToPatrol)
				{
					targetColor = Color.Lerp(searchingColor, alertColor, tSearchToAlert);
				}
				else
				{
					targetColor = Color.Lerp(searchingColor, patrolColor, tSearchToPatrol);
				}

				patrolPathMovement.enabled = false;

				// Extrapolates from the last sighting. For example, a player seen 1 s ago at the
				// origin moving at (2,0,0) gives the target (2, own height, 0).
				Vector3 targetPos = lastKnownPlayerPos + lastKnownPlayerVel * (Time.time - lastSightingTime);
				targetPos.y = rigidbody.position.y;

				Vector3 seekVec = targetPos - rigidbody.position;
				// Capping the step at the remaining distance stops the drone from overshooting the
				// predicted point.
				Vector3 searchPos = rigidbody.position + seekVec.normalized * Mathf.Min(searchingMoveSpeed * Time.deltaTime, seekVec.magnitude);
				rigidbody.MovePosition(searchPos);
			}
			else if(state == AlertState.Alert)
			{
				targetColor = alertColor;
				level.Restart();
			}
		}

		private void OnTriggerStay(Collider other)
		{
			if(other.attachedRigidbody != null && other.attachedRigidbody.gameObject.tag == "Player")
			{
				RaycastHit hit;
				Vector3 dir = other.attachedRigidbody.worldCenterOfMass - transform.position;
				// The player counts as seen only when the first non-trigger collider on the ray
				// belongs to the player's rigidbody; anything in between blocks sight.
				if (Physics.Raycast(spotlightRenderer.transform.position, dir, out hit, dir.magnitude, layerMask, QueryTriggerInteraction.Ignore) && hit.collider.attachedRigidbody == other.attachedRigidbody) 
				{
					Debug.DrawLine(spotlightRenderer.transform.position, hit.point, Color.red, 1.0f);
					lastKnownPlayerVel = other.attachedRigidbody.velocity;
					lastKnownPlayerPos = other.attachedRigidbody.position;
					lastSightingTime = Time.time;
					playerInSight = true;
				}
				else
				{
					Debug.DrawRay(spotlightRenderer.transform.position, dir, Color.green, 0.1f);
					playerInSight = false;
				}
			}
		}

		private void OnTriggerExit(Collider other)
		{
			if(other.attachedRigidbody != null && other.attachedRigidbody.gameObject.tag == "Player")
			{
				// Leaving the trigger always clears sight, because OnTriggerStay no longer runs to
				// update it.
				playerInSight = false;
				Debug.DrawRay(other.attachedRigidbody.position, lastKnownPlayerVel, Color.yellow, 5.0f);
			}
		}
	}
}
