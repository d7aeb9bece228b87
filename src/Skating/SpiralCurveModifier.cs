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
                // Control points are stored in world space, so the last point is already the
                // end position.
                return path[path.Length - 1];
            }
        }

        private void OnEnable()
        {
            // GetComponentsInChildren includes the parent itself, so the first point is the
            // parent's position.
            Transform[] cps = controlPointsParent.GetComponentsInChildren<Transform>(true);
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
                // Returns the midpoint of neighbouring points; a ratio of 1 keeps the second point
                // on the last one.
                int currIndex = Mathf.FloorToInt(ratio * (path.Length - 1));
                return (path[currIndex] + path[Mathf.Min(currIndex + 1, path.Length - 1)]) * 0.5f;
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
