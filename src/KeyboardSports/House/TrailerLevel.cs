/*
 * Scripts a fixed trailer scene on the keyboard. Initialize sets up the visualizer and the player
 * with Return as start key. It warps the player four units right of Return, aims it one unit right
 * of Return with path finding off, blocks four keys in the graph and fades the camera in.
 * GameSequence waits for arrival, then shows text1 until Return is pressed and sends the player to
 * Return. It then shows text2 until Space is pressed, walks the player to B and then Space, and
 * finally plays anim.
 */
namespace KeyboardSports.House
{
    using System.Collections;
    using UnityEngine;
    public class TrailerLevel : Level
    {
        [SerializeField] private Player player;
        [SerializeField] private KeyboardVisualizer KeyboardVisualizer;
        [SerializeField] private Stage livingRoom;

        private KeyboardGraph graph;
        private Keyboard keyboard;
        private Loader loader;
        private PlayerMovement playerMovement;
        private PlayerAnimator playerAnimator;

        public GameObject text1;
        public GameObject text2;
        public Animation anim;

        public override void Initialize(Keyboard keyboard)
        {
            text1.SetActive(false);
            text2.SetActive(false);
            this.keyboard = keyboard;
            this.KeyboardVisualizer.Initialize(keyboard, false);
            loader = FindObjectOfType<Loader>();

            graph = new KeyboardGraph(KeyboardVisualizer);
            player.Initialize(keyboard, KeyboardVisualizer, graph, KeyCode.Return);

            // These casts require the player's movement and animator to be PlayerMovement and
            // PlayerAnimator. Any other type throws InvalidCastException.
            playerMovement = (PlayerMovement)player.movement;
            playerAnimator = (PlayerAnimator)player.animator;
            Vector3 pos = KeyboardVisualizer.GetVisualKey(KeyCode.Return).transform.position;
            playerMovement.WarpTo(pos + Vector3.right * 4f);
            playerMovement.isUsingPathFinder = false;
            playerMovement.SetTargetPosition(pos + Vector3.right);
            // runSpeed stays 0 until GameSequence sets it after the opening three-second wait.
            playerMovement.runSpeed = 0f;
            playerAnimator.SetWalkState(0.1f);

            SetupGraph();
            CameraFader.Instance.SetBlack(false, true);
            StartCoroutine(GameSequence());
        }

        /// <summary>
        /// Marks T, Space, 8 and Backspace as not traversable. Path finding is turned on later in
        /// GameSequence, after text1 appears.
        /// </summary>
        private void SetupGraph()
        {
            graph.SetKeyTraversability(KeyboardVisualizer.GetVisualKey(KeyCode.T), false);
            graph.SetKeyTraversability(KeyboardVisualizer.GetVisualKey(KeyCode.Space), false);
            graph.SetKeyTraversability(KeyboardVisualizer.GetVisualKey(KeyCode.Alpha8), false);
            graph.SetKeyTraversability(KeyboardVisualizer.GetVisualKey(KeyCode.Backspace), false);
        }

        private IEnumerator GameSequence()
        {
            anim.Sample();
            yield return new WaitForSeconds(3f);
            anim.Sample();
            player.isAbleToMove = false;
            yield return null;
            // Both speed assignments happen in the same frame, so 4 is the speed in effect while
            // the loop below waits for arrival.
            playerMovement.runSpeed = 2.5f;
            playerAnimator.SetWalkState(0.1f);
            playerAnimator.canChangeState = false;
            playerMovement.runSpeed = 4f;
            playerAnimator.SetWalkState(0.1f);
            Vector3 target = KeyboardVisualizer.GetUnityKeyPosition(KeyCode.Return);
            
            while (!playerMovement.IsAtTarget)
            {
                yield return null;
            }

            playerAnimator.SetIdleState();
            text1.SetActive(true);

            playerMovement.isUsingPathFinder = true;
            Keyboard.Key key = null;
            // Stores the most recently pressed key from the keyboard model in key. The Space loop
            // below clears it whenever another key is pressed.
            KeyboardVisualizer.keyboard.OnKeyDown += k => key = k;
            bool isMovingToEnter = false;

            while (!isMovingToEnter)
            {
                // Return is read from Unity's Input each frame, not from the keyboard model's
                // event.
                if (Input.GetKeyDown(KeyCode.Return))
                {
                    player.movement.Target = KeyboardVisualizer.GetVisualKey(KeyCode.Return);
                    isMovingToEnter = true;
                }

                yield return null;
            }

            text1.SetActive(false);
            playerAnimator.canChangeState = true;
            player.isAbleToMove = true;

            // Waits until the player stands on Return.
            while (!player.movement.IsAtTarget)
            {
                yield return null;
            }

            player.isAbleToMove = true;

            bool isMovingToSpace = false;
            yield return new WaitForSeconds(3f);
            text2.SetActive(true);
            target = KeyboardVisualizer.GetUnityKeyPosition(KeyCode.Space);
            
            while (!isMovingToSpace)
            {
                // Any key other than Space pressed this frame clears key.
                if (Input.anyKeyDown && !Input.GetKeyDown(KeyCode.Space))
                {
                    key = null;
                }

                if (Input.GetKeyDown(KeyCode.Space))
                {
                    isMovingToSpace = true;
                    // Space first sends the player to B and takes control away from the player.
                    playerMovement.Target = KeyboardVisualizer.GetVisualKey(KeyCode.B);
                    player.isAbleToMove = false;
                }

                yield return null;
            }

            while (!player.movement.IsAtTarget)
            {
                yield return null;
            }
            
            // The last step to Space is taken with path finding off, and the animator is held in
            // its current state.
            playerMovement.isUsingPathFinder = false;
            playerMovement.Target = KeyboardVisualizer.GetVisualKey(KeyCode.Space);
            playerAnimator.canChangeState = false;
            // For one second the animator is turned toward Vector3.forward every frame. After
            // that, text2 is hidden and anim plays.
            float waitEndTime = Time.time + 1;

            while (Time.time < waitEndTime)
            {
                playerAnimator.LookTowards(Vector3.forward, false);
                yield return null;
            }

            text2.SetActive(false);
            anim.Play();
            yield return new WaitForSeconds(1f);
        }

        /// <summary>
        /// Walks the player to the position of Return's visual key, waits until IsAtTarget, then
        /// warps the player onto that key. It logs an error and stops if the visualizer has no
        /// Return key.
        /// </summary>
        private IEnumerator MovePlayer()
        {
            KeyboardVisualizer targetKv = KeyboardVisualizer;
            PlayerMovement movement = (PlayerMovement)player.movement;
            KeyboardVisualizer.VisualKey targetVk = targetKv.GetVisualKey(KeyCode.Return);

            if (targetVk == null)
            {
                Debug.LogError("Couldn't find entry key for target stage.");
                yield break;
            }

            Vector3 targetPos = targetVk.transform.position;
            movement.SetTargetPosition(targetPos);
            yield return new WaitUntil(() => movement.IsAtTarget);
            movement.WarpTo(targetVk);
        }
    }
}
