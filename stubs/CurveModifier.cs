// Stand-in for the CurveModifier component, which samples a curve into points and uploads them
// to a texture for a shader. There is no rendering here, so the points are only kept in vectorArray.
using UnityEngine;

public class CurveModifier : MonoBehaviour
{
    public Vector3[] vectorArray;
    public bool shouldUpdate;
    public int resolution;

    public virtual Vector3 GetCurvePoint(float ratio)
    {
        return Vector3.zero;
    }

    // Samples the curve at evenly spaced ratios from 0 to 1 into the existing vectorArray.
    public void CurveToTexture()
    {
        if (vectorArray == null) return;
        int count = vectorArray.Length;
        for (int i = 0; i < count; i++)
        {
            vectorArray[i] = GetCurvePoint(count > 1 ? i / (float)(count - 1) : 0f);
        }
    }

    // Makes vectorArray hold `resolution` points sampled from the curve.
    public void Init()
    {
        vectorArray = new Vector3[resolution > 0 ? resolution : 0];
        CurveToTexture();
    }
}
