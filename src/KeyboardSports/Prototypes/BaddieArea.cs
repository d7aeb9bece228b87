/*
 * Trigger zone that wakes its listed baddies when a rigidbody tagged Player enters, giving each
 * the player transform. IsClear is true only when every listed baddie is dead, and also for an
 * empty list.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes
{
public class BaddieArea : MonoBehaviour
{
    public Baddie[] areaBaddies;

    public bool IsClear {
        get {
            foreach(var baddie in areaBaddies) {
                if(!baddie.dead) {
                    return false;
                }
            }
            return true;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.attachedRigidbody != null && other.attachedRigidbody.gameObject.tag == "Player") {
            foreach(var baddie in areaBaddies) {
                baddie.Initialize(other.attachedRigidbody.transform);
            }
        }
    }
}
}
