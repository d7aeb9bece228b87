/*
 * Waits for the trigger key to be pressed while the player stands near this object. It then tweens
 * the object onto _pickupTarget, parents it there and fires OnPicked. Nothing happens until
 * Initialize supplies the keyboard visualizer and player and starts the check coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace KeyboardSports.Prototypes
{
    public class KeyPickup : MonoBehaviour
    {
        [SerializeField]
        KeyCode TriggerKey = KeyCode.T;
        [SerializeField]
        float _pickupDistance = 2f;
        [SerializeField]
        UnityEvent OnPicked;
        [SerializeField]
        Transform _pickupTarget;
        
        KeyboardVisualizer _keyboard;
        [SerializeField]
        float lerpDuration = 0.5f;
        bool pickedUp;
        Player _player;

        public void Initialize(KeyboardVisualizer keyboard, Player player)
        {
            _keyboard = keyboard;
            pickedUp = false;
            _player = player;
            StartCoroutine(CheckPickup());
        }

        public IEnumerator CheckPickup()
        {
            Keyboard.Key lastKey = null;
            // lastKey holds only the most recent key down. A trigger key pressed while out of
            // range still counts once the player walks within range, as long as no other key was
            // pressed since.
            _keyboard.keyboard.OnKeyDown += delegate (Keyboard.Key k) { lastKey = k; };
            yield return new WaitUntil(() => lastKey != null && lastKey.unitycodeValue == KeyboardInput.UnitycodeToFalseScancode(TriggerKey) && (Vector3.Distance(_player.transform.position, transform.position) < _pickupDistance));
            // The start point is captured once, while _pickupTarget.position is read on every
            // tween step, so the object follows a target that moves during the lerp.
            Vector3 startPos = transform.position;
            yield return StartCoroutine(pTween.To(lerpDuration, (float t) => { transform.position = Vector3.Lerp(startPos, _pickupTarget.position, t); }));
            // After parenting, zeroing the local position and angles snaps the object exactly onto
            // the target's pivot and orientation.
            transform.parent = _pickupTarget;
            transform.localPosition = Vector3.zero;
            transform.localEulerAngles = Vector3.zero;
            if (OnPicked != null)
                OnPicked.Invoke();
        }
    }
}
