/*
 * Title screen level. Initialize sets up the serialized visualizer, graph and player (start key
 * LeftShift), marks keys near notTraversableKeys and Backspace as untraversable, and starts
 * GameSequence. The sequence fades in, blinks Return and waits for a Return key event. It then
 * disables player control, raises run speed by 2, starts the menu_to_sport transition, and waits
 * for the player to come within 1.5 units of Return. Finally it walks the player to moveOutPos,
 * fades out, stops the music and loads the next level after 2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace KeyboardSports
{
    public class TitleLevel : Level
    {
        [SerializeField] private KeyboardLed ledControl;
        [SerializeField] private string musicPlaylist;
        [SerializeField] private KeyboardVisualizer KeyboardVisualizer;
        [SerializeField] private Player player;
        [SerializeField] private Transform moveOutPos;
        [SerializeField] List<Vector3> notTraversableKeys;
        
        KeyboardGraph graph;
        KeyboardVisualizer.VisualKey endKey;

        public override void Initialize(Keyboard keyboard)
        {
            base.Initialize(keyboard);

            PlayerPrefs.DeleteKey(NoEscapeLevel.playedIntroPref);

            this.KeyboardVisualizer.Initialize(keyboard);

            AudioManager.Instance.LoadPlaylistFromName(musicPlaylist); // Loads the assigned playlist

            graph = new KeyboardGraph(this.KeyboardVisualizer);
            player.Initialize(keyboard, this.KeyboardVisualizer, graph, KeyCode.LeftShift);
            player.isAbleToMove = true;
            var playerAnimator = player.animator as PlayerAnimator;
            playerAnimator.canChangeState = true;

            endKey = this.KeyboardVisualizer.GetVisualKey(KeyCode.Return);


            SetupGraph();

            PlayerPrefs.DeleteKey(NoEscapeLevel.playedIntroPref);
            StartCoroutine(GameSequence());
        }

        void SetupGraph()
        {
            foreach (var pos in notTraversableKeys)
            {
                var vk = this.KeyboardVisualizer.GetClosestKey(pos);

                // Return is skipped even if a listed position lies nearest to it, so the exit key
                // stays reachable.
                if (vk.key != endKey.key)
                {
                    graph.SetKeyTraversability(vk, false);
                }
            }
            graph.SetKeyTraversability(this.KeyboardVisualizer.GetVisualKey(KeyCode.Backspace), false);
        }

        IEnumerator EnableSound()
        {
            // Both the keyboard event and Input.anyKeyDown start the playlist; removing the
            // handler a second time has no effect.
            KeyboardVisualizer.keyboard.OnKeyDown += EnableSoundWithNativeKey;

            yield return new WaitUntil(() => Input.anyKeyDown);

            AudioManager.Instance.StartPlaylistFromName(musicPlaylist);

            KeyboardVisualizer.keyboard.OnKeyDown -= EnableSoundWithNativeKey;
        }
        private void EnableSoundWithNativeKey(Keyboard.Key key)
        {
            AudioManager.Instance.StartPlaylistFromName(musicPlaylist);
            KeyboardVisualizer.keyboard.OnKeyDown -= EnableSoundWithNativeKey;
        }


        IEnumerator GameSequence()
        {
            yield return null;

            if(!Settings.Instance.startMusicInSplash )
            {
                // Without startMusicInSplash, music waits for the first key press.
                StartCoroutine(EnableSound());
            }

            CameraFader.Instance.SetBlack(false);

            ledControl.BlinkOn(endKey.key);

            // key holds the latest pressed key. The lambda stays subscribed, so any later key
            // replaces it.
            var key = (Keyboard.Key)default;

            KeyboardVisualizer.keyboard.OnKeyDown += k => 
            { 
                key = k; 
            };

            // Comparing unitycodeValue with Return's converted code means only a Return press ends
            // the wait.
            yield return new WaitUntil(() => key != null && key.unitycodeValue == KeyboardInput.UnitycodeToFalseScancode(KeyCode.Return));

            player.isAbleToMove = false;
            // The extra 2 stays on runSpeed, since nothing here removes it.
            player.movement.runSpeed += 2.0f;

            AudioManager.Instance.StartTransition("menu_to_sport");

            yield return new WaitUntil(() => Vector3.Distance(player.transform.position, endKey.transform.position) < 1.5f);

            yield return StartCoroutine(MovePlayerOut());
            CameraFader.Instance.SetBlack(true);


            AudioManager.Instance.StopPlaylistFromName(musicPlaylist, 4);

            yield return new WaitForSeconds(2f);
            NextLevel();
        }

        IEnumerator MovePlayerOut()
        {
            player.isAbleToMove = false;

            var movement = player.movement as PlayerMovement;
            movement.isUsingPathFinder = false;
            movement.Clear();
            movement.SetTargetPosition(moveOutPos.position);

            yield return new WaitUntil(() => movement.IsAtTarget);
        }

        private void Update()
        {

        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            // Draws a 1x1 outline on the XZ plane at each untraversable position.
            foreach (var pos in notTraversableKeys)
            {
                DrawXZRectangle(pos, 1, 1);
            }
        }


        void DrawXZRectangle(Vector3 center, float xSize, float zSize)
        {
            float halfX = xSize / 2f;
            float halfZ = zSize / 2f;

            // For center (0,0,0) and sizes 1, this gives topLeft (-0.5,0,0.5), bottomLeft
            // (-0.5,0,-0.5), bottomRight (0.5,0,-0.5) and topRight (0.5,0,0.5).
            Vector3 topLeft = center - Vector3.right * halfX + Vector3.forward * halfZ;
            Vector3 bottomLeft = topLeft - Vector3.forward * zSize;
            Vector3 bottomRight = bottomLeft + Vector3.right * xSize;
            Vector3 topRight = topLeft + Vector3.right * xSize;

            Gizmos.DrawLine(topLeft, topRight);
            Gizmos.DrawLine(topLeft, bottomLeft);
            Gizmos.DrawLine(bottomLeft, bottomRight);
            Gizmos.DrawLine(topRight, bottomRight);
        }
    }
}
