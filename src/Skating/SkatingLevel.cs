/*
 * Runs the skating level, from setup through to handing off to the next level. Initialize loads
 * the playlist and prepares the keyboard visualizer, graph and player on the start key, then
 * starts GameSequence. GameSequence runs its phases in order, each one waiting for the one before
 * it. First the intro releases the spotlight. Next comes a chase, in which music parameters follow
 * whether the player stands in the light, until the spotlight's done callback sets
 * isSpotlightAtEnd. The T key then blinks until the player reaches the light's centre, and a
 * camera outro ends the level. Independently, Update tints every key that is not held by its
 * distance from the spotlight each frame.
 */
using System.Collections;
using UnityEngine;
using KeyboardSports;
using UnityEngine.UI;

namespace Skating
{
	public class SkatingLevel : Level
	{
		private enum AudioStates
		{
			FadingIn,
			Playing,
			FadingOut,
			Stopped
		}

		[SerializeField]
		private KeyboardLed ledControl;
		[SerializeField]
		private Color32 spotlightColor;
		/// <summary>
		/// Evaluated at a key's distance divided by the spotlight's current radius; the result
		/// blends the LED from ledControl.defaultColor (0) to spotlightColor (1).
		/// </summary>
		[SerializeField]
		private AnimationCurve spotligthLedFalloff;
		[SerializeField]
		public string musicPlaylist;
		[SerializeField]
		private string musicEndTransition;
		/// <summary>
		/// Each RTPC name here is paired with the curve that follows it, and SetRTPC evaluates all
		/// five curves at the same input, so one value drives all five music parameters.
		/// </summary>
		[SerializeField]
		private string musicRTPCWaltz;
		[SerializeField]
		private AnimationCurve musicRTPCWaltzCurve;
		[SerializeField]
		private string musicRTPCTritonus;
		[SerializeField]
		private AnimationCurve musicRTPCTritonusCurve;
		[SerializeField]
		private string musicRTPCAction;
		[SerializeField]
		private AnimationCurve musicRTPCActionCurve;
		[SerializeField]
		private string musicRTPCPish01;
		[SerializeField]
		private AnimationCurve musicRTPCPish01Curve;
		[SerializeField]
		private string musicRTPCPish02;
		[SerializeField]
		private AnimationCurve musicRTPCPish02Curve;
		[SerializeField]
		private KeyCode startKey;
		[SerializeField]
		private SpotLight spotLight;
		[SerializeField]
		private Transform backDrop;
		[SerializeField, Range(0.0f, 5.0f)]
		private float endDanceDuration;
		[SerializeField]
		private float musicFadeInDuration;
		[SerializeField]
		private float musicFadeOutDuration;
		[SerializeField]
		private float musicEndFadeOutDuration;
		[SerializeField]
		public ParticleSystem introParticles;
		[SerializeField]
		public ParticleSystem introParticlesPink;
		[SerializeField]
		public Color introParticlesTargetColor;

		/// <summary>
		/// Length of the camera's move toward the T key during the outro: the camera is lerped from
		/// its start to start plus direction times this value.
		/// </summary>
		[SerializeField]
		private float endZoomSpeed = 1;
		
		/// <summary>
		/// Set at the very end of the outro to the player's final rotation; being static, it can be
		/// read without a reference to this level.
		/// </summary>
		public static Quaternion EndOfLevelPlayerRotation;

		/// <summary>
		/// Set only by the spotlight's done callback; the chase loop polls it every frame to know
		/// when to stop.
		/// </summary>
		private bool isSpotlightAtEnd = false;
		private Player player;
		private AudioSource audioSrc;
		private PlayerMovement playerMovement;
		private SpeechBubble speech;
		private KeyboardVisualizer keyboardVisualizer;
		private KeyboardGraph graph;
		private Keyboard keyboard;

		/// <summary>
		/// Turns off the white intro particles' emission at once and the pink ones half a second
		/// later.
		/// </summary>
		private IEnumerator FadeInFromWhite()
		{
			Color introParticlesStartColor = introParticles.startColor;
			var emission = introParticles.emission;
			emission.enabled = false;
			yield return new WaitForSeconds(0.5f);
			ParticleSystem.EmissionModule emissionPink = introParticlesPink.emission;
			emissionPink.enabled = false;
		}

