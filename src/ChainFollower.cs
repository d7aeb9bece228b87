using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChainFollower : MonoBehaviour
{
	[SerializeField] private ChainRecorder recorder;
	[SerializeField] private ChainLeader leader;
	[SerializeField] private float distanceBehind = 1f;

	/// <summary>
	/// Waits until the leader has moved distanceBehind plus 0.1 so a recording exists on both sides
	/// of the lookup distance.
	/// </summary>
	private IEnumerator Start()
	{
		// wait until the leader has walked as far as we want to trail behind it
		while(leader.Distance < distanceBehind+0.1f)
		{
			yield return null;
		}

		while(true)
		{
			// Positions are local, matching the local positions the leader records.
			transform.localPosition = recorder.Lookup(leader.Distance - distanceBehind).position;
			yield return null;
		}
	}
}
