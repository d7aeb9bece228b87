/*
 * Sets up a keyboard level. It initializes the visualizer with the given keyboard, marks each
 * listed key as non-traversable in its graph, and initializes the player with no start key and
 * with input enabled. It then starts a coroutine that waits one frame and clears the camera fade.
 * Restart fades out around the player and reloads the active scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace KeyboardSports.Prototypes
{
	public class BaseLevel : Level
	{
		[SerializeField] KeyboardVisualizer _keyboardVisualizer;

		[SerializeField] WalkPlayer _player;
		[SerializeField] KeyCode[] _nonTraversableKeys;

		[SerializeField] bool playerAnimCanChangeState = true;

		public override void Initialize(Keyboard keyboard)
		{
			_keyboardVisualizer.Initialize(keyboard, true);
			SetupGraph(_keyboardVisualizer);

			_player.Initialize(_keyboardVisualizer, KeyCode.None);
			
			_player.IgnoreInput = false;
			PlayerAnimator animator = _player.Animator;
			animator.CanChangeState = playerAnimCanChangeState;

			StartCoroutine(GameSequence());
		}
		void SetupGraph(KeyboardVisualizer kv)
		{
			foreach (KeyCode keyCode in _nonTraversableKeys)
			{
				_keyboardVisualizer.Graph.SetKeyTraversability(kv.GetVisualKey(keyCode), false);
			}
		}
		IEnumerator GameSequence()
		{
			// Waits one frame, so the fade is cleared after Initialize has returned.
			yield return null;
			CameraFader.Instance.SetBlack(false, true);

			Keyboard.Key key = null;
			_keyboardVisualizer.keyboard.OnKeyDown += k => { key = k; };
		}
		bool restarting = false;
		public void Restart()
		{
			// The flag is never reset; a non-additive scene reload replaces this object, so
			// repeated calls during the fade start only one reload.
			if (restarting) return;
			restarting = true;
			_player.IgnoreInput = true;
			CameraFader.Instance.CloseCircle(_player.transform.position, Vector3.zero, 0.65f);
			StartCoroutine(pTween.Then(
				pTween.To(.7f, t => { }),
				() =>
				{
					SceneManager.LoadScene(SceneManager.GetActiveScene().name);
				}
			));
		}
	}
}
