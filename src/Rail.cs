/*
 * Treats an ordered array of control-point transforms as a polyline with parameter t from 0 to 1,
 * where each segment gets an equal share of t whatever its length. WorldPosition and WorldUp
 * interpolate position and up at a given t, and ClosestPathPoint estimates the t for a world
 * position. PathVelocityVector and MoveOnPath turn a world-space speed into a change of t by
 * sampling how fast position changes with t. Gizmos draw the polyline, its up vectors and the
 * point at DebugT.
 */
using UnityEngine;

public class Rail : MonoBehaviour
{
    public Transform[] ControlPoints;
    [Range(1, 10)]
    public int LinesBetweenPoints = 1;
    [Range(0f, 1f)]
    public float DebugT;
    public Color GizmoColor;

    /// <summary>
    /// A t at or beyond either end returns that end point; otherwise t picks a segment and blends
    /// its two points. With four points and t = 0.5: min = (int)(3 * 0.5) = 1, that segment spans t
    /// 1/3 to 2/3, the local value is 0.5, and the result is the midpoint of points 1 and 2.
    /// </summary>
    public Vector3 WorldPosition(float t)
    {
        if(ControlPoints.Length == 0)
        {
            return Vector3.zero;
        }
        if(t >= 1f)
        {

            return ControlPoints[ControlPoints.Length - 1].position;
        }
        if(t <= 0f)
        {
            return ControlPoints[0].position;
        }

        int min = (int)((ControlPoints.Length - 1) * t);
        int max = min + 1;

        float percMin = (float)min / (float)(ControlPoints.Length - 1);
        float percMax = (float)max / (float)(ControlPoints.Length - 1);

        float val = (t - percMin) / (percMax - percMin);

        Vector3 pos = (1f - val) * ControlPoints[min].position + val * ControlPoints[max].position;

        return pos;
    }

    /// <summary>
    /// Same segment choice as WorldPosition, blending the control points' up vectors; the blend is
    /// not renormalised.
    /// </summary>
    public Vector3 WorldUp(float t)
    {
        if (ControlPoints.Length == 0)
        {
            return Vector3.up;
        }
        if (t >= 1f)
        {

            return ControlPoints[ControlPoints.Length - 1].up;
        }
        if (t <= 0f)
        {
            return ControlPoints[0].up;
        }

        int min = (int)((ControlPoints.Length - 1) * t);
        int max = min + 1;

        float percMin = (float)min / (float)(ControlPoints.Length - 1);
        float percMax = (float)max / (float)(ControlPoints.Length - 1);

        float val = (t - percMin) / (percMax - percMin);

        Vector3 up = (1f - val) * ControlPoints[min].up + val * ControlPoints[max].up;

        return up;
    }

