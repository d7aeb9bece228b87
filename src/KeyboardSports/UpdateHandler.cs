/*
 * Relays Unity's per-frame Update to OnUpdate subscribers, but only while this GameObject is
 * itself active.
 */
using UnityEngine;

namespace KeyboardSports
{
    public class UpdateHandler : MonoBehaviour
    {
        public delegate void OnUpdateDelegate();
        public event OnUpdateDelegate OnUpdate;

        public void Update()
        {
            if (OnUpdate != null && this.gameObject.activeSelf)
            {
                OnUpdate();
            }
        }
    }
}
