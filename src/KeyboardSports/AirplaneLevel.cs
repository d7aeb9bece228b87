/*
 * Runs a level set inside a rolling plane. Initialize wires up music, the keyboard visualizer, the
 * graph and the player, collects the loose crates and starts GameSequence. That coroutine drives
 * the intro, the flying phase, two ski pickups and the jump out, then hands off to
 * EndLevelRoutine. Meanwhile Update turns the player's sideways offset into a roll of
 * RotatingContainer, counts left and right wiggles, and feeds a flight direction to the particle
 * effects. The coroutine and Update communicate through the state field and the wiggle counters:
 * the coroutine waits on the counters, and Update reads state to pick its tilt limits and speeds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace KeyboardSports
{
	public class AirplaneLevel : Level
	{
		#region Editor components
		[SerializeField]
		private KeyboardLed ledControl;
		[SerializeField]
		private string musicPlaylist;
		[SerializeField]
		private string musicEndTransition;
		[SerializeField]
		private Player player;
		[SerializeField]
		private GameObject Ski;
		[SerializeField]
		private GameObject SkiQwerty;
		[SerializeField]
		private GameObject SkiPlayerBone;
		[SerializeField]
		private GameObject SkiQwertyBone;
		[SerializeField]
		private GameObject planeExit;
		[SerializeField]
		private GameObject planePlayerExitCollider;
		[SerializeField]
		private KeyboardVisualizer keyboardVisualizer;
		[SerializeField]
		private SpeechBubble speech;
		[SerializeField, Multiline]
		private string sayIntro;
		[SerializeField, Multiline]
		private string sayInstruction;
		[SerializeField, Multiline]
		private string sayGetSkiisFromLeft;
		[SerializeField, Multiline]
		private string sayGetSkiisFromOtherLeft;
		[SerializeField, Multiline]
		private string sayGetSkiisForQwerty;
		[SerializeField, Multiline]
		private string sayGetSkiisForTip;
		[SerializeField]
		private Transform movingArea;
		[SerializeField]
		private AirplaneCameraShake screenShake;
		[SerializeField]
		private float flightSpeed;
		[SerializeField]
		private Transform RotatingContainer;
		[SerializeField]
		private GameObject EntryCollider;
		[SerializeField]
		private List<WiggleGroup> WiggleGroups;
		[SerializeField]
		private List<DestroyFarAwayParticles> Particles;
		#endregion
		#region Class Components
		private PlayerBalanceMovement playerMovement;
		private PlayerAnimator playerAnimator;
		private KeyboardGraph graph;
		#endregion
		#region Variables
		/// <summary>
		/// Player x offset divided by 6 and clamped to [-1, 1]. In the crash state it is forced to
		/// its sign, -1 or 1.
		/// </summary>
		float balance;
		float rotVelocity;
		/// <summary>
		/// Normalized roll in [-1, 1]. zRot maps it to [0, 1] to produce the tilt angle.
		/// </summary>
		float currentRotation;
		float hittingLimit;
		/// <summary>
		/// Eases toward the panAngle of the current state at rotationSpeed degrees per second.
		/// </summary>
		float currentMaxAngle;
		float currentTurn;
		State state;
		List<MoveObjectRelativeToPlane> moveableObjects;
		/// <summary>
		/// These counters are incremented by Update and read by GameSequence and OnWiggle.
		/// </summary>
		public int numberOfLeftWiggles;
		public int numberOfRightWiggles;
		/// <summary>
		/// Sign of the last counted wiggle. A new wiggle counts only once the roll crosses to the
		/// opposite side. It starts at 0, so the first crossing always counts.
		/// </summary>
		float lastRotSign;
		bool _firstExit;
		#endregion

		#region Scene Start
		public override void Initialize(Keyboard keyboard)
		{
			base.Initialize(keyboard);

			AudioManager.Instance.LoadTransition(musicEndTransition);
			AudioManager.Instance.StartPlaylistFromName(musicPlaylist);

			keyboardVisualizer.Initialize(keyboard, false);
			graph = new KeyboardGraph(keyboardVisualizer);
			player.Initialize(keyboard, keyboardVisualizer, graph, KeyCode.H);

			// These casts throw if the player carries other movement or animator types.
			playerMovement = (PlayerBalanceMovement)player.movement;
			playerAnimator = (PlayerAnimator)player.animator;

			playerMovement.WarpTo(player.transform.position);
			playerAnimator.SetIdleState();

			player.isAbleToMove = false;

			speech.Initialize();

			// Only crates that are non-kinematic at this moment are listed. Objects released later
			// by OnWiggle are not in the list but still add to LidOpenedCounter.
			moveableObjects = FindObjectsOfType<MoveObjectRelativeToPlane>()
				.Where(m => m.gameObject.GetComponent<Rigidbody>().isKinematic == false)
				.ToList();

			// The screen starts black. GameSequence opens it after a short wait.
			CameraFader.Instance.SetBlack(true, true);

			StartCoroutine(GameSequence());
		}
		#endregion

		#region Game Scripting
		private IEnumerator GameSequence()
		{
			yield return new WaitForSeconds(0.01f);

			CameraFader.Instance.OpenEyes(5f, null);
			yield return new WaitForSeconds(2f);

			var playerAnimator = (PlayerAnimator)player.animator;
			playerAnimator.canChangeState = true;

			// Input stays disabled until the player has walked to the Space key.
			playerMovement.Target = keyboardVisualizer.GetVisualKey(KeyCode.Space);
			yield return new WaitUntil(() => playerMovement.IsAtTarget);

			player.isAbleToMove = true;

			EntryCollider.SetActive(true);

			var bubble = speech.Say(sayIntro, false, 2.5f, false);
			yield return new WaitUntil(() => bubble.TextIsCompleted);
			bubble = speech.Say(sayInstruction, false, 2.5f, false);
			yield return new WaitUntil(() => bubble.TextIsCompleted);
			yield return new WaitForSeconds(2f);

			speech.StopAndClear();

			// The flying state gives Update its 30-degree tilt limit and full roll speed.
			state = State.flying;

			foreach (var m in moveableObjects)
			{
				m.CanLookInCrate = true;
			}

			{
				state = State.flying;

				while (numberOfRightWiggles < 2)
				{
					yield return null;
				}

				var skiStartPos = Ski.transform.position;
				var startRot = Ski.transform.localRotation;
				// The key positions are re-read on every tween step because the keys move with the
				// rolling plane. The two skis fan out from one start point to the S and O keys.
				yield return StartCoroutine(pTween.To(1f, t =>
				{
					var left = keyboardVisualizer.GetUnityKeyPosition(KeyCode.S);
					var right = keyboardVisualizer.GetUnityKeyPosition(KeyCode.O);
					Ski.transform.position = Vector3.Lerp(skiStartPos, left, Mathf.SmoothStep(0, 1, t));
					Ski.transform.localRotation = Quaternion.Slerp(startRot, Quaternion.Euler(0, 15, 0), Mathf.SmoothStep(0, 1, t));

					SkiQwerty.transform.position = Vector3.Lerp(skiStartPos, right, Mathf.SmoothStep(0, 1, t));
					SkiQwerty.transform.localRotation = Quaternion.Slerp(startRot, Quaternion.Euler(0, -15, 0), Mathf.SmoothStep(0, 1, t));
				}));
			}

			{
				// The right-wiggle check passes at once at this point. Two left wiggles are then
				// needed.
				while (numberOfRightWiggles < 2)
				{
					yield return null;
				}
				while (numberOfLeftWiggles < 2)
				{
					yield return null;
				}

				// With 20 listed crates, this waits until 15 lids have opened or crates have
				// fallen.
				while (MoveObjectRelativeToPlane.LidOpenedCounter < moveableObjects.Count - 5)
				{
					yield return null;
				}
				yield return new WaitForSeconds(2f);
			}

			// Outro narrows the tilt limit to 2 degrees and eases the roll back to level.
			state = State.outro;
			yield return new WaitForSeconds(4f);
			yield return StartCoroutine(GetSkiisForQwerty());

			yield return StartCoroutine(GetSkiisForTip());
			speech.StopAndClear();

			player.isAbleToMove = false;
			planePlayerExitCollider.gameObject.SetActive(false);

			playerMovement.Target = keyboardVisualizer.GetVisualKey(KeyCode.Alpha1);
			// The target is reassigned every frame so that it follows the key as the plane moves.
			while (!player.movement.IsAtTarget)
			{
				playerMovement.Target = keyboardVisualizer.GetVisualKey(KeyCode.Alpha1);
				yield return null;
			}

			// Zeroing velocities stops leftover motion from carrying into the next leg.
			player.rigid.velocity = Vector3.zero;
			player.rigid.angularVelocity = Vector3.zero;

			// A raw point is used here because planeExit is not a key.
			playerMovement.TargetPosition = planeExit.transform.position;
			while (!player.movement.IsAtTarget)
			{
				playerMovement.TargetPosition = planeExit.transform.position;
				yield return null;
			}

			player.rigid.velocity = Vector3.zero;
			player.rigid.angularVelocity = Vector3.zero;

			yield return StartCoroutine(pTween.To(.5f, t =>
			{
				// Each step slerps from the current rotation, so the turn converges faster than t
				// alone would suggest.
				player.transform.localRotation = Quaternion.Slerp(player.transform.localRotation, planeExit.transform.localRotation, Mathf.SmoothStep(0, 1, t));
			}));

			playerMovement.runSpeed = 0f;
			playerMovement.enabled = false;
			player.isAbleToMove = false;
			playerAnimator.canChangeState = false;
			playerAnimator.SetUpState(true);
			// Gravity is switched on so the player drops once detached from the plane.
			player.gameObject.GetComponent<Rigidbody>().useGravity = true;

			yield return new WaitForSeconds(2f);

			// Unparenting stops the plane's roll from carrying the player.
			player.transform.SetParent(null);

			yield return StartCoroutine(EndLevelRoutine());
		}

		private IEnumerator GetSkiisForQwerty()
		{
			var bubble = speech.Say(sayGetSkiisForQwerty, false, 2.5f, false);

			var oKey = keyboardVisualizer.GetVisualKey(KeyCode.O).key;
			ledControl.BlinkOn(oKey);

			Vector3 target = keyboardVisualizer.GetUnityKeyPosition(KeyCode.O);

			// The distance is re-measured every frame against the moving O key. The ski is grabbed
			// within 1.5 units.
			while (Vector3.Distance(target, player.transform.position) > 1.5f)
			{
				yield return null;
				target = keyboardVisualizer.GetUnityKeyPosition(KeyCode.O);
			}

			ledControl.BlinkOff(oKey);

			// The ski is parented to the player bone, then eased to zero local position and
			// rotation.
			SkiQwerty.transform.SetParent(SkiPlayerBone.transform);

			yield return StartCoroutine(pTween.To(.25f, t =>
			{

				SkiQwerty.transform.localPosition = Vector3.Lerp(SkiQwerty.transform.localPosition, Vector3.zero, Mathf.SmoothStep(0, 1, t));
				SkiQwerty.transform.localRotation = Quaternion.Slerp(SkiQwerty.transform.localRotation, Quaternion.identity, Mathf.SmoothStep(0, 1, t));
			}));

			var spaceKey = keyboardVisualizer.GetVisualKey(KeyCode.Space).key;
			ledControl.BlinkOn(spaceKey);

			target = keyboardVisualizer.GetUnityKeyPosition(KeyCode.Space);

			// The Space key needs the tighter 0.5 threshold before the ski moves to its own bone.
			while (Vector3.Distance(target, player.transform.position) > 0.5f)
			{
				yield return null;
				target = keyboardVisualizer.GetUnityKeyPosition(KeyCode.Space);
			}

			ledControl.BlinkOff(spaceKey);

			SkiQwerty.transform.SetParent(SkiQwertyBone.transform);

			yield return StartCoroutine(pTween.To(.25f, t =>
			{

				SkiQwerty.transform.localPosition = Vector3.Lerp(SkiQwerty.transform.localPosition, Vector3.zero, Mathf.SmoothStep(0, 1, t));
				SkiQwerty.transform.localRotation = Quaternion.Slerp(SkiQwerty.transform.localRotation, Quaternion.identity, Mathf.SmoothStep(0, 1, t));
			}));
		}

		private IEnumerator GetSkiisForTip()
		{
			var bubble = speech.Say(sayGetSkiisForTip, false, 2.5f, false);

			var sKey = keyboardVisualizer.GetVisualKey(KeyCode.S).key;
			ledControl.BlinkOn(sKey);

			Vector3 target = keyboardVisualizer.GetUnityKeyPosition(KeyCode.S);
			Keyboard.Key lastKey = null;

			// Records the latest key press so that manual input can be told apart from an Escape
			// shortcut.
			keyboardVisualizer.keyboard.OnKeyDown += (k) =>
			{
				lastKey = k;
			};

			bool autoEscape = false;

			while (Vector3.Distance(target, player.transform.position) > 1.5f)
			{
				yield return null;
				target = keyboardVisualizer.GetUnityKeyPosition(KeyCode.S);

				// Pressing Escape walks the player to S automatically. Any later key press clears
				// that flag again.
				if (keyboardVisualizer.keyboard.IsEscapeFirstDownFrame)
				{
					autoEscape = true;
					lastKey = null;
					playerMovement.Target = keyboardVisualizer.GetVisualKey(KeyCode.S);
				}
				else if (lastKey != null)
				{
					autoEscape = false;
				}
			}

			ledControl.BlinkOff(sKey);

			Ski.transform.SetParent(SkiPlayerBone.transform);

			yield return StartCoroutine(pTween.To(.25f, t =>
			{

				Ski.transform.localPosition = Vector3.Lerp(Ski.transform.localPosition, Vector3.zero, Mathf.SmoothStep(0, 1, t));
				Ski.transform.localRotation = Quaternion.Slerp(Ski.transform.localRotation, Quaternion.identity, Mathf.SmoothStep(0, 1, t));
			}));

			// If the player reached S by their own input, they must still press Escape while its
			// LED blinks.
			if (!autoEscape)
			{
				ledControl.BlinkOn(ledControl.EscapeKey);

				while (!keyboardVisualizer.keyboard.IsEscapeFirstDownFrame)
				{
					yield return null;
				}

				ledControl.BlinkOff(ledControl.EscapeKey);
			}
		}

		private IEnumerator EndLevelRoutine()
		{
			state = State.crash;

			// Waits at most 8 seconds, or less if the plane rolls far enough that its up axis is
			// within 70 degrees of world down.
			var endLevelTime = Time.time + 8;

			while (Time.time < endLevelTime)
			{
				if (Vector3.Angle(RotatingContainer.up, Vector3.down) < 70)
				{
					break;
				}
				yield return null;
			}

			AudioManager.Instance.StartTransition(musicEndTransition);

			yield return new WaitForSeconds(1.5f);
			CameraFader.Instance.SetBlack(true, true);

			Debug.Log("Play horrible sounds of plane crashing. It's a lot cheaper to with sound.");

			yield return new WaitForSeconds(0.3f);
			// NextLevel runs 1.8 seconds after the music transition starts.
			NextLevel();
		}
		#endregion

		[System.Serializable]
		private class WiggleGroup
		{
			public bool LeftSideDown;
			public List<GameObject> Objects;
			public int NumberOfWigglesNecessary;
			public GameObject Straps;
		}

		/// <summary>
		/// Each group on the matching side fires only when its side's counter equals
		/// NumberOfWigglesNecessary exactly. For example, a group set to 2 left wiggles releases on
		/// the second left wiggle and not again.
		/// </summary>
		private void OnWiggle(bool leftSideDown)
		{

			foreach (var w in WiggleGroups)
			{
				if (w.LeftSideDown == leftSideDown)
				{
					if (w.NumberOfWigglesNecessary == (!w.LeftSideDown ? numberOfRightWiggles : numberOfLeftWiggles))
					{
						foreach (var o in w.Objects)
						{
							// The group's objects become non-kinematic physics bodies and start
							// being pushed by the plane's tilt.
							o.GetComponent<Rigidbody>().isKinematic = false;
							o.GetComponent<MoveObjectRelativeToPlane>().enabled = true;
						}
						if (w.Straps != default(GameObject))
						{
							var strap = w.Straps;
							strap.transform.SetParent(null);
							StartCoroutine(pTween.To(3, t =>
							{
								// The strap is detached and moved by up minus forward in its local
								// space on each tween step, for 3 seconds.
								strap.transform.Translate(Vector3.up - Vector3.forward);
							}));
						}
					}
				}
			}
		}

		private enum State
		{
			intro,
			flying,
			outro,
			crash,
		}

		private void Update()
		{
			if (state == State.crash)
			{
				balance = Mathf.Sign(balance);
			}
			else
			{
				// For example, a local x of 3 gives a balance of 0.5.
				balance = Mathf.Clamp(player.transform.localPosition.x / 6, -1f, 1f);
			}
			rotVelocity = Mathf.MoveTowards(rotVelocity, balance, Time.deltaTime * 12);

			// The speed grows with the size of the balance and caps at |balance| 4/7. Balance 0.5
			// gives (0.4 + 0.35) * 1.5 = 1.125, and the cap is 1.2.
			var maxRotSpeed = (0.4f + Mathf.Clamp((0.7f * Mathf.Abs(balance)), 0f, 0.4f)) * 1.5f;

			if (state != State.flying)
			{
				maxRotSpeed = 0.1f;
			}

			// A positive balance drives the roll negative, tilting toward the player's side.
			currentRotation -= maxRotSpeed * rotVelocity * Time.deltaTime;
			currentRotation = Mathf.Clamp(currentRotation, -1f, 1f);

			var panAngle = 30f;

			switch (state)
			{
				case State.intro:
					panAngle = 5f;
					break;
				case State.outro:
					panAngle = 2f;

					currentRotation = Mathf.MoveTowards(currentRotation, 0, Time.deltaTime / 2);
					break;
			}

			var rotationSpeed = 12f;

			if (state == State.crash)
			{
				rotationSpeed = 40f;
				panAngle = 300f;
			}

			currentMaxAngle = Mathf.MoveTowards(currentMaxAngle, panAngle, Time.deltaTime * rotationSpeed);

			// Rises toward 1 once |currentRotation| passes 0.8 and is full at 0.9, because (0.9 -
			// 0.8) * 10 = 1.
			hittingLimit = Mathf.MoveTowards(hittingLimit, Mathf.Clamp01((Mathf.Abs(currentRotation) - 0.8f) * 10), Time.deltaTime * 8f);

			var hittingLimitShake = Mathf.Sin(Time.time * 8) * hittingLimit;

			var zRot = 0.5f + currentRotation / 2;
			var forwardRot = 0.5f + ((currentRotation * 2) - Mathf.Sign(currentRotation)) / 2;

			var curveValue = Mathf.Pow(0.5f + zRot, 2) - 0.5f;
			// SmoothStep clamps its t, so turn is 20 for zRot up to about 0.21 and -20 from about
			// 0.72 upward.
			var turn = Mathf.SmoothStep(20, -20, curveValue);

			if (state != State.intro || state != State.outro)
			{
				screenShake.shake = Mathf.Abs(currentRotation) > 0.98f ? 0.3f : 0f;
			}

			// SmoothDamp keeps its velocity in rotateVelocity between frames and takes about one
			// second to follow.
			currentTurn = Mathf.SmoothDamp(currentTurn, turn, ref rotateVelocity, 1f);

			var rotVal = Mathf.SmoothStep(-currentMaxAngle, currentMaxAngle, zRot);

			// Under the 5- and 2-degree limits rotVal cannot reach 20. Once currentMaxAngle has
			// eased there, wiggles count only in the flying and crash states. A positive roll
			// counts as a left wiggle.
			if (Mathf.Abs(rotVal) >= 20 && Mathf.Sign(rotVal) != lastRotSign)
			{
				lastRotSign = Mathf.Sign(currentRotation);
				if (lastRotSign != -1)
					numberOfLeftWiggles++;
				else
					numberOfRightWiggles++;

				OnWiggle(lastRotSign != -1);
			}

			var q = Quaternion.Euler(0, currentTurn, rotVal);
			q = q * Quaternion.Euler(0, 0, hittingLimitShake * 0.5f);
			RotatingContainer.rotation = q;

			// The direction is flattened to the horizontal and widened on x. Particles shift by
			// this times flightSpeed every frame.
			var dir = RotatingContainer.forward + RotatingContainer.up * 0.5f;

			float groundHeight = -0.105f;

			if (state == State.crash)
			{
				groundHeight = -0.05f;
			}

			dir.y = 0f;
			dir.x *= 1.75f;

			foreach (var p in Particles)
			{
				p.CurrentDirection = dir * flightSpeed;
			}
		}

		float rotateVelocity;
	}
}
