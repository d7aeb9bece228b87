/*
 * The tea-drinking level runs several coroutine phases in a fixed order. Initialize places the
 * player on startKey and starts GameSequence. The camera zooms out from the start key while the
 * player spins, and then the intro lines are spoken. The level then waits for T to be pressed and
 * for the player to reach its target. Next comes the scripted drinking scene: the tea is attached
 * to the head bone, then released to physics as the eyes blink. After that, the music is stopped,
 * the screen goes black and NextLevel is called.
 */
namespace DrinkT
{
    using System.Collections;
    using System.Collections.Generic;
 
    using UnityEngine;

    using KeyboardSports;
    using Skating;

	public class DrinkTLevel : Level 
	{
		[SerializeField]
		private KeyboardLed ledControl;

        [SerializeField]
        public string musicPlaylist;

        [SerializeField]
        public Transform Tea;
        [SerializeField]
        private AudioClip sfxSlurp, sfxFall;

        [Header("Setup")]
        [SerializeField]
        private KeyCode startKey;

        [Header("Master QWERTY Text")]
        [SerializeField, Multiline]
        private List<string> sayingIntro;

        [SerializeField, Multiline]
        private List<string> sayingOutro;

        private Player player;
        private PlayerMovement playerMovement;
        private PlayerAnimator playerAnimator;
        [SerializeField]
        private SpeechBubble speech;
        private KeyboardVisualizer keyboardVisualizer;

        private Keyboard keyboard;

        private Vector3 cameraStartPosition;
        private Quaternion cameraStartRotation;

        private const float MAX_WAVE_VALUE = 5f;

        public override void Initialize(Keyboard kbd)
        {
            // The base setup runs before any of this level's own lookups.
            base.Initialize(kbd);

            this.keyboard = kbd;
            
            this.player = FindObjectOfType<Player>();
            keyboardVisualizer = FindObjectOfType<KeyboardVisualizer>();

            this.speech.Initialize();            

            keyboardVisualizer.Initialize(keyboard, true);
            player.Initialize(keyboard, keyboardVisualizer, keyboardVisualizer.Graph, startKey);
            // These casts require the player's movement and animator to be the concrete
            // PlayerMovement and PlayerAnimator types, or an InvalidCastException is thrown.
            this.playerMovement = (PlayerMovement)player.movement;
            Vector3 startKeyPos = this.keyboardVisualizer.GetVisualKey(startKey).transform.position;
            // The player is warped onto startKey's position and given the same key as its target,
            // so it starts already at its target.
            this.playerMovement.WarpTo(startKeyPos);
            this.playerMovement.Target = this.keyboardVisualizer.GetVisualKey(startKey);

            this.playerAnimator = (PlayerAnimator)player.animator;

            StartCoroutine(GameSequence());
        }

        private IEnumerator GameSequence()
        {
            AudioManager.Instance.LoadPlaylistFromName(musicPlaylist);
            // Each phase is yielded, so the phases run strictly one after another.
            yield return StartCoroutine(HandleCameraZoomOut());     
            yield return StartCoroutine(HandleIntroState());
            yield return StartCoroutine(HandleDrinkTState());

            AudioManager.Instance.StopPlaylistFromName(musicPlaylist, 4f);
            CameraFader.Instance.SetBlack(true, true);

            this.NextLevel();
        }

