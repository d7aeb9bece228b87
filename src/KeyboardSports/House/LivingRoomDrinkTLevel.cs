/*
 * Runs a level in which the player walks in to the Return key, must hold T while walking to the T
 * key to drink tea, then faints before the next level loads. Initialize prepares both stages' key
 * visuals and the player, blacks out the screen and starts GameSequence, which drives the whole
 * level as one coroutine. HandleStageTransitions runs beside it and swaps between the living room
 * and the trophy room whenever the player stands on the current stage's exit key. The inLivingRoom
 * flag is the shared state: the KeyboardVisualizer and KeyboardGraph properties read it, and
 * ChangeStage flips it. The intro camera tween is stepped from LateUpdate through the
 * cameraRoutine field.
 */
using System.Collections;
using System.Collections.Generic;
using KeyboardSports;
using UnityEngine;
using static KeyboardSports.AudioManager;

namespace KeyboardSports.House
{
   public class LivingRoomDrinkTLevel : Level
   {
      [SerializeField] private KeyboardLed ledControl;
      [SerializeField] private string musicPlaylist;
      /// <summary>
      /// Only the count of this list is read, to cycle sayIndex.
      /// </summary>
      [SerializeField, Multiline] private List<string> wrongKeySayings;
      [SerializeField, Multiline] private List<string> notSpaceSayings;
      [Multiline, SerializeField] private string sayingDrinkT;
      [SerializeField] private Transform Tea;

      [SerializeField] private Player player;
      [SerializeField] private SpeechBubble speech;
      [SerializeField] private Animation landAnim;

      /// <summary>
      /// The intro flight goes from the outside pose to the inside pose.
      /// </summary>
      [SerializeField] private Transform cameraOutsidePos, cameraInsidePos;
      [SerializeField] private AnimationCurve cameraIntroPositionAnim, cameraIntroRotationAnim;

      [SerializeField] private Stage livingRoom, trophyRoom;
      [SerializeField] private AnimationCurve cameraStageTransitionAnim;

      [SerializeField] private AudioClip sfxSlurp;
      [SerializeField] private AudioClip sfxFall;

      private Keyboard keyboard;
      private Loader loader;
      private PlayerMovement playerMovement;
      private PlayerAnimator playerAnimator;

      /// <summary>
      /// Stepped once per frame in LateUpdate rather than by StartCoroutine, so the camera pose is
      /// written after that frame's Update logic.
      /// </summary>
      private IEnumerator cameraRoutine;
      private float baseWalkSpeed;

      /// <summary>
      /// Chooses which stage both properties below return; it changes only at the end of
      /// ChangeStage.
      /// </summary>
      private bool inLivingRoom;
      private KeyboardVisualizer KeyboardVisualizer => inLivingRoom ? livingRoom.KeyboardVisualizer : trophyRoom.KeyboardVisualizer;
      private KeyboardGraph KeyboardGraph => inLivingRoom ? livingRoom.Graph : trophyRoom.Graph;

      public override void Initialize(Keyboard keyboard)
      {
         base.Initialize(keyboard);

         AudioManager.Instance.LoadPlaylistFromName(musicPlaylist);

         // This must be set before PreloadStages, because SetupGraph reads the KeyboardVisualizer
         // property and needs it to resolve to the living room.
         inLivingRoom = true;
         this.keyboard = keyboard;
         this.loader = FindObjectOfType<Loader>();

         PreloadStages();

         player.Initialize(keyboard, KeyboardVisualizer, livingRoom.Graph, KeyCode.None);
         // These casts assume the player's movement and animator have these concrete types; any
         // other type throws InvalidCastException.
         playerMovement = (PlayerMovement)player.movement;
         playerAnimator = (PlayerAnimator)player.animator;

         speech.Initialize();

         // The screen stays black until GameSequence clears it one frame later.
         CameraFader.Instance.SetBlack(true);

         StartCoroutine(GameSequence());
      }

      // When entering the level initially, it attempts to load all the keys (for the DisplayableText component)
      // So for each stage the player goes to, it will preload the keyboard key GameObjects
      private void PreloadStages()
      {
         // This needs to be loaded first because KeyboardVisualizer needs to be initialized
         // before the Player initializes.
         livingRoom.KeyboardVisualizer.Initialize(keyboard, true);

         // Prevent player from walking across keys they shouldn't walk across.
         SetupGraph();

         trophyRoom.KeyboardVisualizer.Initialize(keyboard, true);
      }

