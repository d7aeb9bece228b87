/*
 * Runs a meditation scene that ends in a hand-off to a button-mashing level and then the next
 * level. Initialize loads three playlists and places the player beside the Return key. It also
 * records where the scenery rests, pushes the curtains off to the sides, and then starts a chain
 * of coroutines. Begin walks the player in, plays the intro lines and waits for a Space event
 * while the player stands on the spacebar; Meditating then raises a progress value while Space is
 * held, driving music, dream distortion and a camera zoom. DisplayTransition animates the
 * nightmare scenery into place and zooms back out, and DisplayButtonMashingLevel starts the
 * button-mashing level, whose completion callback flashes the screen and calls NextLevel. Keyboard
 * input reaches the coroutines only through the shared state field, which OnGUI writes.
 */
using KeyboardSports;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports
{
    namespace Meditation
    {
        public class MeditationLevel : Level
        {
            /// <summary>
            /// Holds the latest key event seen by OnGUI, not the live key state: a value stays
            /// until another event replaces it, so the coroutines read the most recent press or
            /// release.
            /// </summary>
            private enum InputState
            {
                SpaceDown,
                SpaceUp,
                OtherDown,
                /// <summary>
                /// Set when Initialize runs, when a key other than Space is released, and by
                /// ReleasedSpace.
                /// </summary>
                None
            }

            /// <summary>
            /// Drives the spacebar LED; its BlinkOn and BlinkOff calls pair with isBlinking so
            /// OnGUI only toggles on a change.
            /// </summary>
            [SerializeField] private KeyboardLed ledControl;
            [SerializeField] public string musicPlaylist;
            [SerializeField] private string musicTransition;
            /// <summary>
            /// Names the parameter on the musicPlaylist track: Begin sets it to 0, and Meditating
            /// raises it to 1 over the first half of the progress value.
            /// </summary>
            [SerializeField] public string meditateRTCP;
            [SerializeField] private string musicPlaylistIceSkating;

            /// <summary>
            /// Maps meditation progress t in 0..1 to the camera's blend between camStartPos and
            /// zoomTarget, so lowering t also pulls the camera back.
            /// </summary>
            [SerializeField] private AnimationCurve meditationCurve;

            /// <summary>
            /// Its playlist is loaded in Initialize and started in DisplayTransition, and its
            /// StartButtonMashingLevel is called after the zoom-out.
            /// </summary>
            [SerializeField] private ButtonMashingLevel buttonMashingLevel;

            /// <summary>
            /// Spoken in list order by Begin, each line waiting until the previous one is
            /// completed.
            /// </summary>
            [SerializeField, Multiline] private List<string> sayingIntro;
            [SerializeField, Multiline] private List<string> sayingConfirmSpace;
            [SerializeField, Multiline] private List<string> sayingHoldSpace;
            /// <summary>
            /// Only the element at index 0 is used.
            /// </summary>
            [SerializeField, Multiline] private List<string> sayingHoldingSpace;
            /// <summary>
            /// Cycled through by WrongKey and ReleasedSpace, wrapping by Count so the lines repeat
            /// in order.
            /// </summary>
            [SerializeField, Multiline] private List<string> sayingDidStop;
            [SerializeField, Multiline] private string sayingGoingToMindSpace;
            [SerializeField, Multiline] private string sayingGoingToMindSpaceNow;
            /// <summary>
            /// Only the element at index 1 is spoken, so the list needs at least two entries.
            /// </summary>
            [SerializeField, Multiline] private List<string> sayingStartMeditation;

            [SerializeField] private KeyCode startKey;
            /// <summary>
            /// The point the camera moves toward while meditating, and the fixed start of the
            /// zoom-out in DisplayTransition.
            /// </summary>
            [SerializeField] private Transform zoomTarget;
            [SerializeField] private AnimationCurve zoomInCurve;
            [SerializeField] private AnimationCurve zoomOutCurve;

            [Header("Setup"), SerializeField] private CameraEffectController camEffectController;

            [SerializeField] private MeditationObjects meditation;

            [SerializeField] public NightMareObjects nightmare;

            /// <summary>
            /// Its Distortion and Time values are driven every frame by Meditating,
            /// DisplayTransition and DisplayButtonMashingLevel.
            /// </summary>
            [SerializeField] public CameraFilterPack_Distortion_Dream2 camEffectDream;

            [SerializeField] private AudioClip sfxTransitionToIceskating;

            /// <summary>
            /// When set, Initialize goes straight to DisplayTransition and skips the walk-in and
            /// the meditation.
            /// </summary>
            [SerializeField] private bool skipToNightmare;
            [SerializeField] private AnimationCurve blinkTransition;
            /// <summary>
            /// Length in seconds of the brightness curve in GoToSkatingScene; with 0 the loop there
            /// never runs.
            /// </summary>
            [SerializeField] private float blinkTransitionDuration;
            [SerializeField] private float wrongKeyStateDuration = 2f;
            [SerializeField] private float startStateDuration = 2f;
            [SerializeField] private float releasedSpaceStateDuration = 2f;
            /// <summary>
            /// Seconds of holding that take t from 0 to 1; at the default 30, holding from 0 takes
            /// 27 s to reach 0.9, after which the last 3 s run without input.
            /// </summary>
            [SerializeField] private float meditatingStateDuration = 30f;
            [SerializeField] private float countDelay = 2f;
            /// <summary>
            /// Seconds DisplayButtonMashingLevel waits before starting the button-mashing level.
            /// </summary>
            [SerializeField] private float nextSceneDelay = 2f;
            [SerializeField] private float zoomOutSpeed = 5f;

            private int confirmSpaceSayingIndex = 0;
            private int sayingDidStopIndex = 0;
            private bool shouldSpawnCreatures = false;

            [SerializeField] private SpeechBubble speech;

            private Timer timer;
            private KeyboardVisualizer keyboardVisualizer;
            private Keyboard keyboard;
            private Camera cam;
            private Player player;
            /// <summary>
            /// Captured in Initialize: the zoom-in blends away from it and DisplayTransition
            /// returns to it.
            /// </summary>
            private Vector3 camStartPos;
            private InputState state;
            /// <summary>
            /// The player's run speed before Initialize slows the walk-in to 2.5; Begin restores it
            /// on arrival.
            /// </summary>
            private float playerStartMoveSpeed;
            private bool meditating;
            private bool isBlinking;

            /// <summary>
            /// Scenery in its meditation layout; Initialize records each start position, and
            /// DisplayTransition hides the walls.
            /// </summary>
            [Serializable]
            private class MeditationObjects
            {
                public MovementAnimation[] pots;
                public MovementAnimation[] torchGlow;
                public MovementAnimation walls;
            }

            /// <summary>
            /// Scenery animated from the recorded start positions and rotations to the authored end
            /// values in DisplayTransition.
            /// </summary>
            [Serializable]
            public class NightMareObjects
            {
                public Creatures creatures;
                public RotationAnimation[] pillars;
                public MovementAnimation[] pillarsMove;
                public MovementAnimation floor;
                public MovementAnimation walls;
                public Curtains curtains;
            }

            [Serializable]
            public class SkatingObjects
            {
                public Creatures creatures;
            }

            /// <summary>
            /// Spawn settings; OnDrawGizmos draws spawnCreatureBounds in the editor.
            /// </summary>
            [Serializable]
            public class Creatures
            {
                public GameObject[] creaturePrefabs;
                public float minSpawnTime;
                public float maxSpawnTime;
                public Bounds spawnCreatureBounds = new Bounds();
            }

            /// <summary>
            /// curtainsObjects is rebuilt in Initialize from the renderers under curtainsParent,
            /// replacing any serialized contents.
            /// </summary>
            [Serializable]
            public class Curtains
            {
                public float duration;
                public GameObject curtainsParent;
                [HideInInspector] public MovementAnimation[] curtainsObjects;
            }

            /// <summary>
            /// Euler angles in degrees. startRotation holds the world rotation captured in
            /// Initialize; animStart and animTarget hold the current run; curRotation is the last
            /// value applied, which lets RemoveNightmare reverse from wherever a run stopped.
            /// </summary>
            [Serializable]
            public class RotationAnimation
            {
                public float duration;
                public Transform objectTransform;
                public Vector3 endLocalRotation = Vector3.zero;
                [HideInInspector] public Vector3 animStart = Vector3.zero;
                [HideInInspector] public Vector3 animTarget = Vector3.zero;
                [HideInInspector] public Vector3 startRotation = Vector3.zero;
                [HideInInspector] public Vector3 curRotation = Vector3.zero;
            }

            /// <summary>
            /// Same scheme as RotationAnimation but for local positions; curPosition is the last
            /// value written to the transform.
            /// </summary>
            [Serializable]
            public class MovementAnimation
            {
                public float duration;
                public Transform objectTransform;
                public Vector3 endLocalPosition = Vector3.zero;
                [HideInInspector] public Vector3 animStart = Vector3.zero;
                [HideInInspector] public Vector3 animTarget = Vector3.zero;
                [HideInInspector] public Vector3 startPosition = Vector3.zero;
                [HideInInspector] public Vector3 curPosition = Vector3.zero;
            }

            /// <summary>
            /// The spacebar's key, set near the end of Initialize, for the LED calls.
            /// </summary>
            private Keyboard.Key spaceKey;

            /// <summary>
            /// Turns Unity GUI key events into state; frames without key events leave state
            /// unchanged.
            /// </summary>
            void OnGUI()
            {
                Event e = Event.current;
                if (e.type == EventType.KeyDown)
                {
                    if (e.keyCode == KeyCode.Space)
                    {
                        state = InputState.SpaceDown;

                        // Don't blink spacebar LED if input is correct
                        if (isBlinking)
                        {
                            ledControl.BlinkOff(spaceKey);
                            isBlinking = false;
                        }
                    }
                    else if (e.keyCode != KeyCode.None)
                    {
                        state = InputState.OtherDown;
                    }
                }
                else if (e.type == EventType.KeyUp)
                {
                    if (e.keyCode == KeyCode.Space)
                    {
                        state = InputState.SpaceUp;

                        // Start blinking spacebar LED again when input is released
                        if (!isBlinking)
                        {
                            ledControl.BlinkOn(spaceKey);
                            isBlinking = true;
                        }

                    }
                    else if (e.keyCode != KeyCode.None)
                    {
                        state = InputState.None;
                    }
                }
            }

            private void OnDrawGizmos()
            {
                Gizmos.color = Color.yellow;
                // Extents doubled give the full box size that DrawWireCube expects.
                Gizmos.DrawWireCube(nightmare.creatures.spawnCreatureBounds.center, nightmare.creatures.spawnCreatureBounds.extents * 2f);
            }

            /// <summary>
            /// Order matters here: the visualizer is initialized before the player because the
            /// player takes its graph. The start positions must be captured before any coroutine
            /// moves the scenery.
            /// </summary>
            public override void Initialize(Keyboard kbd)
            {
                base.Initialize(kbd);

                // All three playlists are loaded up front so later stages can start them by name.
                AudioManager.Instance.LoadPlaylistFromName(musicPlaylist);
                AudioManager.Instance.LoadPlaylistFromName(buttonMashingLevel.musicPlaylist);
                AudioManager.Instance.LoadPlaylistFromName(musicPlaylistIceSkating);

                keyboard = kbd;

                timer = gameObject.AddComponent<Timer>();

                // Requires a Player and a KeyboardVisualizer in the scene; both lookups are used
                // without a null check.
                player = FindObjectOfType<Player>();
                speech.Initialize();

                keyboardVisualizer = FindObjectOfType<KeyboardVisualizer>();

                cam = Camera.main;

                keyboardVisualizer.Initialize(keyboard, true);
                player.Initialize(keyboard, keyboardVisualizer, keyboardVisualizer.Graph, startKey);

                (player.animator as PlayerAnimator).canChangeState = true;
                // Places the player 5 units along world -x from the Return key. Movement stays
                // disabled until Begin enables it to walk onto that key.
                player.movement.WarpTo(keyboardVisualizer.GetVisualKey(KeyCode.Return).transform.position - Vector3.right * 5f);
                player.movement.enabled = false;

                playerStartMoveSpeed = player.movement.runSpeed;
                player.movement.runSpeed = 2.5f;

                (player.animator as PlayerAnimator).SetWalkState();

                camStartPos = cam.transform.position;

                state = InputState.None;

                // These rest positions are the end points DisplayTransition animates away from and
                // RemoveNightmare returns to.
                meditation.walls.startPosition = meditation.walls.objectTransform.localPosition;

                for (int p = 0; p < meditation.pots.Length; p++)
                {
                    meditation.pots[p].startPosition = meditation.pots[p].objectTransform.localPosition;
                }

                for (int tg = 0; tg < meditation.torchGlow.Length; tg++)
                {
                    meditation.torchGlow[tg].startPosition = meditation.torchGlow[tg].objectTransform.localPosition;
                }

                for (int p = 0; p < nightmare.pillars.Length; p++)
                {
                    // Takes the world rotation, matching the world rotation that
                    // CreateRotationAnimation writes.
                    nightmare.pillars[p].startRotation = nightmare.pillars[p].objectTransform.rotation.eulerAngles;
                }

                nightmare.walls.startPosition = nightmare.walls.objectTransform.localPosition;
                nightmare.floor.startPosition = nightmare.floor.objectTransform.localPosition;

                for (int p = 0; p < nightmare.pillarsMove.Length; p++)
                {
                    nightmare.pillarsMove[p].startPosition = nightmare.pillarsMove[p].objectTransform.localPosition;
                }

                Renderer[] curtainObjects = nightmare.curtains.curtainsParent.GetComponentsInChildren<Renderer>();
                List<float> xPositions = new List<float>();

                for (int c = 0; c < curtainObjects.Length; c++)
                    xPositions.Add(curtainObjects[c].transform.localPosition.x);

                xPositions.Sort();
                // Median of the curtain x positions. For xs {-3,-1,2,4} (even count) it is
                // (xs[2]+xs[1])/2 = 0.5; for {-2,0,5} it is xs[1] = 0. At least one renderer must
                // sit under curtainsParent, or the indexing fails.
                float middle = (xPositions.Count % 2) == 0 ? (xPositions[xPositions.Count / 2] + xPositions[(xPositions.Count / 2) - 1]) / 2 : xPositions[((xPositions.Count - 1) / 2)];

                nightmare.curtains.curtainsObjects = new MovementAnimation[curtainObjects.Length];
                // Each curtain's authored position becomes its end point. It is then pushed 15
                // units outward, to -x if left of the median and +x otherwise (a curtain exactly
                // on the median goes right), and that spot becomes its start, so DisplayTransition
                // slides the curtains inward.
                for (int c = 0; c < curtainObjects.Length; c++)
                {
                    nightmare.curtains.curtainsObjects[c] = new MovementAnimation();
                    nightmare.curtains.curtainsObjects[c].objectTransform = curtainObjects[c].transform;
                    nightmare.curtains.curtainsObjects[c].endLocalPosition = nightmare.curtains.curtainsObjects[c].objectTransform.localPosition;
                    nightmare.curtains.curtainsObjects[c].objectTransform.localPosition += new Vector3(curtainObjects[c].transform.localPosition.x < middle ? -15 : 15, 0, 0);
                    nightmare.curtains.curtainsObjects[c].startPosition = curtainObjects[c].transform.localPosition;
                }

                // These are static filter values that GoToSkatingScene changes, so they are set
                // back to neutral at the start of each run.
                CameraFilterPack_Colors_Brightness.ChangeBrightness = 1f;
                CameraFilterPack_Light_Water2.ChangeValue4 = 0f;

                spaceKey = keyboardVisualizer.GetVisualKey(KeyCode.Space).key;

                if (skipToNightmare)
                {
                    StartCoroutine(DisplayTransition());
                }
                else
                {
                    StartCoroutine(Begin());
                }
            }

            /// <summary>
            /// Blacks out the screen, then waits one frame before disabling player input and one
            /// more before showing the scene again.
            /// </summary>
            private IEnumerator Begin()
            {
                CameraFader.Instance.SetBlack(true);

                AudioManager.Instance.StartTransition(musicTransition);

                yield return null;
                player.isAbleToMove = false;

                yield return null;
                CameraFader.Instance.SetBlack(false);
                yield return new WaitForSeconds(0.8f);
                // Starts the meditation track's parameter at 0 so Meditating can raise it.
                AudioManager.Instance.SetTrackRTPC(musicPlaylist, meditateRTCP, 0);

                player.movement.enabled = true;
                // Walks the player at the slowed speed onto the Return key, polling every frame
                // until it arrives.
                player.movement.Target = keyboardVisualizer.GetVisualKey(KeyCode.Return);
                while(!player.movement.IsAtTarget) yield return null;

                player.movement.runSpeed = playerStartMoveSpeed;
                (player.animator as PlayerAnimator).SetIdleState();
                player.isAbleToMove = true;

                yield return new WaitForSeconds(1);

                SpeechBubble.SpeakingInfo speechInfo = new SpeechBubble.SpeakingInfo();
                // If sayingIntro is empty the loop below is skipped and this placeholder is never
                // waited on.
                speechInfo.TextIsCompleted = true;

                int count = sayingIntro.Count;
                for (int i=0; i < count; i++)
                {
                    speechInfo = speech.Say(sayingIntro[i], false);
                    // The lambda reads the variable that each iteration reassigns, so each wait is
                    // for the line just started.
                    yield return new WaitUntil(() => { return speechInfo.TextIsCompleted; });
                }

                ledControl.BlinkOn(spaceKey);

                Vector3 spacebarPos = keyboardVisualizer.GetVisualKey(KeyCode.Space).transform.position;

                // Exits only when the latest event is a Space press or release and the player is
                // within 0.5 units (3D distance) of the spacebar's visual key.
                while (true)
                {
                    if ((state == InputState.SpaceDown || state == InputState.SpaceUp) && Vector3.Distance(spacebarPos, player.transform.position) <= 0.5f)
                    {
                        break;
                    }

                    yield return null;
                }

                ledControl.BlinkOff(spaceKey);

                player.isAbleToMove = false;

                StartCoroutine(Meditating());
            }

            /// <summary>
            /// Moves the progress value t from 0 to 1 and hands off to DisplayTransition once it
            /// arrives; every visual and audio effect is recomputed from t each frame.
            /// </summary>
            private IEnumerator Meditating()
            {
                meditating = true;

                (player.animator as PlayerAnimator).canChangeState = false;

                float time = Time.time;
                SpeechBubble.SpeakingInfo speechInfo = speech.Say(sayingStartMeditation[1], false);
                float t = 0;
                Vector3 zoomOutStartPos = cam.transform.position;
                bool isCurrentTextSpacingOut = false;
                float upTime = 0f;
                 
                var spaceKey = keyboardVisualizer.GetVisualKey(KeyCode.Space).key;

                while (t < 1)
                {
                    // The parameter reaches 1 at t = 0.5 and stays there.
                    AudioManager.Instance.SetTrackRTPC(musicPlaylist, meditateRTCP, Mathf.Clamp01(t * 2));

                    // Holding Space advances t. From 0.9 on, t advances even without input, so
                    // releasing near the end cannot undo the meditation.
                    if (state == InputState.SpaceDown || t >= 0.9f)
                    {
                        upTime = 0;
                        t += Time.deltaTime / meditatingStateDuration;

                        // After t passes 0.05 and the opening line has finished, the holding line
                        // is said once; the flag stops it repeating.
                        if (t > 0.05f && speechInfo.TextIsCompleted && !isCurrentTextSpacingOut)
                        {
                            isCurrentTextSpacingOut = true;
                            speechInfo = speech.Say(sayingHoldingSpace[0], false);
                        }

                        if ((player.animator as PlayerAnimator).GetState() != PlayerAnimator.State.falling) (player.animator as PlayerAnimator).SetFallingState();
                        (player.animator as PlayerAnimator).LookTowards(Vector3.forward);
                    }
                    else if (t < 0.9f)
                    {
                        // Releasing early drains t at 1 per second, far faster than it fills (1/30
                        // per second at the default). For example, t = 0.6 falls to 0 in 0.6 s.
                        t = Mathf.Clamp01(t - Time.deltaTime);
                        (player.animator as PlayerAnimator).SetIdleState();
                    }

                    // The target is Clamp01(3t - 1) * 2: it is 0 until t = 1/3 and reaches 2 at t
                    // = 2/3, so t = 0.5 gives 1. MoveTowards caps the change at 10 per second.
                    camEffectDream.Distortion = Mathf.MoveTowards(camEffectDream.Distortion, Mathf.Clamp01(-1 + (t * 3)) * 2, Time.deltaTime * 10);

                    float speed = t;
                    // Dream time advances only while Space is down, by deltaTime * t * 0.1.
                    if (state != InputState.SpaceDown) speed = 0;
                    camEffectDream.Time += Time.deltaTime * speed * 0.1f;
                    cam.transform.position = Vector3.Lerp(camStartPos, zoomTarget.position, meditationCurve.Evaluate(t));

                    yield return null;
                }

                StartCoroutine(DisplayTransition());
            }

            /// <summary>
            /// Says the next sayingDidStop line, advances the cycling index, and finishes after one
            /// frame.
            /// </summary>
            private IEnumerator WrongKey()
            {
                speech.Say(sayingDidStop[sayingDidStopIndex], false);
                sayingDidStopIndex = (sayingDidStopIndex + 1) % sayingDidStop.Count;

                float time = Time.time;

                yield return null;
            }

            private IEnumerator ReleasedSpace()
            {
                speech.Say(sayingDidStop[sayingDidStopIndex], false);
                sayingDidStopIndex = (sayingDidStopIndex + 1) % sayingDidStop.Count;

                // Clears the release so the same event is not read again.
                state = InputState.None;

                float time = Time.time;

                yield return null;
            }

            private IEnumerator DisplayTransition()
            {
                speech.StopAndClear();

                // For 0.1 s the dream effect runs at twice the filter's own speed before the scene
                // changes.
                float endTime = Time.time + 0.1f;
                while (Time.time < endTime)
                {
                    camEffectDream.Time += Time.deltaTime * camEffectDream.Speed * 2;
                    yield return null;
                }

                // start next gameplay!
                AudioManager.Instance.StopPlaylistFromName(musicPlaylist, 4f);
                AudioManager.Instance.StartPlaylistFromName(buttonMashingLevel.musicPlaylist);

                float t = 0;
                float speed = 1;

                Vector3 zoomOutStartPos = cam.transform.position;

                (player.animator as PlayerAnimator).canChangeState = false;

                // The meditation walls are hidden and every nightmare animation is started at
                // once; none of them is awaited.
                meditation.walls.objectTransform.gameObject.SetActive(false);

                StartCoroutine(CreateMovementAnimation(nightmare.walls, nightmare.walls.startPosition, nightmare.walls.endLocalPosition));
                StartCoroutine(CreateMovementAnimation(nightmare.floor, nightmare.floor.startPosition, nightmare.floor.endLocalPosition));

                for (int c = 0; c < nightmare.curtains.curtainsObjects.Length; c++)
                {
                    // Curtains use the shared curtains.duration, because the MovementAnimation
                    // objects built in Initialize carry no duration of their own.
                    StartCoroutine(CreateMovementAnimation(nightmare.curtains.curtainsObjects[c], nightmare.curtains.curtainsObjects[c].startPosition, nightmare.curtains.curtainsObjects[c].endLocalPosition, nightmare.curtains.duration));
                }

                for (int p = 0; p < nightmare.pillars.Length; p++)
                {
                    StartCoroutine(CreateRotationAnimation(nightmare.pillars[p], nightmare.pillars[p].startRotation, nightmare.pillars[p].endLocalRotation));
                }

                for (int p = 0; p < nightmare.pillarsMove.Length; p++)
                {
                    StartCoroutine(CreateMovementAnimation(nightmare.pillarsMove[p], nightmare.pillarsMove[p].startPosition, nightmare.pillarsMove[p].endLocalPosition));
                }

                while (t > 0)
                {
                    t -= Time.deltaTime * 0.3f;

                    speed = Mathf.MoveTowards(speed, 1, Time.deltaTime);
                    camEffectDream.Time += Time.deltaTime * speed * 2;
                    camEffectDream.Speed = speed;

                    yield return null;
                }

                // The zoom-out takes about 1 / 0.3 ≈ 3.3 s, eased by SmoothStep. It blends from
                // zoomTarget rather than the camera's current position, so with skipToNightmare
                // the camera first jumps to zoomTarget.
                while (t < 1)
                {
                    t += Time.deltaTime * 0.3f;
                    speed = Mathf.MoveTowards(speed, 1, Time.deltaTime * 0.3f);
                    camEffectDream.Time += Time.deltaTime * speed * 2;

                    camEffectDream.Distortion = Mathf.MoveTowards(camEffectDream.Distortion, 5, Time.deltaTime * 5);

                    cam.transform.position = Vector3.Lerp(zoomTarget.position, camStartPos, Mathf.SmoothStep(0, 1, t));

                    yield return null;
                }

                StartCoroutine(DisplayButtonMashingLevel());
            }

            /// <summary>
            /// Keeps the dream effect animating for nextSceneDelay seconds, then locks player
            /// movement and starts the button-mashing level with OnButtonMashingLevelDone as its
            /// completion callback.
            /// </summary>
            private IEnumerator DisplayButtonMashingLevel()
            {
                float endTime = Time.time + nextSceneDelay;
                while (Time.time < endTime)
                {
                    camEffectDream.Time += Time.deltaTime * camEffectDream.Speed * 2;
                    yield return null;
                }

                player.isAbleToMove = false;

                buttonMashingLevel.StartButtonMashingLevel(keyboardVisualizer, speech, null, OnButtonMashingLevelDone);
            }

            private void OnButtonMashingLevelDone()
            {
                StartCoroutine(GoToSkatingScene());
            }

            private IEnumerator GoToSkatingScene()
            {
                AudioManager.Instance.StopPlaylistFromName(buttonMashingLevel.musicPlaylist, 4f);
                float startTime = Time.time;
                float status = 0;
                float delay = 0.05f;

                Debug.Log("GoToSkating " + Time.time);

                // Brightness follows blinkTransition over blinkTransitionDuration seconds of game
                // time. Since the loop stops while elapsed is still below the duration, the
                // curve's value at exactly 1 is never applied.
                for (float elapsed = 0; elapsed < blinkTransitionDuration; elapsed += Time.deltaTime)
                {
                    float t = elapsed / blinkTransitionDuration;
                    float brightness = blinkTransition.Evaluate(t);

                    Debug.Log("t " + t + " brightness " + brightness);

                    CameraFilterPack_Colors_Brightness.ChangeBrightness = brightness;
                    yield return null;
                }

                // A spatialBlend of 0 plays the sound fully 2D.
                AudioManager.Instance.shortEffects.Play(sfxTransitionToIceskating, x => { x.spatialBlend = 0;}, true);

                // Flashes brightness to 2 for 0.2 s of real time, unaffected by timeScale, then
                // restores it to 1 before loading the next level.
                CameraFilterPack_Colors_Brightness.ChangeBrightness = 2f;

                AudioManager.Instance.StopPlaylistFromName(buttonMashingLevel.musicPlaylist, 4f);
                AudioManager.Instance.StopPlaylistFromName(musicPlaylist, 4f);

                AudioManager.Instance.StartPlaylistFromName(musicPlaylistIceSkating);
                yield return new WaitForSecondsRealtime(0.2f);

                CameraFilterPack_Colors_Brightness.ChangeBrightness = 1f;

                Debug.Log("Load next " + Time.time);

                NextLevel();
            }

            /// <summary>
            /// Runs the nightmare change in reverse from each object's curPosition. The meditation
            /// walls start at once and the rest follow 10 seconds later.
            /// </summary>
            private IEnumerator RemoveNightmare()
            {
                shouldSpawnCreatures = false;
                camEffectController.SetNightmareFiltersEnabled(false, 1f);
                // Waits for the end of the current frame before the first animation starts.
                yield return new WaitForEndOfFrame();

                StartCoroutine(CreateMovementAnimation(meditation.walls, meditation.walls.curPosition, meditation.walls.startPosition));

                float endTime = Time.time + 10;
                while (Time.time < endTime)
                {
                    yield return null;
                }

                StartCoroutine(CreateMovementAnimation(nightmare.walls, nightmare.walls.curPosition, nightmare.walls.startPosition));
                StartCoroutine(CreateMovementAnimation(nightmare.floor, nightmare.floor.curPosition, nightmare.floor.startPosition));

                for (int c = 0; c < nightmare.curtains.curtainsObjects.Length; c++)
                {
                    StartCoroutine(CreateMovementAnimation(nightmare.curtains.curtainsObjects[c], nightmare.curtains.curtainsObjects[c].curPosition, nightmare.curtains.curtainsObjects[c].startPosition, nightmare.curtains.duration));
                }

                for (int p = 0; p < nightmare.pillars.Length; p++)
                {
                    StartCoroutine(CreateRotationAnimation(nightmare.pillars[p], nightmare.pillars[p].curRotation, nightmare.pillars[p].startRotation));
                }

                for (int p = 0; p < meditation.pots.Length; p++)
                {
                    StartCoroutine(CreateMovementAnimation(meditation.pots[p], meditation.pots[p].curPosition, meditation.pots[p].startPosition));
                }

                for (int tg = 0; tg < meditation.torchGlow.Length; tg++)
                {
                    StartCoroutine(CreateMovementAnimation(meditation.torchGlow[tg], meditation.torchGlow[tg].curPosition, meditation.torchGlow[tg].startPosition));
                }
            }

            /// <summary>
            /// A newDuration of -1 means use obj.duration. The end points are stored on obj so the
            /// lambda and a later reverse run can read them.
            /// </summary>
            private IEnumerator CreateRotationAnimation(RotationAnimation obj, Vector3 startRot, Vector3 targetRot, float newDuration = -1)
            {
                float duration = newDuration != -1 ? newDuration : obj.duration;
                obj.animStart = startRot;
                obj.animTarget = targetRot;

                // Returns the enumerator unstarted, so callers must pass it to StartCoroutine.
                // Angles are blended component by component, so going from y 350 to y 10 sweeps
                // through 180 rather than taking the short 20-degree path.
                return pTween.To(duration, t =>
                {
                    obj.curRotation = Vector3.Lerp(obj.animStart, obj.animTarget, t);
                    obj.objectTransform.rotation = Quaternion.Euler(obj.curRotation);
                });
            }

            /// <summary>
            /// Same as CreateRotationAnimation but blends local positions; Vector3.Lerp clamps t to
            /// 0..1.
            /// </summary>
            private IEnumerator CreateMovementAnimation(MovementAnimation obj, Vector3 startPos, Vector3 targetPos, float newDuration = -1)
            {
                float duration = newDuration != -1 ? newDuration : obj.duration;
                obj.animStart = startPos;
                obj.animTarget = targetPos;

                return pTween.To(duration, t =>
                {
                    obj.curPosition = Vector3.Lerp(obj.animStart, obj.animTarget, t);
                    obj.objectTransform.localPosition = obj.curPosition;
                });
            }
        }
    }
}