        private IEnumerator HandleCameraZoomOut()
        {
            // The camera's scene pose is saved as the place the zoom-out returns to.
            this.cameraStartRotation = Camera.main.transform.rotation;
            this.cameraStartPosition = Camera.main.transform.position;

            Vector3 endPosition = this.keyboardVisualizer.GetVisualKey(startKey).transform.position;
            // The camera is aimed at the start key and then 5 degrees is subtracted from the x
            // angle, which tilts it upward from that line.
            Camera.main.transform.rotation = Quaternion.Euler(Quaternion.LookRotation((endPosition - Camera.main.transform.position).normalized).eulerAngles - new Vector3(5f, 0f, 0f));
            Camera.main.fieldOfView = 1f;

            // The camera jumps 32 units from its start position along the line toward the key.
            // With a field of view of 1, this gives a tight close-up.
            Camera.main.transform.position = cameraStartPosition + (endPosition - cameraStartPosition).normalized * 32f;

            Quaternion startRot = Camera.main.transform.rotation;
            Vector3 startPos = Camera.main.transform.position;
            // This tween and the next are started without yield. They run alongside the spin
            // below: rotation returns over 1 s, and position and field of view over 2 s.
            StartCoroutine(pTween.To(1f, delegate (float t) {
                Camera.main.transform.rotation = Quaternion.Slerp(startRot, cameraStartRotation, Mathf.SmoothStep(0f, 1f, t));
            }));

            player.transform.rotation = SkatingLevel.EndOfLevelPlayerRotation;

            StartCoroutine(pTween.To(2f, delegate (float t)
            {
                Camera.main.transform.position = Vector3.Lerp(startPos, cameraStartPosition, Mathf.SmoothStep(0f, 1f, t));

                // The field of view is piecewise: 1 to 25 over the first half, then 25 to 20. At t
                // = 0.75, t/.5 - 1 = 0.5, SmoothStep gives 0.5, and the field of view is 22.5.
                if (t < .5f)
                {
                    Camera.main.fieldOfView = Mathf.Lerp(1f, 25f, Mathf.SmoothStep(0f, 1f, t / .5f));
                }
                else
                {
                    Camera.main.fieldOfView = Mathf.Lerp(25f, 20f, Mathf.SmoothStep(0, 1f, t / .5f - 1f));
                }
            }));

            // The spin runs in three yielded steps at degrees per second: 0.5 s at 1500, 3 s
            // easing from 1500 down to 480, then 1 s easing to 0. That makes 4.5 s in total, by
            // which time both camera tweens have finished.
            yield return StartCoroutine(pTween.To(.5f, delegate(float t)
            {
                player.transform.Rotate(Vector3.up, Time.deltaTime * 1500f);
            }));

            yield return StartCoroutine(pTween.To(3f, delegate (float t) 
            {
                player.transform.Rotate(Vector3.up, Time.deltaTime * Mathf.SmoothStep(1500f, 480f, t));
            }));
            
             yield return StartCoroutine(pTween.To(1f, delegate(float t)
             {
                player.transform.Rotate(Vector3.up, Time.deltaTime * Mathf.SmoothStep(480f, 0f, t));
             }));
        }

        private IEnumerator HandleIntroState()
        {
            yield return StartCoroutine(DisplayMasterQuertyText(sayingIntro));
        }

        private IEnumerator HandleDrinkTState()
        {
            Vector3 targetPos = keyboardVisualizer.GetUnityKeyPosition(KeyCode.T);

            bool isPressingT = false;
            this.keyboardVisualizer.keyboard.OnKeyDown += k =>
            {
                isPressingT = k.unitycodeValue == KeyboardInput.UnitycodeToFalseScancode(KeyCode.T);
            };

            this.keyboardVisualizer.keyboard.OnKeyUp += k =>
            {
                if (k.unitycodeValue == KeyboardInput.UnitycodeToFalseScancode(KeyCode.T))
                {
                    isPressingT = false;
                }
            };

            int speechIndex = 0;
            float timeBetweenLines = 5f;
            float startTime = 0f;

            bool isOnT = false;
            playerAnimator.canChangeState = true;            
            
            // The T key's LED blinks until T is pressed.
            var tKey = this.keyboardVisualizer.GetVisualKey(KeyCode.T).key;
            this.ledControl.BlinkOn(tKey);

            Keyboard.Key key = null;
            // key holds only the most recent key-down, which the loop checks once per frame. If
            // another key follows T within the same frame, the wait continues.
            keyboard.OnKeyDown += delegate(Keyboard.Key k) { key = k; };
            while (key == null || key.unitycodeValue != KeyboardInput.UnitycodeToFalseScancode(KeyCode.T))
            {
                yield return null;
            }
            
            this.ledControl.BlinkOff(tKey);

            // Input is disabled after T is pressed, and the level waits for the movement to report
            // that it is at its target.
            player.isAbleToMove = false;
            yield return new WaitUntil(()=> { return playerMovement.IsAtTarget; });

            // Animator state changes are locked so the scripted drinking poses are not overridden.
            playerAnimator.canChangeState = false;
            yield return StartCoroutine(HandlePlayerDrinkingTea());
        }

