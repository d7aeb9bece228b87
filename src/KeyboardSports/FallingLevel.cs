/*
 * Runs a short level that waits for a key press. Initialize sets up the keyboard view, a separate
 * graph and the player, places the player five units to the right of the Return key without
 * pathfinding, and starts GameSequence. The sequence waits one second, walks the player to H,
 * gives control back with the falling animation, and then polls every frame until the last key
 * pressed is S. At that point it calls NextLevel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports
{
    public class FallingLevel : Level
    {

        [SerializeField]
        private Player player;
        [SerializeField]
        private KeyboardVisualizer keyboardVisualizer;

        private PlayerMovement playerMovement;
        private PlayerAnimator playerAnimator;
        private KeyboardGraph graph;

        public override void Initialize(Keyboard keyboard)
        {
            base.Initialize(keyboard);
            keyboardVisualizer.Initialize(keyboard, createGraph: false);

            graph = new KeyboardGraph(keyboardVisualizer);
            player.Initialize(keyboard, keyboardVisualizer, graph, KeyCode.Return);

            // These casts throw InvalidCastException unless the player's movement and animator are
            // of exactly these types.
            playerMovement = (PlayerMovement)player.movement;
            playerAnimator = (PlayerAnimator)player.animator;

            // Set player to pos
            var startPoss = keyboardVisualizer.GetVisualKey(KeyCode.Return).transform.position;
            playerMovement.WarpTo(startPoss + (Vector3.right * 5));
            playerMovement.isUsingPathFinder = false;
            playerAnimator.SetWalkState(0.1f);
            StartCoroutine(GameSequence());
        }

        private IEnumerator GameSequence()
        {
            yield return new WaitForSeconds(1f);
            playerMovement.Target = keyboardVisualizer.GetVisualKey(KeyCode.H);
            // Checks every frame until the movement reports that the player has arrived.
            while (!playerMovement.IsAtTarget)
            {
                yield return null;
            }
            this.player.isAbleToMove = true;
            playerAnimator.SetFallingState(false, 0.5f);

            bool gotBothSkis = false;
            
            Keyboard.Key key = null;
            // A handler is added to the key event once, before this loop, and is never
            // removed.
            keyboardVisualizer.keyboard.OnKeyDown += (k) =>
            {
                // key keeps only the most recent key pressed, so an earlier press of S is lost if
                // any other key is pressed before the loop checks it.
                key = k;
            };

            while (!gotBothSkis)
            {
                // key stays null on this check until the handler fires on a key press.
                if (key != null && key.unitycodeValue == KeyboardInput.UnitycodeToFalseScancode(KeyCode.S))
                {
                    gotBothSkis = true;
                }


                yield return null;
            }

            NextLevel();
        }
    }
}