		/// <summary>
		/// The order here matters: the visualizer is initialized before the graph is built from it
		/// and before the player is given both. The player's movement is cast to PlayerMovement, so
		/// a different movement type would throw InvalidCastException.
		/// </summary>
		public override void Initialize(Keyboard kbd)
		{
			base.Initialize(kbd);
			
			AudioManager.Instance.LoadPlaylistFromName(musicPlaylist);
			StartCoroutine(FadeInFromWhite());

			keyboard = kbd;
			player = FindObjectOfType<Player>();
			keyboardVisualizer = FindObjectOfType<KeyboardVisualizer>();
			// The added source starts silent, looping and not auto-playing.
			audioSrc = gameObject.AddComponent<AudioSource>();
			audioSrc.volume = 0f;
			audioSrc.loop = true;
			audioSrc.playOnAwake = false;
			keyboardVisualizer.Initialize(keyboard, false);
			graph = new KeyboardGraph(keyboardVisualizer);
			player.Initialize(keyboard, keyboardVisualizer, graph, startKey);
			playerMovement = (PlayerMovement)player.movement;
			// The player is both moved onto the start key and given it as its target, so it begins
			// at rest on that key.
			Vector3 key_pos_flattened = keyboardVisualizer.GetVisualKey(startKey).transform.position;
			playerMovement.WarpTo(key_pos_flattened);
			playerMovement.Target = keyboardVisualizer.GetVisualKey(startKey);
			CameraFader.Instance.SetBlack(false, instant: true);
			// GameSequence starts last, after every reference it uses has been assigned.
			StartCoroutine(GameSequence());

		}

		/// <summary>
		/// Each phase is awaited before the next, so the level only calls NextLevel after the outro
		/// has finished.
		/// </summary>
		private IEnumerator GameSequence()
		{

			AudioManager.Instance.StartPlaylistFromName(musicPlaylist);
			yield return StartCoroutine(HandleIntroState());
			yield return StartCoroutine(HandleChasingSpotlightState());
			// The T key blinks as a cue, and the sequence waits until the player is within half
			// the spotlight's current radius of its centre. For example, a radius of 1.5 requires
			// a distance under 0.75. The distance here is 3D, so height differences count too.
			Keyboard.Key tKey = keyboardVisualizer.GetVisualKey(KeyCode.T).key;
			ledControl.BlinkOn(tKey);
			yield return new WaitUntil(() => Vector3.Distance(spotLight.transform.position, player.transform.position) < spotLight.CurRadius * 0.5f);
			ledControl.BlinkOff(tKey);
			yield return StartCoroutine(HandleOutroState());
			NextLevel();
		}

		/// <summary>
		/// The brightness tween is started but not awaited, so the spotlight is released one frame
		/// later while the brightness is still changing.
		/// </summary>
		private IEnumerator HandleIntroState()
		{
			StartCoroutine(pTween.To(4f, 1f, 0.9f, delegate (float t)
			{
				CameraFilterPack_Colors_Brightness.ChangeBrightness = t;
			}));

			yield return null;

			// Giving the spotlight the player's movement is what lets its waiting Start coroutine
			// begin orbiting.
			spotLight.Initialize(playerMovement);
		}

		/// <summary>
		/// Pushes one value through all five curves to the playlist's track parameters; the chase
		/// passes a value that stays between 0 and 1.
		/// </summary>
		private void SetRTPC(float action)
		{
			AudioManager.Instance.SetTrackRTPC(musicPlaylist, musicRTPCAction, musicRTPCActionCurve.Evaluate(action));
			AudioManager.Instance.SetTrackRTPC(musicPlaylist, musicRTPCWaltz, musicRTPCWaltzCurve.Evaluate(action));
			AudioManager.Instance.SetTrackRTPC(musicPlaylist, musicRTPCTritonus, musicRTPCTritonusCurve.Evaluate(action));
			AudioManager.Instance.SetTrackRTPC(musicPlaylist, musicRTPCPish01, musicRTPCPish01Curve.Evaluate(action));
			AudioManager.Instance.SetTrackRTPC(musicPlaylist, musicRTPCPish02, musicRTPCPish02Curve.Evaluate(action));
		}

