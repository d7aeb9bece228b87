/*
 * Adds up the path length this object's local position covers each frame, and passes every
 * distance and position pair to the recorder, starting with a sample at distance zero.
 */
using UnityEngine;

public class ChainLeader : MonoBehaviour
{
	[SerializeField] private ChainRecorder recorder;

	[HideInInspector] public float Distance;

	private Vector3 lastPosition;

	private void Start()
	{
		lastPosition = transform.localPosition;
		recorder.Record(0f, lastPosition);
	}

	private void Update()
	{
		Vector3 newPosition = transform.localPosition;
		Distance += Vector3.Distance(lastPosition, newPosition);
		recorder.Record(Distance, newPosition);
		lastPosition = newPosition;
	}
}
