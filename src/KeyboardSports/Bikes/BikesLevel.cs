/*
 * Runs a level in which the player crosses a street laid out on a keyboard visualizer while cars
 * are spawned toward them. Initialize finds the scene objects, builds the car pools and the
 * pattern lookup, starts tracking the last pressed key, and then starts Cutscene. Cutscene plays
 * the intro animation and camera move, then starts GameSequence, which runs IntroSequence and then
 * MainSequence. Cars come from per-prefab pools through SpawnCar, either as named patterns or
 * aimed at where the player is heading. A kill reported by the player's Killable stops every
 * coroutine and runs Restart, and the shared fields lastVk, timesDied, lastWaveCleared,
 * introCompleted and isDead carry state between these coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using KeyboardSports.Waves;

namespace KeyboardSports.Bikes
{
    public class BikesLevel : Level
    {
        [SerializeField] private KeyCode startKey = KeyCode.CapsLock;
        [SerializeField] private KeyCode endKey = KeyCode.Return;
        [SerializeField] private KeyboardLed ledControl;
        [SerializeField] private string introMusic;
        [SerializeField] private string crossingMusic;
        [SerializeField] private string introToCrossingTransition;

        /// <summary>
        /// MainSequence plays the opening saying and the music transition only while timesDied is
        /// below this value.
        /// </summary>
        [SerializeField] private int deathsToStopIntro;
        
        [SerializeField, Multiline]
        private List<string> sayings;
        [SerializeField] private List<StraightOpponent> opponentPrefabs;

        [SerializeField] private float spawnDistance = 24f;
        [SerializeField] private List<CarPattern> carPatterns;
        [SerializeField] private List<CarSequenceElement> firstSequence;
        [SerializeField] private List<CarSequenceElement> secondSequence;
        [SerializeField] private float spawnMinX;
        [SerializeField] private float spawnMaxX;
        [SerializeField] private bool offsetPatternGizmos = true;
        [SerializeField] private AnimationCurve intensityCurve;

        [SerializeField] private Vector3 moveOutPos;

        [SerializeField] private Animation animDoor;
        [SerializeField] private Animator animSupermarketDoor;
        [SerializeField] private Animation animIntroLand;
        [SerializeField] private Transform animatedDummy;

        [SerializeField] private Transform cameraTopPos;
        [SerializeField] private Transform cameraStreetPos;
        [SerializeField] private AnimationCurve cameraAnim;

        [SerializeField] private AudioClip deathSfx;
        [SerializeField] private float delayAfterFastCar = 2f;

        [SerializeField] private float speechDelay = 5f;
        [SerializeField] private float delayAfterSpeech = 2f;

        [SerializeField] private float endDelay = 2f;
        [SerializeField] private float loadNextDelay = 0.5f;
        [SerializeField] private AudioClip sfxGateclose;
        [SerializeField] List<AudioClip> sfxOnHit;
        [SerializeField] List<AudioClip> sfxOnHitVoice;
        [SerializeField] AudioClip sfxOnMadrassHit;
        [SerializeField] float fadeToBlackDelay = 2f;
        [SerializeField] float restartDelay = 3f;
        [SerializeField] float moveRightEncouragementDelay = 5f;
        [SerializeField] float goalReminderDelay = 5f;

        /// <summary>
        /// Once timesDied reaches this value, or lastWaveCleared reaches wavesBeforeWaveReduction,
        /// MainSequence drops the last waveReduction elements of secondSequence; for example, 12
        /// elements with a reduction of 3 leave the first 9. The reduction must not exceed the
        /// element count, or GetRange throws.
        /// </summary>
        [SerializeField] private int deathsBeforeWaveReduction;
        [SerializeField] private int wavesBeforeWaveReduction;
        [SerializeField] private int waveReduction;
        
        /// <summary>
        /// Maps CarPattern.Name to its pattern. SpawnSequence treats any sequence name missing from
        /// this map as an aimed car, and Initialize's Add throws on duplicate names.
        /// </summary>
        Dictionary<string, CarPattern> patternLookup;

        /// <summary>
        /// SpawnAimedCar reads this together with lastAimedSpawnPos to shift a car that would land
        /// within 1 unit of the previous aimed car less than 2 seconds after it.
        /// </summary>
        float lastAimedSpawnTime = float.PositiveInfinity;
        Vector3 lastAimedSpawnPos;
        
        Player player;
        PlayerAnimator playerAnimator;
        PlayerMovement playerMovement;
        SpeechBubble speech;
        Keyboard keyboard;
        KeyboardVisualizer keyboardVisualizer;
        KeyboardGraph graph;
        
        Vector3 playerStartPos;
        Quaternion playerStartRot;

        bool introCompleted;
        /// <summary>
        /// Restart sets this, so a replayed MainSequence waits for a key press other than startKey
        /// before the speech can finish.
        /// </summary>
        bool waitForInput = false;
        
        /// <summary>
        /// Holds the camera tween enumerator, which is stepped once per frame from LateUpdate
        /// rather than started with StartCoroutine.
        /// </summary>
        IEnumerator cameraRoutine = null;

        /// <summary>
        /// Holds the visual key of the most recent key press, written by the OnKeyDown handler
        /// added in Initialize. IntroSequence clears it, and the key-reaching waits compare it with
        /// their target key.
        /// </summary>
        KeyboardVisualizer.VisualKey lastVk = null;

        /// <summary>
        /// Computed in Initialize as the left edge of the right shift key minus a 1.5 buffer; for
        /// example, a key at x 10 with width 2 gives 10 - 1 - 1.5 = 7.5.
        /// </summary>
        float introSpawnMaxX;
        
        #region Car pooling stuff
        const int POOL_WARMUP_SIZE = 10;
        Dictionary<Opponent, Pool<Opponent>> pools;
        
        /// <summary>
        /// Creates one pool per distinct Opponent component, each warmed with 10 instances.
        /// Duplicate prefab entries share a pool but still raise that prefab's chance in SpawnCar,
        /// which picks by list index.
        /// </summary>
        void SetupPool()
        {
            pools = new Dictionary<Opponent, Pool<Opponent>>();
            for (int i = 0, n = opponentPrefabs.Count; i < n; i++)
            {
                var op = opponentPrefabs[i].GetComponent<Opponent>();
                if (!pools.ContainsKey(op))
                {
                    var pool = new Pool<Opponent>(() => Instantiate(op));
                    pool.WarmUp(POOL_WARMUP_SIZE);
                    pools.Add(op, pool);
                }
            }

        }
        
        /// <summary>
        /// Picks a random prefab (the integer Range excludes its maximum, so every index can come
        /// up), takes an instance from that prefab's pool, resets its transform and initializes it.
        /// The death handler is attached again on every spawn; it returns the car to the same pool
        /// and ends by calling ClearOnDeadAction on it.
        /// </summary>
        Opponent SpawnCar(Vector3 pos)
        {
            var op = opponentPrefabs[UnityEngine.Random.Range(0, opponentPrefabs.Count)].GetComponent<Opponent>();
            var op2 = pools[op].New();
            op2.transform.position = pos;
            op2.transform.rotation = Quaternion.identity;
            op2.Initialize(pos, keyboardVisualizer, player);
            op2.OnDead += o =>
            {
                // Restores the speed, since SpawnAimedCar may have overridden it for a fast car
                // and the instance is reused.
                op2.GetComponent<StraightOpponent>().Speed = op2.GetComponent<StraightOpponent>().OriginalSpeed;
                pools[op].Recycle(o);
                o.ClearOnDeadAction();
            };
            return op2;
        }
        #endregion
        
        int timesDied = 0;
        int lastWaveCleared = 0;

        public override void Initialize(Keyboard keyboard)
        {
            base.Initialize(keyboard);

            AudioManager.Instance.LoadPlaylistFromName(introMusic);
            AudioManager.Instance.LoadPlaylistFromName(crossingMusic);

            // Pools are built first because the cutscene and sequences spawn from them.
            SetupPool();

            this.keyboard = keyboard;
            player = FindObjectOfType<Player>();
            speech = FindObjectOfType<SpeechBubble>();
            keyboardVisualizer = FindObjectOfType<KeyboardVisualizer>();
            speech.Initialize();
            // The visualizer is initialized before the graph and the player are built from it.
            keyboardVisualizer.Initialize(keyboard, false);
            graph = new KeyboardGraph(keyboardVisualizer);
            player.Initialize(keyboard, keyboardVisualizer, graph, startKey);
            playerAnimator = (PlayerAnimator) player.animator;
            playerMovement = (PlayerMovement) player.movement;
            playerMovement.WarpTo(Vector3.one * 100f);
            playerStartPos = player.transform.position;
            playerStartRot = player.transform.rotation;
            // Adds a Killable if the player lacks one, so PlayerKilledHandler always has a kill
            // source.
            var killable = player.GetComponent<Killable>();
            if (killable == null)
            {
                killable = player.gameObject.AddComponent<Killable>();
            }
            killable.OnKill += PlayerKilledHandler;

            patternLookup = new Dictionary<string, CarPattern>();
            foreach(var pattern in carPatterns)
            {
                patternLookup.Add(pattern.Name, pattern);
            }

            // RightShift is required for introSpawnMaxX. Without it, the method logs an error and
            // returns before key tracking and the cutscene are started.
            var rightShiftVk = keyboardVisualizer.GetVisualKey(KeyCode.RightShift);
            if(rightShiftVk == null)
            {
                Debug.LogError("Keyboard layout doesn't contain necessary keys.");
                return;
            }

            float bufferDistance = 1.5f;
            introSpawnMaxX = rightShiftVk.transform.position.x - rightShiftVk.key.widthValue/2f - bufferDistance;
            
            keyboard.OnKeyDown += key =>
            {
                lastVk = keyboardVisualizer.VisualKeyLookup[key];
            };
            timesDied = 0;
            // The screen starts black, and Cutscene fades it back in.
            CameraFader.Instance.SetBlack(true, true);
            StartCoroutine(Cutscene());

        }

        /// <summary>
        /// Plays the timed intro: fade in, place the camera at the top, freeze the player, play the
        /// landing animation with a sound, and tween the camera to the street. It then hands
        /// control from the animated dummy to the real player, walks them toward CapsLock, closes
        /// the door, restores the walking speed, clears isDead and starts GameSequence.
        /// </summary>
        IEnumerator Cutscene()
        {
            AudioManager.Instance.StartPlaylistFromName(introMusic);
            yield return new WaitForSeconds(0.25f); 
            CameraFader.Instance.SetBlack(false, true);
            Camera.main.transform.position = cameraTopPos.position;
            Camera.main.transform.localRotation = cameraTopPos.localRotation;

            // set up initial state
            var walkSpeed = playerMovement.runSpeed;
            player.isAbleToMove = false;
            playerAnimator.canChangeState = false;
            // Sampling both clips at time 0 puts the door and landing objects in their first-frame
            // pose before anything plays.
            animDoor.clip.SampleAnimation(animDoor.gameObject, 0.0f);
            animIntroLand.clip.SampleAnimation(animIntroLand.gameObject, 0.0f);
            
            yield return new WaitForSeconds(0.2f);
            
            // countdown, flip guy
            animIntroLand.Play();

            AudioManager.Instance.voices.Play(sfxOnMadrassHit, (s) =>
            {
                s.spatialBlend = 0;
                s.volume = 0.25f;
                s.pitch = 1;
            }, true);
            yield return new WaitForSeconds(0.5f);

            // camera rotation
            cameraRoutine = pTween.To(1.5f, t =>
            {
                Camera.main.transform.position = Vector3.Slerp(cameraTopPos.position, cameraStreetPos.position,
                    cameraAnim.Evaluate(t));
                
                Camera.main.transform.localRotation = Quaternion.Slerp(cameraTopPos.localRotation, cameraStreetPos.localRotation,
                    cameraAnim.Evaluate(t));
            });
            
            while(animIntroLand.isPlaying)
            {
                yield return null;
            }
            
            // Snaps the real player to where the landing animation left the dummy, then hides the
            // dummy.
            player.transform.position = animatedDummy.position;
            player.transform.rotation = animatedDummy.rotation;
            playerAnimator.SetIdleState();
            animatedDummy.gameObject.SetActive(false);
            
            // make player go out door after flip
            playerMovement.runSpeed = 0;
            yield return new WaitForSeconds(0.05f);
            
            playerMovement.runSpeed = 2;
            playerAnimator.SetWalkState(0.5f);
            // The target is the CapsLock key itself, independent of startKey.
            playerMovement.Target = keyboardVisualizer.GetVisualKey(KeyCode.CapsLock);
            
            playerAnimator.canChangeState = true;
            
            yield return new WaitForSeconds(1.8f);
            
            // close door
            animDoor.Play();
            yield return new WaitForSeconds(0.1f);
           
            AudioManager.Instance.shortEffects.Play(sfxGateclose, (s) =>
            {
                s.volume = 0.6f;
            }, true);

            yield return new WaitForSeconds(0.8f);
            
            playerMovement.runSpeed = walkSpeed;
            isDead = false;
            StartCoroutine(GameSequence());
        }
        
        void LateUpdate()
        {
            if (cameraRoutine != null)
            {
                cameraRoutine.MoveNext();
            }
        }

        /// <summary>
        /// Lets the player move and, until they pass the middle of the spawn range, watches key
        /// presses. The first press landing right of the middle gets one double-speed aimed car
        /// after 0.1 s, limited to introSpawnMaxX, followed by a delayAfterFastCar pause. It then
        /// plays firstSequence in the same x range and marks the intro done. For example, a
        /// spawnMinX of -10 and a spawnMaxX of 10 put the middle at 0.
        /// </summary>
        IEnumerator IntroSequence()
        {
            // wait until player shows up a bit
            lastVk = null;

            player.isAbleToMove = true;
            while (player.transform.position.x < (spawnMaxX + spawnMinX) / 2f)
            {
                if (lastVk != null)
                {
                    var pos = lastVk.transform.position;
                    if (pos.x > (spawnMaxX + spawnMinX) / 2f)
                    {
                        yield return new WaitForSeconds(0.1f);
                        var opPrefab = opponentPrefabs[UnityEngine.Random.Range(0, opponentPrefabs.Count)];
                        SpawnAimedCar(spawnMinX, introSpawnMaxX, true, opPrefab.Speed * 2f);
                        yield return new WaitForSeconds(delayAfterFastCar);
                        break;
                    }
                }

                yield return null;
            }

            yield return StartCoroutine(SpawnSequence(firstSequence, spawnMinX, introSpawnMaxX));
            introCompleted = true;

            // a bit hacky to just always reset
            lastWaveCleared = -1;
        }
        
        /// <summary>
        /// Fades in, and on early attempts shows the first saying and starts the music transition.
        /// It then plays secondSequence (possibly shortened), shows the second saying, blinks the
        /// right shift LED and opens the supermarket door over 1.5 s. After the player reaches
        /// endKey, it fades the music over 4 s, moves the player out and loads the next level.
        /// </summary>
        IEnumerator MainSequence()
        {
            // race begin
            CameraFader.Instance.SetBlack(false, true);
            yield return new WaitForSeconds(0.5f);

            if (timesDied < deathsToStopIntro)
            {
                yield return new WaitForSeconds(2.5f);
                var bubble = speech.Say(sayings[0], false, 2.5f, false);
                yield return new WaitForSeconds(1f);
                AudioManager.Instance.StartTransition(introToCrossingTransition);

                if (waitForInput)
                    yield return StartCoroutine(WaitForFirstInput());

                // Waits until the bubble reports its text as fully shown, then leaves it up for
                // speechDelay.
                while (!bubble.TextIsShown)
                    yield return null;

                yield return new WaitForSeconds(speechDelay);
                speech.StopAndClear();
                yield return new WaitForSeconds(delayAfterSpeech);
            }
            
            var sequence = secondSequence;
            if (timesDied >= deathsBeforeWaveReduction || lastWaveCleared >= wavesBeforeWaveReduction)
            {
                sequence = secondSequence.GetRange(0, secondSequence.Count - waveReduction);
            }
            yield return StartCoroutine(SpawnSequence(sequence, spawnMinX, spawnMaxX, intensityCurve));

            yield return new WaitForSeconds(endDelay);
            speech.Say(sayings[1], false, 2.5f, false);

            var rightShiftKey = keyboardVisualizer.GetVisualKey(KeyCode.RightShift).key;
            ledControl.BlinkOn(rightShiftKey);
            
            // Unlike the camera tween, this one runs as a coroutine and is awaited, so the door is
            // fully open before the end-key wait starts.
            yield return StartCoroutine(pTween.To(1.5f, t =>
            {
               animSupermarketDoor.SetFloat("DoorBlend", Mathf.SmoothStep(0, 1f, t)); 
            }));
            
            yield return StartCoroutine(WaitUntilKeyReached(endKey));

            ledControl.BlinkOff(rightShiftKey);
            
            AudioManager.Instance.StopPlaylistFromName(crossingMusic, 4f);
            yield return StartCoroutine(MovePlayerOut());
            NextLevel();
        }

        /// <summary>
        /// For each element, a known pattern name waits the element's Delay and then spawns every
        /// position of that pattern, while any other name spawns one aimed car at once. Every
        /// element then waits its Delay again, so pattern elements wait twice. When a curve is
        /// passed, the second wait is Delay times intensityCurve (the field) at i / Count; for
        /// example, with 10 elements, i = 5 samples 0.5, and a curve value of 0.5 turns a Delay of
        /// 2 into 1 s.
        /// </summary>
        IEnumerator SpawnSequence(List<CarSequenceElement> sequence, float minX, float maxX, AnimationCurve intensity = null)
        {
            for (int i = 0; i < sequence.Count; i++)
            {
                if (patternLookup.TryGetValue(sequence[i].Name, out var pattern))
                {
                    yield return new WaitForSeconds(sequence[i].Delay);
                    SpawnPattern(pattern);
                }
                else
                {
                    SpawnAimedCar(minX, maxX);
                }

                var adjustedDelay = intensity != null ? (sequence[i].Delay * intensityCurve.Evaluate((float)i / sequence.Count)) : sequence[i].Delay;
                lastWaveCleared = i;
                yield return new WaitForSeconds(adjustedDelay);
            }
        }

        /// <summary>
        /// Ends once the last pressed key is the target key and the player stands within 0.5 of it.
        /// If the key is absent, it logs an error and ends at once, so the caller carries on.
        /// </summary>
        IEnumerator WaitUntilKeyReached(KeyCode key)
        {
            var spawnTimer = Time.time;

            var endVk = keyboardVisualizer.GetVisualKey(key);
            if(endVk == null)
            {
                Debug.LogError("Couldn't find the necessary keys for bikes level.");
                yield break;
            }

            while (lastVk == null || (lastVk != endVk || Vector3.Distance(player.transform.position, keyboardVisualizer.GetVisualKey(key).transform.position) > 0.5f))
            {
                yield return null;
            }
        }
        
        IEnumerator WaitUntilKeysReached(List<KeyCode> keys)
        {
            var spawnTimer = Time.time;

            // IsOnKeys is polled once per frame. With an empty or fully unmapped list, it stays
            // false and this wait never ends.
            while (!IsOnKeys(keys))
            {
                yield return null;
            }
        }

        /// <summary>
        /// Restart replays only MainSequence, so IntroSequence runs once per scene load.
        /// </summary>
        IEnumerator GameSequence()
        {
            yield return StartCoroutine(IntroSequence());
            yield return StartCoroutine(MainSequence());
        }

        /// <summary>
        /// Takes input away and turns off the pathfinder, so the player heads straight for
        /// moveOutPos, then waits until movement reports arrival.
        /// </summary>
        IEnumerator MovePlayerOut()
        {
            player.isAbleToMove = false;
            PlayerMovement movement = (PlayerMovement) player.movement;
            movement.isUsingPathFinder = false;
            movement.Clear();
            movement.SetTargetPosition(moveOutPos);
            yield return new WaitUntil(() => movement.IsAtTarget);
        }

        /// <summary>
        /// Returns true if any listed key is the last one pressed and the player is within 0.5 of
        /// it. Keys missing from the layout are skipped.
        /// </summary>
        bool IsOnKeys(List<KeyCode> keys)
        {
            foreach (var key in keys)
            {
                var vk = keyboardVisualizer.GetVisualKey(key);
                if (vk == null)
                {
                    continue;
                }

                if (lastVk != null && lastVk == vk && Vector3.Distance(player.transform.position, vk.transform.position) < 0.5f)
                {
                    return true;
                }
            }

            return false;
        }
        
        void SpawnPattern(CarPattern pattern)
        {
            foreach(var spawnPos in pattern.SpawnPositions)
            {
                SpawnCar(spawnPos);
            }
        }

        /// <summary>
        /// A player moving slower than 0.1 gets a car in their own x lane. Otherwise, the car aims
        /// at the predicted position after t = spawnDistance / car speed, or at the movement target
        /// if that is nearer. For example, spawnDistance 24 and speed 12 give t = 2, so a player at
        /// x 1 moving at 3 units/s is predicted at x 7. The x is clamped to the range, and z is
        /// always set to spawnDistance.
        /// </summary>
        void SpawnAimedCar(float minX, float maxX, bool overrideSpeed = false, float speed = 10f)
        {
            var playerVelocity = player.GetComponent<Rigidbody>().velocity;
            Vector3 pos;
            if (playerVelocity.magnitude < 0.1f)
            {
                pos = player.transform.position;
                pos.z = spawnDistance;
                pos.x = Mathf.Clamp(pos.x, minX, maxX);
            }
            else
            {
                float t;
                if (!overrideSpeed)
                {
                    // Without an override, the prediction assumes the speed of the first prefab in
                    // the list, whatever prefab SpawnCar then picks.
                    t = spawnDistance / opponentPrefabs[0].Speed;
                }
                else
                {
                    t = spawnDistance / speed;
                }
                var idealPredict = player.transform.position + playerVelocity * t;
                var predict = player.movement.Target.transform.position;
                if (Vector3.Distance(player.transform.position, predict) <
                    Vector3.Distance(player.transform.position, idealPredict))
                {
                    pos = predict;
                }
                else
                {
                    pos = idealPredict;
                }

                pos.x = Mathf.Clamp(pos.x, minX, maxX);
                pos.z = spawnDistance;
            }

            const float xOffsetMag = 2f;
            // A repeat spawn inside 2 s and 1 unit of the last one moves 2 units to a random side.
            // If that leaves the range, it moves 4 units back the other way; for example, with
            // maxX 5, x 4 goes to 6 and then to 2.
            if(Time.time - lastAimedSpawnTime < 2f && Vector3.Distance(pos, lastAimedSpawnPos) < 1f)
            {
                // shuffle it a little bit
                var rnd = UnityEngine.Random.Range(0f, 1f);
                var xOffset = rnd > 0.5f ? 1 : -1;
                pos += xOffset * xOffsetMag * Vector3.right;

                if (pos.x > maxX || pos.x < minX)
                {
                    xOffset = -xOffset;
                    pos += xOffset * 2f * xOffsetMag * Vector3.right;
                }
            }
            
            var opp = SpawnCar(pos);
            
            if (overrideSpeed)
            {
                // The speed is set after spawning. The car's death handler restores OriginalSpeed
                // when it returns to the pool.
                opp.GetComponent<StraightOpponent>().Speed = speed;
            }
            lastAimedSpawnPos = pos;

            lastAimedSpawnTime = Time.time;
        }
        
        /// <summary>
        /// The rect's y range is checked against the player's z, with strict bounds on every side.
        /// </summary>
        bool IsInRect(Rect rect)
        {
            var pos = player.transform.position;
            return pos.x > rect.xMin && pos.x < rect.xMax && pos.z > rect.yMin && pos.z < rect.yMax;
        }

        bool isDead = false;
        Vector3 playerKilledPos;
        /// <summary>
        /// isDead makes repeated kill callbacks do nothing until Cutscene or Restart clears the
        /// flag. StopAllCoroutines ends the running sequences, but not cameraRoutine, which
        /// LateUpdate steps.
        /// </summary>
        public void PlayerKilledHandler()
        {
            if (isDead)
            {
                return;
            }

            isDead = true;
            playerKilledPos = player.transform.position;
            StopAllCoroutines();
            timesDied++;
            StartCoroutine(Restart());
        }

        /// <summary>
        /// Plays the death sounds, waits, and closes a circle fade 4 units above the death spot.
        /// After one more second, it destroys the active cars, zeroes the rigidbody, puts the
        /// player back at the start and re-initializes them. After restartDelay, it either resumes
        /// with MainSequence if the intro finished or reloads the scene.
        /// </summary>
        IEnumerator Restart()
        {
            player.isAbleToMove = false;
            player.movement.Target = null;
            AudioManager.Instance.shortEffects.Play(deathSfx, (s) =>
            {
                s.spatialBlend = 0;
                s.volume = 1;
            }, true);
            AudioManager.Instance.shortEffects.Play(sfxOnHit, (s) =>
            {
                s.volume = 1;
            }, true);
            AudioManager.Instance.voices.Play(sfxOnHitVoice, (s) =>
            {
                s.spatialBlend = 0;
                s.volume = 1;
            }, true);

            yield return new WaitForSeconds(fadeToBlackDelay);
            CameraFader.Instance.CloseCircle(playerKilledPos + Vector3.up * 4, Vector3.zero, 0.2f);
            yield return new WaitForSeconds(1f);
            KillAllCars();
            player.rigid.velocity = Vector3.zero;
            player.rigid.angularVelocity = Vector3.zero;
            player.transform.position = playerStartPos;
            player.transform.rotation = playerStartRot;
            player.Initialize(keyboard, keyboardVisualizer, graph, startKey);
            yield return new WaitForSeconds(restartDelay);
            if (introCompleted)
            {
                waitForInput = true;
                player.isAbleToMove = true;
                isDead = false;
                StartCoroutine(MainSequence());
            }
            else
            {
                // Reloading rebuilds the level from scratch, so a death during the intro plays the
                // whole intro again.
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            }
        }

        /// <summary>
        /// Adds its own key handler, which captures a local variable, and waits for any key press
        /// other than startKey.
        /// </summary>
        IEnumerator WaitForFirstInput()
        {
            KeyboardVisualizer.VisualKey lastKey = null;
            keyboard.OnKeyDown += key =>
            {
                lastKey = keyboardVisualizer.VisualKeyLookup[key];
            };

            var startVk = keyboardVisualizer.GetVisualKey(startKey);
            
            yield return new WaitUntil(() => lastKey != null && lastKey != startVk);

        }

        /// <summary>
        /// Draws editor gizmos: red lines at the spawn x limits, a blue line at introSpawnMaxX, a
        /// sphere per pattern position and one at moveOutPos.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(new Vector3(spawnMinX, 0, -10), new Vector3(spawnMinX, 0, 10));
            Gizmos.DrawLine(new Vector3(spawnMaxX, 0, -10), new Vector3(spawnMaxX, 0, 10));

            Gizmos.color = Color.blue;
            Gizmos.DrawLine(new Vector3(introSpawnMaxX, 0, -10), new Vector3(introSpawnMaxX, 0, 10));

            if (patternLookup == null)
            {
                patternLookup = new Dictionary<string, CarPattern>();
            }
            
            // Rebuilds the lookup when the counts differ. Unlike Initialize, it skips duplicate
            // names instead of throwing.
            if (patternLookup.Count != carPatterns.Count)
            {
                patternLookup.Clear();
                foreach (var pattern in carPatterns)
                {
                    if (!patternLookup.ContainsKey(pattern.Name))
                    {
                        patternLookup.Add(pattern.Name, pattern);
                    }
                }
            }

            var radius = 0.25f;
            for (int i = 0; i < carPatterns.Count; ++i)
            {
                // Seeding with the pattern index gives each pattern the same color on every
                // redraw.
                var random = new System.Random(i * 1000);
                Gizmos.color = new Color((float) random.NextDouble(), (float) random.NextDouble(), (float) random.NextDouble(), 1);
                foreach (var pos in carPatterns[i].SpawnPositions)
                {
                    if (offsetPatternGizmos)
                    {
                        // Shifts pattern i by i units forward, so overlapping patterns stay
                        // visible.
                        Gizmos.DrawSphere(pos + Vector3.forward * i, radius);
                    }
                    else
                    {
                        Gizmos.DrawSphere(pos, radius);
                    }
                }
            }
            
            Gizmos.DrawSphere(moveOutPos, 0.5f);
        }
        
        /// <summary>
        /// Destroys each active Opponent found in the scene, whichever pool it came from.
        /// </summary>
        void KillAllCars()
        {
            var cars = FindObjectsOfType<Opponent>();
            for (int i = cars.Length - 1; i >= 0; i--)
            {
                var car = cars[i];
                Destroy(car.gameObject);
            }
        }
    }
}