		/// <summary>
		/// Each frame, the current smoothed value is applied first and then eased: toward 0 at 1.75
		/// per second while the player is in the light, and toward 1 at 0.8 per second while
		/// outside. A full drop from 1 takes about 0.57 s, and a full rise from 0 takes 1.25 s.
		/// </summary>
		private IEnumerator HandleChasingSpotlightState()
		{
			float startTime = 0f;
			AudioStates state = AudioStates.Stopped;
			bool isEndingSpotlightMusic = false;
			float inSpotLightSmooth = 0;
			// Replaces any listener the spotlight already held.
			spotLight.SetIsDoneListener(delegate
			{
				isSpotlightAtEnd = true;
			});

			while (true)
			{
				SetRTPC(inSpotLightSmooth);
				if (playerMovement.IsInSpotlight)
				{
					inSpotLightSmooth = Mathf.MoveTowards(inSpotLightSmooth, 0, Time.deltaTime * 1.75f);
				}
				else
				{
					inSpotLightSmooth = Mathf.MoveTowards(inSpotLightSmooth, 1f, Time.deltaTime * 0.8f);
				}

				// Once the spotlight has signalled it is done, the loop exits this frame without
				// yielding again.
				if (isSpotlightAtEnd)
				{
					if (!isEndingSpotlightMusic)
					{
						isEndingSpotlightMusic = true;

						startTime = Time.time;
					}

					break;
				}

				yield return null;
			}
		}


		/// <summary>
		/// Stops the player's own movement, points it at the T key and holds for endDanceDuration
		/// seconds.
		/// </summary>
		private IEnumerator HandleDanceState()
		{
			player.isAbleToMove = false;
			playerMovement.Target = keyboardVisualizer.GetVisualKey(KeyCode.T);
			yield return new WaitForSeconds(endDanceDuration);
		}

		/// <summary>
		/// Finds every SpiralCurveModifier and steers the player toward the end point of the first
		/// one found, so at least one must exist. The direction is normalized and then given y =
		/// -1.5, so the descent per frame does not depend on the horizontal distance. The end test
		/// runs before the move, so the last frame still moves. The camera falls at 6.5, the
		/// backdrop at 6.75 and the curves at 6.5 × 1.15 = 7.475 units per second.
		/// </summary>
		private IEnumerator HandleFallingState()
		{
			SpiralCurveModifier[] cloudCurves = FindObjectsOfType<SpiralCurveModifier>();


			float playerFallingSpeed = 6.75f;
			float rotationSpeed = 60f;
			float camFallingSpeed = 6.5f;
			bool hasReachedSpiralEnd = false;

			while (!hasReachedSpiralEnd)
			{
				Vector3 dir = (cloudCurves[0].EndPosition - player.transform.position).normalized;
				hasReachedSpiralEnd = Vector3.Magnitude(cloudCurves[0].EndPosition - player.transform.position) < 1f;

				dir.y = -1.5f;
				player.transform.position += dir * Time.deltaTime * playerFallingSpeed;
				Camera.main.transform.position += Vector3.down * Time.deltaTime * camFallingSpeed;
				backDrop.position += Vector3.down * Time.deltaTime * playerFallingSpeed;

				foreach (var curve in cloudCurves)
				{
					curve.transform.position += Vector3.down * Time.deltaTime * camFallingSpeed * 1.15f;
				}
				// Tumbles the player at 60 degrees per second about both its x and y axes.
				player.transform.Rotate(new Vector3(Time.deltaTime * rotationSpeed, Time.deltaTime * rotationSpeed, 0));

				yield return null;
			}
		}

