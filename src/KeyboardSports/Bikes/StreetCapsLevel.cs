/*
 * Runs a level where the player crosses a keyboard-shaped road. Initialize finds the scene
 * objects, builds opponent pools and starts GameSequence, which opens a door, shows two sayings,
 * waits for an exit input, walks the player to the end key and out, then calls NextLevel. While
 * the player is past stopSpawnX, RepeatChallenge keeps Challenge running to spawn aimed cars. A
 * kill reported by the player's Killable stops every coroutine, resets the player to the pose
 * captured in Initialize and starts GameSequence again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using KeyboardSports.Waves;

using NaughtyAttributes;

using pstudio.tweening;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace KeyboardSports.Bikes {
    public class StreetCapsLevel : Level {

		[SerializeField]
		private KeyCode startKey = KeyCode.CapsLock;

		[SerializeField]
		private KeyCode endKey = KeyCode.Return;
		
		[SerializeField]
		private KeyboardLed ledControl;

		[SerializeField]
		private string musicPlaylist;

		[SerializeField]
		[Multiline]
		private List<string> sayings;

		[SerializeField]
		private List<StraightOpponent> opponentPrefabs;

		[SerializeField]
		private Animator doorAnimator;

		[SerializeField]
		private AudioClip sfxOpenDoor;

		[SerializeField]
		private List<AudioClip> sfxOnHit;
		
		[SerializeField]
		private List<AudioClip> sfxOnHitVoice;

		[SerializeField]
		private float spawnMinX;
		[SerializeField]
		private float spawnMaxX;

		[SerializeField]
		private float stopSpawnX;

		[SerializeField]
		private float triggerSpeechX;

		[SerializeField]
		private Vector3 moveOutPos;


		/// <summary>
		/// Position and time of the previous aimed spawn; SpawnAimedCar compares them to push a new
		/// car sideways when it would land within 1 unit of the last one less than 2 seconds later.
		/// </summary>
		private Vector3 lastAimedSpawnPos;
		private float lastAimedSpawnTime = float.PositiveInfinity;

		/// <summary>
		/// Z coordinate every aimed car spawns at; divided by a car speed it also gives the lead
		/// time used to predict where the player will be.
		/// </summary>
		[SerializeField]
		private float spawnDistance = 24f;


		

		[SerializeField]
		private float defaultDelay = 2f;

		[SerializeField]
		private float delayAfterFastCar = 2f;


		[SerializeField]
		private float loadNextDelay = 0.5f;


		[SerializeField]
		private float fadeToBlackDelay = 2f;
		[SerializeField]
		private float restartDelay = 4f;

		[SerializeField]
		private float openDoorDelay = 1f;

		[SerializeField]
		private Animation doorAnim;

		[SerializeField]
		private AudioClip deathSfx;

		private Player player;
		private SpeechBubble speech;
		private Keyboard keyboard;
		private KeyboardVisualizer keyboardVisualizer;
		private KeyboardGraph graph;

		/// <summary>
		/// Pose captured after the player is first initialized and restored by Restart.
		/// </summary>
		private Vector3 playerStartPos;
		private Quaternion playerStartRot;

		private bool introCompleted = false;
		private bool waitForInput = false;


		/// <summary>
		/// Each pool pre-creates this many instances when it is built.
		/// </summary>
		private const int POOL_WARMUP_SIZE = 10;
		/// <summary>
		/// Keyed by the Opponent component of each prefab, so repeated entries in opponentPrefabs
		/// share one pool.
		/// </summary>
		private Dictionary<Opponent, Pool<Opponent>> pools;

		private void SetupPool() {
			pools = new Dictionary<Opponent, Pool<Opponent>>();

			for (int i = 0, n = opponentPrefabs.Count; i < n; i++) {
				Opponent opponentPrefab = opponentPrefabs[i].GetComponent<Opponent>();
				// Skips prefabs already pooled, so duplicates in the list are only warmed up once.
				if (!pools.ContainsKey(opponentPrefab)) {
					Pool<Opponent> pool = new Pool<Opponent>(() => {
						return GameObject.Instantiate(opponentPrefab);
					});
					pool.WarmUp(POOL_WARMUP_SIZE);

					pools.Add(opponentPrefab, pool);
				}
			}
		}

		/// <summary>
		/// Picks a random prefab, takes an instance from that prefab's pool, places it at pos with
		/// no rotation and initializes it against the visualizer and player.
		/// </summary>
		private Opponent SpawnCar(Vector3 pos) {
			Opponent comp = opponentPrefabs[UnityEngine.Random.Range(0, opponentPrefabs.Count)].GetComponent<Opponent>();

			Opponent op = pools[comp].New();
			op.transform.position = pos;
			op.transform.rotation = Quaternion.identity;
			op.Initialize(pos, keyboardVisualizer, player);
			// Restores OriginalSpeed because SpawnAimedCar may have overwritten Speed, so a
			// recycled instance starts at its normal speed next time.
			op.OnDead += o => {
				op.GetComponent<StraightOpponent>().Speed = op.GetComponent<StraightOpponent>().OriginalSpeed;

				pools[comp].Recycle(o);
				// Each spawn subscribes a new handler to the pooled instance, and
				// ClearOnDeadAction is called once the instance is back in the pool.
				o.ClearOnDeadAction();
			};

			return op;
		}

		/// <summary>
		/// Order matters: the visualizer and graph are set up before the player, which receives
		/// them, and the start pose is read only after the player is initialized.
		/// </summary>
		public override void Initialize(Keyboard keyboard) {
			base.Initialize(keyboard);
			AudioManager.Instance.LoadPlaylistFromName(musicPlaylist);
			SetupPool();

			this.keyboard = keyboard;
			player = FindObjectOfType<Player>();
			
			speech = FindObjectOfType<SpeechBubble>();
			keyboardVisualizer = FindObjectOfType<KeyboardVisualizer>();
			speech.Initialize();
			keyboardVisualizer.Initialize(keyboard, false);
			
			graph = new KeyboardGraph(keyboardVisualizer);
			player.Initialize(keyboard, keyboardVisualizer, graph, startKey);
			playerStartPos = player.transform.position;
			playerStartRot = player.transform.rotation;

			// A DoorBlend of 1 is the pose GameSequence tweens from when it opens the door towards
			// 0.
			doorAnimator.SetFloat("DoorBlend", 1.0f);

			// Adds a Killable when the player lacks one, so that kills always reach
			// PlayerKilledHandler.
			Killable killable = player.GetComponent<Killable>();
			if(killable == null) {
				killable = player.gameObject.AddComponent<Killable>();
			}

			killable.OnKill += PlayerKilledHandler;
			StartCoroutine(GameSequence());
		}

		private IEnumerator GameSequence() {			
			AudioManager.Instance.StartPlaylistFromName(musicPlaylist);
			
			// Waits one frame before the fade-in and before control is handed to the player.
			yield return null;
			CameraFader.Instance.SetBlack(false, true);
			player.isAbleToMove = true;
			var playerAnimator = (PlayerAnimator)player.animator;
			playerAnimator.canChangeState = true;
			
			// Uses sayings[0] now and sayings[1] at the speech trigger, so the list needs at least
			// two entries.
			speech.Say(sayings[0]);
			StartCoroutine(RepeatChallenge());

			//open door
			StartCoroutine(pTween.To(1, t => {
				doorAnimator.SetFloat("DoorBlend", Mathf.SmoothStep(1.0f, 0.0f, t));
			}));

			var endVk = keyboardVisualizer.GetVisualKey(endKey);
			var endKeyPos = endVk.transform.position;
			yield return new WaitUntil(() => player.transform.position.x < triggerSpeechX);
			speech.Say(sayings[1]);
			var capsLockKey = keyboardVisualizer.GetVisualKey(KeyCode.CapsLock).key;
			// Blinks the CapsLock LED as a hint while the level waits for the exit input.
			ledControl.BlinkOn(capsLockKey);
			KeyboardVisualizer.VisualKey lastVk = null;
			keyboard.OnKeyDown += key => lastVk = keyboardVisualizer.VisualKeyLookup[key];

			var leftShiftCount = 0;
			// Finishes on whichever comes first: the end key pressed through the keyboard,
			// CapsLock pressed, or LeftShift pressed five times over successive frames.
			yield return new WaitUntil(() => {
				if(Input.GetKeyDown(KeyCode.LeftShift)) {
					leftShiftCount++;
				}
				return (lastVk != null && lastVk == endVk)
					|| Input.GetKeyDown(KeyCode.CapsLock)
					|| leftShiftCount >= 5;
			});
			ledControl.BlinkOff(capsLockKey);
			PlayerMovement movement = (PlayerMovement)player.movement;
			// Hands the walk to the end key to the movement component and waits until the player
			// is within 0.5 units of it.
			movement.Target = endVk;
			yield return new WaitUntil(() => Vector3.Distance(player.transform.position, endKeyPos) < 0.5f);

			if(doorAnim) {
				AudioManager.Instance.shortEffects.Play(sfxOpenDoor, s => { });
				doorAnim.Play();
			} else {
				Debug.LogError("Need reference to door Animation in order to open door.");
			}

			player.isAbleToMove = false;
			yield return new WaitForSeconds(openDoorDelay);
			// Fades the playlist out over 5 seconds while MovePlayerOut runs.
			AudioManager.Instance.StopPlaylistFromName(musicPlaylist, 5.0f);
			
			yield return StartCoroutine(MovePlayerOut());
			CameraFader.Instance.SetBlack(true, true);
			speech.StopAndClear();
			yield return new WaitForSeconds(0.1f);
			
			NextLevel();
		}

		/// <summary>
		/// Loops until StopAllCoroutines: it starts Challenge when the player moves above
		/// stopSpawnX and stops it when the player drops back below, so spawning happens only on
		/// that side. Cars already spawned keep going.
		/// </summary>
		private IEnumerator RepeatChallenge() {
			while(true) {
				//wait until player is allowed to race cars
				yield return new WaitUntil(() => player.transform.position.x > stopSpawnX);

				var challenge = StartCoroutine(Challenge());

				yield return new WaitUntil(() => player.transform.position.x < stopSpawnX);

				StopCoroutine(challenge);
			}
		}

		/// <summary>
		/// The spawn range midpoint splits the road. With spawnMinX -4 and spawnMaxX 4, the
		/// midpoint is 0. Phase one waits for a pressed key left of 0 while the player is still
		/// right of it, then fires one double-speed car. If the player crosses first, no fast car
		/// is spawned. Phase two spawns an aimed car every defaultDelay seconds.
		/// </summary>
		private IEnumerator Challenge() {
			KeyboardVisualizer.VisualKey lastKey = null;
			keyboard.OnKeyDown += key => lastKey = keyboardVisualizer.VisualKeyLookup[key];

			//spawn fast car until player passes the side of the road
			while(player.transform.position.x > (spawnMaxX + spawnMinX) / 2) {

				//wait until player is on the side of the road
				if(lastKey != null && lastKey.transform.position.x < (spawnMaxX + spawnMinX) / 2) {
					yield return new WaitForSeconds(0.1f);

					// This prefab supplies only the speed, and SpawnCar picks its own random
					// prefab.
					StraightOpponent opponentPrefab = opponentPrefabs[UnityEngine.Random.Range(0, opponentPrefabs.Count)];

					SpawnAimedCar(
						true,
						opponentPrefab.Speed * 2f);
					yield return new WaitForSeconds(delayAfterFastCar);
					break;
				}

				yield return null;
			}

			//default spawning loop
			while(true) {
				SpawnAimedCar();
				yield return new WaitForSeconds(defaultDelay);
			}
		}

		IEnumerator MovePlayerOut() {
			PlayerMovement movement = (PlayerMovement)player.movement;
			// Switches off path finding and clears queued moves, so the player heads straight to
			// moveOutPos.
			movement.isUsingPathFinder = false;

			movement.Clear();
			movement.SetTargetPosition(moveOutPos);

			yield return new WaitUntil(() => movement.IsAtTarget);
		}

		/// <summary>
		/// Predicts where the player will be after the car's travel time. For example, with
		/// spawnDistance 24 and speed 12 the factor is 2, so a velocity of (3,0,0) aims 6 units
		/// ahead. The movement target is used instead when it is nearer than that point. A nearly
		/// still player is aimed at directly. Z is always spawnDistance and x is clamped to the
		/// spawn range.
		/// </summary>
		private void SpawnAimedCar(bool overrideSpeed = false, float speed = 10f) {
			Vector3 velocity = player.GetComponent<Rigidbody>().velocity;
			Vector3 spawnPos;
			if(velocity.magnitude < 0.1f) {
				spawnPos = player.transform.position;
				spawnPos.z = spawnDistance;
			} else {
				// Without an override, the lead time uses the speed of the first prefab in the
				// list.
				float spawnDistanceFactor = overrideSpeed ? spawnDistance / speed : spawnDistance / opponentPrefabs[0].Speed;
				Vector3 aheadPosition = player.transform.position + (velocity * spawnDistanceFactor);

				Vector3 targetPos = player.movement.Target.transform.position;
				
				if(Vector3.Distance(player.transform.position, targetPos) < Vector3.Distance(player.transform.position, aheadPosition)) {
					spawnPos = targetPos;
				} else {
					spawnPos = aheadPosition;
				}

				spawnPos.z = spawnDistance;
			}

			spawnPos.x = Mathf.Clamp(spawnPos.x, spawnMinX, spawnMaxX);

			//offset the position of the car a little to the left/right if last car aimed spawned in the same place
			if(Time.time - lastAimedSpawnTime < 2.0f
				&& Vector3.Distance(spawnPos, lastAimedSpawnPos) < 1.0f) {
				// Shifts 2 units to a random side; if that leaves the range, it shifts 4 units
				// back, ending 2 units to the other side. With spawnMaxX 4, an x of 3.5 becomes
				// 5.5 and then 1.5.
				float side = UnityEngine.Random.Range(0f, 1f) > 0.5f ? -1 : 1;
				float offsetScale = 2f;
				spawnPos += side * offsetScale * Vector3.right;

				if(spawnPos.x > spawnMaxX || spawnPos.x < spawnMinX) {
					side *= -1;
					spawnPos += side * 2 * offsetScale * Vector3.right;
				}
			}

			Opponent car = SpawnCar(spawnPos);
			// Applied after SpawnCar has initialized the car; the OnDead handler later restores
			// the original speed.
			if(overrideSpeed) {
				car.GetComponent<StraightOpponent>().Speed = speed;
			}

			lastAimedSpawnPos = spawnPos;
			lastAimedSpawnTime = Time.time;
		}

		/// <summary>
		/// Rect x maps to world x and rect y to world z; points on the edges count as outside.
		/// </summary>
		private bool IsInRect(Rect rect) {
			Vector3 playerPos = player.transform.position;
			return playerPos.x > rect.xMin && playerPos.x < rect.xMax
				&& playerPos.z > rect.yMin && playerPos.z < rect.yMax;
		}

		/// <summary>
		/// Set for the whole restart so repeated kills during the death sequence are ignored.
		/// </summary>
		private bool isDead;
		private Vector3 playerKilledPos;

		public void PlayerKilledHandler() {
			if(!isDead) {
				isDead = true;
				playerKilledPos = player.transform.position;
				
				// Stops GameSequence, RepeatChallenge, Challenge and the door tween before Restart
				// begins.
				StopAllCoroutines();
				StartCoroutine(Restart());
			}			
		}

		private IEnumerator Restart() {
			player.isAbleToMove = false;
			player.movement.Target = null;

			AudioManager.Instance.shortEffects.Play(deathSfx, s => { s.spatialBlend = 0f; s.volume = 1f; });
			AudioManager.Instance.shortEffects.Play(sfxOnHit, s => { s.volume = 1f; });
			AudioManager.Instance.voices.Play(sfxOnHitVoice, s => { s.spatialBlend = 0f; s.volume = 1f; });

			yield return new WaitForSeconds(fadeToBlackDelay);

			// Closes the fade circle on a point 4 units above where the player died.
			CameraFader.Instance.CloseCircle(playerKilledPos + Vector3.up * 4f, Vector3.zero);
			yield return new WaitForSeconds(1f);

			KillAllCars();

			// Clears leftover physics motion before teleporting the player, so it does not carry
			// momentum into the new run.
			player.rigid.velocity = Vector3.zero;
			player.rigid.angularVelocity = Vector3.zero;
			player.transform.position = playerStartPos;
			player.transform.rotation = playerStartRot;
			player.Initialize(keyboard, keyboardVisualizer, graph, startKey);

			yield return new WaitForSeconds(restartDelay);

			player.isAbleToMove = true;
			// isDead is cleared only after the full delay, just before the level sequence starts
			// over.
			isDead = false;
			StartCoroutine(GameSequence());
		}

		private void KillAllCars() {
			// Destroys the GameObject of every Opponent that FindObjectsOfType returns, rather
			// than recycling them.
			Opponent[] opponents = FindObjectsOfType<Opponent>();
			for(int i = opponents.Length - 1; i >= 0; i--) {
				Opponent op = opponents[i];
				Destroy(op.gameObject);
			}
		}

		/// <summary>
		/// Completes once a key other than startKey has been pressed through the keyboard.
		/// </summary>
		private IEnumerator WaitForFirstInput() {
            KeyboardVisualizer.VisualKey lastKey = null;
            keyboard.OnKeyDown += key => lastKey = keyboardVisualizer.VisualKeyLookup[key];

			var startVk = keyboardVisualizer.GetVisualKey(startKey);

			yield return new WaitUntil(() => lastKey != null && lastKey != startVk);
		}

		/// <summary>
		/// Red lines mark the spawn x bounds, blue marks the speech trigger, green marks the
		/// stop-spawn line, and a green sphere marks moveOutPos.
		/// </summary>
		private void OnDrawGizmosSelected() {
			Gizmos.color = Color.red;
			Gizmos.DrawLine(new Vector3(spawnMinX, 0, -10), new Vector3(spawnMinX, 0, 10));
			Gizmos.DrawLine(new Vector3(spawnMaxX, 0, -10), new Vector3(spawnMaxX, 0, 10));

			Gizmos.color = Color.blue;
			Gizmos.DrawLine(new Vector3(triggerSpeechX, 0, -10), new Vector3(triggerSpeechX, 0, 10));

			Gizmos.color = Color.green;
			Gizmos.DrawLine(new Vector3(stopSpawnX, 0, -10), new Vector3(stopSpawnX, 0, 10));

			Gizmos.DrawSphere(moveOutPos, 0.5f);
		}
	}
}
