using UnityEngine;

namespace KeyboardSports.Prototypes
{
    /// <summary>
    /// This class is meant to contain any logic relevant to descripting proper movement for a prototype game.
    /// </summary>
    public abstract class Movement2D : MonoBehaviour
    {
        /// <summary>
        /// Shared tolerance for position comparisons in movement implementations.
        /// </summary>
        public const float EPSILON = 0.01f;

        /// <summary>
        /// A start can come either from a visual key or from a raw position, each with an initial
        /// facing.
        /// </summary>
        public abstract void Initialize(KeyboardVisualizer keyboardVisualizer, KeyboardVisualizer.VisualKey startKey, Vector3 forward);
        public abstract void Initialize(KeyboardVisualizer keyboardVisualizer, Vector3 startPosition, Vector3 forward);

        public abstract void OnKeyDown(KeyboardVisualizer.VisualKey vk);
        public abstract void OnKey(KeyboardVisualizer.VisualKey vk);
        public abstract void OnKeyUp(KeyboardVisualizer.VisualKey vk);

        /// <summary>
        /// Teleport moves directly to a key or position with a new facing, unlike the continuous
        /// key callbacks.
        /// </summary>
        public abstract void Teleport(KeyboardVisualizer.VisualKey vk, Vector3 lookDir);
        public abstract void Teleport(Vector3 position, Vector3 lookDir);
        public abstract void Stop();
    }
}
