/*
 * Runs the skydiving level as one scripted coroutine. Initialize sets up the keyboard visual,
 * graph and player resting on the start key, blacks out the screen and starts GameSequence. The
 * sequence plays timed sounds and fades and shakes the camera as the airplane passes. It then
 * spawns flying objects aimed at keyboard keys, grows the ground and shrinks the player, and
 * finally moves to the next level. Flying objects are pooled per prefab index: SpawnFlyingObject
 * reuses a queued instance or instantiates one, and OnObjectFree queues one back and hides it.
 * Restart throws the player off with physics and reloads the scene.
 */
using UnityEngine;
using KeyboardSports;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

namespace Skydiving
{
    public class SkydivingLevel : Level
    {
        [SerializeField]
        string musicPlaylist;
        [SerializeField]
        string musicTransitionToSkiing;
        [SerializeField]
        float groundApproachingDuration;
        [SerializeField]
        float spawnObjectsDuration;
        [SerializeField]
        AnimationCurve groundCurve;
        [SerializeField]
        AnimationCurve treeCurve;
        [SerializeField]
        AnimationCurve playerScaleCurve;

        [SerializeField]
        List<AudioClip> sfxPlayerHitSound;
        [SerializeField]
        List<AudioClip> sfxPlayerHitVoice;
        [SerializeField]
        List<AudioClip> sfxEnterClouds;
        [SerializeField]
        List<AudioClip> sfxOnRestart;


        // parameters
        [SerializeField]
        Player player;

        [SerializeField]
        Renderer playerRenderer;

        [SerializeField]
        GameObject deathParticlesPrefab;

        [SerializeField]
        KeyboardVisualizer keyboardVisualizer;

        [SerializeField]
        SkyDivingAirplane airplane;
        [SerializeField]
        AirplaneCameraShake airplaneCamShake;
        [SerializeField]
        CloudFormation[] cloudsClusters;

        [SerializeField]
        Transform groundObj;
        [SerializeField]
        SkyDivingKiller[] killers;

        [SerializeField]
        Transform faceTransform;

        [Header("Flying Objects")]
        [SerializeField]
        FlyingObjects flyingObjects;

        [SerializeField]
        float minSpawnTime;
        [SerializeField]
        float maxSpawnTime;

        [SerializeField]
        Vector3 wingPushForce;
        [SerializeField]
        float wingPushTorque;


        // indexers
        int flyingObjIndex;

        /// <summary>
        /// Counts every spawn and is used only to make object names unique.
        /// </summary>
        int flyingObjCounter;

        Vector3 playerKilledPos = Vector3.zero;

        // constants

        const KeyCode START_KEY = KeyCode.H;

        // private
        private PlayerMovement playerMovement;
        private PlayerAnimator playerAnimator;

        private KeyboardGraph graph;

        private Skidiving.SpawnSpace cloudSpawner;

        /// <summary>
        /// Pool of inactive flying objects, keyed by prefab index (the object's ID); a queue is
        /// created the first time an object of that ID is freed.
        /// </summary>
        Dictionary<int, Queue<SkyDivingFlyingObjects>> availableFlyingObjs = new Dictionary<int, Queue<SkyDivingFlyingObjects>>();
        /// <summary>
        /// Every instance ever created, whether active or sitting in the pool.
        /// </summary>
        List<SkyDivingFlyingObjects> allFlyingObjects;

        /// <summary>
        /// Set once by Restart so later calls exit; the scene reload at the end of Restart starts
        /// everything fresh.
        /// </summary>
        bool isRestarting;

        /// <summary>
        /// Time.time after which the next spawn aims at the key nearest the player instead of a
        /// random key.
        /// </summary>
        float nextSpawnAtPlayerPosition;

		#region Initialization

