/*
 * Base class for keyboard-driven players. It listens to the keyboard's key events and records the
 * last key, whether that key is still held, and when the press began. Both Initialize overloads
 * ignore their start argument and only rebind the events.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes
{
	public class Player : MonoBehaviour
	{
		protected Keyboard _keyboard;
		protected KeyboardVisualizer _keyboardVisualizer;

		public Keyboard.Key LastKey;
		public bool IsHoldingDownLastKey;

		protected float lastKeyDownTime = float.NegativeInfinity;

		public virtual void Initialize(KeyboardVisualizer keyboardVisualizer, Vector3 startPos)
		{
			Initialize(keyboardVisualizer);
		}

		public virtual void Initialize(KeyboardVisualizer keyboardVisualizer, KeyCode startKey)
		{
			Initialize(keyboardVisualizer);
		}

		public void Initialize(KeyboardVisualizer keyboardVisualizer)
		{
			// Unsubscribing from any earlier keyboard first keeps a second Initialize from adding
			// the handlers twice.
			if (_keyboard != null)
			{
				_keyboard.OnKeyDown -= KeyDownHandler;
				_keyboard.OnKeyUp -= KeyUpHandler;
			}

			_keyboard = keyboardVisualizer.keyboard;
			_keyboardVisualizer = keyboardVisualizer;
			_keyboard.OnKeyDown += KeyDownHandler;
			_keyboard.OnKeyUp += KeyUpHandler;
		}

		protected virtual void OnDisable()
		{
			if (_keyboard != null)
			{
				_keyboard.OnKeyDown -= KeyDownHandler;
				_keyboard.OnKeyUp -= KeyUpHandler;
			}
		}

		public virtual void KeyDownHandler(Keyboard.Key key)
		{
			// A repeated key-down for the key already held keeps the original press time, which
			// WalkPlayer's crouch delay measures from.
			if(!IsHoldingDownLastKey || key != LastKey)
			{
				lastKeyDownTime = Time.time;
			}

			IsHoldingDownLastKey = true;
			LastKey = key;
		}

		public virtual void KeyUpHandler(Keyboard.Key key)
		{
			// Releasing a key other than the last one leaves the hold flag set.
			if (LastKey == key)
			{
				IsHoldingDownLastKey = false;
			}
		}
	}
}
