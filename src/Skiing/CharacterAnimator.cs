/*
 * Drives a legacy Animation component from SkiController events: it subscribes in OnEnable and
 * unsubscribes in OnDisable. Skiing events switch the looping base clip between the normal slide
 * and the duck slide, depending on state. Target-key changes blend in a paddle clip, which fades
 * away again afterward. currentSlide records which clip was last blended in, so paddling and
 * sliding hand off to each other through it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Skiing
{

    public class CharacterAnimator : MonoBehaviour
    {
        [SerializeField]
        SkiController skiController;

        [SerializeField]
        Animation skiAnimation;

        [SerializeField]
        AnimationClip slide;

        [SerializeField]
        AnimationClip paddle;

        [SerializeField]
        AnimationClip breakShort;

        [SerializeField]
        AnimationClip duckSlide;

        /// <summary>
        /// The clip last blended in; Paddle sets it to the paddle clip, so the next skiing event
        /// sees a mismatch and blends the chosen slide back in.
        /// </summary>
        AnimationClip currentSlide;

        float nextPaddleTime;

        float nextBreakTime;

        private void OnEnable()
        {
            duckSlide.wrapMode = WrapMode.Loop;
            slide.wrapMode = WrapMode.Loop;
            paddle.wrapMode = WrapMode.Loop;
            // Wrap modes are set per clip here, and the component's default is looping.
            breakShort.wrapMode = WrapMode.Once;

            skiAnimation.wrapMode = WrapMode.Loop;
            skiAnimation.Play(slide.name);
            currentSlide = slide;

            skiController.OnBreak += SkiController_OnBreak;
            skiController.OnSkiing += SkiController_OnSkiing;
            skiController.OnTargetKeyChanged += SkiController_OnTargetKeyChanged;

        }

        private void OnDisable()
        {
            skiController.OnBreak -= SkiController_OnBreak;
            skiController.OnSkiing -= SkiController_OnSkiing;
            skiController.OnTargetKeyChanged -= SkiController_OnTargetKeyChanged;
        }


        private void SkiController_OnTargetKeyChanged(float obj)
        {

            Paddle();
        }

        /// <summary>
        /// Picks slide for the normal state and duckSlide for any other state. Only on a change
        /// does it fade the old clip to 0 and the new one to 1, using Blend's default fade length.
        /// </summary>
        private void SkiController_OnSkiing(Vector3 arg1, SkiController.State state, bool isReadyToJump)
        {

            var slideClip = slide;
            if(state == SkiController.State.normal)
            {
                slideClip = slide;
            }
            else
            {
                slideClip = duckSlide;
            }
            if (slideClip != currentSlide)
            {
                skiAnimation.Blend(currentSlide.name, 0f);
                skiAnimation.Blend(slideClip.name, 1f);
            }

            currentSlide = slideClip;
        }

        private void SkiController_OnBreak(float obj)
        {

            Break();
        }

        /// <summary>
        /// Waits delay seconds, then fades the paddle clip out over time seconds.
        /// </summary>
        IEnumerator BlendPaddleAwayAfterDelay(float delay, float time)
        {
            yield return new WaitForSeconds(delay);
            skiAnimation.Blend(paddle.name, 0f, time);
        }

        /// <summary>
        /// Limited to once every 3 seconds; a call at 10.0 blocks further paddles until after 13.0.
        /// The current clip fades out over 0.2 s while paddle rises to half weight over 0.4 s. Half
        /// a second later, paddle fades out over 1 s.
        /// </summary>
        public void Paddle()
        {
            if (Time.time > nextPaddleTime)
            {
                nextPaddleTime = Time.time + 3;

                skiAnimation.Blend(currentSlide.name, 0f, 0.2f);
                currentSlide = paddle;
                skiAnimation.Blend(paddle.name, 0.5f, 0.4f);
                StartCoroutine(BlendPaddleAwayAfterDelay(0.5f, 1f));
            }

        }

        public void Break()
        {
        }

        void Update()
        {

        }
    }

}