      private void SetupGraph()
      {
         // Only the living-room graph is changed. T is blocked as well, so the pathfinder never
         // steps onto it, and the drink loop only asks for the player to be within 1.5 units of
         // it.
         livingRoom.Graph.SetKeyTraversability(
            this.KeyboardVisualizer.GetVisualKey(KeyCode.T), false);
         livingRoom.Graph.SetKeyTraversability(
            this.KeyboardVisualizer.GetVisualKey(KeyCode.Space), false);
         livingRoom.Graph.SetKeyTraversability(
            this.KeyboardVisualizer.GetVisualKey(KeyCode.Alpha8), false);
         livingRoom.Graph.SetKeyTraversability(
            this.KeyboardVisualizer.GetVisualKey(KeyCode.Backspace), false);
      }

      void LateUpdate()
      {
         // The return value of MoveNext is ignored, so a finished tween just stays finished.
         if (cameraRoutine != null) cameraRoutine.MoveNext();
      }

      private IEnumerator GameSequence()
      {
         AudioManager.Instance.StartPlaylistFromName(musicPlaylist);

         // After waiting one frame, the stage watcher starts and the fade lifts.
         yield return null;
         StartCoroutine(HandleStageTransitions());

         playerMovement.enabled = false;
         CameraFader.Instance.SetBlack(false);

         // The real player is hidden while the landing animation plays for its clip's average
         // duration.
         if (Settings.Instance.landInLivingroom)
         {
            player.gameObject.SetActive(false);
            landAnim.Play();
            yield return new WaitForSeconds(landAnim.clip.averageDuration);
            player.gameObject.SetActive(true);
            landAnim.gameObject.SetActive(false);
         }

         // The walk to Return is scripted: input movement is off and the pathfinder is bypassed.
         playerMovement.enabled = true;
         player.isAbleToMove = false;
         playerAnimator.canChangeState = true;
         playerMovement.isUsingPathFinder = false;

         KeyboardVisualizer.VisualKey enterVk = KeyboardVisualizer.GetVisualKey(KeyCode.Return);
         playerMovement.SetTargetPosition(enterVk.transform.position);

         // The camera flies in over 1 second, with separate curves for position and rotation.
         cameraRoutine = pTween.To(1.0f, t =>
         {
            Camera.main.transform.position = Vector3.Slerp(cameraOutsidePos.position, cameraInsidePos.position, cameraIntroPositionAnim.Evaluate(t));
            Camera.main.transform.localRotation = Quaternion.Slerp(cameraOutsidePos.localRotation, cameraInsidePos.localRotation, cameraIntroRotationAnim.Evaluate(t));
         });

         yield return new WaitUntil(() => playerMovement.IsAtTarget);

         // WarpTo snaps the player onto the key once the walk ends, so later movement starts from
         // that key.
         playerMovement.WarpTo(enterVk);

         // The bubble is kept so wrong presses can check whether its text has finished.
         var bubble = speech.Say(sayingDrinkT, false, 2.5f);
         player.isAbleToMove = true;

         playerAnimator.canChangeState = true;
         playerMovement.isUsingPathFinder = true;

         Keyboard.Key lastKey = null;

         // Holds the most recent press; the loop below clears it after handling a wrong key.
         KeyboardVisualizer.keyboard.OnKeyDown += delegate (Keyboard.Key k) { lastKey = k; };

         var tKey = KeyboardVisualizer.GetVisualKey(KeyCode.T).key;
         ledControl.BlinkOn(tKey);

         int sayIndex = 0;
         bool reachedT = false;

         var comingBack = false;
         // While the player is in the trophy room, the T LED is turned off, and it blinks again on
         // the first frame back in the living room.
         while (!reachedT)
         {
            if (!inLivingRoom)
            {
               ledControl.BlinkOff(tKey);
               comingBack = true;
               yield return null;
            }
            else
            {
               if (comingBack)
               {
                  ledControl.BlinkOn(tKey);
                  comingBack = false;
               }
               // A wrong key advances sayIndex only once the bubble has finished typing; with
               // three sayings it goes 0, 1, 2, 0. An empty list would throw, since int modulo by
               // zero fails.
               if (lastKey != null && lastKey.unitycodeValue != KeyboardInput.UnitycodeToFalseScancode(KeyCode.T))
               {
                  if (bubble.TextIsCompleted)
                  {
                     sayIndex = (sayIndex + 1) % wrongKeySayings.Count;
                  }
                  lastKey = null;
               }
               // Success needs T to stay the last pressed key until the player is within 1.5 units
               // of the T key. A press on any other key replaces lastKey, which ends the inner
               // loop and makes the LED blink again.
               if (lastKey != null && lastKey.unitycodeValue == KeyboardInput.UnitycodeToFalseScancode(
               KeyCode.T))
               {
                  ledControl.BlinkOff(tKey);
                  reachedT = false;

                  KeyboardVisualizer.VisualKey teaVk = KeyboardVisualizer.GetVisualKey(KeyCode.T);
                  while (lastKey != null && lastKey.unitycodeValue == KeyboardInput.UnitycodeToFalseScancode(KeyCode.T))
                  {
                     if (Vector3.Distance(player.transform.position, teaVk.transform.position) < 1.5f)
                     {
                        reachedT = true;
                        break;
                     }
                     yield return null;
                  }

                  if (!reachedT)
                  {
                     ledControl.BlinkOn(tKey);
                  }
               }

               yield return null;
            }
         }
         // The player is frozen and held in idle so the drinking animation is not overridden.
         player.isAbleToMove = false;
         playerAnimator.SetIdleState();
         playerAnimator.canChangeState = false;

         yield return StartCoroutine(HandlePlayerDrinkingTea());

         // After drinking, the key nearest the player gets the wave LED effect.
         var faintKey = KeyboardVisualizer.GetClosestKey(player.transform.position).key;

         ledControl.WaveOn(faintKey);


         CameraFader.Instance.OpenEyes(0);
         yield return null;
         CameraFader.Instance.BlinkEyes(7);

         // The music fades over 5 s, and the 5.5 s wait lets it finish before NextLevel.
         AudioManager.Instance.StopPlaylistFromName(musicPlaylist, 5f);

         yield return new WaitForSeconds(5.5f);

         NextLevel();
      }

