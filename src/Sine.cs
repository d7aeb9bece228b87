/*
 * Gives amplitude times sin(2π·frequency·t + phase), with phase in radians and t defaulting to
 * game time.
 */
using System;
using UnityEngine;

[Serializable]
public class Sine
{
    public float frequency;
    public float phase;
    public float amplitude;

    public float Sample ()
    {
        return Sample (Time.time);
    }

    public float Sample (float t)
    {
        return amplitude * Mathf.Sin (PI2 * frequency * t + phase);
    }

    private const float PI2 = 6.2831855f;
}
