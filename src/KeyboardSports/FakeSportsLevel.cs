/*
 * Runs a scripted race level. Initialize builds the keyboard view, a separate graph and the
 * player, loads the music, and then starts GameSequence. GameSequence steps through the states and
 * waits on the Flags and EndWeightHit components. While the state is run or bad, LateUpdate
 * scrolls movingLevel, pushes the player, has the camera follow, and plays any camera shake.
 * ShakeCamera can also be called from outside the class. It opens a timed window, and LateUpdate
 * keeps jittering the camera until that window ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace KeyboardSports
{
    /// <summary>
    /// Fake sports level.
    /// State machine: wait -> run -> bad
    /// 
    /// Sequence:
    /// 1. Wait gamesequence: wait for initialize of player, fade in
    /// 2. countdown
    /// 3. run state
    /// 4. wait until the flags are picked up
    /// 5. wait until the end trigger is hit, shake camera and play end animation
    /// 6. fade out, stop the music and load the next scene.
    /// </summary>
    public class FakeSportsLevel : Level
    {
        /// <summary>
        /// Moved along +x by speed units per second in every LateUpdate of the run and bad states.
        /// </summary>
        [SerializeField]
        private Transform movingLevel;
        [SerializeField]
        private string musicPlaylist;
        [SerializeField]
        private TextMesh textCountdown;
        [SerializeField]
        private List<AudioClip> sfxReadySetGo;

        [SerializeField]
        private AudioClip sfxStartShot;
        [SerializeField]
        private AudioClip sfxHitflag;
        [SerializeField]
        private AudioClip sfxEndImpact;
        [SerializeField]
        private AudioClip sfxEndVoice;

        [SerializeField]
        private Animation endAnimation;
        [SerializeField, Multiline]
        private List<string> countDownSaying;

        [SerializeField]
        private Flags flags;
        [SerializeField]
        private EndWeightHit endTrigger;

        [SerializeField]
        private Player player;
        [SerializeField]
        private KeyboardVisualizer keyboardVisualizer;

        private PlayerMovement playerMovement;
        private PlayerFakeSportsAnimator playerAnimator;

        // state machine
        private State state = State.wait;
        /// <summary>
        /// In wait, LateUpdate does nothing. Run and bad both scroll and follow, but bad starts at
        /// the end impact, after speed and endRun have been set to 0.
        /// </summary>
        private enum State { wait, run, bad }

        private float cameraSpeed = 1f;
        [SerializeField]
        private float shakeDuration;
        [SerializeField]
        private float maxMagnitude;
        /// <summary>
        /// shakeCamera and screenShakeEnd together form the shake window. LateUpdate adds jitter
        /// while the flag is set and clears the flag once Time.time is past screenShakeEnd.
        /// </summary>
        private bool shakeCamera;
        private float screenShakeEnd;
        /// <summary>
        /// endRun scales the player's push and speed scales how fast the level scrolls. The end
        /// impact sets both to 0.
        /// </summary>
        private float speed = 4, endRun = 1;

        public CameraFollow cameraFollow;

        private KeyboardGraph graph;

        public override void Initialize(Keyboard keyboard)
        {
            base.Initialize(keyboard);
            // The visualizer is told not to build its own graph. The KeyboardGraph built from it
            // on the next line is the one handed to the player.
            keyboardVisualizer.Initialize(keyboard, createGraph: false);

            graph = new KeyboardGraph(keyboardVisualizer);
            player.Initialize(keyboard, keyboardVisualizer, graph, KeyCode.CapsLock);

            // These casts throw InvalidCastException unless the player's movement and animator are
            // of exactly these types.
            playerMovement = (PlayerMovement)player.movement;
            playerAnimator = (PlayerFakeSportsAnimator)player.animator;

            // The playlist is only loaded here. It starts playing during the countdown in
            // GameSequence.
            AudioManager.Instance.LoadPlaylistFromName(this.musicPlaylist);
            SetupGraph();

            // Started last because the coroutine's first steps use playerAnimator, which is
            // assigned above.
            StartCoroutine(GameSequence());
        }

        private void SetupGraph()
        {
        }

        private void LateUpdate()
        {
            if (state == State.run || state == State.bad)
            {
                // Pushes the player toward +x at 0.5 units per second while endRun is 1, and not
                // at all once endRun is 0.
                playerMovement.baseVelocity = (Vector3.right * (1 * 0.5f) * endRun);
                this.movingLevel.position += Vector3.right * speed * Time.deltaTime;

                cameraFollow.Follow();

                if (shakeCamera)
                {
                    // Each frame of the window moves the camera in a random direction by up to
                    // maxMagnitude. The offset is added to the camera's current position.
                    Camera.main.transform.position += Random.insideUnitSphere * Random.Range(0f, maxMagnitude);
                    if (Time.time > screenShakeEnd)
                        shakeCamera = false;
                }
            }
        }

        /// <summary>
        /// Camera Shake
        /// </summary>
        /// <param name="end">End is the end shake, this shake will shake more.</param>
        public void ShakeCamera(bool end = false)
        {
            // The end shake multiplies maxMagnitude by 6 for the rest of the level and always
            // restarts the window at four times shakeDuration. For example, a shakeDuration of 0.5
            // gives a 2-second shake.
            if (end)
            {
                maxMagnitude *= 6;
                shakeCamera = true;
                screenShakeEnd = Time.time + shakeDuration * 4f;
            }
            // A normal shake does not extend a window that is already open, so hits that come in
            // quick succession don't stretch it. After the end branch the flag is already set, so
            // this branch is skipped.
            if (!shakeCamera)
            {
                shakeCamera = true;
                screenShakeEnd = Time.time + shakeDuration;
            }
        }

        private IEnumerator GameSequence()
        {
            // not able to do anything
            state = State.wait;
            this.player.isAbleToMove = false;
            this.playerAnimator.canChangeState = false;
            playerAnimator.SetIdleState();

            yield return null;

            // fade in and count down
            CameraFader.Instance.SetBlack(false, true);

            // The 2.5 seconds are split into three equal beats of about 0.83 s each, placed
            // between the three countdown clips and the start shot.
            float totalTime = 2.5f;
            yield return new WaitForSeconds(0.3f);
            // A spatialBlend of 0 plays the clip fully in 2D, so the listener's position does not
            // change how loud it is.
            AudioManager.Instance.shortEffects.Play(sfxReadySetGo[0], (s) => s.spatialBlend = 0);
            yield return new WaitForSeconds(totalTime / 3);
            AudioManager.Instance.shortEffects.Play(sfxReadySetGo[1], (s) => s.spatialBlend = 0);

            AudioManager.Instance.StartPlaylistFromName(this.musicPlaylist);
            yield return new WaitForSeconds(totalTime / 3);
            AudioManager.Instance.shortEffects.Play(sfxReadySetGo[2], (s) => s.spatialBlend = 0);
            yield return new WaitForSeconds(totalTime / 3);
            Debug.Log("Bang");
            AudioManager.Instance.shortEffects.Play(sfxStartShot, (s) => s.spatialBlend = 0);
            yield return new WaitForSeconds(0.2f);
            yield return null;

            // GO!
            playerMovement.Clear();
            this.player.isAbleToMove = true;
            this.playerAnimator.canChangeState = true;
            playerMovement.Target = keyboardVisualizer.GetVisualKey(KeyCode.CapsLock);
            state = State.run;

            yield return new WaitForSeconds(totalTime / 3);

            // The countdown text is cleared one beat after the start.
            textCountdown.text = string.Empty;

            bool hasStartedRecordingGifs = false;
            float startRecordDistance = 8f;
            // Checks every frame until Flags reports that the player has touched it.
            while (!flags.didAttach)
            {
                if (!hasStartedRecordingGifs && Vector3.Distance(player.transform.position,
                    flags.transform.position) < startRecordDistance)
                {
                    hasStartedRecordingGifs = true;
                }

                yield return null;
            }


            AudioManager.Instance.shortEffects.Play(sfxHitflag, (s) =>
            {
                s.spatialBlend = 0;
                s.volume = 1;
            });
            // The new target is the key nearest to the player's current x on the L key's row (that
            // key's z). Player control is then turned off.
            var visualKeyL = keyboardVisualizer.GetVisualKey(KeyCode.L);
            var targetKeyPos = player.transform.position;
            targetKeyPos.z = visualKeyL.transform.position.z;
            playerMovement.Target = keyboardVisualizer.GetClosestKey(targetKeyPos);

            this.player.isAbleToMove = false;

            float blendSpeed = 1;
            // setPos is true when the player is already to the right of the H key. In that case
            // each frame moves the movement target toward H at 0.4 × blendSpeed units per second.
            bool setPos = playerMovement.transform.position.x >
                               keyboardVisualizer.GetVisualKey(KeyCode.H).transform.position.x;
            if (!setPos)
            {
                Debug.Log("Setting positino");
                blendSpeed = 8;
            }
            // Keeps looping while the end trigger is more than 11 units to the right of the F key
            // in x.
            while (this.endTrigger.transform.position.x -
                 this.keyboardVisualizer.GetVisualKey(KeyCode.F).transform.position.x > 11)
            {
                if (setPos)
                {
                    playerMovement.SetTargetPosition(Vector3.MoveTowards(playerMovement.transform.position,
                        keyboardVisualizer.GetVisualKey(KeyCode.H).transform.position, Time.deltaTime * 0.4f * blendSpeed));
                }
                yield return null;
            }

            // slight speed up
            float camSpeedStart = cameraFollow.tweenTime;
            // Over 3 seconds, the camera's tweenTime eases from its current value to 15, and the
            // run speed goes up by 20%.
            StartCoroutine(pTween.To(3, (t) =>
            {
                cameraFollow.tweenTime = Mathf.SmoothStep(camSpeedStart, 15, t);
            }));
            playerMovement.runSpeed *= 1.2f;
            // Keeps the same pull toward H until the end trigger reports a hit.
            while (!this.endTrigger.didHit)
            {
                if (setPos)
                {
                    playerMovement.SetTargetPosition(
                        Vector3.MoveTowards(
                        playerMovement.transform.position,
                        keyboardVisualizer.GetVisualKey(KeyCode.H).transform.position,
                        Time.deltaTime * 0.4f * blendSpeed)
                        );
                }
                yield return null;
            }

            // Play the end sequence of the animation
            ShakeCamera(end: true);
            AudioManager.Instance.shortEffects.Play(sfxEndImpact, (s) => s.spatialBlend = 0);
            endRun = 0;
            speed = 0f;
            playerAnimator.SetIdleState();
            playerAnimator.canChangeState = false;
            state = State.bad;
            // The push is zeroed here as well as through endRun, so it is already zero before the
            // next LateUpdate.
            playerMovement.baseVelocity = new Vector3(0, 0, 0);
            endAnimation.wrapMode = WrapMode.Once;
            endAnimation.Play();

            yield return new WaitForSeconds(0.2f);

            AudioManager.Instance.voices.Play(sfxEndVoice, (s) => s.spatialBlend = 0);

            yield return new WaitForSeconds(0.13f);

            // Fades to black about a third of a second after the impact.
            CameraFader.Instance.SetBlack(true, true);

            yield return new WaitForSeconds(1.5f);
            yield return new WaitForSeconds(1.2f);

            // Loads the scene with the next build index if there is one. In the last scene nothing
            // is loaded, and the screen stays black.
            int nextSceneIndex = SceneManager.GetActiveScene().buildIndex + 1;
            AudioManager.Instance.StopPlaylistFromName(this.musicPlaylist, 2);
            if (SceneManager.sceneCountInBuildSettings > nextSceneIndex)
                SceneManager.LoadScene(nextSceneIndex);

        }
    }
}