      /// <summary>
      /// Scripted drinking takes about 4.85 s in all (0.3 + 0.25 + 0.5 + 0.5 + 0.75 + 0.5 + 0.6 +
      /// 1.15 + 0.3). The tea moves to the head, the head tips 18 degrees and back around the
      /// slurp, then the tea is released to fall.
      /// </summary>
      private IEnumerator HandlePlayerDrinkingTea()
      {
         yield return new WaitForSeconds(0.3f);
         Tea.transform.SetParent(player.HeadBone);
         // This is read after reparenting, so it is relative to the head bone and the lerp ends
         // exactly at the bone.
         Vector3 startPos = Tea.transform.localPosition;
         yield return StartCoroutine(pTween.To(0.25f, (t) =>
         {
            Tea.transform.localPosition = Vector3.Lerp(startPos, Vector3.zero, Mathf.SmoothStep(0, 1, t));
         }));
         yield return new WaitForSeconds(0.5f);
         yield return StartCoroutine(pTween.To(0.5f, (t) =>
         {
            player.HeadBone.localRotation = Quaternion.Slerp(Quaternion.identity, Quaternion.Euler(18, 0, 0), Mathf.SmoothStep(0, 1, t));
         }));
         AudioManager.Instance.shortEffects.Play(sfxSlurp, s => { }, true);

         yield return new WaitForSeconds(0.75f);
         yield return StartCoroutine(pTween.To(0.5f, (t) =>
         {
            player.HeadBone.localRotation = Quaternion.Slerp(Quaternion.Euler(18, 0, 0), Quaternion.identity, Mathf.SmoothStep(0, 1, t));
         }));

         yield return new WaitForSeconds(0.6f);
         playerAnimator.SetUpState(false);
         Tea.SetParent(null);
         // Turning off kinematic hands the tea to physics; the torque and the small push along its
         // back make it tip over.
         Tea.GetComponent<Rigidbody>().isKinematic = false;
         Tea.GetComponent<Rigidbody>().AddTorque(-Tea.forward*5);
         Tea.GetComponent<Rigidbody>().AddForce(-Tea.forward*1);

         yield return new WaitForSeconds(1.15f);
         AudioManager.Instance.shortEffects.Play(sfxFall, s => { s.volume = 1; }, true);
         yield return new WaitForSeconds(0.3f);
      }

