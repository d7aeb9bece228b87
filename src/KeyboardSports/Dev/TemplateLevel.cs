/*
 * The template level is a starter. Initialize finds the scene's player, speech bubble and keyboard
 * visualizer, builds a navigation graph, initializes the player and starts GameSequence.
 * GameSequence disables movement, warps the player onto the Return key and then re-enables
 * movement.
 */
namespace KeyboardSports.Dev
{
	using System.Collections;
	using System.Collections.Generic;

	using UnityEngine;

	using KeyboardSports;
	using Skating;

	[RequireComponent(typeof(SceneLoader))]
	public class TemplateLevel : Level
	{
        [SerializeField]
        private List<string> sayings;

        [SerializeField]
        private KeyCode startKey = KeyCode.Return;

		private Player player;
		private SpeechBubble speech;
		private KeyboardVisualizer keyboardVisualizer;
		private SceneLoader sceneLoader;
		private KeyboardGraph graph;


		public override void Initialize(Keyboard keyboard) 
		{
			base.Initialize(keyboard);

			this.player = FindObjectOfType<Player>();
			this.speech = FindObjectOfType<SpeechBubble>();
			this.keyboardVisualizer = FindObjectOfType<KeyboardVisualizer>();

			this.sceneLoader = GetComponent<SceneLoader>();

			this.keyboardVisualizer.Initialize(keyboard, false);
			this.graph = new KeyboardGraph(this.keyboardVisualizer);

			this.player.Initialize(keyboard, this.keyboardVisualizer, this.graph, startKey);

			StartCoroutine(GameSequence());
		}

		IEnumerator GameSequence()
		{
            player.isAbleToMove = false;

            // This local shadows the serialized startKey field and always looks up Return.
            var startKey = this.keyboardVisualizer.GetVisualKey(KeyCode.Return);
            if (startKey == null)
            {
                Debug.LogError("Keyboard layout doesn't contain necessary keys.");
                // If the layout has no Return key, the sequence stops here and movement stays
                // disabled.
                yield break;
            }

            this.player.movement.WarpTo(startKey);

            player.isAbleToMove = true;
        }
	}
}
