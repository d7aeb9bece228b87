/*
 * Uses the same setup and restart flow as the island level. After the fade-in and a one-second
 * pause, a coroutine fires a randomly chosen laser, waits a random time drawn from
 * shootingInterval, and repeats until the object is destroyed.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace KeyboardSports.Prototypes
{
	public class DoubleTipLaserLevel : Level
	{
		[SerializeField]
		private KeyboardVisualizer _keyboardVisualizer;

		[SerializeField]
		private KeyboardIslandPlayer[] players;

		[SerializeField]
		private LaserGun[] lasers;

		[SerializeField]
		private floatRange shootingInterval;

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

			float wait = 0;
			while (true)
			{
				// The int overload of Random.Range excludes its upper bound, so every index is
				// valid; lasers needs at least one entry.
				var chosenOne = lasers[Random.Range(0, lasers.Length)];
				chosenOne.Shoot();

				wait = Random.Range(shootingInterval.min, shootingInterval.max);

				yield return new WaitForSeconds(wait);
			}
		}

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
				// When more than one player is dead, the last one in array order gets the camera
				// circle.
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