      /// <summary>
      /// Loops forever, one stage change per pass. Each press is resolved to a visual key of
      /// whichever stage is current at the moment of the press.
      /// </summary>
      private IEnumerator HandleStageTransitions()
      {
         KeyboardVisualizer.VisualKey lastKey = null;
         keyboard.OnKeyDown += delegate (Keyboard.Key k)
         {
            lastKey = KeyboardVisualizer.VisualKeyLookup[k];
         };

         while (true)
         {
            var currentStage = inLivingRoom ? livingRoom : trophyRoom;

            // Fires only when the last pressed key is the current stage's exit key and the player
            // is within 0.1 units of that key.
            yield return new WaitUntil(() => lastKey != null && lastKey.key.unitycodeValue == KeyboardInput.UnitycodeToFalseScancode(currentStage.ExitKey) && Vector3.Distance(player.transform.position, lastKey.transform.position) < 0.1f);

            // Input and movement stay off for the whole transition, so no press can redirect the
            // scripted walk.
            keyboard.SetListening(false);
            player.isAbleToMove = false;

            yield return StartCoroutine(ChangeStage());

            keyboard.SetListening(true);
            player.isAbleToMove = true;

            player.isAbleToMove = true;

            PlayerMovement movement = (PlayerMovement)player.movement;
            // Waits until the player has started moving again before watching for the next exit.
            yield return new WaitUntil(() => !movement.IsAtTarget);
         }
      }

      private IEnumerator ChangeStage()
      {
         var originStage = inLivingRoom ? livingRoom : trophyRoom;
         var targetStage = inLivingRoom ? trophyRoom : livingRoom;

         // The player is rebound to the target stage's visualizer and graph before walking, so
         // MovePlayer's target belongs to the new stage.
         player.Initialize(keyboard, targetStage.KeyboardVisualizer, targetStage.Graph, KeyCode.None);

         Vector3 origin = originStage.CamPos.position;
         Vector3 dest = targetStage.CamPos.position;

         // This local tween runs through StartCoroutine, not the LateUpdate field, and is not
         // awaited; it may still be running when ChangeStage returns.
         IEnumerator cameraRoutine = pTween.To(1.5f, (t) =>
         {
            Camera.main.transform.position = Vector3.Slerp(origin, dest, cameraStageTransitionAnim.Evaluate(t));
         });

         StartCoroutine(cameraRoutine);

         yield return StartCoroutine(MovePlayer());

         // The flag is flipped only after MovePlayer, which reads it to find the origin and target
         // stages. The pathfinder is then used only in the living room.
         inLivingRoom = !inLivingRoom;
         PlayerMovement movement = (PlayerMovement)player.movement;
         movement.isUsingPathFinder = inLivingRoom;


      }

      private IEnumerator MovePlayer()
      {
         var originStage = inLivingRoom ? livingRoom : trophyRoom;
         var targetStage = inLivingRoom ? trophyRoom : livingRoom;
         PlayerMovement movement = (PlayerMovement)player.movement;

         KeyboardVisualizer.VisualKey targetVk = targetStage.KeyboardVisualizer.GetVisualKey(targetStage.EntryKey);
         // If the entry key is missing, the walk is skipped, but ChangeStage still flips the
         // stage.
         if (targetVk == null)
         {
            Debug.LogError("Couldn't find entry key for target stage.");
            yield break;
         }

         var targetPos = targetVk.transform.position;
         movement.SetTargetPosition(targetPos);
         yield return new WaitUntil(() => movement.IsAtTarget);
         // The player is snapped onto the entry key after arriving.
         movement.WarpTo(targetVk);
      }

      private void OnDrawGizmos()
      {
         livingRoom.DrawGizmos();
         trophyRoom.DrawGizmos();
      }
   }
}
