/*
 * Opens a door's animator when a Player-tagged rigidbody enters its trigger, and closes it on exit
 * unless stayOpen is set. The Animator comes from the field, or from this object if the field is
 * empty. The StayOpen flag is passed to the animator once at Start.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public class ExitDoor : MonoBehaviour
    {
        [SerializeField]
        Animator _anim;
        [SerializeField]
        bool stayOpen;

        private void Start()
        {
            if (_anim == null)
            {
                _anim = GetComponent<Animator>();
            }

            _anim.SetBool("StayOpen", stayOpen);
        }

        private void OnTriggerEnter(Collider other)
        {
            // The check uses the collider's attached rigidbody, so child colliders of the player
            // count. Colliders with no rigidbody are ignored.
            if (other.attachedRigidbody != null && other.attachedRigidbody.gameObject.tag == "Player")
            {
                Open();
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (!stayOpen && other.attachedRigidbody != null && other.attachedRigidbody.gameObject.tag == "Player") 
            {
                Close();
            }
        }

        public void Open()
        {
            _anim.SetBool("Open", true);
        }
        public void Close()
        {
            _anim.SetBool("Open", false);
        }
    }

}
