/*
 * Flies a plane along its backward axis while it rolls, and can crash and restart it. Start caches
 * the transform, the start time, the start position and the first target. Update spins the plane
 * about its local z axis and moves it at 230 units per second while shouldAnimate is set. The
 * crash coroutine hides every renderer, spawns a particle effect at the plane and deactivates the
 * object after 1.5 s. Restart puts the plane back at its start and shows it again.
 */
using System;
using System.Collections;
using UnityEngine;

public class SkyDivingAirplane : MonoBehaviour
{
	[SerializeField] private float rotationSpeed;
	[SerializeField] private GameObject crashPrefab;
	[SerializeField] private Target[] targets;

    #region Locals

    private Vector3 startPos = Vector3.zero;

	private int targetIndex;

	private float animationStatus;
	private float rotation;
	private bool shouldAnimate = true;
	private float startTime;


	private Transform trans;
	private Target curTarget;
    #endregion

    private void Start()
	{
		trans = transform;
		startTime = Time.time;
		startPos = trans.position;
		// The targets array needs at least one entry, or indexing it here throws.
		curTarget = targets[targetIndex];
	}

	private void Update()
	{
		if (shouldAnimate)
		{
			trans.Rotate(0, 0, rotationSpeed * Time.deltaTime);
			// Subtracting forward moves the plane along its negative forward axis, independent of
			// the roll applied just above.
			trans.position -= trans.forward * 230 * Time.deltaTime;
		}
	}

	private IEnumerator OnPlaneCrash()
	{
		SetRenderersEnabled(false);
		var crashObj = Instantiate(crashPrefab);
		crashObj.transform.position = trans.position;

		var crashPS = crashObj.GetComponent<ParticleSystem>();
		crashPS.Play();
		yield return new WaitForSeconds(1.5f);
		gameObject.SetActive(false);
	}

	private void SetRenderersEnabled(bool status)
	{
		// Collects this object's renderers as well as its children's, so hiding covers the whole
		// model while the crash effect plays.
		var rendererArr = GetComponentsInChildren<Renderer>();
		foreach (var r in rendererArr)
			r.enabled = status;
	}

	public void Restart()
	{
		startTime = Time.time;
		trans.position = startPos;
		targetIndex = 0;
		curTarget = targets[targetIndex];
		// Reactivates the object, which the crash coroutine deactivates, before the renderers are
		// re-enabled.
		gameObject.SetActive(true);
		SetRenderersEnabled(true);
		shouldAnimate = true;
	}

	#region Class 'Target'

	/// <summary>
	/// Serializable so the target entries can be edited in the inspector.
	/// </summary>
	[Serializable]
	private class Target
	{
		public Transform obj;
		public float animationDuration;
	}

    #endregion
}
