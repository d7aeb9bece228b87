/*
 * Runs the skiing level as a restartable coroutine. Initialize sets up music, the keyboard
 * visualizer and the player, blacks out the screen and starts GameSequence. Each run may play a
 * scripted landing cutscene, points the SkiController at the Space key, may show the QWERTY
 * tutorial with a speech bubble, then waits until the controller reports the end or a crash.
 * Finishing loads the next level; crashing closes the screen circle and Reset restarts the
 * sequence from startPosition. Update advances tutorial phases and moves startPosition forward
 * past checkpoints, which decides where a crash restarts and whether the cutscene replays.
 */
using KeyboardSports;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Skiing
{
    public class SkiingLevel : Level
    {
        [SerializeField]
        private string musicPlaylist;

        [SerializeField]
        private string musicTransition;

        [SerializeField, Multiline]
        private string sayingHowToDuck;

        [SerializeField, Multiline]
        private string sayingHowToDuckTwo;

        [SerializeField]
        private SpeechBubble speech;

        [SerializeField]
        private GameObject qwertyAnimation;

        [SerializeField]
        private Transform CheckPoint;

        [SerializeField]
        private Transform faceTransform;

        [SerializeField]
        AudioClip sfxOnCameraStop;

        [SerializeField]
        private Transform fullSpeedCheckPoint;

        /// <summary>
        /// Z positions along the slope that fire tutorial animator phases in order;
        /// nextIntroTrigger indexes the next one.
        /// </summary>
        [SerializeField]
        private List<Transform> qwertyIntroTriggers;

        [SerializeField]
        private Animator qwertyAnimator;
        int nextIntroTrigger = 0;

        [SerializeField]
        private Transform transitionStartTarget;

        [SerializeField]
        private Transform transitionLandingTarget;

        [SerializeField]
        private Transform transitionLandedTarget;

        [SerializeField]
        private Transform transitionEndTarget;

        [SerializeField]
        private Transform transitionStartCamTarget;

        [SerializeField]
        private Transform transitionLandingCamTarget;

        [SerializeField]
        private Transform transitionLandedCamTarget;

        [SerializeField]
        private Transform transitionEndCamTarget;

        [SerializeField]
        private AnimationCurve transitionEndPosCurve;

        [SerializeField]
        private AnimationCurve transitionEndCamPosCurve;

        [SerializeField]
        private AnimationCurve transitionEndCamRotCurve;

        /// <summary>
        /// Root z beyond which the tutorial stops and the first checkpoint becomes the restart
        /// point.
        /// </summary>
        [SerializeField]
        private float StopQwertyAnimationDistance = 180f;

        [SerializeField]
        private GameObject skiingFX;

        [SerializeField]
        private GameObject skiParticles;

        [SerializeField]
        private Transform playerBody;

        [SerializeField]
        private PlayerAnimator playerFallingAnim;

        [SerializeField]
        private CharacterAnimator playerSkiingAnim;

        [SerializeField]
        KeyboardVisualizer keyboardVisualizer;

        [SerializeField]
        SkiController skiController;

        [SerializeField]
        float transtionCamXRotationOffset = -20f;

        [SerializeField]
        Player player;

        /// <summary>
        /// Restart point for Reset; it starts at the level's position, and Update moves it to
        /// CheckPoint and then fullSpeedCheckPoint.
        /// </summary>
        Vector3 startPosition;

        /// <summary>
        /// These persist across restarts: Update and Reset clear them once checkpoints are passed,
        /// so later runs skip the tutorial and cutscene, and didSetStartAtFullSpeed makes the
        /// second checkpoint fire once.
        /// </summary>
        bool showQwertyAnimation = true;
        bool showCutscene = true;
        bool didSetStartAtFullSpeed = false;

        public override void Initialize(Keyboard keyboard)
        {
            base.Initialize(keyboard);

            AudioManager.Instance.StartPlaylistFromNameIfStartScene(musicPlaylist);
            AudioManager.Instance.LoadTransition(musicTransition);

            startPosition = transform.position;

            keyboardVisualizer.Initialize(keyboard);
            KeyboardGraph graph = new KeyboardGraph(keyboardVisualizer);
            // Space is the key the player starts on.
            player.Initialize(keyboard, keyboardVisualizer, graph, KeyCode.Space);

            speech.Initialize();

            // Screen starts black; GameSequence fades it back in on its first step.
            CameraFader.Instance.SetBlack(true, true);
            CameraFader.Instance.SetCircleBlack(false);

            StartCoroutine(GameSequence());
        }

        private IEnumerator Cutscene()
        {
            // The falling animator replaces the skiing one, with state changes locked, while the
            // body is tweened between marker transforms.
            playerSkiingAnim.enabled = false;
            playerFallingAnim.enabled = true;
            playerFallingAnim.canChangeState = false;
            playerFallingAnim.SetFallingState(true);
            skiingFX.SetActive(false);
            skiParticles.SetActive(false);
            
            // Each tween is yielded, so the phases run in order: fall to the landing marker,
            // settle on the landed marker, then ski to the end marker; t blends each pair of body
            // and camera markers.
            yield return StartCoroutine(pTween.To(1.0f, delegate (float t)
            {
                playerBody.position = Vector3.Lerp(transitionStartTarget.position, transitionLandingTarget.position, t);
                // An extra −90° roll about z is applied to both ends, keeping the body on its side
                // for the whole fall.
                playerBody.localRotation = Quaternion.Lerp(Quaternion.Euler(0, 0, -90) * transitionStartTarget.localRotation, Quaternion.Euler(0, 0, -90) * transitionLandingTarget.localRotation, t);
                
                Camera.main.transform.position = Vector3.Lerp(transitionStartCamTarget.position, transitionLandingCamTarget.position, t);
                Camera.main.transform.rotation = Quaternion.Lerp(transitionStartCamTarget.rotation, transitionLandingCamTarget.rotation, t);
            }));

            yield return StartCoroutine(pTween.To(0.5f, delegate (float t)
            {
                playerBody.position = Vector3.Lerp(transitionLandingTarget.position, transitionLandedTarget.position, t);
                // The roll is blended out here, so the body rights itself as it settles.
                playerBody.localRotation = Quaternion.Lerp(Quaternion.Euler(0, 0, -90) * transitionLandingTarget.localRotation, transitionLandedTarget.localRotation, t);

                Camera.main.transform.position = Vector3.Lerp(transitionLandingCamTarget.position, transitionLandedCamTarget.position, t);
                Camera.main.transform.rotation = Quaternion.Lerp(transitionLandingCamTarget.rotation, transitionLandedCamTarget.rotation, t);
            }));

            playerFallingAnim.enabled = false;
            playerSkiingAnim.enabled = true;
            skiingFX.SetActive(true);

            yield return StartCoroutine(pTween.To(3.0f, delegate (float t)
            {
                Vector3 oldPos = playerBody.position;
                Vector3 pos = Vector3.Lerp(transitionLandedTarget.position, transitionEndTarget.position, t);
                // Height uses weight 1 − curve(t), so the curve shapes the drop apart from the
                // straight x/z path; wherever the curve is 1, the body stays at the landed height.
                pos.y = Mathf.Lerp(transitionLandedTarget.position.y, transitionEndTarget.position.y, 1f - transitionEndPosCurve.Evaluate(t));
                playerBody.position = pos;
                // Faces along this frame's displacement, with up perpendicular to the motion and
                // world x; straight-forward motion gives world up.
                playerBody.rotation = Quaternion.LookRotation(pos - oldPos, Vector3.Cross(pos - oldPos, Vector3.right));
                Debug.DrawLine(playerBody.position, playerBody.position + Vector3.Cross(pos - oldPos, Vector3.right), Color.green, 1.0f);
                Debug.DrawLine(oldPos, playerBody.position, Color.red, 4.0f);
                
                pos = Vector3.Lerp(transitionLandedCamTarget.position, transitionEndCamTarget.position, t);
                pos.y = Mathf.Lerp(transitionLandedCamTarget.position.y, transitionEndCamTarget.position.y, 1f - transitionEndCamPosCurve.Evaluate(t));
                Camera.main.transform.position = pos;
                // Camera angles blend per euler component, then pitch is replaced by a
                // curve-weighted blend, as with the height above.
                Vector3 camRot = Vector3.Lerp(transitionLandedCamTarget.rotation.eulerAngles, transitionEndCamTarget.rotation.eulerAngles, t);
                camRot.x = Mathf.Lerp(transitionLandedCamTarget.rotation.eulerAngles.x, transitionEndCamTarget.rotation.eulerAngles.x, 1f - transitionEndCamRotCurve.Evaluate(t));
                Camera.main.transform.rotation = Quaternion.Euler(camRot);

            }));
            // Gives the controller its initial downhill drift before play begins.
            skiController.SetStartOnHillSpeed();
            skiParticles.SetActive(true);
        }

        IEnumerator GameSequence()
        {
            CameraFader.Instance.SetBlack(false, true);
            CameraFader.Instance.SetCircleBlack(false);
            // Tutorial is hidden until the cutscene ends, and stays hidden on runs where the
            // tutorial is off.
            qwertyAnimation.gameObject.SetActive(false);
        
            if (showCutscene)
            {
                yield return StartCoroutine(Cutscene());
                // Leaving cutscene state lets SkiController.Update move the skier; runs that skip
                // the cutscene leave the state unchanged.
                skiController.currentState = SkiController.State.intro;
            }

            // The skier steers toward Space, which is also the key held to duck.
            skiController.Target = keyboardVisualizer.GetVisualKey(KeyCode.Space);

            yield return null;

            // Get the player going to press button to go down
            if (showQwertyAnimation)
            {
                // Tutorial triggers restart from the first phase each run.
                nextIntroTrigger = 0;
                qwertyAnimation.gameObject.SetActive(true);
            }

            // Wait until animator is done
            yield return new WaitForSeconds(1f);

            if (showQwertyAnimation)
            {
                SpeechBubble.SpeakingInfo bubble = speech.Say(sayingHowToDuck, false, 2.5f, false);
                yield return new WaitUntil(() => bubble.TextIsCompleted);

                yield return new WaitForSeconds(1f);
                speech.StopAndClear();
            }

            // From here the run is driven by the per-frame Update code until one flag is set.
            yield return new WaitUntil(() => skiController.HasReachedEnd || skiController.HasCollided);

            if (skiController.HasReachedEnd)
            {
                // Non-spatial stop sound at 0.8 volume, then the camera is unparented so it stays
                // in place instead of following its former parent.
                AudioManager.Instance.shortEffects.Play(sfxOnCameraStop, delegate (AudioSource s)
                {
                    s.spatialBlend = 0;
                    s.volume = 0.8f;
                }, true);
                yield return new WaitForSeconds(0.4f);
                Camera.main.transform.parent = null;
                AudioManager.Instance.StartTransition(musicTransition);
                
                yield return new WaitForSeconds(3f);
                CameraFader.Instance.SetBlack(true, true);
                yield return new WaitForSeconds(1.5f);
                NextLevel();
            }
            else
            {
                // Crash: close the circle on the face, then restart from the latest checkpoint.
                CameraFader.Instance.CloseCircle(faceTransform, 0.3f);
                yield return new WaitForSeconds(2f);
                Reset();
            }
        }

        private void Update()
        {
            if (showQwertyAnimation)
            {
                // Passing this distance without a crash ends the tutorial for good and moves
                // restarts to CheckPoint.
                if (transform.position.z > StopQwertyAnimationDistance && !skiController.HasCollided)
                {
                    Debug.Log("No more QWERTY");
                    showQwertyAnimation = false;

                    startPosition = CheckPoint.position;
                }
            }

            // Measured on the player, not the level root, and fires once; with instant false, at
            // most the extra-speed tween runs and the scene drift is not rewritten.
            if (player.transform.position.z > fullSpeedCheckPoint.transform.position.z && !skiController.HasCollided && !didSetStartAtFullSpeed)
            {
                didSetStartAtFullSpeed = true;
                Debug.Log("Start at full speed");
                startPosition = fullSpeedCheckPoint.position;
                skiController.SetStartAtCheckPointSpeed(false);
            }

            if (showQwertyAnimation && nextIntroTrigger < qwertyIntroTriggers.Count)
            {
                // Fires when the root is within 1 unit in z of the next trigger; advancing the
                // index makes each trigger fire once per run.
                if (Mathf.Abs(transform.position.z - qwertyIntroTriggers[nextIntroTrigger].position.z) < 1f)
                {
                    qwertyAnimator.SetTrigger("triggerNextIntroPhase");
                    nextIntroTrigger++;
                }
            }
        }

        private void Reset()
        {
            Debug.Log("Resetting!");
            // Moves the root back and has the controller reattach its character before a speed
            // preset is chosen.
            transform.position = startPosition;
            skiController.Reset();

            // If startPosition is within 1 unit of a checkpoint, that checkpoint's speed preset is
            // used and the cutscene is skipped; otherwise the controller freezes in cutscene state
            // and the full intro replays.
            if (Vector3.Distance(startPosition, CheckPoint.position) < 1f)
            {
                skiController.SetStartAfterQWERTYSpeed();
                showCutscene = false;
            }
            else if (Vector3.Distance(startPosition, fullSpeedCheckPoint.position) < 1f)
            {
                skiController.SetStartAtCheckPointSpeed(true);
                showCutscene = false;
            }
            else
            {
                skiController.currentState = SkiController.State.cutscene;
                showCutscene = true;
            }

            // Starts a fresh sequence; the calling sequence ends right after, since Reset is its
            // last step.
            StartCoroutine(GameSequence());
        }
    }
}
