/*
 * Runs the trophy cleaning level. Initialize finds the scene's player, speech bubble and keyboard
 * visualizer. It builds a KeyboardGraph from the visualizer, hands these to the player along with
 * startKey, and starts GameSequence. The sequence shows the first saying, keeps the player still
 * for one second, then repeats the middle sayings every sayingFrequency seconds until
 * CleanedTrophiesCounter reports clean. It then shows the last saying and calls NextLevel five
 * seconds later.
 */
namespace KeyboardSports.Dev
{
    using KeyboardSports.House;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    [RequireComponent(typeof(CleanedTrophiesCounter))]
    public class TrophyRoomLevel : Level
    {
        [SerializeField]
        private float sayingFrequency = 5f;
        [SerializeField, Multiline]
        private List<string> sayings;
        [SerializeField]
        private KeyCode startKey;

        private CleanedTrophiesCounter progressCounter;
        private Player player;
        private SpeechBubble speech;

        private KeyboardVisualizer keyboardVisualizer;
        private KeyboardGraph graph;

        public override void Initialize(Keyboard keyboard)
        {
            base.Initialize(keyboard);

            player = FindObjectOfType<Player>();
            speech = FindObjectOfType<SpeechBubble>();
            speech.Initialize();

            keyboardVisualizer = FindObjectOfType<KeyboardVisualizer>();
            progressCounter = GetComponent<CleanedTrophiesCounter>();
            keyboardVisualizer.Initialize(keyboard, false);
            graph = new KeyboardGraph(keyboardVisualizer);
            player.Initialize(keyboard, keyboardVisualizer, graph, startKey);

            StartCoroutine(GameSequence());
        }

        private IEnumerator GameSequence()
        {
            player.isAbleToMove = false;
            // sayings must hold at least one entry, because index 0 is the opening line.
            speech.Say(sayings[0], false, 2.5f, false);
            yield return new WaitForSeconds(1f);
            player.isAbleToMove = true;
            float time = Time.time;
            int index = 1;

            while (!progressCounter.IsClean())
            {
                if (Time.time - time > sayingFrequency)
                {
                    speech.Say(sayings[index], false, 2.5f, false);

                    // The cycle skips index 0. With four sayings the order is 1, 2, 3, 1, and so
                    // on, so the last entry, which is also the closing line, appears in the cycle.
                    index = (index + 1) % sayings.Count;

                    if (index == 0)
                    {
                        index++;
                    }

                    // The timer restarts only when a saying is spoken, so sayings are spaced by at
                    // least sayingFrequency seconds.
                    time = Time.time;
                }

                yield return null;
            }

            speech.Say(sayings[sayings.Count - 1], false, 2.5f, false);
            yield return new WaitForSeconds(5f);
            NextLevel();
        }
    }
}