		public override void Initialize(Keyboard keyboard)
        {
            base.Initialize(keyboard);

            // The visualizer is initialized first because the graph and the player are both built
            // from it.
            keyboardVisualizer.Initialize(keyboard, false);
            graph = new KeyboardGraph(keyboardVisualizer);

			player.Initialize(keyboard, keyboardVisualizer, graph, START_KEY);

			// Direct casts throw InvalidCastException if the player's movement or animator is of
			// another type.
			playerMovement = (PlayerMovement)(player.movement);
            playerAnimator = (PlayerAnimator)(player.animator);

            Vector3 startPos = keyboardVisualizer.GetVisualKey(START_KEY).transform.position;

			// Warping and targeting the same key leaves the player resting on the start key before
			// play begins.
			playerMovement.WarpTo(startPos);
			playerMovement.Target = keyboardVisualizer.GetVisualKey(START_KEY);

            playerAnimator.SetFallingState(false, 0.5f);
            
            allFlyingObjects = new List<SkyDivingFlyingObjects>();

            #region starttrans
            CameraFader.Instance.SetBlack(true, true);
            #endregion

            StartCoroutine(GameSequence());
        }
		#endregion

		#region game flow

		IEnumerator GameSequence()
        {
            AudioManager.Instance.StartPlaylistFromNameIfStartScene(musicPlaylist);

            // Clears the circle and eyes fades, holds full black for 0.05 s, then fades in as the
            // first sound plays.
            CameraFader.Instance.SetCircleBlack(false);
            CameraFader.Instance.SetEyesBlack(false, true);
            CameraFader.Instance.SetBlack(true, true);
            yield return new WaitForSeconds(0.05f);

            //disappear to airplane
            AudioManager.Instance.shortEffects.Play(sfxEnterClouds[1], x => x.volume = 0.2f, true);

            CameraFader.Instance.SetBlack(false, true);
            yield return new WaitForSeconds(1f);

            //miss airplane and shake camera
            AudioManager.Instance.shortEffects.Play(sfxEnterClouds[0], x => x.volume = 0.2f, true);



            // Yielding waits for the whole shake, about 0.1 s of ramp plus 1 s of decay.
            yield return StartCoroutine(ShakeCameraWhenAirplanePassesBy());

            //wind noise
            AudioManager.Instance.shortEffects.Play(sfxEnterClouds[3], x => x.volume = 0.2f, true);

            yield return new WaitForSeconds(1f);

            //bump to clouds
            AudioManager.Instance.shortEffects.Play(sfxEnterClouds[0], x => x.volume = 0.1f, true);

            yield return new WaitForSeconds(3f);

            // Not yielded, so the 20 initial objects appear alongside the main spawn loop started
            // below.
            StartCoroutine(SpawnInitialObjectsRoutine(20, .2f, 1f));

            //new song
            AudioManager.Instance.shortEffects.Play(sfxEnterClouds[2], x => x.volume = 0.2f, true);

            // Returns only after the spawn duration ends and the last spawned object has risen to
            // the camera's height.
            yield return StartCoroutine(SpawnObjectsRoutine());

            yield return StartCoroutine(GroundApproachingRoutine());

            AudioManager.Instance.StartTransition(musicTransitionToSkiing);
            

            CameraFader.Instance.SetBlack(true, true);

            yield return null;

            yield return new WaitForSeconds(0.5f);

            NextLevel();
        }

