/*
 * Shows a chapter card with the chapter and title text. After 1.5 seconds it adds a hint and a row
 * of boxes, with the first chapterIndex boxes marked. It then waits for the player, marks box
 * chapterIndex and loads the next scene in build order. The wait mode is picked by flags: any key,
 * exactly two keys held for holdTime, or keycode or keycodeAlt. OnGUI keeps pressedKeys, the keys
 * currently held, which only the two-key mode reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace KeyboardSports {
    public class PressKeyToContinue : MonoBehaviour {

        [SerializeField]
        private int chapterIndex;

        [SerializeField]
        private KeyCode keycode;

        [SerializeField]
        private KeyCode keycodeAlt;

        [SerializeField]
        private bool any;

        [SerializeField]
        private bool holdAnyTwo;

        [SerializeField]
        private float holdTime;

        [SerializeField]
        private List<Image> boxes;

        [SerializeField]
        private Text chapter;

        [SerializeField]
        private Text title;

        [SerializeField]
        private Text hint;

        [SerializeField]
        private AudioClip sfxClickSound;

        private List<KeyCode> pressedKeys;

        IEnumerator Start() {
            pressedKeys = new List<KeyCode>();

            // disable all the squares
            for (int i = 0, ci = boxes.Count; i < ci; i++) {
                boxes[i].gameObject.SetActive(false);
            }
            chapter.gameObject.SetActive(false);
            title.gameObject.SetActive(false);
            hint.gameObject.SetActive(false);

            // show chapter and title
            chapter.gameObject.SetActive(true);
            title.gameObject.SetActive(true);
            yield return new WaitForSeconds(1.5f);
            hint.gameObject.SetActive(true);

            for (int i = 0, ci = boxes.Count; i < ci; i++) {
                boxes[i].gameObject.SetActive(true);
                // A box is marked by enabling its first child; with chapterIndex 2, boxes 0 and 1
                // show as done.
                if (i < chapterIndex) {
                    boxes[i].transform.GetChild(0).gameObject.SetActive(true);
                }
            }

            yield return new WaitForSeconds(0.1f);


            // any wins over holdAnyTwo, and holdAnyTwo wins over the key pair.
            if (any) {
                while (!Input.anyKeyDown) {
                    yield return null;
                }
            } else if (holdAnyTwo) {
                // The deadline is pushed back on every frame where the held count is not exactly
                // two. With holdTime 2, two keys must stay held for 2 unbroken seconds, and
                // releasing one or adding a third restarts the count.
                var endTime = Time.time + holdTime;
                while (Time.time < endTime) {
                    if (pressedKeys.Count != 2) {
                        endTime = Time.time + holdTime;
                    }
                    yield return null;
                }
            } else {
                while (!Input.GetKeyDown(keycode) && !Input.GetKeyDown(keycodeAlt)) {
                    yield return null;
                }
            }
            // Box chapterIndex is marked next, so chapterIndex must be less than boxes.Count.
            AudioManager.Instance.shortEffects.Play(sfxClickSound, s => { }, true);

            // make the thing
            boxes[chapterIndex].transform.GetChild(0).gameObject.SetActive(true);

            yield return new WaitForSeconds(1f);

            var nextSceneIndex = SceneManager.GetActiveScene().buildIndex + 1;
            // On the last scene in the build settings nothing is loaded and the card stays up.
            if (SceneManager.sceneCountInBuildSettings > nextSceneIndex) {
                SceneManager.LoadScene(nextSceneIndex);
            }
        }

        void OnGUI() {
            var e = Event.current;
            // Each key is added once on KeyDown and removed on KeyUp, and events with KeyCode.None
            // are skipped, so the list holds only keys that are down.
            if (e.type == EventType.KeyDown && e.keyCode != KeyCode.None && !pressedKeys.Contains(e.keyCode)) {
                pressedKeys.Add(e.keyCode);
            } else if (e.type == EventType.KeyUp && e.keyCode != KeyCode.None && pressedKeys.Contains(e.keyCode)) {
                pressedKeys.Remove(e.keyCode);
            }
        }
    }
}