    /// <summary>
    /// Finds the nearest control point, then the adjacent point on the position's side by smallest
    /// angle, and places t between them by the ratio of straight distances. Example with three
    /// points: nearest is point 1 at distance 1, point 2 is at distance 3, so val = 0.25 and the
    /// result is 0.5 + 0.25 * 0.5 = 0.625.
    /// </summary>
    public float ClosestPathPoint(Vector3 position)
    {
        int closest = 0;
        float dist = float.MaxValue;

        for (int i = 0; i < ControlPoints.Length; i++)
        {
            float d = Vector3.Distance(ControlPoints[i].position, position);

            if (d < dist)
            {
                dist = d;
                closest = i;
            }
        }

        int beforeOrAfter = 0;
        float d2 = 0f;

        // At either end there is only one neighbour, so it is used.
        if (closest == 0)
        {
            beforeOrAfter = closest + 1;
            d2 = Vector3.Distance(ControlPoints[beforeOrAfter].position, position);
        }
        else if (closest == ControlPoints.Length - 1)
        {
            beforeOrAfter = closest - 1;
            d2 = Vector3.Distance(ControlPoints[beforeOrAfter].position, position);
        }
        else
        {
            //Between or before/after
            Vector3 deltaClosest = position - ControlPoints[closest].position;

            int before = closest - 1;
            Vector3 dir1n = ControlPoints[before].position - ControlPoints[closest].position;

            float angleToB = Mathf.Abs(Vector3.Angle(deltaClosest, dir1n));

            int after = closest + 1;
            Vector3 dir2n = ControlPoints[after].position - ControlPoints[closest].position;

            float angleToA = Mathf.Abs(Vector3.Angle(deltaClosest, dir2n));

            if (angleToB < angleToA)
            {
                beforeOrAfter = before;
            }
            else
            {
                beforeOrAfter = after;
            }

            d2 = Vector3.Distance(ControlPoints[beforeOrAfter].position, position);
        }

        float fullPath = dist + d2;
        float val = dist / fullPath;

        float percOfValueClosest = (float)closest / (float)(ControlPoints.Length - 1);
        float percOfValue2 = (float)beforeOrAfter / (float)(ControlPoints.Length - 1);

        // Both branches move from the nearest point's t toward the neighbour's t by dist / (dist +
        // d2); they differ only in how the same value is written.
        if (percOfValueClosest < percOfValue2)
        {
            val = 1 - val;
            return val * (percOfValueClosest - percOfValue2) + percOfValue2;
        }
        else
        {
            return val * (percOfValue2 - percOfValueClosest) + percOfValueClosest;
        }
    }

    /// <summary>
    /// Length of the world-space change of position per unit of t, at t.
    /// </summary>
    public float PathVelocity(float t, float epsilon)
    {
        return PathVelocityVector(t, epsilon).magnitude;
    }

    /// <summary>
    /// Central difference over a window epsilon wide, with both sample points clamped to [0,1].
    /// </summary>
    public Vector3 PathVelocityVector(float t, float epsilon)
    {
        float epsilonRemainder = epsilon / 2f;

        float before = Mathf.Clamp(t - epsilonRemainder, 0f, 1f);
        float after = Mathf.Clamp(t + epsilonRemainder, 0f, 1f);

        return (WorldPosition(after) - WorldPosition(before)) / epsilon;
    }

    /// <summary>
    /// Turns a world speed into a change of t by dividing by the world distance per unit of t;
    /// velocity 2, deltaTime 0.1 and a rate of 10 add 0.02 to t, and the result is clamped to
    /// [0,1].
    /// </summary>
    public float MoveOnPath(float currentT, float deltaTime, float velocity, float epsilon)
    {
        return Mathf.Clamp(currentT + deltaTime * velocity / PathVelocity(currentT, epsilon), 0f, 1f);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = GizmoColor;
        // Each segment is split into LinesBetweenPoints pieces; the last control point gets its
        // sphere and up line after the final segment.
        int max = ControlPoints.Length - 1;

        for (int i = 0; i < max; i++)
        {
            float rangeMin = (float)i / (float)max;
            float rangeMax = (float)(i + 1) / (float)max;

            float rangeD = (rangeMax - rangeMin) / LinesBetweenPoints;

            for(int j = 0; j < LinesBetweenPoints; j++)
            {
                float currentRangeMin = rangeMin + j * rangeD;
                float currentRangeMax = rangeMin + (j + 1) * rangeD;

                Vector3 first = WorldPosition(currentRangeMin);
                Vector3 second = WorldPosition(currentRangeMax);

                Gizmos.DrawLine(first, second);
                Gizmos.DrawWireSphere(first, 0.1f);
                Gizmos.DrawLine(first, first + WorldUp(currentRangeMin));
            }

            if(i == max - 1)
            {
                Gizmos.DrawWireSphere(WorldPosition(rangeMax), 0.1f);
                Gizmos.DrawLine(WorldPosition(rangeMax), WorldPosition(rangeMax) + WorldUp(rangeMax));
            }
        }

        Gizmos.DrawSphere(WorldPosition(DebugT), 0.1f);
    }
}
