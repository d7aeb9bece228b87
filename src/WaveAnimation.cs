/*
 * Animates local position, rotation and scale around the values captured at Start. One curve value
 * is scaled per axis by each selector vector and added to the captured values. Each instance draws
 * a random time offset, so copies move out of step. lateUpdate chooses whether Animate runs in
 * Update or LateUpdate.
 */
using UnityEngine;

public class WaveAnimation : MonoBehaviour
{
    public Vector3 positionSelector;
    public Vector3 rotationSelector;
    public Vector3 scaleSelector;
    public AnimationCurve curve;
    public floatRange timeOffsetRange;
	public bool lateUpdate;

    Vector3 positionOffset;
    Vector3 rotationOffset;
    Vector3 scaleOffset;

	Vector3 originalPosition;
	Vector3 originalRotation;
	Vector3 originalScale;

	float timeOffset;

	// Start is called before the first frame update
	void Start()
    {
		originalPosition = transform.localPosition;
		originalRotation = transform.localEulerAngles;
		originalScale = transform.localScale;
		// Shifts this instance along the curve so copies with the same curve are out of step.
		timeOffset = Random.Range(timeOffsetRange.min, timeOffsetRange.max);
	}

    // Update is called once per frame
    void Update()
    {
		if (!lateUpdate)
		{
			Animate();
		}
    }

	void LateUpdate() {
		if (lateUpdate) {
			Animate();
		}
	}

	void Animate()
	{
		// A curve value of 1 with positionSelector (0, 0.5, 0) raises the object 0.5 above its
		// start. Rotation offsets are added to Euler angles, in degrees.
		positionOffset = positionSelector * curve.Evaluate(timeOffset + Time.time);
		rotationOffset = rotationSelector * curve.Evaluate(timeOffset + Time.time);
		scaleOffset = scaleSelector * curve.Evaluate(timeOffset + Time.time);

		transform.localPosition = originalPosition + positionOffset;
		transform.localEulerAngles = originalRotation + rotationOffset;
		transform.localScale = originalScale + scaleOffset;
	}
}
