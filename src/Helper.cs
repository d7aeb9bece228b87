/*
 * Static helpers for a delayed callback, run as a coroutine on a caller's behaviour, and for
 * line–plane geometry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Helper
{
    public static void WaitAndCall(MonoBehaviour m, float waitTimeSec, System.Action callback)
    {
        m.StartCoroutine(WaitAndCall(waitTimeSec, callback));
    }

    private static IEnumerator WaitAndCall(float waitTimeSec, System.Action callback)
    {
        // The wait is in real time, so the delay still elapses when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(waitTimeSec);
        if (callback != null)
            callback();
    }

    public static bool LinePlaneIntersection(out Vector3 intersection, Vector3 linePoint, Vector3 lineVec,
        Vector3 planeNormal, Vector3 planePoint)
    {
        intersection = Vector3.zero;
        float length;
        float dotNumerator = Vector3.Dot(planePoint - linePoint, planeNormal);
        float dotDenominator = Vector3.Dot(lineVec, planeNormal);


        // A zero denominator means the line runs parallel to the plane; false is then returned
        // with intersection left at zero. Example: point (0,5,0), direction (0,-1,0), and a plane
        // through the origin with normal (0,1,0) give length -5/-1 = 5 and intersection (0,0,0).
        if (dotDenominator != 0.0f)
        {
            length = dotNumerator / dotDenominator;

            // The parameter is applied to lineVec as given, so lineVec's magnitude does not change where
            // the point lands.
            var vector = lineVec * length;

            intersection = linePoint + vector;

            return true;
        }

        return false;
    }

    public static Vector3 SetVectorLength(Vector3 vector, float size)
    {
        // A zero vector normalizes to zero in Unity, so the result is then zero whatever size is.
        return vector.normalized * size;
    }
}
