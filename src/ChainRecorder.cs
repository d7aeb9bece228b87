/*
 * Keeps a ring buffer of local positions keyed by rising travelled distance, and returns an
 * interpolated position for any distance inside the stored window. Record skips samples closer
 * than minDistance to the last one and overwrites the oldest when the buffer is full. Lookup walks
 * backwards from the newest sample to find the pair around the requested distance.
 */
using System.Linq;
using UnityEngine;

public class ChainRecorder : MonoBehaviour
{
	[HideInInspector] public float LatestDistance = -1f;

	private Recording[] recordings;
	private int start;
	private int end;
	
	[SerializeField] private float minDistance = .1f;
	[SerializeField] private float maxLookupDistance = 10f;

	private void Awake()
	{
		// With the defaults 10 and 0.1 this gives 101 slots, but one slot always stays empty
		// between end and start, so 100 samples are kept.
		recordings = new Recording[Mathf.FloorToInt(maxLookupDistance/minDistance) + 1];

		for (int i = 0; i < recordings.Length; i++)
		{
			recordings[i] = new Recording();
		}
	}

	public TransformInfo Lookup(float distance)
	{
		int a_index = -1;
		int b_index = -1;
		
		int tempIndex = end;

		while(tempIndex != start)
		{
			tempIndex--;

			if(tempIndex < 0)
			{
				tempIndex = recordings.Length-1;
			}

			if(recordings[tempIndex].distance > distance)
			{
				b_index = tempIndex;
			}
			else
			{
				a_index = tempIndex;
				break;
			}
		}

		// Reached when distance is below the oldest kept sample (only b found) or at or past the
		// newest one (only a found); that single sample is returned without blending.
		if(a_index == -1 || b_index == -1)
		{
			Debug.LogError($"a_index: {a_index}\nb_index: {b_index}\ndistance: {distance}\nstart: {start}\nend: {end}");
			return new TransformInfo { position = recordings[Mathf.Max(a_index, b_index)].position };
		}


		Recording a = recordings[a_index];
		Recording b = recordings[b_index];

		// For samples at 2.0 and 2.5, a distance of 2.2 gives 0.4.
		float value = (distance-a.distance)/(b.distance-a.distance);

		var info = new TransformInfo
		{
			position = Vector3.Lerp(a.position, b.position, value)
		};

		return info;
	}


	public void Record(float distance, Vector3 position)
	{
		if(LatestDistance + minDistance > distance)
		{
			return;
		}

		Recording newRecording = recordings[end];
		newRecording.distance = distance;
		newRecording.position = position;
		LatestDistance = distance;
		end = (end + 1) % recordings.Length;

		if(end == start)
		{
			start = (start + 1) % recordings.Length;
		}
	}

	private void OnDrawGizmos()
	{
		if(recordings != null && end != start)
		{
			Gizmos.matrix = transform.localToWorldMatrix;
			Gizmos.color = Color.yellow;

			Vector3 a = recordings[start].position;

			int index = start;

			while(index != end)
			{
				Vector3 b = recordings[index].position;

				Gizmos.DrawLine(a, b);
				Gizmos.DrawSphere(b, .05f);
				a = b;
				index = (index + 1) % recordings.Length;				
			}
		}
	}

	private class Recording
	{
		public Vector3 position;
		public float distance;
	}

	public struct TransformInfo
	{
		public Vector3 position;
	}
}
