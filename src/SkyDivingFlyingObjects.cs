/*
 * Moves a flying object upward under rigidbody velocity and hands it back to the level controller
 * once it climbs past YPosToKill. As it rises from its start height to YPosToSwitchSpeed, its
 * scale grows from zero to one and its speed blends from StartSpeed to Speed. Above that height
 * the speed is latched at Speed. Once it climbs more than 8 units above the keyboard height, it
 * checks one time whether its path would end near the edge of the camera's view. If so, it turns
 * toward a point well outside the view and plays a swoosh. Touching a Player-tagged rigidbody
 * reports the hit to the controller.
 */
using System.Collections.Generic;
using UnityEngine;
using Skydiving;
using System;
using KeyboardSports;

public class SkyDivingFlyingObjects : MonoBehaviour
{
	public int ID { get; set; }
	public float MoveMultiplier { get; set; }
	public float Speed { get; set; }
	public float StartSpeed { get; set; }
	public float YPosToSwitchSpeed { get; set; }
	public float YPosToKill { get; set; }
	public float YPosOfKeyboard { get; set; }
	public Vector3 Direction { get; set; }
	public SkydivingLevel SkydivingLevelController { get; set; }

	[SerializeField] private bool shouldSetRandomScale;
	[SerializeField] private Vector3 minScaleVal;
	[SerializeField] private Vector3 maxScaleVal;
	[SerializeField] private float swooshVolume;
	[SerializeField] private List<AudioClip> sfxSwoosh;

	private const float LIFE_TIME_IN_SECONDS = 15.0f;
	private bool hasSwitchedSpeed;
	private bool hasAdjustedDirection;
	private Vector3 targetDirection;
	private float curSpeed;

	public float speedStatus;
	private float startDistanceToSpeedSwitch;

	private Transform trans;
	private Rigidbody rigid;
	private float startPosY;

	private float scaleTimer;

	#region MonoBehaviour

	private void Start()
	{
		trans = transform;
		rigid = GetComponent<Rigidbody>();

		if (shouldSetRandomScale)
		{
			trans.localScale = new Vector3(
				UnityEngine.Random.Range(minScaleVal.x, maxScaleVal.x),
				UnityEngine.Random.Range(minScaleVal.y, maxScaleVal.y),
				UnityEngine.Random.Range(minScaleVal.z, maxScaleVal.z));
		}
		else
		{
			trans.localScale = Vector3.zero;
		}

		targetDirection = Direction;

		// The start height must differ from YPosToSwitchSpeed, because Update divides by this
		// distance.
		startDistanceToSpeedSwitch = YPosToSwitchSpeed - rigid.position.y;

		startPosY = rigid.position.y;
	}

	private void Update()
	{
		Debug.DrawLine(trans.position, trans.position + Direction * 10);

		// Turns gradually toward targetDirection at a rate of 4 per second, so a redirect curves
		// rather than snaps.
		Direction = Vector3.Lerp(Direction, targetDirection, Time.deltaTime * 4);

		// Worked example with a start y of -100, a switch y of -50 and a current y of -75:
		// volumeStatus is 0.5, and SmoothStep gives a scale of 0.5. SmoothStep clamps its input,
		// so above the switch height the scale stays at one.
		float volumeStatus = (rigid.position.y - startPosY) / (YPosToSwitchSpeed - startPosY);
		trans.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, Mathf.SmoothStep(0, 1, volumeStatus));

		if (!hasSwitchedSpeed)
		{
			// Same example: speedStatus = 25 / 50 = 0.5, so the speed is halfway between
			// StartSpeed and Speed. At y = -50 it reaches 0 and Speed is latched.
			speedStatus = (YPosToSwitchSpeed - rigid.position.y) / startDistanceToSpeedSwitch;
			curSpeed = (StartSpeed * speedStatus) + (Speed * (1 - speedStatus));

			if (speedStatus <= 0.0f)
			{
				hasSwitchedSpeed = true;
				curSpeed = Speed;
			}
		}

		rigid.velocity = Direction * curSpeed * MoveMultiplier;

		// Reported again on each frame the object remains above the kill height.
		if (trans.position.y > YPosToKill)
		{
			if (SkydivingLevelController)
			{
				SkydivingLevelController.OnObjectFree(this);
			}
		}
		else if (!hasAdjustedDirection)
		{
			// This block runs only once per flight, because hasAdjustedDirection is set whether or
			// not the direction changed. The swoosh therefore also plays once.
			if (trans.position.y > YPosOfKeyboard + 8)
			{
				Vector3 intersectPosition;
				// Receives the object's position and direction plus a horizontal plane (normal up)
				// through a point one unit below the camera. The output point is then mapped into
				// the viewport.
				Helper.LinePlaneIntersection(
					out intersectPosition,
					trans.position,
					Direction,
					Vector3.up,
					Camera.main.transform.position + new Vector3(0, -1, 0));

				Vector3 position = Camera.main.WorldToViewportPoint(intersectPosition);

				float viewPortEdgeOffset = 0.1f;

				// With an offset of 0.1, a point at viewport x = 0.05 or y = 0.95 counts as too
				// close to the edge.
				if (position.x < viewPortEdgeOffset || position.x > 1 - viewPortEdgeOffset || position.y < viewPortEdgeOffset || position.y > 1 - viewPortEdgeOffset)
				{
					Vector3 thrownIntoViewportPosition = Camera.main.WorldToViewportPoint(trans.position);

					// An object in the lower half of the view aims above the top (2.9), and one in
					// the upper half aims below the bottom (-1.9). Horizontally it is pushed
					// further out on its own side. A depth of 6 places the aim point 6 units in
					// front of the camera.
					thrownIntoViewportPosition.y = thrownIntoViewportPosition.y < 0.5f ? 2.9f : -1.9f;
					thrownIntoViewportPosition.x = thrownIntoViewportPosition.x < 0.5f ? -1.9f : 2.9f;
					thrownIntoViewportPosition.z = 6;

					Vector3 worldPos = Camera.main.ViewportToWorldPoint(thrownIntoViewportPosition);

					// Change direction:
					targetDirection = (worldPos - trans.position).normalized;
				}

				// The callback randomizes the pitch to 0.6–1.2 and the volume to 0.4–0.7 times
				// swooshVolume, and makes the sound mostly 3D.
				AudioManager.Instance.shortEffects.Play(sfxSwoosh, (s) =>
				{
					s.spatialBlend = 0.7f;
					s.pitch = UnityEngine.Random.Range(0.6f, 1.2f);
					s.volume = UnityEngine.Random.Range(0.4f, 0.7f) * swooshVolume;
				});
				hasAdjustedDirection = true;
			}
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		foreach (ContactPoint contact in collision.contacts)
		{
			// Only the first Player contact is reported. The break stops one collision from
			// counting as several hits.
			if (contact.otherCollider.attachedRigidbody != null
				&& contact.otherCollider.attachedRigidbody.gameObject.tag == "Player")
			{

				if (SkydivingLevelController)
				{
					SkydivingLevelController.OnPlayerHit(contact.normal);
				}

				break;
			}
		}
	}
	#endregion

	#region Methods

	/// <summary>
	/// Clears the latches so a reused object blends its speed, redirects and swooshes again. Set
	/// Direction before calling this, since targetDirection copies it.
	/// </summary>
	public void Reset()
	{
		targetDirection = Direction;
		hasSwitchedSpeed = false;
		hasAdjustedDirection = false;
		transform.localScale = Vector3.zero;
		scaleTimer = 0;
	}

	#endregion
}
