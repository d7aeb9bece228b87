using UnityEngine;

namespace KeyboardSports
{
    /// <summary>
    /// Base movement for players and AI that move over the keyboard graph toward a target key.
    /// </summary>
    public abstract class AbstractPlayerMovement : MonoBehaviour
    {
        public Vector3 MoveDir;
        public float runSpeed;
        public abstract KeyboardVisualizer.VisualKey Target { get; set; }

        // Implementations of abstract must set the target key and initialize. May want to pass in stats in this way to have different types of AI.
        public abstract void Initialize(KeyboardVisualizer kv, KeyboardGraph levelGraph,
                                        KeyCode startKey = KeyCode.None);

        public bool IsAtTarget
        {
            set;
            get;
        }

        public virtual void WarpTo(KeyboardVisualizer.VisualKey vk)
        {
            Vector3 targetPos = vk.transform.position;
            // y is forced to 0, so warping to a key puts the body on the ground plane whatever the
            // key's height.
            targetPos.y = 0f;

            this.transform.position = targetPos;

            this.IsAtTarget = true;
        }

        public virtual void WarpTo(Vector3 position)
        {
            this.transform.position = position;
            this.IsAtTarget = true;
        }

        /// <summary>
        /// The base does nothing but log. Subclasses are expected to override it.
        /// </summary>
        public virtual void Reset()
        {
            Debug.Log(
                "AbstractPlayer movement Reset method doesn't do anything. You need to override it.");
        }
    }
}
