/*
 * Carries the player rigidbody through rail nodes in order and halts while the last BaddieArea it
 * entered still has living baddies. Each physics step moves at most velocity times the step toward
 * the current node. The node index advances on arrival, and all movement ends after the last node.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes
{
public class OnRailsPlayer : MonoBehaviour
{
    [SerializeField] private Transform[] nodes = default;
    [SerializeField] private float velocity = 10f;
    [SerializeField] private float rotationVelocity = 500f;
    private int targetNode = 0;

    private bool clear = false;

    private Rigidbody rigidbody = null;
    private BaddieArea currentArea = null;

    private void Start() {
        rigidbody = GetComponent<Rigidbody>();
    }

    private void FixedUpdate() {
        if(currentArea != null && !currentArea.IsClear) {
            return;
        }

        if(targetNode >= nodes.Length) {
            return;
        }

        {
            var dif = nodes[targetNode].position - transform.position;
            var target = transform.position + dif.normalized * Mathf.Min(velocity * Time.fixedDeltaTime, dif.magnitude);
            rigidbody.MovePosition(target);

            // Rotation targets the node just left, clamped to index 0. With the defaults, t is
            // 0.02 times 500, which is 10; Lerp clamps that to 1, so the rotation snaps.
            var targetRot = Quaternion.Lerp(transform.rotation, nodes[Mathf.Max(0, targetNode - 1)].rotation, Time.fixedDeltaTime * rotationVelocity);
            rigidbody.MoveRotation(targetRot);
            if(dif.magnitude < .01f) {
                targetNode++;
            }
        }
    }

    private void OnTriggerEnter(Collider other) {
        var area = other.gameObject.GetComponent<BaddieArea>();
        if(area != null) {
            // Only the latest area is kept, and it is never cleared, so once that area is clear
            // the player moves on.
            currentArea = area;
        }
    }

    private void OnDrawGizmos() {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, 1f);
    }
}
}
