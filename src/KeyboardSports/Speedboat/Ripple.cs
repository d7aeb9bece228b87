/*
 * Gives each ripple a random starting angle about its local z axis and spins it about that axis
 * every frame.
 */
using UnityEngine;

namespace KeyboardSports.Speedboat
{
    public class Ripple : MonoBehaviour
    {
        float rotationSpeed;

        private void Awake()
        {
            // The integer overload of Random.Range excludes the maximum, so the speed is a whole
            // number from 50 to 69 degrees per second.
            rotationSpeed = Random.Range(50, 70);
            transform.localRotation = Quaternion.Euler(0f, 0f, Random.Range(0f, 360f));
        }
        
        void Update()
        {
            transform.Rotate(0f, 0f, rotationSpeed * Time.deltaTime);
        }
    }
}
