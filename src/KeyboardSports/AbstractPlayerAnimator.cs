/*
 * Base for player animation components; subclasses implement Initialize, which receives a Player.
 */
namespace KeyboardSports
{
    using UnityEngine;
    public abstract class AbstractPlayerAnimator : MonoBehaviour
    {

        public abstract void Initialize(Player player);
    }
}