        private IEnumerator HandlePlayerDrinkingTea()
        {
            yield return new WaitForSeconds(0.5f);
            // SetParent keeps the world position, so startPos is the tea's offset from the head
            // bone. That offset is eased to zero over 0.25 s.
            this.Tea.SetParent(this.player.HeadBone);
            Vector3 startPos = this.Tea.localPosition;
            yield return StartCoroutine(pTween.To(0.25f, delegate(float t) { this.Tea.localPosition = Vector3.Lerp(startPos, Vector3.zero, Mathf.SmoothStep(0f, 1f, t)); }));

            yield return new WaitForSeconds(0.5f);
            // sayingOutro must hold at least two entries, because indices 0 and 1 are read.
            SpeechBubble.SpeakingInfo bubble = this.speech.Say(sayingOutro[0],  false, 2.5f);
            yield return new WaitUntil(()=> { return bubble.TextIsCompleted;});
            yield return new WaitForSeconds(2.0f);

            // The head tilts 18 degrees on x over 0.5 s for the slurp, then tilts back after the
            // sound.
            yield return StartCoroutine(pTween.To(0.5f, delegate (float t) { this.player.HeadBone.localRotation = Quaternion.Slerp(Quaternion.identity, Quaternion.Euler(18f, 0f, 0f), Mathf.SmoothStep(0f, 1f, t)); }));

            AudioManager.Instance.shortEffects.Play(sfxSlurp, delegate (AudioSource s) { });
            yield return new WaitForSeconds(0.5f);

            yield return StartCoroutine(pTween.To(0.5f, delegate (float t) { this.player.HeadBone.localRotation = Quaternion.Slerp(Quaternion.Euler(18f, 0f, 0f), Quaternion.identity, Mathf.SmoothStep(0f, 1f, t)); }));
            bubble = this.speech.Say(sayingOutro[1], false, 2.5f);
            yield return new WaitForSeconds(0.6f);

            yield return new WaitUntil(()=> { return bubble.TextIsCompleted;});
            yield return new WaitForSeconds(2.0f);

            this.playerAnimator.SetUpState(false);
            this.Tea.SetParent(null);
            // Making the Rigidbody non-kinematic hands the tea to physics. The torque and push
            // along -forward tip it over. Tea must carry a Rigidbody.
            this.Tea.GetComponent<Rigidbody>().isKinematic = false;
            this.Tea.GetComponent<Rigidbody>().AddTorque(-this.Tea.forward * 5f);
            this.Tea.GetComponent<Rigidbody>().AddForce(-this.Tea.forward * 1f);

            // The fall sound plays 1.15 s after the tea is released.
            yield return new WaitForSeconds(1.15f);
            AudioManager.Instance.shortEffects.Play(sfxFall, s => { s.volume = 1f; });

            // An LED wave starts from the key closest to where the player stands.
            Keyboard.Key faintKey = this.keyboardVisualizer.GetClosestKey(this.player.transform.position).key;
            this.ledControl.WaveOn(faintKey);

            speech.StopAndClear();

            const float duration = 5f;
            // The coroutine waits the same 5 s as the blink, so GameSequence only continues once
            // the blink has run.
            CameraFader.Instance.BlinkEyes(duration);

            yield return new WaitForSeconds(duration);
        }

        private IEnumerator HandleOutroState()
        {
            yield return new WaitForSeconds(1f);

            yield return StartCoroutine(DisplayMasterQuertyText(sayingOutro));

            speech.StopAndClear();

            const float duration = 7f;
            CameraFader.Instance.BlinkEyes(duration);

            yield return new WaitForSeconds(duration);
        }

        private IEnumerator DisplayMasterQuertyText(List<string> textToShow)
        { 
            // Movement and animator changes are re-enabled and the player is set to idle before
            // talking.
            player.isAbleToMove = true;
            playerAnimator.canChangeState = true;
            playerAnimator.SetIdleState();

            SpeechBubble.SpeakingInfo bubble = new SpeechBubble.SpeakingInfo();            
            // textToShow must hold at least two entries. The second line is started but not waited
            // on, so the next phase begins while it is still being shown.
            bubble = speech.Say(textToShow[0], false, 2.5f);

            yield return new WaitUntil(()=> { return bubble.TextIsCompleted; });            
            yield return new WaitForSeconds(1.5f);
            bubble = speech.Say(textToShow[1], false, 2.5f);
        }
	}
}
