/*
 * Tells the scene's SkiController the end was reached when a collider named "Body" enters.
 */
using UnityEngine;

namespace Skiing
{
    public class EndTrigger : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            if (other.name == "Body")
            {
                FindObjectOfType<SkiController>().OnEndTriggered();
            }
        }
    }
}
