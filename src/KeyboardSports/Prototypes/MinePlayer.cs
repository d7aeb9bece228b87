/*
 * Passes key presses and releases on to the mine cart while canMove is true, translating each
 * keyboard key to its visual key, and advances the cart on every physics step.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public class MinePlayer : Player
    {
        public MineCart cart;
        public bool canMove;

        Rigidbody rigidbody;

        /// <summary>
        /// The cart is initialized here, so it needs no setup of its own before FixedUpdate runs.
        /// </summary>
        public override void Initialize(KeyboardVisualizer keyboardVisualizer, KeyCode startKey = KeyCode.None)
        {
            base.Initialize(keyboardVisualizer, startKey);
            rigidbody = GetComponent<Rigidbody>();
            cart.Initialize();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        public override void KeyDownHandler(Keyboard.Key key)
        {
            base.KeyDownHandler(key);
            if(canMove)
            {
                KeyboardVisualizer.VisualKey vk = _keyboardVisualizer.VisualKeyLookup[key];
                cart.KeyDown(vk);
            }
        }

        public override void KeyUpHandler(Keyboard.Key key)
        {
            base.KeyUpHandler(key);
            if (canMove)
            {
                KeyboardVisualizer.VisualKey vk = _keyboardVisualizer.VisualKeyLookup[key];
                cart.KeyUp(vk);
            }
        }

        public void FixedUpdate()
        {
            // Read inside FixedUpdate, Time.deltaTime gives Unity's fixed timestep, so the cart
            // advances in fixed increments.
            cart.MoveCart(Time.deltaTime);
        }
    }
}
