/*
 * Each frame adds a steady push along the facing at a local offset point, so the body also rolls
 * while it moves.
 */
using UnityEngine;

namespace KeyboardSports
{
    [RequireComponent(typeof(Opponent))]
    public class StraightRollingOpponent : StraightOpponent
    {
        public Vector3 ForcePositionOffset;
        public float Force;
        public override void Update()
        {
            base.Update();
            rigid.AddForceAtPosition(transform.forward * Force, transform.TransformPoint(ForcePositionOffset), ForceMode.Force);
        }
    }
}
