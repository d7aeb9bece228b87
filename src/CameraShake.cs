/*
 * Bobs the object up and down around the local position saved in Awake, by adding two sine waves
 * that each have their own frequency and amplitude.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    private Vector3 startPosition;
    [SerializeField]
    private float freq0, amp0, freq1, amp1;

    private void Awake()
    {
        startPosition = transform.localPosition;
    }

    private void Update()
    {
        transform.localPosition = startPosition + (amp0 * Mathf.Sin(2 * Mathf.PI * freq0 * Time.time) +
            amp1 * Mathf.Sin(2 * Mathf.PI * freq1 * Time.time)) * Vector3.up;
    }
}
