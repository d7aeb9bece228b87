/*
 * A minimal level: it sets up the visualizer, graph and player on Return with movement and
 * animation changes allowed, then starts GameSequence. One frame later, that sequence clears the
 * black screen and subscribes a handler that stores each pressed key in a local.
 */
namespace KeyboardSports
{
	using KeyboardSports;
	using UnityEngine;
	using System.Collections;

	public class EmptyLevel : Level 
	{		
		[SerializeField]
		private KeyboardVisualizer _keyboardVisualizer;

		[SerializeField]
		private Player _player;

		private KeyboardGraph _navGraph;

		public override void Initialize(Keyboard keyboard) 
		{
			_keyboardVisualizer.Initialize(keyboard, false);
			_navGraph = new KeyboardGraph(_keyboardVisualizer);
			_player.Initialize(keyboard, _keyboardVisualizer, _navGraph, KeyCode.Return);
			_player.isAbleToMove = true;
			_player.isAbleToMove = true;

			var animator = (PlayerAnimator) _player.animator;
			animator.canChangeState = true;

			StartCoroutine(GameSequence());
		}

		IEnumerator GameSequence()
		{
            // The sequence waits one frame before fading in.
            yield return null;

            // --- Fade in ---

            CameraFader.Instance.SetBlack(false);

			Keyboard.Key key = null;
			_keyboardVisualizer.keyboard.OnKeyDown += delegate(Keyboard.Key k)
			{
				key = k;
			};
		}
	}
}
