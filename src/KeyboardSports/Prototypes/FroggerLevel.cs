/*
 * Sets up a Frogger-style level on the keyboard and reloads it on failure. Initialize marks the
 * configured keys as blocked in the visualizer's graph and places the player. It then enables the
 * player's input, applies the animator setting and starts a sequence that clears the black screen
 * one frame later. Restart ignores repeat calls, freezes input, closes a camera circle on the
 * player and reloads the active scene after a short tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static KeyboardSports.Keyboard;
using UnityEngine.SceneManagement;

namespace KeyboardSports.Prototypes
{
	public class FroggerLevel : Level
	{
		[SerializeField]
		private KeyboardVisualizer _keyboardVisualizer;
		[SerializeField]
		private FroggerPlayer _player;
		[SerializeField]
		private KeyCode[] _nonTraversableKeys;

		[SerializeField]
		private bool playerAnimCanChangeState = true;

		private bool restarting = false;

		public override void Initialize(Keyboard keyboard)
		{
			_keyboardVisualizer.Initialize(keyboard, true);
			SetupGraph(_keyboardVisualizer);
			// KeyCode.None makes the player keep its current transform position instead of
			// snapping to a key.
			_player.Initialize(_keyboardVisualizer, KeyCode.None);
			_player.IgnoreInput = false;
			PlayerAnimator anim = _player.Animator;
			anim.CanChangeState = playerAnimCanChangeState;
			StartCoroutine(GameSequence());
		}

		private void SetupGraph(KeyboardVisualizer kv)
		{
			foreach(KeyCode key in _nonTraversableKeys)
			{
				_keyboardVisualizer.Graph.SetKeyTraversability(kv.GetVisualKey(key), false);
			}
		}

		private IEnumerator GameSequence()
		{
			yield return null;
			CameraFader.Instance.SetBlack(false, true);
			Key key = null;

			_keyboardVisualizer.keyboard.OnKeyDown += delegate(Key k) {key = k;};
		}

		public void Restart()
		{
			// The flag is never cleared here, so calls made while the circle closes do nothing
			// until the scene reload replaces this object.
			if(restarting) { return; }
			restarting = true;

			_player.IgnoreInput = true;
			CameraFader.Instance.CloseCircle(_player.transform.position, Vector3.zero, 0.65f);

			StartCoroutine(
				pTween.Then(
					pTween.To(0.7f, delegate(float t){}),
					delegate
					{
						string activeSceneName = SceneManager.GetActiveScene().name;
						SceneManager.LoadScene(activeSceneName);
					})
			);
		}
	}
}
