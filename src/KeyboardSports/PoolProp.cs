/*
 * Pushes a physics prop when something touches it. A solid collision with the player's rigidbody
 * pops it upward. A trigger entry by the player or by any Opponent shoves it away from the
 * intruder and spins it at random.
 */
using UnityEngine;

namespace KeyboardSports
{
    public class PoolProp : MonoBehaviour
    {
        private Rigidbody rigidbody;
        private Vector3 diagonalForceDir;
        public float upForce = 140f;
        public float triggerForce = 200f;
        public float triggerTorque = 50f;

        public bool collision = true;
        public bool trigger = true;

        private void Awake()
        {
            rigidbody = GetComponent<Rigidbody>();

            diagonalForceDir = Vector3.up - Vector3.forward;
            diagonalForceDir.Normalize();
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Scaling by mass gives the upward push the same acceleration whatever the prop
            // weighs.
            if(collision.collider.attachedRigidbody != null && collision.collider.attachedRigidbody.gameObject.tag == "Player")
                rigidbody.AddForce(Vector3.up * upForce *  rigidbody.mass);
        }

        public void OnTriggerEnter(Collider other)
        {
            if(other.attachedRigidbody != null)
            {
                if(other.attachedRigidbody.gameObject.tag == "Player" || (other.attachedRigidbody.gameObject.GetComponent<Opponent>() != null))
                {
                    // The direction runs from the intruder's center of mass to this one and is not
                    // normalized. A larger gap, a faster intruder or a heavier prop each make the
                    // push stronger.
                    Vector3 force = (rigidbody.worldCenterOfMass - other.attachedRigidbody.worldCenterOfMass) * triggerForce * rigidbody.mass * (other.attachedRigidbody.velocity.magnitude);
                    
                    Debug.Log("hit " + force);
                    rigidbody.AddForce(force);
                    rigidbody.AddTorque(triggerTorque * Random.insideUnitSphere);
                }
            }
        }
    }
}
