/*
 * Plots a one-dimensional spring as editor gizmos over 20 units of time in 0.02 steps. Position b
 * (green) is pulled toward x3 with stiffness distanceToSteer, velocity c (yellow) is damped by
 * drag, and a red line is drawn at height x. Velocity is updated before position, so each position
 * step uses the new velocity.
 */
using UnityEngine;

public class TestSpring : MonoBehaviour
{
    public float distanceToSteer = 1;
    public float drag = 1;
    private void OnDrawGizmos()
    {
        float step = 0.02f;

        float b = 3f;
        float c = 0f;

        float x = 0f;
        float x3 = 0f;

        Vector3 lastPosB = new Vector3(0, b);
        Vector3 lastPosC = new Vector3(0, c);
        Vector3 lastPos = new Vector2(0, x);

        for (float i = 0; i < 20f; i += step)
        {
            //F = -k * (goalT - currentT),
            float F = (x3 - b) * distanceToSteer;
            // On the first step, b = 3, x3 = 0 and stiffness 1 give F = -3, so c drops by 0.06.
            c += F * step;
            //F = -drag * Velocity
            c = Mathf.Lerp(c, 0, (drag - Mathf.Abs(x3 - b)) * step);
            // Mathf.Lerp clamps its factor to [0,1], so the damping above does nothing while the
            // gap between x3 and b exceeds drag; at the start (1 - 3) * 0.02 = -0.04 clamps to 0.
            b += c * step;

            Vector3 posB = new Vector3(i, b);
            Gizmos.color = Color.green;
            Gizmos.DrawLine(lastPosB, posB);
            lastPosB = posB;

            Vector3 posC = new Vector3(i, c);
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(lastPosC, posC);
            lastPosC = posC;

            Vector3 pos = new Vector3(i, x);
            Gizmos.color = Color.red;
            Gizmos.DrawLine(lastPos, pos);
            lastPos = pos;
        }
    }
}
