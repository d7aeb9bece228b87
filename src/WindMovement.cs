using UnityEngine;

/// <summary>
/// The wind movement makes it so any object slightly moves as if blown by the wind.
/// </summary>
public class WindMovement : UnityEngine.MonoBehaviour {
	public Vector3 magnitude;
	public Vector3 speeds;
	Vector3 basePosition;
	Vector3 offset;
	Vector3 speedRandomizer;
	void Start() {
		basePosition = transform.localPosition;
		offset = Random.insideUnitSphere*100;
		// Each instance gets its own phase and up to ±10% speed so neighbours don't sway in sync.
		speeds *= Random.Range(0.9f, 1.1f);
	}

	void Update() {
		Vector3 pSpeeds = speeds;
		pSpeeds *= (1 + Mathf.PerlinNoise(offset.x + Time.time, 0));

		// Offset per axis is a sine of amplitude magnitude around the start position.
		transform.localPosition = basePosition + new Vector3(Mathf.Sin(offset.x + Time.time * speeds.x) * magnitude.x, Mathf.Sin(offset.y + Time.time * speeds.y) * magnitude.y, Mathf.Sin(offset.z + Time.time * speeds.z) * magnitude.z);
	}
}
