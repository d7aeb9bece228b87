/*
 * Logs the name of each object that starts colliding with this one.
 */
using UnityEngine;

public class OnCollisionHandler : MonoBehaviour
{
    void OnCollisionEnter(Collision collision)
    {
        Debug.Log(collision.gameObject.name);
    }
}