		/// <summary>
		/// Turns off spinning and movement and starts the end music transition. Next it slides the
		/// player onto the T key, stops the skate after a second, then zooms and tilts the camera
		/// and narrows the field of view. Finally it waits until the player faces roughly toward
		/// negative z.
		/// </summary>
		private IEnumerator HandleOutroState()
		{
			playerMovement.isAbletoSpin = false;
			AudioManager.Instance.StartTransition(musicEndTransition);

			player.movement.enabled = false;

			float rotationSpeed = playerMovement.lastRotateSpeed * 0.20f;
			float startRotationSpeed = rotationSpeed;

			Quaternion startRotation = Camera.main.transform.rotation;
			Vector3 startPosition = Camera.main.transform.position;
			Vector3 endPosition = keyboardVisualizer.GetVisualKey(KeyCode.T).transform.position;
			player.isAbleToMove = false;

			Vector3 playerPos = player.transform.position;
			// This spin is not awaited and keeps running alongside the later steps. Its speed goes
			// from 20% of the last rotate speed toward 200. Because Mathf.Lerp clamps, the speed
			// stops rising once t × 1.2 reaches 1, which is at t ≈ 0.83.
			StartCoroutine(pTween.To(20f, delegate (float t)
			{
				rotationSpeed = Mathf.Lerp(startRotationSpeed, 200f, t * 1.2f);

				player.transform.Rotate(Vector3.up, Time.deltaTime * rotationSpeed * 8f * playerMovement.lastRotateDir);
			}));

			// Slides the player from where it stood onto the T key with a smoothstep ease.
			yield return StartCoroutine(pTween.To(0.5f, delegate (float t)
			{
				player.transform.position = Vector3.Lerp(playerPos, endPosition, Mathf.SmoothStep(0, 1, t));

			}));

			yield return new WaitForSeconds(1f);
			playerMovement.StopSkate();

			Vector3 dir = (endPosition - Camera.main.transform.position).normalized;

			// The field of view rises from 20 to 25 over the first half and falls to 10 over the
			// second; at t = 0.5 the second branch evaluates 0.5 / 0.5 - 1 = 0, so the value stays
			// at 25 without a jump. From t = 0.75 the camera slerps toward looking at the T key
			// with 33 degrees taken off its pitch; at t = 0.875 the blend input is 0.5.
			yield return StartCoroutine(pTween.To(14f, delegate (float t)
			{

				Camera.main.transform.position = Vector3.Lerp(startPosition, startPosition + dir * endZoomSpeed, Mathf.SmoothStep(0, 1, t));
				if (t < 0.5f)
				{
					Camera.main.fieldOfView = Mathf.Lerp(20f, 25f, Mathf.SmoothStep(0f, 1f, t / 0.5f));
				}
				else
				{
					Camera.main.fieldOfView = Mathf.Lerp(25f, 10f, Mathf.SmoothStep(0f, 1f, t / 0.5f - 1f));
				}

				if (t >= 0.75)
				{
					Camera.main.transform.rotation = Quaternion.Slerp(startRotation, Quaternion.Euler(Quaternion.LookRotation((endPosition - Camera.main.transform.position).normalized).eulerAngles - new Vector3(33f, 0f, 0f)), Mathf.SmoothStep(0, 1, (t - 0.75f) / 0.25f));
				}
			}));

			yield return new WaitForSeconds(1f);

			// A last one-second narrowing of the field of view from 10 to 1.
			yield return StartCoroutine(pTween.To(1f, delegate (float t)
			{
				Camera.main.fieldOfView = Mathf.Lerp(10f, 1f, Mathf.SmoothStep(0f, 1f, t));
			}));

			// Waits until the player's forward has a dot product of -0.5 or less with world
			// forward, meaning it faces within 60 degrees of negative z. Nothing else in this
			// method turns the player, so this depends on the spin started above.
			float dot = Vector3.Dot(Vector3.forward, player.transform.forward);
			while (dot > -0.5f)
			{
				dot = Vector3.Dot(Vector3.forward, player.transform.forward);
				yield return null;
			}

			EndOfLevelPlayerRotation = player.transform.rotation;
			spotLight.Initialize(playerMovement);
		}

		/// <summary>
		/// For every key that is not held, sets its LED from the falloff curve at distance over
		/// radius. For example, a key 1 unit away from a light of radius 2 uses the curve at 0.5.
		/// Held keys are skipped, so this does not overwrite them.
		/// </summary>
		private void Update()
		{
			KeyboardVisualizer.VisualKey closestKey = keyboardVisualizer.GetClosestKey(spotLight.transform.position);
			foreach (KeyboardVisualizer.VisualKey visualKey in keyboardVisualizer.allKeys)
			{
				if (!visualKey.key.isDown)
				{
					float distance = Vector3.Distance(visualKey.transform.position, spotLight.transform.position);
					float t = spotligthLedFalloff.Evaluate(distance / (spotLight.CurRadius));
					Color32 color = Color32.Lerp(ledControl.defaultColor, spotlightColor, t);
					ledControl.TurnOnKeyExternal(visualKey.key, color, true);
				}
			}
		}
	}
}
