/*
 * Drives its rigidbody along dir on every physics step. Kinematic bodies move velocity units per
 * second along the normalized dir; other bodies get velocity × dir as their velocity, so dir's
 * length scales their speed.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public class MoveInDir : MonoBehaviour
    {
        public Vector3 dir;
        public float velocity;

        private Rigidbody rigidbody;


        // Start is called before the first frame update
        void Start()
        {
            rigidbody = GetComponent<Rigidbody>();   
        }

        void FixedUpdate()
        {
            if (rigidbody.isKinematic)
            {
                var target = rigidbody.position + velocity * Time.fixedDeltaTime * dir.normalized;
                rigidbody.MovePosition(target);
            }
            else
            {
                rigidbody.velocity = (velocity * dir);
            }
        }
    }
}
