/*
 * Keeps a splash mark under a leg. Start creates the mark. Each LateUpdate hides it (scale zero)
 * unless this transform's forward lies within maxAngle of the direction to the leg's target and a
 * ray along forward hits targetCollider within raycastDistance. On a hit, the mark moves to the
 * leg's target and is scaled by how far short of the ray's end the hit fell.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes {
    public class WaterSplash : MonoBehaviour {
        [SerializeField] private Transform waterSplashPrefab;
        [SerializeField] private Collider targetCollider;
        [SerializeField] private float raycastDistance;
        [SerializeField] private float maxDistance;
        [SerializeField] private floatRange scaleRange;
        [Range(0, 10)]
        [SerializeField] private int filter = 2;
        [SerializeField] private float maxAngle = 10f;
        [SerializeField] private Stilt Leg;
        private Transform waterMark;
        float currentVelocity;
        private void Start() {
            waterMark = Instantiate(waterSplashPrefab);
        }

        private void LateUpdate() {
            //foot pointing down
            if (Mathf.Abs(Vector3.Angle(transform.forward, Leg.TargetPos - transform.position)) > maxAngle) {
                waterMark.localScale = Vector3.zero;
                return;
            }

            Ray ray = new Ray(origin: transform.position, direction: transform.forward);
            RaycastHit hit;
            var rayColor = Color.green;
            if (targetCollider.Raycast(ray, out hit, raycastDistance)) {
                //move to new location
                waterMark.position = Leg.TargetPos;
                // Keeps filter decimal places: with filter 2, 0.4567 becomes 0.45, so smaller
                // changes leave the scale unchanged.
                float floor = Mathf.Pow(10, filter);
                float d = (float)System.Math.Truncate(Mathf.Abs(raycastDistance - hit.distance) * floor) / floor;
                // A hit nearer the origin gives a larger d and a larger mark. With raycastDistance
                // 3, a hit at 1 gives d 2; with maxDistance 4, t is 0.5, which is midway in
                // scaleRange.
                float t = Mathf.Clamp(d / maxDistance, 0f, 1f);
                float globalScale = Mathf.Lerp(scaleRange.min, scaleRange.max, t);
                // A zero y scale keeps the mark flat on the surface.
                waterMark.localScale = new Vector3(globalScale, 0, globalScale);
                rayColor = Color.red;
            } else {
                waterMark.localScale = Vector3.zero;
            }
            Debug.DrawRay(ray.origin, ray.direction.normalized * raycastDistance, rayColor);
        }
    }
}
