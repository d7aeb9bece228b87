/*
 * Drives a plane whose wing breaks loose and snaps back, and which restarts the level on contact
 * with the player. The Start coroutine finds the level controller and records the start position.
 * After detachDelay it unparents realWing and plays a sound. Over snapTime it then tweens the wing
 * back onto the plane's current position and rotation while shrinking it to half size, and finally
 * reparents it. Update plays a pass sound the first time the plane rises above passSfxTransform.
 * Restart puts the plane back at its start with no velocity.
 */
using System.Collections;
using System.Collections.Generic;
using KeyboardSports;
using UnityEngine;
using Skydiving;
using pHelper = Helper;

public class SkyDivingKiller : MonoBehaviour
{
	[SerializeField] private AudioClip sfxGotLoose;
	[SerializeField] private List<AudioClip> sfxPlayerHit;
	[SerializeField] private List<AudioClip> sfxPassedCamera;
	[SerializeField] private List<AudioClip> sfxPassedCameraExtra;
	[SerializeField] private Transform passSfxTransform;
	[SerializeField] private float passCameraVolume = 1;
	[SerializeField] private Transform realWing;
	[SerializeField] private float detachDelay;
	[SerializeField] private float snapTime = 3;

	public SkydivingLevel SkydivingLevelController { get; set; }
	private Vector3 _startPos;
	private Rigidbody _rigidbody;
	private bool didPass;

	/// <summary>
	/// Returning IEnumerator makes Unity run Start as a coroutine, so the waits below delay only
	/// this setup.
	/// </summary>
	private IEnumerator Start()
	{
		SkydivingLevelController = FindObjectOfType<SkydivingLevel>();
		_startPos = transform.position;

		_rigidbody = gameObject.GetComponent<Rigidbody>();

		yield return new WaitForSeconds(detachDelay);

		realWing.parent = null;
		Vector3 startPos = realWing.position;
		Quaternion startRot = realWing.rotation;
		Vector3 startscale = realWing.localScale;

		AudioManager.Instance.shortEffects.Play(sfxGotLoose, (s) =>
		{
			s.spatialBlend = 0.2f;
			s.volume = 0.9f;
		});

		// The rotation captured here is both the wing's end rotation and a value the plane is held
		// at while the tween runs.
		Quaternion endRotation = transform.rotation;

		yield return StartCoroutine(pTween.To(snapTime, (t) =>
		{
			// SmoothStep clamps its input, so the wing reaches half size once t * 3.5 hits 1 (t ≈
			// 0.29). Rotation and position use t directly.
			realWing.localScale = Vector3.Lerp(startscale, startscale * 0.5f, Mathf.SmoothStep(0, 1, t * 3.5f));
			realWing.rotation = Quaternion.Lerp(startRot, endRotation, Mathf.SmoothStep(0, 1, t));
			// The end point is read on every step, so the wing follows the plane if it moves
			// during the tween.
			realWing.position = Vector3.Lerp(startPos, transform.position, Mathf.SmoothStep(0, 1, t));
			transform.rotation = endRotation;
		}));

		// worldPositionStays true keeps the wing's world pose when it is parented back.
		realWing.SetParent(transform, true);
	}

	private void Update()
	{
		if (transform.position.y > passSfxTransform.transform.position.y)
		{
			// The didPass latch limits the pass sound to one play.
			if (!didPass)
			{
				didPass = true;

				AudioManager.Instance.shortEffects.Play(sfxPassedCamera, (s) =>
				{
					s.volume = passCameraVolume;
					s.spatialBlend = 0.4f;
				});
			}
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		foreach (ContactPoint contact in collision.contacts)
		{
			if (contact.otherCollider.attachedRigidbody != null
				&& contact.otherCollider.attachedRigidbody.gameObject.tag == "Player")
			{

				if (SkydivingLevelController)
				{

					AudioManager.Instance.shortEffects.Play(sfxPlayerHit, (s) =>
					{
					});

					// The coroutine runs on this component, so it stops if this object is
					// deactivated.
					StartCoroutine(SkydivingLevelController.Restart());
				}

				break;
			}
		}
	}

	/// <summary>
	/// Resets only the position and the rigidbody velocities. Rotation and the wing are left as
	/// they are.
	/// </summary>
	public void Restart()
	{
		transform.position = _startPos;
		_rigidbody.velocity = Vector3.zero;
		_rigidbody.angularVelocity = Vector3.zero;
	}
}
