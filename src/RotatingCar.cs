using UnityEngine;

public class RotatingCar : MonoBehaviour
{
    [SerializeField]
    private float speed = 100f;

    private Rigidbody rigid;
    // Start is called before the first frame update
    void Start()
    {
        rigid = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        // Sets the spin every physics step, so collisions cannot change the rotation speed for
        // long.
        rigid.angularVelocity = Vector3.up * speed;
    }
}
