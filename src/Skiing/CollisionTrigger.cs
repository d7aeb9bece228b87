/*
 * Reports a collision to the scene's SkiController whenever a collider named "Body" enters this
 * trigger.
 */
using UnityEngine;

namespace Skiing
{
    public class CollisionTrigger : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            if (other.name == "Body")
            {
                FindObjectOfType<SkiController>().OnCollision();
            }
        }
    }
}
