using UnityEngine;

namespace Skating
{
    public class SpiralCurveModifier : CurveModifier
    {
        [SerializeField]
        private Transform controlPointsParent;
        private Vector3[] path;

        public Vector3 EndPosition
        {
            get
            {
                // Control points are stored in world space and then shifted by this object's
                // position again, so the spiral's own offset is counted twice.
                return path[path.Length - 1] + transform.position;
            }
        }

        private void OnEnable()
        {
            // GetComponentsInChildren includes the parent itself, so the first point is the
            // parent's position.
            Transform[] cps = controlPointsParent.GetComponentsInChildren<Transform>();
            path = new Vector3[cps.Length];
            for (int i = 0; i < cps.Length; ++i)
            {
                path[i] = cps[i].position;
            }

            // Positions are captured before the control-point hierarchy is hidden.
            controlPointsParent.parent.gameObject.SetActive(false);
            Init();
            CurveToTexture();
        }

        public override Vector3 GetCurvePoint(float ratio)
        {
            if (path != null && path.Length > 0)
            {
                // Returns the midpoint of neighbouring points; a ratio of 1 wraps the second point
                // back to the first.
                int currIndex = Mathf.FloorToInt(ratio * (path.Length - 1));
                return (path[currIndex] + path[(currIndex + 1) % path.Length]) * 0.5f;
            }

            return Vector3.zero;
        }

        void OnRenderObject()
        {
            if (shouldUpdate)
            {
                if (vectorArray.Length != resolution) Init();
                CurveToTexture();
            }
        }
    }
}
