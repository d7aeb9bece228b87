using UnityEngine;

namespace KeyboardSports.Speedboat
{
    /// <summary>
    /// Move the body so it at least touches the ground.
    /// UnityEngine.Rigidbody didn't work, Makes more sense this way, and allows terrain slopes.
    /// </summary>
    public class BodyOnGround : MonoBehaviour
    {
        [SerializeField]
        Transform bodyTransform;

        [SerializeField]
        LayerMask groundLayers;
        [SerializeField]
        float raycastHeight;

        void Update()
        {
            // 1) The body might be rotated in x or z.
            // So, to avoid that trick it, height is calculated supposing no rotation.
            Vector3 noRotationPosition = bodyTransform.position;
            // Casting from y = 0 plus raycastHeight means only ground between world height 0 and
            // raycastHeight is found.
            noRotationPosition.y = 0f;

            // 2) Stupid rigidbody won't work.
            if (Physics.Raycast(noRotationPosition + Vector3.up * raycastHeight, Vector3.down, out RaycastHit hit, raycastHeight, groundLayers))
            {
                // Get the ground height in body-local terms, to work independently of the actual height of the terrain.
                Vector3 localHit = bodyTransform.parent.InverseTransformPoint(hit.point);

                // Move anywhere needed.
                Vector3 localPosition = bodyTransform.localPosition;
                localPosition.y = localHit.y;
                bodyTransform.localPosition = localPosition;
            }
            else
            {
                // Tends to stay on the ground... for now it's OK
                bodyTransform.localPosition = Vector3.zero;
            }
        }
    }
}
