/*
 * Sets up a two-player island level. Initialize prepares the keyboard visualizer and every player
 * at its scene position, enables input and animation changes, and fades the camera in one frame
 * later. Restart frames the dead player with a closing circle before reloading the scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace KeyboardSports.Prototypes
{
	public class DoubleTipIslandsLevel : Level
	{
		[SerializeField]
		private KeyboardVisualizer _keyboardVisualizer;

		[SerializeField]
		private KeyboardIslandPlayer[] players;

		public override void Initialize(Keyboard keyboard)
		{
			_keyboardVisualizer.Initialize(keyboard, true);
			foreach (KeyboardIslandPlayer ply in players)
			{
				ply.Initialize(_keyboardVisualizer, KeyCode.None);
				ply.IgnoreInput = false;

				var anim = ply.Animator;
				anim.CanChangeState = true;
			}

			StartCoroutine(GameSequence());
		}

		private System.Collections.IEnumerator GameSequence()
		{
			yield return null;

			CameraFader.Instance.SetBlack(false, true);

			yield return new WaitForSeconds(1);
		}

		/// <summary>
		/// This flag lets only the first Restart call run; the scene reload rebuilds this object,
		/// so the flag is never cleared.
		/// </summary>
		private bool restarting;

		public void Restart()
		{
			if (restarting)
			{
				return;
			}

			restarting = true;

			var target = (Transform)null;
			foreach (var item in players)
			{
				item.IgnoreInput = true;
				if (item.GetComponent<Killable>().dead)
				{
					target = item.transform;
				}
			}

			CameraFader.Instance.CloseCircle(target.position, Vector3.zero, 0.65f);

			StartCoroutine(
				pTween.Then(
					pTween.To(0.65f, (t) => { }),
					() =>
					{
						SceneManager.LoadScene(SceneManager.GetActiveScene().name);
					}
				)
			);
		}
	}
}
