/*
 * Spins the object at angVel degrees per second about localAxis, which is turned into a world axis
 * once in Start. It rotates through MoveRotation when a rigidbody exists and through the transform
 * otherwise.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes
{
public class Saw : MonoBehaviour
{
    [SerializeField] private float angVel;
    [SerializeField] private Vector3 localAxis = Vector3.forward;
    private Rigidbody rigidbody;

    private Vector3 axis;

    private void Start() {
        rigidbody = GetComponent<Rigidbody>();
        axis = transform.TransformDirection(localAxis);
    }

    private void FixedUpdate()
    {
        if(rigidbody != null) {
            rigidbody.MoveRotation(Quaternion.AngleAxis(angVel * Time.deltaTime, axis) * transform.rotation);
        } else {
            transform.rotation = Quaternion.AngleAxis(angVel * Time.deltaTime, axis) * transform.rotation;
        }
    }
}
}
