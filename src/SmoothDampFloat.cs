/*
 * Eases Value toward Target through Mathf.SmoothDamp on each Update call, with Velocity carrying
 * state between calls.
 */
using UnityEngine;

public class SmoothDampFloat
{
	public float SmoothTime;
	public float Value;
	public float Velocity;
	public float Target;

	public SmoothDampFloat(float value, float smoothTime)
	{
		SmoothTime = smoothTime;
		Value = value;
		Target = value;
	}

	public void Update()
	{
		Value = Mathf.SmoothDamp(Value, Target, ref Velocity, SmoothTime);
	}
}
