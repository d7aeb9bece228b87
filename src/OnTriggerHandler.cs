/*
 * Logs the name of each collider entering this object's trigger.
 */
using UnityEngine;

public class OnTriggerHandler : MonoBehaviour
{
    void OnTriggerEnter(Collider collider)
    {
        Debug.Log(collider.name);
    }
}
