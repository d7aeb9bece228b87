/*
 * Scripts the walk from the arena to the tower. The bow player walks to startKey and is replaced
 * by a walking player at the same pose, who turns to face qwerty and hears each saying in turn. If
 * the cut-at-no-escape setting is off, qwerty walks off and reappears at the tower, and the
 * staircase slides into place. The player can then move freely until reaching the exit key, after
 * which scripted moves and two animations hand over to towerLevel. All steps run in order inside
 * one coroutine that RunGameSequence starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using KeyboardSports.Prototypes;
using UnityEngine;

namespace KeyboardSports {
    /// <summary>
    /// PreTowerLevel handles the part before the tower, where Qwerty talks to the player and the player then walks to the tower for the first time.
    /// </summary>
    public class PreTowerLevel : Level {
        [SerializeField] private KeyboardVisualizer     keyboard;
        [SerializeField] private BowPlayer              oldPlayer;
        [SerializeField] private WalkPlayer             newPlayer;
        [SerializeField] private SpeechBubble           speech;
        [SerializeField] private UnityEngine.KeyCode    startKey;
        [SerializeField, Multiline] private string[]    sayings;
        [SerializeField] private float                  readingTime;
        [SerializeField] private QwertyAnimator         qwerty;
        [SerializeField] private Transform              qwertyOutTarget;
        [SerializeField] private Transform              qwertyTowerPos;
        [SerializeField] private Transform              staircase;
        [SerializeField] private Transform              staircaseTarget;
        [SerializeField] private UnityEngine.KeyCode    exitKey;
        [SerializeField] private Transform              tipTransitionPoint;
        [SerializeField] private Animation              tipTransitionAnim;
        [SerializeField] private Animation              camTransitionAnim;
        [SerializeField] private TowerLevel             towerLevel;

        public override void Initialize(Keyboard keyboard) {
            base.Initialize(keyboard);
            // The visualizer is set up here, but its keys stay hidden until RunGameSequence shows
            // them.
            this.keyboard.Initialize(keyboard, true);
            this.keyboard.ShowKeys(false);
        }

        public void RunGameSequence() {
            StartCoroutine(GameSequence());
        }

        IEnumerator GameSequence() {
            keyboard.ShowKeys(true);
            var targetKey = keyboard.GetVisualKey(startKey);
            oldPlayer.movement.Target     = targetKey;
            oldPlayer.ShowCrossbow(false);

            yield return new WaitUntil(()=> { return oldPlayer.movement.IsAtTarget; });
            
            // The new player takes the old one's position and facing before either is toggled, so
            // the swap shows no jump.
            newPlayer.transform.position = oldPlayer.transform.position;
            newPlayer.transform.rotation = oldPlayer.transform.rotation;
            newPlayer.Initialize(keyboard, oldPlayer.transform.position);
            newPlayer.Movement.Teleport(oldPlayer.transform.position, oldPlayer.transform.forward);
            yield return null;
            oldPlayer.gameObject.SetActive(false);
            newPlayer.gameObject.SetActive(true);

            newPlayer.IgnoreInput = true;

            Vector3 toQwerty = qwerty.transform.position - newPlayer.transform.position;
            // Flattening the direction to the horizontal plane means the turn only yaws; it ends
            // once within 0.1 degrees.
            toQwerty.y = 0f;
            while (Vector3.Angle(newPlayer.transform.forward, toQwerty) > 0.1f) {
                newPlayer.Movement.LookTowards(toQwerty, Time.deltaTime, false);
                yield return null;
            }

            qwerty.SetTalkingState(0.2f);
            foreach (var saying in sayings) {
                speech.Say(saying);
                // Each saying waits until typing is done and then readingTime more, so each one
                // lasts its typing time plus readingTime.
                yield return new WaitUntil(() => { return speech.IsDoneTyping; });
                yield return new WaitForSeconds(readingTime);
            }

            // With the setting on, after one more readingTime the eyes close over 2 seconds and
            // NextLevel runs. The coroutine then ends before the tower part.
            if (Settings.Instance.cutAtNoEscape) {
                yield return new WaitForSeconds(readingTime);
                CameraFader.Instance.CloseEyes(2f);
                yield return new WaitForSeconds(2f);
                NextLevel();
                yield break;
            }

            speech.StopAndClear();
            qwerty.SetIdleState(0.2f);

            Vector3    lookDir  = qwertyOutTarget.position - qwerty.transform.position;
            Quaternion startRot = qwerty.transform.rotation;
            Quaternion lookRot  = Quaternion.LookRotation(lookDir, Vector3.up);
            yield return StartCoroutine(pTween.To(0.25f, (t) => {
                qwerty.transform.rotation = Quaternion.Lerp(startRot, lookRot, t);
            }));

            Vector3 qwertyStartPos = qwerty.transform.position;
            yield return StartCoroutine(pTween.To(2f, (t) => {
                qwerty.transform.position = Vector3.Lerp(qwertyStartPos, qwertyOutTarget.position, t);
            }));

            // After walking out, qwerty is placed at the tower facing world back, not tweened
            // there.
            qwerty.transform.position = qwertyTowerPos.position;
            qwerty.transform.rotation = Quaternion.LookRotation(Vector3.back, Vector3.up);

            staircase.gameObject.SetActive(true);
            Vector3 staircaseStartPos = staircase.position;
            yield return StartCoroutine(pTween.To(2f, (t) => {
                staircase.position = Vector3.Lerp(staircaseStartPos, staircaseTarget.position, t);
            }));

            newPlayer.IgnoreInput = false;

            // Picks the neighbor of the exit key with the smallest x, which is the leftmost one.
            // The exit key needs at least one neighbor, since that node is used in the loop below.
            KeyboardVisualizer.VisualKey exitVisualKey = keyboard.GetVisualKey(exitKey);
            KeyboardGraph.Node leftmostNode = null;
            float leftmostX = Single.MaxValue;
            foreach (var pair in keyboard.Graph.GetNodeFromKey(exitVisualKey).adjacent) {
            	float x = pair.Key.position.x;
            	if (x < leftmostX) {
            		leftmostX = x;
			    leftmostNode = pair.Key;
			}
            }
            keyboard.Graph.SetKeyTraversability(exitVisualKey, false);
            // Loops until the player's last key is the exit key and the player stands within 0.01
            // of the leftmost node. While the last key matches, the player is moved toward that
            // node each frame.
            while (Vector3.Distance(newPlayer.transform.position, leftmostNode.position) > 0.01f || newPlayer.LastKey != exitVisualKey.key) {
            	if (newPlayer.LastKey == exitVisualKey.key) newPlayer.Movement.MoveTo(leftmostNode.position, Time.deltaTime);
                yield return null;
            }

            newPlayer.IgnoreInput = true;
            // Unlike the loop above, MoveTo is called only once here, and the wait below only
            // checks for arrival within 0.01.
            newPlayer.Movement.MoveTo(tipTransitionPoint.position, Time.deltaTime);
            yield return new WaitUntil(() => {
                return Vector3.Distance(tipTransitionPoint.position, newPlayer.transform.position) < 0.01f;
            });

            newPlayer.Animator.CanChangeState = false;
            newPlayer.Animator.SetWalkState(false);
            newPlayer.Movement.Stop();
            tipTransitionAnim.Play();
            camTransitionAnim.Play();
            // Waits for the longer of the two clips, so neither animation is cut off when the
            // tower level starts.
            yield return new WaitForSeconds(UnityEngine.Mathf.Max(tipTransitionAnim.clip.averageDuration, camTransitionAnim.clip.averageDuration));

            keyboard.ShowKeys(false);
            towerLevel.RunGameSequence();
        }
    }
}
