/*
 * Runs a scripted supermarket level. Initialize sets up the keyboard visualizer, graph and player,
 * then starts GameSequence. The sequence blinks T and waits until the player has pressed T while
 * standing within 1 unit of it. It then attaches the tea to the player's head and tweens it into
 * place. Next it waits for endKey within 0.5 units, walks the player to moveOutPos, fades to black
 * and loads the next level. Meanwhile Update drives the door animation toward open near the
 * scanner and toward closed elsewhere.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Dev
{
    public class SupermarketLevel : Level
    {
        [SerializeField] private KeyboardLed ledControl;
        [SerializeField] private string musicPlaylist;

        [SerializeField] private Animator DoorAnimator;
        [SerializeField] private Transform DoorScanner;

        [SerializeField] private float DoorCloseSpeed = 1;

        [SerializeField] private KeyCode startKey = KeyCode.Return;
        [SerializeField] private KeyCode endKey = KeyCode.Return;

        [SerializeField] private Transform tea;

        [SerializeField] private Vector3 moveOutPos;

        [SerializeField] private AudioClip sfxPickupTea;

        private Player player;
        private KeyboardVisualizer keyboardVisualizer;
        private Keyboard keyboard;
        private KeyboardGraph graph;
        private float targetBlend;

        public override void Initialize(Keyboard keyboard)
        {
            base.Initialize(keyboard);
            AudioManager.Instance.LoadPlaylistFromName(musicPlaylist); // Loads the assigned playlist
            this.player = FindObjectOfType<Player>();
            this.keyboard = keyboard;

            keyboardVisualizer = FindObjectOfType<KeyboardVisualizer>();
            keyboardVisualizer.Initialize(keyboard);
            graph = new KeyboardGraph(keyboardVisualizer);
            player.Initialize(keyboard, keyboardVisualizer, graph, startKey);
            // The ignore setting is global, so Player and IgnorePlayer layers stay non-colliding
            // beyond this level unless reset.
            Physics.IgnoreLayerCollision((int) SRLayers.Player, (int) SRLayers.IgnorePlayer, true);

            StartCoroutine(GameSequence());
        }

        private void Update()
        {
            if (Vector3.Distance(player.transform.position, DoorScanner.position) > 5f)
            {
                targetBlend = 0f;
            }
            else
            {
                targetBlend = 1f;
            }

            // DoorBlend moves toward 0 or 1 at DoorCloseSpeed per second; with speed 1, a full
            // open or close takes one second.
            DoorAnimator.SetFloat("DoorBlend", Mathf.MoveTowards(DoorAnimator.GetFloat("DoorBlend"), targetBlend, Time.deltaTime * DoorCloseSpeed));
        }

        private IEnumerator GameSequence()
        {
            AudioManager.Instance.StartPlaylistFromName(musicPlaylist);

            yield return null;
            yield return null;

            CameraFader.Instance.SetBlack(false);
            player.isAbleToMove = true;
            var playerAnimator = player.animator as PlayerAnimator;
            playerAnimator.canChangeState = true;

            var tKey = keyboardVisualizer.GetVisualKey(KeyCode.T);
            ledControl.BlinkOn(tKey.key);

            var lastKey = default(KeyboardVisualizer.VisualKey);
            // lastKey is the most recently pressed key, not a key currently held.
            keyboard.OnKeyDown += k =>
            {
                lastKey = keyboardVisualizer.VisualKeyLookup[k];
            };

            // T must be the last key pressed; pressing any other key afterwards blocks the wait
            // until T is pressed again near it.
            yield return new WaitUntil(() => lastKey != null && lastKey == tKey && Vector3.Distance(player.transform.position, tKey.transform.position) < 1);

            ledControl.BlinkOff(tKey.key);
            AudioManager.Instance.shortEffects.Play(sfxPickupTea, _ => { });
            // SetParent keeps the tea's world position, so its local offset is nonzero at first
            // and is then eased to zero over 0.5 s with SmoothStep.
            tea.SetParent(player.HeadBone.Find("TeaPotPosition"));

            Vector3 teaStartPos = tea.localPosition;
            yield return StartCoroutine(pTween.To(0.5f, t =>
            {
                tea.localPosition = Vector3.Lerp(teaStartPos, Vector3.zero, Mathf.SmoothStep(0, 1, t));
            }));


            var endVk = keyboardVisualizer.GetVisualKey(endKey);

            yield return new WaitUntil(() => lastKey != null && lastKey == endVk && Vector3.Distance(player.transform.position, endVk.transform.position) < 0.5f);

            // Only the first collider found in the player's hierarchy is disabled.
            player.GetComponentInChildren<Collider>().enabled = false;

            AudioManager.Instance.StopPlaylistFromName(musicPlaylist, 4);

            yield return StartCoroutine(MovePlayerOut());

            CameraFader.Instance.SetBlack(true);

            yield return new WaitForSeconds(1f);

            NextLevel();

            yield return null;
        }

        private IEnumerator MovePlayerOut()
        {
            player.isAbleToMove = false;

            var movement = player.movement as PlayerMovement;
            // With the path finder off and movement cleared, the player heads straight for
            // moveOutPos; the coroutine ends when IsAtTarget turns true.
            movement.isUsingPathFinder = false;
            movement.Clear();
            movement.SetTargetPosition(moveOutPos);

            yield return new WaitUntil(() => movement.IsAtTarget);
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.red;
            
            // moveOutPos is a world position, drawn as a red sphere of radius 0.5 when the object
            // is selected.
            Gizmos.DrawSphere(moveOutPos, 0.5f);
        }
    }
}
