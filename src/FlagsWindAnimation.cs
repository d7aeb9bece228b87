/*
 * Sways the object about its local Z axis by adding two sine waves (±15° and ±9°) to the rotation
 * saved at Start.
 */
using UnityEngine;

public class FlagsWindAnimation : MonoBehaviour
{
    private Quaternion baseRotation;

    private void Start()
    {
        baseRotation = transform.localRotation;
    }

    private void Update()
    {
        transform.localRotation = baseRotation * Quaternion.AngleAxis(Mathf.Sin(Time.time * 3) * 15 + Mathf.Sin(Time.time * 2) * 9, Vector3.forward);
    }
}
