/*
 * Runs a scripted keyboard tutorial across two stages: a living room and a trophy room. Initialize
 * caches references, places the player beside Enter, blacks out the screen and starts
 * GameSequence. That coroutine plays the camera intro, dialogue and LED hints, and waits on key
 * presses that OnKeyDown handlers write into shared variables. HandleStageTransitions runs
 * alongside and moves the player between stages when they stand on the active stage's exit key.
 * The shared flag inLivingRoom decides which stage's visualizer and graph the helper properties
 * return, and canEnterTrophyRoom controls whether the living room can be left. The sequence ends
 * by stopping the transition coroutine, launching the player off the spring, fading to black and
 * calling NextLevel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.House
{
    public class QWERTYLevel : Level
    {
        /// <summary>
        /// The sequence blinks the LED of the key the player should press or reach next, and turns
        /// it off once that step is done.
        /// </summary>
        [SerializeField] KeyboardLed ledControl;
        
        /// <summary>
        /// These playlist names are loaded in Initialize and stopped together just before the level
        /// ends.
        /// </summary>
        [SerializeField] string introMusic;
        [SerializeField] string livingRoomMusic;
        [SerializeField] string cleaningMusic;
        /// <summary>
        /// These transition names go to AudioManager.StartTransition: the start one when the
        /// sequence begins, entert once Enter is pressed, and the two goTo ones from ChangeStage
        /// depending on the direction of travel.
        /// </summary>
        [SerializeField] string startTransition;
        [SerializeField] string entertTransition;
        [SerializeField] string goToDojoTransition;
        [SerializeField] string goToHouseTransition;

        /// <summary>
        /// Played in order and wrapping round while the player presses keys other than Enter; it
        /// must hold at least one entry, because index 0 is read on the first wrong key.
        /// </summary>
        [SerializeField, Multiline] List<string> wrongKeySayings;
        /// <summary>
        /// Cycled the same way while waiting for Space; it also needs at least one entry.
        /// </summary>
        [SerializeField, Multiline] List<string> notSpaceSayings;

        // Objects
        [SerializeField] Transform Tea;
        [SerializeField] Player player;
        [SerializeField] SpeechBubble speech;
        [SerializeField] GameObject masterQwerty;
        [SerializeField] GameObject spring;

        // Transitions
        [SerializeField] Transform cameraOutsidePos;
        [SerializeField] Transform cameraInsidePos;
        [SerializeField] AnimationCurve cameraIntroPositionAnim;
        [SerializeField] AnimationCurve cameraIntroRotationAnim;

        [SerializeField] Stage livingRoom;
        [SerializeField] Stage trophyRoom;
        [SerializeField] AnimationCurve cameraStageTransitionAnim;

        [SerializeField] CleanedTrophiesCounter progressCounter;

        [SerializeField, Multiline] List<string> sayingsAfterSpace;
        [SerializeField, Multiline] string sayingLookBetter;
        [SerializeField, Multiline] string sayingNoGood;
        [SerializeField, Multiline] string sayingEnter;
        [SerializeField, Multiline] string sayingSitDown;

        [SerializeField, Multiline] string sayingILikeYou;
        [SerializeField, Multiline] string sayingTeachYou;
        [SerializeField, Multiline] string sayingFirstInnerkey;
        [SerializeField, Multiline] string sayingGetT;
        [SerializeField, Multiline] string sayingLooksLikeT;

        /// <summary>
        /// Said at most once between them, in the final wait for Escape, when Enter or a Shift key
        /// is pressed in the living room.
        /// </summary>
        [SerializeField, Multiline] string sayingEnterNoExit;
        [SerializeField, Multiline] string sayingShiftNoExit;

        [SerializeField, Multiline] string sayingAahSlurp;
        [SerializeField, Multiline] string sayingMakeroomForFuture;
        [SerializeField, Multiline] string sayingCleanRoom;
        [SerializeField, Multiline] string sayingNotCleanYet;
        [SerializeField, Multiline] string sayingLooksClean;
        [SerializeField, Multiline] string sayingNoMoreT;
        [SerializeField, Multiline] string sayingGoNow;

        [SerializeField] AudioClip sfxSlurp;
        [SerializeField] AudioClip sfxThrow;
        [SerializeField] AudioClip sfxSpringEscape;
        [SerializeField] AudioClip sfxPickupTea;

        Keyboard keyboard;
        Loader loader;

        PlayerMovement playerMovement;
        PlayerAnimator playerAnimator;

        /// <summary>
        /// Stepped by hand once per LateUpdate instead of being run with StartCoroutine, so the
        /// intro camera pose is written late in each frame.
        /// </summary>
        IEnumerator cameraRoutine;

        /// <summary>
        /// Saved in Initialize so runSpeed can be forced to 0 and then 2.5 for the scripted
        /// walk-in, and restored once the player reaches Enter.
        /// </summary>
        float baseWalkSpeed;
        /// <summary>
        /// True at start; ChangeStage flips it only after the player has reached the target stage's
        /// entry key.
        /// </summary>
        bool inLivingRoom;
        bool isTrophyRoomClean;
        /// <summary>
        /// HandleStageTransitions ignores the living room's exit key while this is false; it is
        /// true only from the clean-room instruction until the player returns from the trophy room.
        /// </summary>
        bool canEnterTrophyRoom;

        /// <summary>
        /// Kept so the watcher can be stopped before the final Escape step.
        /// </summary>
        Coroutine stageTransitionRoutine;

        /// <summary>
        /// Written by the key handler in HandleStageTransitions and read by its exit check.
        /// </summary>
        KeyboardVisualizer.VisualKey lastKey;

        /// <summary>
        /// Both properties follow inLivingRoom, so after a stage change the same GetVisualKey call
        /// returns keys of the other stage.
        /// </summary>
        KeyboardVisualizer KeyboardVisualizer => inLivingRoom ? livingRoom.KeyboardVisualizer : trophyRoom.KeyboardVisualizer;
        KeyboardGraph KeyboardGraph => inLivingRoom ? livingRoom.Graph : trophyRoom.Graph;

        public override void Initialize(Keyboard keyboard)
        {
            base.Initialize(keyboard);

            AudioManager.Instance.LoadPlaylistFromName(introMusic);
            AudioManager.Instance.LoadPlaylistFromName(livingRoomMusic);
            AudioManager.Instance.LoadPlaylistFromName(cleaningMusic);

            loader = FindObjectOfType<Loader>();
            inLivingRoom = true;
            this.keyboard = keyboard;

            // The visualizers must be initialized before the GetVisualKey lookups below and before
            // player.Initialize uses them.
            PreloadStages();

            player.Initialize(keyboard, KeyboardVisualizer, livingRoom.Graph, KeyCode.Return);
            playerMovement = (PlayerMovement)player.movement;
            playerAnimator = (PlayerAnimator)player.animator;

            Vector3 enterKeyPos = KeyboardVisualizer.GetVisualKey(KeyCode.Return).transform.position;

            // The player starts 12 units right of Enter and heads for a point 1.5 units right of
            // it in a straight line, because the pathfinder is off.
            playerMovement.WarpTo(enterKeyPos + Vector3.right * 12f);
            playerMovement.isUsingPathFinder = false;
            playerMovement.SetTargetPosition(enterKeyPos + Vector3.right * 1.5f);
            baseWalkSpeed = playerMovement.runSpeed;
            // A speed of zero keeps the player still until GameSequence sets 2.5 one frame after
            // it starts.
            playerMovement.runSpeed = 0f;
            playerAnimator.SetIdleState();

            speech.Initialize();

            FindObjectOfType<Menu.MenuLoader>().EnableInGameMenuLoading();

            // The screen stays black until GameSequence opens the eyes.
            CameraFader.Instance.SetBlack(true, true);

            StartCoroutine(GameSequence());
        }

        private void PreloadStages()
        {
            livingRoom.KeyboardVisualizer.Initialize(keyboard, true);
            // Runs while inLivingRoom is already true and only the living room visualizer is
            // initialized, so its KeyboardVisualizer lookups resolve to living room keys.
            SetupGraph();
            trophyRoom.KeyboardVisualizer.Initialize(keyboard, true);
        }

        private void SetupGraph()
        {
            // Marks T, Space, 8 and Backspace as not traversable in the living room graph, so the
            // player is routed beside these keys rather than onto them; later steps check distance
            // to them or target them directly.
            livingRoom.Graph.SetKeyTraversability(KeyboardVisualizer.GetVisualKey(KeyCode.T), false);
            livingRoom.Graph.SetKeyTraversability(KeyboardVisualizer.GetVisualKey(KeyCode.Space), false);
            livingRoom.Graph.SetKeyTraversability(KeyboardVisualizer.GetVisualKey(KeyCode.Alpha8), false);
            livingRoom.Graph.SetKeyTraversability(KeyboardVisualizer.GetVisualKey(KeyCode.Backspace), false);
        }

        private void LateUpdate()
        {
            cameraRoutine?.MoveNext();
        }

        private IEnumerator GameSequence()
        {
            AudioManager.Instance.StartTransition(startTransition);

            // Player input stays off until the player reaches Enter.
            player.isAbleToMove = false;
            stageTransitionRoutine = StartCoroutine(HandleStageTransitions());

            yield return null; // Allow other inits to run first.

            // Walks slowly to the point set in Initialize.
            playerMovement.runSpeed = 2.5f;
            playerAnimator.SetWalkState(0.1f);

            CameraFader.Instance.OpenEyesFast(1.5f);
            yield return new WaitForSeconds(0.8f);
            Camera mainCamera = Camera.main;
            Transform mainCameraTransform = mainCamera.transform;
            // Over 6 seconds the camera moves from the outside pose to the inside pose; the curves
            // remap t separately for position and rotation, and LateUpdate advances it.
            cameraRoutine = pTween.To(6f, t =>
            {
                mainCameraTransform.transform.position = Vector3.Slerp(cameraOutsidePos.position,
                                                                        cameraInsidePos.position,
                                                                        cameraIntroPositionAnim.Evaluate(t));
                mainCameraTransform.localRotation = Quaternion.Slerp(cameraOutsidePos.localRotation,
                                                                        cameraInsidePos.localRotation,
                                                                        cameraIntroRotationAnim.Evaluate(t));
            });
            yield return new WaitForSeconds(3f);

            while (!playerMovement.IsAtTarget) yield return null;

            // Holds the animator in idle during the opening dialogue.
            playerAnimator.canChangeState = false;
            playerAnimator.SetIdleState();
            playerMovement.runSpeed = baseWalkSpeed;

            Vector3 target = KeyboardVisualizer.GetUnityKeyPosition(KeyCode.Return);

            bool doneTalking = false;

            yield return new WaitForSeconds(3f);

            var bubble = speech.Say(sayingLookBetter, false, 2.5f, false);
            yield return new WaitUntil(() => bubble.TextIsCompleted);
            bubble = speech.Say(sayingNoGood, false, 2.5f, false);
            yield return new WaitUntil(() => bubble.TextIsCompleted);
            bubble = speech.Say(sayingEnter, false, 2.5f, false);
            // The third line is awaited only until TextIsShown, not TextIsCompleted, before key
            // handling starts.
            yield return new WaitUntil(() => bubble.TextIsShown);

            bool isMovingToEnter = false;
            playerMovement.isUsingPathFinder = true;
            Keyboard.Key enterKey = KeyboardVisualizer.GetVisualKey(KeyCode.Return).key;
            ledControl.BlinkOn(enterKey);

            Keyboard.Key key = null;
            // This handler only stores the latest press; each wait loop below sets key to null
            // first, so only presses made after that point count.
            KeyboardVisualizer.keyboard.OnKeyDown += (k) => { key = k; };
            int sayIndex = 0;
            key = null;
            while (!isMovingToEnter)
            {
                // Keys are compared through UnitycodeToFalseScancode on both sides. On a wrong
                // key, a new line is said only if the current one is finished, so fast presses
                // don't pile up, and the press is consumed either way; with three sayings the
                // index runs 0, 1, 2, 0.
                if (key != null && key.unitycodeValue != KeyboardInput.UnitycodeToFalseScancode(KeyCode.Return))
                {
                    if (bubble.TextIsCompleted)
                    {
                        doneTalking = false;
                        bubble = speech.Say(wrongKeySayings[sayIndex], false, 2.5f, false);
                        sayIndex = (sayIndex + 1) % wrongKeySayings.Count;
                    }
                    key = null;
                }

                if (key != null && key.unitycodeValue == KeyboardInput.UnitycodeToFalseScancode(KeyCode.Return))
                {
                    speech.StopAndClear();
                    isMovingToEnter = true;
                    // The pathfinder is on from here, so the player paths to the Enter key itself.
                    player.movement.Target = KeyboardVisualizer.GetVisualKey(KeyCode.Return);
                }

                yield return null;
            }

            ledControl.BlinkOff(enterKey);

            AudioManager.Instance.StartTransition(entertTransition);

            // Lets the walk animation play on the way to Enter.
            playerAnimator.canChangeState = true;

            while (!player.movement.IsAtTarget) yield return null;
            player.isAbleToMove = true;
            yield return new WaitForSeconds(3f);
            bubble = speech.Say(sayingSitDown, false, 2.5f, false);

            Keyboard.Key spaceKey = KeyboardVisualizer.GetVisualKey(KeyCode.Space).key;
            ledControl.BlinkOn(spaceKey);

            bool isMovingToSpace = false;
            sayIndex = 0;
            target = KeyboardVisualizer.GetUnityKeyPosition(KeyCode.Space);

            key = null;
            while (!isMovingToSpace)
            {
                // Presses are judged only while the living room is active.
                if (inLivingRoom)
                {
                    if (key != null && key.unitycodeValue != KeyboardInput.UnitycodeToFalseScancode(KeyCode.Space))
                    {
                        if (bubble.TextIsCompleted)
                        {
                            bubble = speech.Say(notSpaceSayings[sayIndex], false, 2.5f, false);
                            sayIndex = (sayIndex + 1) % notSpaceSayings.Count;
                        }
                        key = null;
                    }

                    if (key != null && key.unitycodeValue == KeyboardInput.UnitycodeToFalseScancode(KeyCode.Space))
                    {
                        isMovingToSpace = true;
                        // Space is not traversable in the living room graph, so the player is
                        // first routed to B. After arriving, the pathfinder is turned off and
                        // Space becomes a direct target.
                        playerMovement.Target = livingRoom.KeyboardVisualizer.GetVisualKey(KeyCode.B);
                        player.isAbleToMove = false;
                    }
                }

                yield return null;
            }

            yield return new WaitUntil(() => bubble.TextIsCompleted);
            while (!player.movement.IsAtTarget) yield return null;
            ledControl.BlinkOff(spaceKey);
            playerMovement.isUsingPathFinder = false;
            playerMovement.Target = KeyboardVisualizer.GetVisualKey(KeyCode.Space);

            playerAnimator.canChangeState = false;

            // For 1 second the player is turned to face forward every frame.
            float waitEndTime = Time.time + 1f;
            
            while (Time.time < waitEndTime)
            {
                playerAnimator.LookTowards(Vector3.forward, false);
                yield return null;
            }

            bubble = speech.Say(sayingILikeYou, false, 2.5f, false);
            yield return new WaitUntil(() => bubble.TextIsCompleted);

            bubble = speech.Say(sayingTeachYou, false, 2.5f, false);
            yield return new WaitUntil(() => bubble.TextIsCompleted);

            bubble = speech.Say(sayingFirstInnerkey, false, 2.5f, false);
            yield return new WaitUntil(() => bubble.TextIsCompleted);

            bubble = speech.Say(sayingGetT, false, 2.5f, false);

            Keyboard.Key tKey = KeyboardVisualizer.GetVisualKey(KeyCode.T).key;
            ledControl.BlinkOn(tKey);

            player.isAbleToMove = true;
            playerAnimator.canChangeState = true;

            playerMovement.isUsingPathFinder = true;
            // The tea object is shown only now, for the player to fetch.
            Tea.gameObject.SetActive(true);

            key = null;
            target = KeyboardVisualizer.GetUnityKeyPosition(KeyCode.T);

            // The loop exits only in the living room, when the last press was T and the player is
            // within 1.5 units of the T key; for example, pressing T at 1.2 units passes, but at
            // 2.0 it does not.
            while (!inLivingRoom || key == null ||
                    key.unitycodeValue != KeyboardInput.UnitycodeToFalseScancode(KeyCode.T) ||
                    Vector3.Distance(target, player.transform.position) > 1.5f)
            {
                yield return null;
            }

            ledControl.BlinkOff(tKey);

            AudioManager.Instance.shortEffects.Play(sfxPickupTea, s => { }, true);
            player.isAbleToMove = false;

            Tea.SetParent(player.HeadBone.Find("TeaPotPosition"));
            // Read after reparenting, so the tween starts from where the tea now sits in head
            // space and eases to the anchor's origin.
            Vector3 teaStartPos = Tea.localPosition;

            yield return StartCoroutine(pTween.To(0.5f, t =>
            {
                Tea.localPosition = Vector3.Lerp(teaStartPos, Vector3.zero, Mathf.SmoothStep(0f, 1f, t));
            }));

            bubble = speech.Say(sayingLooksLikeT, false, 2.5f, false);

            player.isAbleToMove = true;

            Keyboard.Key qwertyKey = KeyboardVisualizer.GetVisualKey(KeyCode.Alpha8).key;
            ledControl.BlinkOn(qwertyKey);
            target = KeyboardVisualizer.GetUnityKeyPosition(KeyCode.Alpha8);
            // The loop ends when the player is within 1.5 units of key 8, or as soon as the living
            // room is no longer active.
            while (Vector3.Distance(target, player.transform.position) > 1.5f && inLivingRoom)
            {
                yield return null;
            }

            ledControl.BlinkOff(qwertyKey);

            // The player is retargeted to the key closest to a point half a unit in front of them.
            playerMovement.Target = livingRoom.KeyboardVisualizer.GetClosestKey(player.transform.position + player.transform.forward * 0.5f);

            yield return StartCoroutine(HandleQwertyDrinkingTea());

            bubble = speech.Say(sayingMakeroomForFuture, false, 2.5f, false);
            yield return new WaitUntil(() => bubble.TextIsCompleted);

            bubble = speech.Say(sayingCleanRoom, false, 2.5f, false);

            Keyboard.Key leftShiftKey = KeyboardVisualizer.GetVisualKey(KeyCode.LeftShift).key;
            ledControl.BlinkOn(leftShiftKey);

            // After a 0.4 second delay the living room's exit key starts working.
            yield return new WaitForSeconds(0.4f);
            canEnterTrophyRoom = true;

            // Cleared so an earlier press can't satisfy the exit check in HandleStageTransitions.
            lastKey = null;
            yield return new WaitUntil(() => bubble.TextIsCompleted);
            while (inLivingRoom) yield return null;

            ledControl.BlinkOff(leftShiftKey);

            speech.StopAndClear();

            isTrophyRoomClean = false;
            bubble = speech.Say(sayingNotCleanYet, false, 2.5f, true);
            // Resumes once progressCounter reports the room clean; CleanTrophyRoom then clears the
            // speech.
            yield return StartCoroutine(CleanTrophyRoom());

            while (!inLivingRoom) yield return null;
            // The gate closes once the player is back, so the player cannot return to the trophy
            // room.
            canEnterTrophyRoom = false;

            bubble = speech.Say(sayingLooksClean, false, 2.5f, false);

            ledControl.BlinkOn(tKey);
            key = null;

            // Any T press counts here, whatever the player's position.
            while (key == null || key.unitycodeValue != KeyboardInput.UnitycodeToFalseScancode(KeyCode.T))
            {
                yield return null;
            }
            ledControl.BlinkOff(tKey);

            yield return new WaitUntil(() => speech.IsDoneTyping);
            speech.Say(sayingNoMoreT, false, 2.5f, false);

            yield return new WaitUntil(() => speech.IsDoneTyping);
            speech.Say(sayingGoNow, false, 2.5f, false);

            yield return new WaitUntil(() => speech.IsDoneTyping);

            ledControl.BlinkOn(ledControl.EscapeKey);
            
            // With the watcher stopped, exit keys no longer move the player between stages.
            StopCoroutine(stageTransitionRoutine); // No longer needed.

            bool isSayingDontEnter = false;
            key = null;
            // The loop exits when Escape is on its first down frame while the living room is
            // active; isSayingDontEnter allows only one warning in total for Enter and Shift.
            while (!keyboard.IsEscapeFirstDownFrame || !inLivingRoom)
            {
                if (!isSayingDontEnter && key != null && key.unitycodeValue == KeyboardInput.UnitycodeToFalseScancode(KeyCode.Return) && inLivingRoom)
                {
                    isSayingDontEnter = true;
                    speech.Say(sayingEnterNoExit, false, 2.5f, false);
                }
                if (!isSayingDontEnter && key != null)
                    if (key.unitycodeValue == KeyboardInput.UnitycodeToFalseScancode(KeyCode.LeftShift) || key.unitycodeValue == KeyboardInput.UnitycodeToFalseScancode(KeyCode.RightShift))
                        if (inLivingRoom)
                        {
                            isSayingDontEnter = true;
                            speech.Say(sayingShiftNoExit, false, 2.5f, false);
                        }

                yield return null;
            }

            ledControl.BlinkOff(ledControl.EscapeKey);

            speech.StopAndClear();
            player.isAbleToMove = false;
            // The player walks to key 1 first and then heads for the spring's position.
            playerMovement.Target = livingRoom.KeyboardVisualizer.GetVisualKey(KeyCode.Alpha1);
            while (!player.movement.IsAtTarget) yield return null;
            playerMovement.SetTargetPosition(spring.transform.position);
            yield return new WaitForSeconds(1f);
            AudioManager.Instance.shortEffects.Play(sfxSpringEscape, s => s.spatialBlend = 0f,true);
            spring.GetComponent<Animator>().SetBool("Activated", true);

            float timer = 0f;
            // Moves the player up one local unit every frame until about 1 second of frame time
            // has passed, which is about 60 units at 60 fps.
            while (timer < 1f)
            {
                player.transform.Translate(Vector3.up);
                timer += Time.deltaTime;
                yield return null;
            }

            // All three playlists are stopped before the fade to black and the level change.
            AudioManager.Instance.StopPlaylistFromName(cleaningMusic, 4f);
            AudioManager.Instance.StopPlaylistFromName(introMusic, 4f);
            AudioManager.Instance.StopPlaylistFromName(livingRoomMusic, 4f);

            yield return new WaitForSeconds(0.3f);
            CameraFader.Instance.SetBlack(true, true);
            yield return new WaitForSeconds(0.2f);
            NextLevel();
        }

        private IEnumerator HandleQwertyDrinkingTea()
        {
            // The tea moves to the TeaPosition anchor on masterQwerty and is eased over 0.25
            // seconds to the anchor's origin and identity rotation.
            Tea.transform.SetParent(masterQwerty.transform.Find("TeaPosition"));
            Vector3 startPos = Tea.transform.localPosition;

            Quaternion startRot = Tea.localRotation;
            Quaternion rot = startRot;

            yield return StartCoroutine(pTween.To(0.25f, t =>
            {
                Tea.transform.localPosition = Vector3.Lerp(startPos, Vector3.zero, Mathf.SmoothStep(0f, 1f, t));
                Tea.transform.localRotation = Quaternion.Slerp(rot, Quaternion.identity, Mathf.SmoothStep(0f, 1f, t));
            }));

            yield return new WaitForSeconds(0.1f);

            yield return StartCoroutine(pTween.To(0.5f, t =>
            {
                // masterQwerty turns 50 degrees about Y over 0.5 seconds; the last tween turns it
                // back.
                masterQwerty.transform.localRotation = Quaternion.Slerp(Quaternion.identity, Quaternion.Euler(0f, 50f, 0f), Mathf.SmoothStep(0f, 1f, t));
            }));
            
            yield return new WaitForSeconds(0.5f);

            var bubble = speech.Say(sayingAahSlurp, false, 2.5f, false);

            yield return StartCoroutine(pTween.To(0.5f, t =>
            {
                // The tea tilts 12 degrees about Z for the slurp.
                Tea.transform.localRotation = Quaternion.Slerp(Quaternion.identity, Quaternion.Euler(0f, 0f, 12f), Mathf.SmoothStep(0f, 1f, t));
            }));

            AudioManager.Instance.shortEffects.Play(sfxSlurp, s => { }, true);

            yield return new WaitForSeconds(0.5f);

            // Read again so the tilt-back starts from the tilted pose.
            startRot = Tea.localRotation;

            yield return StartCoroutine(pTween.To(0.5f, t =>
            {
                Tea.transform.localRotation = Quaternion.Slerp(startRot, Quaternion.identity, Mathf.SmoothStep(0f, 1f, t));
            }));

            yield return new WaitForSeconds(1.25f);
            // The tea is detached and handed to physics, then thrown. The direction (1/7, 2, 1)
            // has length about 2.24 and normalizes to about (0.064, 0.893, 0.446); it is scaled by
            // 400 and applied as a force.
            Tea.transform.SetParent(null);
            Rigidbody r = Tea.gameObject.GetComponent<Rigidbody>();
            r.isKinematic = false;
            r.AddForce((Vector3.forward + Vector3.up * 2f + Vector3.right/7f).normalized * 400f);
            r.AddTorque(Vector3.forward * 10f);

            AudioManager.Instance.shortEffects.Play(sfxThrow, s => s.volume = 0.7f, true);

            yield return new WaitUntil(() => bubble.TextIsCompleted);

            yield return StartCoroutine(pTween.To(0.5f, t =>
            {
                masterQwerty.transform.localRotation = Quaternion.Slerp(Quaternion.Euler(0f, 50f, 0f), Quaternion.identity, Mathf.SmoothStep(0f, 1f, t));
            }));
        }

        private IEnumerator HandleStageTransitions()
        {
            // Each press is mapped through the lookup of whichever stage is active at the moment
            // of the press.
            keyboard.OnKeyDown += k => lastKey = KeyboardVisualizer.VisualKeyLookup[k];

            while (true)
            {
                Stage currentStage = inLivingRoom ? livingRoom : trophyRoom;
                // The exit check passes when the last press was the active stage's ExitKey and the
                // player is within 0.1 units of that key, meaning they are standing on it.
                yield return new WaitUntil(() => lastKey != null
                && lastKey.key.unitycodeValue == KeyboardInput.UnitycodeToFalseScancode(currentStage.ExitKey)
                && Vector3.Distance(player.transform.position, lastKey.transform.position) < 0.1f);

                if (currentStage == livingRoom && !canEnterTrophyRoom)
                    continue;

                // Keyboard listening and player control are both off while the stage changes.
                keyboard.SetListening(false);
                player.isAbleToMove = false;

                yield return StartCoroutine(ChangeStage());

                keyboard.SetListening(true);
                player.isAbleToMove = true;
                player.isAbleToMove = true;
                var movement = (PlayerMovement)player.movement;
                // The next check starts only after movement reports that it is no longer at its
                // target.
                yield return new WaitUntil(() => !movement.IsAtTarget);
            }
        }

        private IEnumerator ChangeStage()
        {
            if(inLivingRoom)
                AudioManager.Instance.StartTransition(goToDojoTransition);
            else
                AudioManager.Instance.StartTransition(goToHouseTransition);

            Stage originStage = inLivingRoom ? livingRoom : trophyRoom;
            Stage targetStage = inLivingRoom ? trophyRoom : livingRoom;

            // The player is re-bound to the target stage's visualizer and graph before moving
            // there.
            player.Initialize(keyboard, targetStage.KeyboardVisualizer, targetStage.Graph, KeyCode.None);

            Vector3 origin = originStage.CamPos.position;
            Vector3 dest = targetStage.CamPos.position;

            // This local routine shadows the field and runs as a normal coroutine, not through
            // LateUpdate, sliding the camera between stage anchors over 2 seconds.
            IEnumerator cameraRoutine = pTween.To(2f, t =>
            {
                Camera.main.transform.position = Vector3.Slerp(origin, dest,
                                                                cameraStageTransitionAnim.Evaluate(t));
            });

            yield return null;
            yield return null;
            StartCoroutine(cameraRoutine);
            // MovePlayer chooses its stages from inLivingRoom, so the flag must flip only after it
            // returns.
            yield return StartCoroutine(MovePlayer());

            inLivingRoom = !inLivingRoom;
            PlayerMovement movement = (PlayerMovement)player.movement;
            // Pathfinding is used only in the living room.
            movement.isUsingPathFinder = inLivingRoom;
        }

        private IEnumerator MovePlayer()
        {
            Stage originStage = inLivingRoom ? livingRoom : trophyRoom;
            Stage targetStage = inLivingRoom ? trophyRoom : livingRoom;

            PlayerMovement movement = (PlayerMovement)player.movement;

            var targetVk = targetStage.KeyboardVisualizer.GetVisualKey(targetStage.EntryKey);
            // If the entry key is missing, an error is logged and the method returns early;
            // ChangeStage still flips inLivingRoom afterwards.
            if(targetVk == null)
            {
                Debug.LogError("Couldn't find entry key for target stage.");
                yield break;
            }
            Vector3 targetPos = targetVk.transform.position;
            // The player walks to the entry key's position, then WarpTo snaps them onto that key.
            movement.SetTargetPosition(targetPos);
            yield return new WaitUntil(() => movement.IsAtTarget);
            movement.WarpTo(targetVk);
        }

        private IEnumerator CleanTrophyRoom()
        {
            yield return new WaitUntil(() => progressCounter.IsClean());
            isTrophyRoomClean = true;
            Debug.Log("Clean!");
            speech.StopAndClear();
        }

        /// <summary>
        /// Draws both stages' camera anchors in the editor.
        /// </summary>
        private void OnDrawGizmos()
        {
            livingRoom.DrawGizmos();
            trophyRoom.DrawGizmos();
        }
    }
}
