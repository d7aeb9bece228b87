/*
 * Pushes any rigidbody with a Cleanable that stays inside this trigger directly away from this
 * object. The force is borderForce times the body's mass, so every trophy gets the same
 * acceleration.
 */
namespace KeyboardSports.House
{
    using UnityEngine;
    public class TrophyBanisher : MonoBehaviour
    {
        public float borderForce = 5f;

        private void OnTriggerStay(Collider other)
        {
            Cleanable cleanable = other.attachedRigidbody.gameObject.GetComponent<Cleanable>();

            if (cleanable != null)
            {
                Vector3 dist = other.attachedRigidbody.worldCenterOfMass - transform.position;
                other.attachedRigidbody.AddForce(dist.normalized * borderForce * other.attachedRigidbody.mass);
            }
        }
    }
}
