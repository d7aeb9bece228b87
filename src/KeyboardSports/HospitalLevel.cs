/*
 * Plays the hospital wake-up scene. Initialize loads the playlist, readies the speech bubble,
 * blacks out the camera and starts GameSequence, which then drives everything on timed waits.
 * GameSequence opens the eyes and plays the wake-up animations. It then shows three dialog lines
 * one after another, closes the eyes and calls NextLevel.
 */
using System.Collections;
using UnityEngine;

namespace KeyboardSports {
    public class HospitalLevel : Level {

        [SerializeField]
        private string musicPlaylist;

        [SerializeField]
        private Animation anim;

        [SerializeField]
        private AnimationClip animWakeup;

        [SerializeField]
        private AnimationClip animWokenUp;

        [SerializeField]
        private AnimationClip animWakeDown;

        [SerializeField]
        private SpeechBubble speech;

        [SerializeField, Multiline]
        private string dialogHello;

        [SerializeField, Multiline]
        private string dialogCalibrate;

        [SerializeField, Multiline]
        private string dialogCloseEyes;

        public override void Initialize(Keyboard keyboard) {
            base.Initialize(keyboard);
            AudioManager.Instance.LoadPlaylistFromName(musicPlaylist);

            speech.Initialize();
            CameraFader.Instance.SetBlack(true, true);
            StartCoroutine(GameSequence());
        }

        private IEnumerator GameSequence() {
            AudioManager.Instance.StartPlaylistFromName(musicPlaylist);

            // Playing, sampling and stopping at once poses the model at the start of the wake-up
            // clip while the screen is still black, so the later Play starts from that pose.
            anim.Play(animWakeup.name);
            anim.Sample();
            anim.Stop();

            // pause for effect
            yield return new WaitForSeconds(0.4f);

            // eyes open, 1 second wait
            yield return new WaitForSeconds(1.1f);

            // 0.4 + 1.1 = 1.5 seconds pass in black before the eyes open.
            CameraFader.Instance.OpenEyes();

            yield return new WaitForSeconds(1f);

            // get up, wait 3 seconds
            anim.Play(animWakeup.name);

            yield return new WaitForSeconds(3f);

            // wakeup animation
            anim.CrossFade(animWokenUp.name, 2f);

            // Each dialog waits for its bubble to report TextIsCompleted before the next Say, so
            // the three lines appear strictly in order.
            var bubble = speech.Say(dialogHello);

            while (!bubble.TextIsCompleted) {
                yield return null;
            }

            bubble = speech.Say(dialogCalibrate);

            while (!bubble.TextIsCompleted) {
                yield return null;
            }

            bubble = speech.Say(dialogCloseEyes);

            while (!bubble.TextIsCompleted) {
                yield return null;
            }

            yield return new WaitForSeconds(0.1f);

            // The wind-down crossfade starts before the bubble is cleared and the eyes close, and
            // the 5-second wait after CloseEyes lets the fade finish before NextLevel.
            anim.CrossFade(animWakeDown.name, 0.5f);

            yield return new WaitForSeconds(0.2f);
            speech.StopAndClear();

            // eyes close
            CameraFader.Instance.CloseEyes();

            // wait for camera fade to finish
            yield return new WaitForSeconds(5f);

            // next level
            NextLevel();
        }
    }
}