        /// <summary>
        /// Spawns numOfObjects nearly frozen (MoveMultiplier 0.05 to 0.1), waits, then releases
        /// them at full speed one by one in spawn order. Realtime waits ignore Time.timeScale.
        /// Example: 20 objects with 0.2 s spacing take 4 s to spawn, then after a 1 s pause another
        /// 4 s to release.
        /// </summary>
        IEnumerator SpawnInitialObjectsRoutine(int numOfObjects, float delayBetween, float waitUntilStartMoving)
        {
            int counter = 0;
            var initialObjects = new List<SkyDivingFlyingObjects>();
            while (counter < numOfObjects)
            {
                initialObjects.Add(SpawnFlyingObject(false));
                
                yield return new WaitForSecondsRealtime(delayBetween);

                counter++;
            }

            yield return new WaitForSecondsRealtime(waitUntilStartMoving);

            for (int objIndex = 0; objIndex < initialObjects.Count; objIndex++)
            {
                initialObjects[objIndex].MoveMultiplier = 1;
                
                yield return new WaitForSecondsRealtime(delayBetween);
            }
        }
        /// <summary>
        /// Spawns one object each time the time since the last spawn exceeds an interval drawn from
        /// minSpawnTime to maxSpawnTime, with a new interval drawn after each spawn.
        /// </summary>
        IEnumerator SpawnObjectsRoutine()
        {
            float startPlayTime = Time.time;

            float lastDangerSpawnTime = Time.time;
            float randomDangerSpawnTime = GetNextDangerSpawnTime();

            SkyDivingFlyingObjects lastObject = null;

            while (Time.time - startPlayTime < spawnObjectsDuration)
            {
                if (Time.time - lastDangerSpawnTime > randomDangerSpawnTime)
                {
                    lastObject = SpawnFlyingObject();
                    lastDangerSpawnTime = Time.time;
                    randomDangerSpawnTime = GetNextDangerSpawnTime();
                }

                yield return null;
            }

            while (lastObject.transform.position.y < Camera.main.transform.position.y)
                yield return null;
        }
        /// <summary>
        /// Drives two curves by normalized progress (elapsed time over groundApproachingDuration).
        /// groundCurve sets the ground's x scale, and playerScaleCurve multiplies the player's
        /// starting scale. Example: with a 4 s duration, 1 s in gives progress 0.25 for both
        /// curves.
        /// </summary>
        IEnumerator GroundApproachingRoutine()
        {
            Debug.Log("GROUND APPROACHING");

            float startPlayTime = Time.time;

            Vector3 startPlayerScale = player.transform.localScale;

            while (Time.time - startPlayTime < groundApproachingDuration)
            {
                float animationStatus = (Time.time - startPlayTime) / groundApproachingDuration;

                Vector3 groundScale = groundObj.localScale;
                groundScale.x = groundCurve.Evaluate(animationStatus);
                groundObj.localScale = groundScale;

                float playerCurveValue = playerScaleCurve.Evaluate((Time.time - startPlayTime) / groundApproachingDuration);
                // The isAbleToMove check makes this run once: when the player's scale factor first
                // drops below 0.8, control is removed and the player is sent back to the start
                // key.
                if (playerCurveValue < 0.8f && player.isAbleToMove)
                {
                    player.isAbleToMove = false;
                    playerMovement.Target = keyboardVisualizer.GetVisualKey(START_KEY);
                }

                player.transform.localScale = startPlayerScale * playerCurveValue;

                yield return null;
            }
        }
        /// <summary>
        /// The player loses control and becomes a free rigidbody pushed by a randomly mirrored
        /// force and a random torque. A restart sound plays, and after 0.15 s a circle fade closes
        /// on the face over 0.35 s before the active scene reloads.
        /// </summary>
        public IEnumerator Restart()
        {
            if (isRestarting)
            {
                Debug.Log("Already restarting, ingoring.");
                yield break;
            }
            isRestarting = true;

            // Instead of disabling, it would be even cooler to let the keyboard crash
            player.isAbleToMove = false;
            // Clearing the target, disabling movement and turning off kinematic hands the player
            // to the physics engine; unlimited angular velocity lets the torque spin it freely.
            player.movement.Target = null;
            player.movement.enabled = false;
            player.rigid.isKinematic = false;
            player.rigid.maxAngularVelocity = float.PositiveInfinity;
			// Force and torque are applied on the next frame, after these physics changes.
			yield return null;

            Vector3 force = wingPushForce;
            // The integer Random.Range(0, 2) gives 0 or 1, so the x and z signs each flip with
            // even chance and y keeps its sign; for example (3, 5, 2) can become (-3, 5, 2).
            force.x *= (Random.Range(0, 2) != 0) ? 1 : -1;
            force.z *= (Random.Range(0, 2) != 0) ? 1 : -1;

			// AddForce in its default mode divides by mass, so multiplying by mass makes the
			// resulting push independent of the rigidbody's mass.
			player.rigid.AddForce(force * player.rigid.mass);
            player.rigid.AddTorque(wingPushTorque * Random.onUnitSphere);

            AudioManager.Instance.shortEffects.Play(sfxOnRestart, s =>
            {
                s.spatialBlend = 0f;
                s.volume = 1.0f;
            }, true);

            yield return new WaitForSeconds(0.15f);

            float circleFadeDuration = 0.35f;
            CameraFader.Instance.CloseCircle(faceTransform, circleFadeDuration);
            yield return new WaitForSeconds(circleFadeDuration);
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// Sets a base shake of 0.3, then ramps wildShake linearly from 0 to 2.1 over 0.1 s and
        /// back down to 0.1 over 1 s. Example: 0.05 s into the first ramp, progress is 0.5 and
        /// wildShake is 1.05.
        /// </summary>
        IEnumerator ShakeCameraWhenAirplanePassesBy()
        {
            // Timing copied from the audio start.
            airplaneCamShake.shake = 0.3f;

            // The airplane almost overlaps the player. Strongest shake.
            float animStatus = 0;
            float animStartVal = 0;
            float animEndVal = 2.1f;
            float animDuration = 0.1f;
            float animStartTime = Time.time;
            while (animStatus < 1f)
            {
                animStatus = (Time.time - animStartTime) / animDuration;
                // Progress is not clamped, so the last frame can overshoot the end value; the
                // assignment after the loop sets it exactly.
                airplaneCamShake.wildShake = animStartVal * (1f - animStatus) + animEndVal * animStatus;
                yield return new WaitForEndOfFrame();
            }
            airplaneCamShake.wildShake = animEndVal;


            // the rumble of the airplane engines is still neraby, but the airplane has already left the scene. Medium shake.
            animStatus = 0;
            animStartVal = animEndVal;
            animEndVal = 0.1f;
            animDuration = 1f;
            animStartTime = Time.time;
            while (animStatus < 1f)
            {
                animStatus = (Time.time - animStartTime) / animDuration;
                airplaneCamShake.wildShake = animStartVal * (1f - animStatus) + animEndVal * animStatus;
                yield return new WaitForEndOfFrame();
            }
            airplaneCamShake.wildShake = animEndVal;
        }
		#endregion

		float GetNextDangerSpawnTime()
        {
            return Random.Range(minSpawnTime, maxSpawnTime);
        }

		/// <summary>
		/// Takes a pooled instance of the current prefab index or instantiates one. It positions
		/// the object on the spawn plane in line with a target key and fills in its motion
		/// settings. The index then advances to the next prefab.
		/// </summary>
		SkyDivingFlyingObjects SpawnFlyingObject(bool shouldMove = true)
		{
			GameObject newObj = null;
			SkyDivingFlyingObjects newObjectClass = null;
			if(availableFlyingObjs.ContainsKey(flyingObjIndex) && availableFlyingObjs[flyingObjIndex].Count > 0)
			{
				newObjectClass = availableFlyingObjs[flyingObjIndex].Dequeue();

				newObj = newObjectClass.gameObject;
			}
			else
			{
				// A new instance gets a back-reference to this level and is tracked in
				// allFlyingObjects; pooled ones already have both.
				newObj = Instantiate(flyingObjects.prefabs[flyingObjIndex]);
				newObjectClass = newObj.GetComponent<SkyDivingFlyingObjects>();
				newObjectClass.SkydivingLevelController = this;

				allFlyingObjects.Add(newObjectClass);
			}

			newObj.gameObject.SetActive(true);
			newObj.transform.parent = flyingObjects.parent;
			// Names combine the spawn count and the prefab name, such as "7_" followed by the
			// prefab's name.
			newObj.name = flyingObjCounter + "_" + flyingObjects.prefabs[flyingObjIndex].name;

			Vector3 cameraPosition = Camera.main.transform.position;

			Vector3 cloudSpawnCenter = Camera.main.transform.position;
			cloudSpawnCenter.y = flyingObjects.startYPos;

			// The target is a random key by default, but once every 2 to 3 s it is the key closest
			// to the player, so objects keep coming at the player.
			KeyboardVisualizer.VisualKey randomVisualKey = keyboardVisualizer.GetRandomVisualKey();
			if(Time.time > nextSpawnAtPlayerPosition)
			{
				randomVisualKey = keyboardVisualizer.GetClosestKey(player.transform.position);
				nextSpawnAtPlayerPosition = Time.time + Random.Range(2f, 3f);
			}

			Vector3 visualKeyPos = randomVisualKey.transform.position;
			Vector3 directionToKey = (visualKeyPos - Camera.main.transform.position).normalized;

			Vector3 spawnPos = Vector3.zero;
			// The line runs from the camera toward the key, and the plane faces up through
			// cloudSpawnCenter, whose height is startYPos.
			Helper.LinePlaneIntersection(out spawnPos, cameraPosition, directionToKey, Vector3.up, cloudSpawnCenter);

			newObj.transform.position = spawnPos;

			newObjectClass.ID = flyingObjIndex;
			newObjectClass.MoveMultiplier = shouldMove ? 1 : Random.Range(0.05f, 0.1f);
			newObjectClass.StartSpeed = flyingObjects.startSpeed;
			newObjectClass.Speed = flyingObjects.speed;
			// The removal height is fixed at spawn time as 20 units above the camera's current
			// height.
			newObjectClass.YPosToKill = Camera.main.transform.position.y + 20f;
			newObjectClass.YPosToSwitchSpeed = flyingObjects.switchSpeedYPos;
			newObjectClass.YPosOfKeyboard = keyboardVisualizer.transform.position.y;
			// The object heads from its spawn point straight toward the chosen key.
			newObjectClass.Direction = (visualKeyPos - spawnPos).normalized;
			// Reset is called only after every field above is set.
			newObjectClass.Reset();

			// Prefabs are used in turn; with three prefabs the indices go 0, 1, 2, 0.
			flyingObjIndex = (flyingObjIndex + 1) % flyingObjects.prefabs.Length;
			flyingObjCounter++;

			return newObjectClass;
		}

		/// <summary>
		/// Queues the object under its ID, creating the queue on first use, and deactivates it so
		/// SpawnFlyingObject can reuse it.
		/// </summary>
		public void OnObjectFree(SkyDivingFlyingObjects flyingObj)
		{
			if(!availableFlyingObjs.ContainsKey(flyingObj.ID))
				availableFlyingObjs.Add(flyingObj.ID, new Queue<SkyDivingFlyingObjects>());

			availableFlyingObjs[flyingObj.ID].Enqueue(flyingObj);
			flyingObj.gameObject.SetActive(false);
		}

        /// <summary>
        /// Plays a hit sound with random pitch and volume, adds a voice line only when the random
        /// roll exceeds 0.6 (about 40% of hits), then passes the impact velocity to the player's
        /// movement.
        /// </summary>
        public void OnPlayerHit(Vector3 impactVel)
        {
            AudioManager.Instance.shortEffects.Play(sfxPlayerHitSound, s =>
            {
                s.pitch = Random.Range(0.9f, 1.1f);
                s.spatialBlend = 0.2f;
                s.volume = Random.Range(0.7f, 0.9f);
            }, true);

            if (Random.Range(0f, 1f) > 0.6f)
            {
                AudioManager.Instance.voices.Play(sfxPlayerHitVoice, s =>
                {
                    s.spatialBlend = 0f;
                    s.volume = 0.5f;
                }, true);
            }

            playerMovement.OnPlayerHit(impactVel);
        }

        /// <summary>
        /// Inspector settings for spawned objects; a prefab's position in prefabs is the ID used
        /// for pooling.
        /// </summary>
        [System.Serializable]
        class FlyingObjects
        {
            public Transform parent; 
            public GameObject[] prefabs;

            public float startYPos;
            public float startSpeed;
            public float speed;
            public float switchSpeedYPos = -100f;
        }
    }
}
