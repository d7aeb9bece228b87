/*
 * Plays the skiing sounds in response to events from the ski controller. The slide loop starts
 * when the component is enabled and then gets a new volume and pitch on each skiing event. Jump,
 * land and brake each trigger a one-shot source, but only if that source is not already playing.
 * Handlers are attached in OnEnable and detached in OnDisable, so events stop reaching this
 * component while it is disabled.
 */
using Skiing;
using UnityEngine;

namespace Skiing
{
    public class SlideSounds : MonoBehaviour
    {
		[SerializeField] private SkiController skiController;
		[SerializeField] private AudioSource slideAudioLoop;
		[SerializeField] private AudioSource breakAudio;
		[SerializeField] private AudioSource jumpAudio;
		[SerializeField] private AudioSource landAudio;

		[SerializeField] private float amount = 1;

		private void OnEnable()
		{
			slideAudioLoop.Play();
			skiController.OnSkiing += SkiController_OnSkiing;
			skiController.OnBreak += SkiController_OnBreak;
			skiController.OnLand += SkiController_OnLand;
			skiController.OnJump += SkiController_OnJump;
		}

		private void OnDisable()
		{
			skiController.OnSkiing -= SkiController_OnSkiing;
			skiController.OnBreak -= SkiController_OnBreak;
			skiController.OnLand -= SkiController_OnLand;
			skiController.OnJump -= SkiController_OnJump;
		}

		/// <summary>
		/// SmoothDamp state for the slide loop. These must persist between skiing events so the
		/// smoothing continues from one call to the next.
		/// </summary>
		float pitchVelocity;
		float volumeVelocity;
		private void SkiController_OnJump(float obj)
		{
			if (!jumpAudio.isPlaying)
				jumpAudio.Play();
		}

		private void SkiController_OnLand(float obj)
		{
			if (!landAudio.isPlaying)
				landAudio.Play();
		}

		private void SkiController_OnBreak(float obj)
		{
			if (!breakAudio.isPlaying)
				breakAudio.Play();
		}

		private void SkiController_OnSkiing(Vector3 dir, SkiController.State state, bool isReadyToJump)
		{
			// Worked example with amount 1 and dir.x = 0.5 while not jumping: the volume target is
			// 1 * 0.5 * 1 = 0.5 and the pitch target is 1 - 0.1 = 0.9. Ducking adds 0.4, giving a
			// pitch of 1.3.
			float pitchOffset = state == SkiController.State.ducking ? 0.4f : 0;
			// Jumping sets the volume target to 0, so the loop fades out over about 0.05 s while
			// airborne.
			float volumeOffset = state != SkiController.State.jumping ? 1f : 0;
			// The clamp keeps the loop at 0.4 of amount even when moving straight (dir.x = 0), and
			// caps it at 0.9 when the direction is fully sideways.
			slideAudioLoop.volume = Mathf.SmoothDamp(slideAudioLoop.volume, volumeOffset * Mathf.Clamp(Mathf.Abs(dir.x), 0.4f, 0.9f) * amount, ref volumeVelocity, 0.05f);
			slideAudioLoop.pitch = Mathf.SmoothDamp(slideAudioLoop.pitch, 1 - Mathf.Abs(dir.x) * 0.2f + pitchOffset, ref pitchVelocity, 0.06f);
		}
	}
}
