/*
 * Spins its object every frame by Euler angles of a normalized direction times rotationSpeed per
 * second. The direction comes from the inspector or is randomized once in Awake.
 */
using UnityEngine;

public class SkyDivingRotation : MonoBehaviour
{
    [SerializeField]
    bool shouldRandomizeDirection;

    [SerializeField]
    float rotationSpeed;
    [SerializeField]
    Vector3 rotationDirection;

    Transform trans;
    Vector3 dir = Vector3.zero;

    private void Awake()
    {
        trans = transform;

        if(shouldRandomizeDirection)
            dir = new Vector3(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f)).normalized;
        else
            dir = rotationDirection.normalized;
    }

    private void Update()
    {
        trans.Rotate(dir * rotationSpeed * Time.deltaTime);
    }
}
