/*
 * Runs a level made of stages laid along a street, each with its own keyboard visualizer, camera
 * point, entry key and exit key. StageTransitions walks the stages in order. It invokes each
 * stage's handler, which starts a car, giraffe or hedge coroutine, and waits until the player
 * stands on the exit key. Then it pans the camera and walks the player to the next stage's entry
 * key. The per-stage coroutines end when _currentStage moves past the index they captured. A kill
 * or trap calls RestartStage, which stops every coroutine, resets the stage and player, and
 * restarts GameSequence from the same stage. Cars come from one pool per prefab.
 */
using KeyboardSports.Prototypes;
using KeyboardSports.Waves;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace KeyboardSports.Street
{
	public class StreetLevel : Level
	{
        [SerializeField]
		private WalkPlayer _player;
		[SerializeField]
		private Stage[] _stages;
		[SerializeField]
		private int _startStage;

		/// <summary>
		/// Index into _stages for the stage being played. Handler coroutines compare it against
		/// their captured index to know when to stop.
		/// </summary>
		private int _currentStage;

		[SerializeField]
		private AnimationCurve _camTransitionCurve;
		[SerializeField]
		private Transform _endSceneTarget;

        [SerializeField]
        private Animation _introAnim;

        #region Cars
        [Header("Cars")]
        [SerializeField]
        private List<StraightOpponent> _opponentPrefabs;
        [SerializeField]
        private floatRange _spawnXRange;
        /// <summary>
        /// Alpha that the active stage's keys fade to. Inactive stages fade to 0.
        /// </summary>
        [SerializeField]
        private float _keyAlpha = 0.14f;
        [SerializeField]
        private float _keyFadeDuration = 1f;
        [SerializeField]
        private float _delayAfterFastCar;
        [SerializeField]
        private AnimationCurve _firstStreetDistribution;
        [SerializeField]
        private Collider[] _playerColliders;
        [SerializeField]
        private Vector3 _spawnBaseOffset = new Vector3(0, 0.38f, 30);
        [SerializeField]
        private floatRange _carRandomSpawnDelay;
        [SerializeField]
        private List<CarSequence> _carSequences;
        /// <summary>
        /// Number of cars created up front for each pool.
        /// </summary>
        private const int POOL_WARMUP_SIZE = 10;
        private Dictionary<Opponent, Pool<Opponent>> _pools;
        private Vector3 _lastAimedSpawnPos;
        private float _lastAimedSpawnTime = Mathf.Infinity;

        private Dictionary<string, CarPattern> _patternLookup;
        #endregion
        #region Giraffe
        [Header("Giraffe")]
        [SerializeField]
        private Transform _giraffeSpawnPoint;
        [SerializeField]
        private Opponent _giraffeCar;
        [SerializeField]
        private float _giraffeSpeed = 10;
        [SerializeField]
        private SpeechBubble _speech;
        [SerializeField, Multiline]
        private string _duckText;
        #endregion
        #region Hedges
        [Header("Hedges")]
        [SerializeField]
		private RakeTrap _rakeTrap;
		#endregion
		
		private Keyboard _keyboard;
        private bool _isDead;
        /// <summary>
        /// Cars currently out of their pool, keyed by prefab, so StreetReset can return all of
        /// them.
        /// </summary>
        private Dictionary<Opponent, List<Opponent>> _enabledOpponents;
		public StreetLevel() { }

		/// <summary>
		/// Order matters here. Visualizers are preloaded before the player is bound to the start
		/// stage's visualizer, and pools exist before GameSequence can start a stage handler that
		/// spawns cars.
		/// </summary>
		public override void Initialize(Keyboard keyboard)
		{
			_keyboard = keyboard;
            PreloadStages(_keyboard);

			_currentStage = _startStage;
			Camera.main.transform.position = _stages[_currentStage].CamPos.position;
            _player.Initialize(_stages[_currentStage].KeyboardVisualizer, this.transform.position);
            var animator = _player.Animator;
            animator.CanChangeState = true;

            SetupPool();

            // A Killable is added if the player has none, so any kill routes into RestartStage.
            var killable = _player.GetComponent<Killable>();
            if (killable == null)
            {
                killable = _player.gameObject.AddComponent<Killable>();
            }
            killable.OnKill += RestartStage;

            _speech.Initialize();
            StartCoroutine(GameSequence());
        }

        /// <summary>
        /// Waits one frame, then fades the screen in, starts stage progression and unlocks input.
        /// RestartCo also calls this to resume play.
        /// </summary>
        IEnumerator GameSequence()
        {
            yield return null;

            CameraFader.Instance.SetBlack(false, instant: false);
            StartCoroutine(StageTransitions());
            _player.IgnoreInput = false;
        }

        #region Cars
        /// <summary>
        /// Builds one pool and one enabled-list per distinct prefab. Each pool is warmed with
        /// POOL_WARMUP_SIZE instances.
        /// </summary>
        private void SetupPool()
        {
            _pools = new Dictionary<Opponent, Pool<Opponent>>();
            _enabledOpponents = new Dictionary<Opponent, List<Opponent>>();
            for (int i = 0, count = _opponentPrefabs.Count; i < count; i++)
            {
                var opp = _opponentPrefabs[i].GetComponent<Opponent>();
                // A prefab listed twice (to weight its chance) gets one pool and one enabled list.
                if (!_pools.ContainsKey(opp))
                {
                    _enabledOpponents.Add(opp, new List<Opponent>(POOL_WARMUP_SIZE));

                    var pool = new Pool<Opponent>(() =>
                    {
                        return Instantiate(opp);
                    });

                    pool.WarmUp(POOL_WARMUP_SIZE);
                    _pools.Add(opp, pool);
                }
            }
        }

        /// <summary>
        /// Picks a random prefab, so prefabs listed more than once are picked more often. It takes
        /// a car from that prefab's pool, places it at pos facing the identity rotation, and binds
        /// it to the current stage's visualizer and the player.
        /// </summary>
        private Opponent SpawnCar(Vector3 pos)
        {
            var prefab = _opponentPrefabs[UnityEngine.Random.Range(0, _opponentPrefabs.Count)].GetComponent<Opponent>();
            var car = _pools[prefab].New();
            car.transform.position = pos;
            car.transform.rotation = Quaternion.identity;
            car.Initialize(pos, _stages[_currentStage].KeyboardVisualizer, _player);
            // The death handler captures the prefab so the car goes back to the correct pool.
            // ReturnToPool calls ClearOnDeadAction, and the next spawn adds its handler again.
            car.OnDead += (Opponent o) =>
            {
                ReturnToPool(o, prefab);
            };
            _enabledOpponents[prefab].Add(car);
            return car;
        }

        /// <summary>
        /// Deactivates the car, puts it back in its pool and drops it from the enabled list.
        /// StreetReset loops backwards over that same list for this reason.
        /// </summary>
        private void ReturnToPool(Opponent o, Opponent prefab)
        {
            o.gameObject.SetActive(false);
            // Restores the prefab speed, because SpawnAimedCar can override a car's speed, for
            // example the double-speed car of the first street.
            o.GetComponent<StraightOpponent>().Speed = o.GetComponent<StraightOpponent>().OriginalSpeed;
            _pools[prefab].Recycle(o);
            o.ClearOnDeadAction();
            _enabledOpponents[prefab].Remove(o);
        }

        /// <summary>
        /// Shifts a spawn 2 units sideways in a random direction when the last spawn was less than
        /// 2 seconds ago and less than 1 unit away. Example: x = 5 with maxX = 6 and a +1 pick
        /// gives 7, which is past maxX, so the direction flips and 4 is subtracted, giving 3.
        /// </summary>
        private Vector3 OffsetPosition(Vector3 pos, float minX, float maxX)
        {
            if (Time.time - _lastAimedSpawnTime < 2 && Vector3.Distance(pos, _lastAimedSpawnPos) < 1)
            {
                var dir = UnityEngine.Random.Range(0f, 1f) > 0.5f ? 1 : -1;
                float offset = 2;
                pos += dir * offset * Vector3.right;
                if (pos.x > maxX || pos.x < minX)
                {
                    // reverse direction
                    dir = -dir;
                    pos += dir * 2 * offset * Vector3.right;
                }
            }

            return pos;
        }

        /// <summary>
        /// Places a car at the base offset with x drawn between minX and maxX. The draw uses the
        /// curve-shaped distribution if one is given, otherwise a uniform draw. The spawn is
        /// recorded so OffsetPosition can spread out a following one.
        /// </summary>
        private void SpawnRandomCar(float minX, float maxX, AnimationCurve distribution = null)
        {
            var pos = _spawnBaseOffset;

            if (distribution != null)
            {
                pos.x = OHelper.NonUniformRandom(distribution, minX, maxX);
            }
            else
            {
                pos.x = UnityEngine.Random.Range(minX, maxX);
            }
            var car = SpawnCar(pos);

            _lastAimedSpawnPos = pos;
            _lastAimedSpawnTime = Time.time;
        }

        /// <summary>
        /// Aims a car at the player. A nearly still player gets a car in their clamped lane. A
        /// moving player gets a car at whichever is nearer to them: the key they last pressed, or
        /// where they will be by the time the car arrives.
        /// </summary>
        private void SpawnAimedCar(float minX, float maxX, bool overrideSpeed = false, float speed = 10)
        {
            var playerVelocity = _player.GetComponent<Rigidbody>().velocity;
            var spawnPos = _stages[_currentStage].KeyboardVisualizer.transform.position + _spawnBaseOffset;
            // Below 0.1 units per second the player is treated as standing still.
            if (playerVelocity.magnitude < 0.1f)
            {
                var pos = _player.transform.position;
                spawnPos.x = Mathf.Clamp(pos.x, minX, maxX);
            }
            else
            {

                // Travel time is the spawn distance in z divided by the car speed. Example: z = 30
                // and speed = 10 give 3 seconds. A player moving at (1,0,0) is then predicted 3
                // units to the right.
                var timeDilation = !overrideSpeed ? _spawnBaseOffset.z / _opponentPrefabs[0].Speed : _spawnBaseOffset.z / speed;
                var playerTarget = _player.transform.position + playerVelocity * timeDilation;
                var lastKeyPos = _player.LastKey == null ? _player.transform.position : _stages[_currentStage].KeyboardVisualizer.VisualKeyLookup[_player.LastKey].transform.position;

                if (Vector3.Distance(_player.transform.position, lastKeyPos) < Vector3.Distance(_player.transform.position, playerTarget))
                {
                    spawnPos = lastKeyPos;
                }
                else
                {
                    spawnPos = playerTarget;
                }

                // Only x comes from the target. y and z are forced back to the spawn offset, so
                // the car always starts on the spawn line.
                spawnPos.y = _spawnBaseOffset.y;
                spawnPos.x = Mathf.Clamp(spawnPos.x, minX, maxX);

                spawnPos.z = _spawnBaseOffset.z;
            }

            spawnPos = OffsetPosition(spawnPos, minX, maxX);

            var car = SpawnCar(spawnPos);
            if (overrideSpeed)
            {
                car.GetComponent<StraightOpponent>().Speed = speed;
            }
            _lastAimedSpawnPos = spawnPos;
            _lastAimedSpawnTime = Time.time;
        }

        /// <summary>
        /// Fills the evenly spaced lane slots that the pattern marks. If no slot is marked, one
        /// aimed car is spawned instead, so every pattern sends at least one car.
        /// </summary>
        private void SpawnPattern(CarPattern pattern, float minX, float maxX)
        {
            bool noSpawn = true;
            // Slots run from _spawnXRange.min to max inclusive. If CarPattern.Count were 6 with a
            // range of -5 to 5, the step would be 2 and the slots would be at -5, -3, -1, 1, 3 and
            // 5, relative to the visualizer.
            var step = Mathf.Abs(_spawnXRange.max - _spawnXRange.min) / (CarPattern.Count - 1);
            for (int i = 0; i < CarPattern.Count; i++)
            {
                if (pattern[i])
                {
                    SpawnCar(_stages[_currentStage].KeyboardVisualizer.transform.position + _spawnBaseOffset + (Vector3.right * (_spawnXRange.min + step * i)));
                    noSpawn = false;
                }
            }

            if (noSpawn)
            {
                SpawnAimedCar(minX, maxX);
            }
        }
        #endregion
        #region First Street
        public void FirstStreetHandler()
        {
            StartCoroutine(FirstStreetSequence());
        }

        /// <summary>
        /// Runs the first street. Player colliders become triggers while it runs. Until the player
        /// passes the street's midpoint, any key they press beyond the midpoint is punished by one
        /// double-speed aimed car. After that, random cars keep spawning until the stage changes.
        /// </summary>
        public IEnumerator FirstStreetSequence()
        {
            int thisStageIndex = _currentStage;
            float minX = _stages[_currentStage].KeyboardVisualizer.transform.position.x + _spawnXRange.min;
            float maxX = _stages[_currentStage].KeyboardVisualizer.transform.position.x + _spawnXRange.max;
            float midpointX = (minX + maxX) / 2f;

            foreach (var c in _playerColliders)
            {
                c.isTrigger = true;
            }
            // The loop ends either when the player crosses the midpoint, with no fast car, or
            // through the break after the fast car.
            while (_player.transform.position.x < midpointX)
            {
                if (_player.LastKey != null)
                {
                    var lastVk = _stages[_currentStage].KeyboardVisualizer.VisualKeyLookup[_player.LastKey];
                    if (lastVk != null)
                    {
                        var lastPos = lastVk.transform.position;
                        if (lastPos.x > midpointX)
                        {
                            yield return new WaitForSeconds(0.1f);
                            var speed = _opponentPrefabs[0].Speed * 2;
                            SpawnAimedCar(minX, maxX, overrideSpeed: true, speed: speed);
                            yield return new WaitForSeconds(_delayAfterFastCar);
                            break;
                        }
                    }
                }
                yield return null;
            }
            // This loop ends only when StageTransitions advances _currentStage. Until then a car
            // spawns after each random delay.
            while (_currentStage == thisStageIndex)
            {
                SpawnRandomCar(minX, maxX, distribution: _firstStreetDistribution);
                yield return new WaitForSeconds(UnityEngine.Random.Range(_carRandomSpawnDelay.min, _carRandomSpawnDelay.max));
            }
            foreach (var c in _playerColliders)
            {
                c.isTrigger = false;
            }
        }
        #endregion
        #region Streets

        public void StreetHandler(int sequenceIndex)
        {
            StartCoroutine(StreetSequence(sequenceIndex));
        }

        /// <summary>
        /// Plays the patterns of the chosen car sequence in order, waiting each pattern's Delay
        /// before spawning it. It stops early if the stage changes.
        /// </summary>
        public IEnumerator StreetSequence(int sequenceIndex)
        {
            int thisStageIndex = _currentStage;
            float minX = _stages[_currentStage].KeyboardVisualizer.transform.position.x + _spawnXRange.min;
            float maxX = _stages[_currentStage].KeyboardVisualizer.transform.position.x + _spawnXRange.max;
            float midpointX = (minX + maxX) / 2f;

            foreach (var c in _playerColliders)
            {
                c.isTrigger = true;
            }
            var patterns = _carSequences[sequenceIndex].Patterns;
            for (int i = 0; i < patterns.Count && _currentStage == thisStageIndex; i++)
            {
                yield return new WaitForSeconds(patterns[i].Delay);
                SpawnPattern(patterns[i], minX, maxX);
            }
            foreach (var c in _playerColliders)
            {
                c.isTrigger = false;
            }
        }

        /// <summary>
        /// Returns every active car to its pool.
        /// </summary>
        public void StreetReset() 
        {
            foreach (var poolPair in _enabledOpponents)
            {
                // The loop runs from the end because ReturnToPool removes the car from this same
                // list.
                for (int i = poolPair.Value.Count - 1; i >= 0; i--)
                {
                    ReturnToPool(poolPair.Value[i], poolPair.Key);
                }
            }
        }
		#endregion
		#region Giraffe
		public void GiraffeHandler()
		{
			StartCoroutine(GiraffeSequence());
        }

        /// <summary>
        /// Resets the giraffe car to its spawn point, launches it along its forward axis at
        /// _giraffeSpeed, shows the speech text, then idles until the stage changes.
        /// </summary>
        public IEnumerator GiraffeSequence()
        {
            int thisStageIndex = _currentStage;
            _giraffeCar.transform.position = _giraffeSpawnPoint.position;
            _giraffeCar.transform.rotation = Quaternion.identity;
            _giraffeCar.Initialize(_giraffeSpawnPoint.position, _stages[_currentStage].KeyboardVisualizer, _player);
            _giraffeCar.rigid.velocity = _giraffeCar.transform.forward * _giraffeSpeed;
            _speech.Say(_duckText);
            while (_currentStage == thisStageIndex)
            {
                yield return null;
            }

            yield return null;
        }

        /// <summary>
        /// Stops the giraffe car and puts it back at the spawn point facing +Z, through the
        /// rigidbody.
        /// </summary>
        public void GiraffeReset()
        {
            _giraffeCar.rigid.velocity = Vector3.zero;
            _giraffeCar.rigid.angularVelocity = Vector3.zero;
            _giraffeCar.rigid.position = _giraffeSpawnPoint.position;
            _giraffeCar.rigid.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
        }
        #endregion
        #region Hedges
        public void HedgesHandler()
		{
			StartCoroutine(HedgesSequence());
		}

		/// <summary>
		/// Polls each frame for the player entering the rake trap's radius. On entry it takes over
		/// movement, walks the player onto the trap, plays the trap effect, waits 2 seconds and
		/// restarts the stage.
		/// </summary>
		public IEnumerator HedgesSequence()
		{
			var stageIndex = _currentStage;

			while (_currentStage == stageIndex)
			{
				if (Vector3.Distance(_player.transform.position, 
					_rakeTrap.transform.position) < _rakeTrap.TriggerRadius)
				{
					_player.IgnoreInput = true;
					_player.Movement.MoveTo(_rakeTrap.transform.position, Time.deltaTime);
					// The trap effect starts only after the walk has finished.
					yield return new WaitUntil(() => !_player.Movement.IsMoving);
					yield return StartCoroutine(_rakeTrap.TrapEffect());
					_player.Animator.SetFaintState(false);
					yield return new WaitForSeconds(2);
					// RestartStage stops all coroutines, this one included, so the loop does not
					// run on after a restart.
					RestartStage();
				}
				yield return null;
			}
		}

		public void HedgesReset()
		{
			_rakeTrap.Reset();
		}
        #endregion
        #region Restart

        /// <summary>
        /// _isDead keeps a second kill during an ongoing restart from starting another one.
        /// StopAllCoroutines halts the stage handlers, the StageTransitions loop and any running
        /// tweens before the reset.
        /// </summary>
        public void RestartStage()
		{
			if(_isDead)
			{
				return;
			}
			StopAllCoroutines();
			StartCoroutine(RestartCo());
		}

		/// <summary>
		/// Freezes the player and closes the camera circle on them. It then resets the stage they
		/// died on, reshows only that stage's keys, teleports the player to its entry key and
		/// restarts play from that stage.
		/// </summary>
		IEnumerator RestartCo()
		{
            _isDead = true;
            int deathStage = _currentStage;
            _player.IgnoreInput = true;
            _player.Movement.Stop();

            var playerRb = _player.GetComponent<Rigidbody>();
            // The rigidbody constraints are saved here and written back one frame after the player
            // is reset.
            var constraints = playerRb.constraints;

			CameraFader.Instance.CloseCircle(_player.transform.position + (Vector3.up * 4),
				Vector3.zero, 0.2f);
			yield return new WaitForSeconds(0.65f);

			if(_stages[deathStage].Reset != null)
				_stages[deathStage].Reset.Invoke();

			// The stage index is set back to the death stage, and every visualizer is made to
			// match it instantly (fade duration 0).
			_currentStage = deathStage;
			for(int i = 0; i < _stages.Length; i++)
			{
				if (i == _currentStage)
				{
					_stages[i].KeyboardVisualizer.shouldShowHighlight = true;
					StartCoroutine(_stages[i].KeyboardVisualizer.FadeKeys(0, _keyAlpha, 0));
				}
				else
				{
					_stages[i].KeyboardVisualizer.shouldShowHighlight = false;
					StartCoroutine(_stages[i].KeyboardVisualizer.FadeKeys(_keyAlpha, 0, 0));
				}
			}
			ResetPlayer(deathStage);
            yield return null;
            playerRb.constraints = constraints;
			// Listening is re-enabled here because StageTransitions turns it off during
			// transitions, and StopAllCoroutines may have interrupted it before it turned it back
			// on.
			_stages[deathStage].KeyboardVisualizer.keyboard.SetListening(true);
			yield return new WaitForSeconds(0.35f);

			// GameSequence restarts StageTransitions at _currentStage, so the stage's handler is
			// invoked again.
			StartCoroutine(GameSequence());
            _isDead = false;
		}

		/// <summary>
		/// Rebinds the player to the stage's visualizer and entry key, teleports them onto that key
		/// facing +X, and clears LastKey so an old key press cannot count on the new stage.
		/// </summary>
		private void ResetPlayer(int stageIndex)
		{
            _player.Movement.Stop();
            _player.Animator.SetIdleState();
			_player.Initialize(_stages[stageIndex].KeyboardVisualizer,
				_stages[stageIndex].EntryKey);
			_player.Movement.Teleport(_stages[stageIndex].KeyboardVisualizer.GetVisualKey(_stages[stageIndex].EntryKey), Vector3.right);
			_player.IgnoreInput = false;
            _player.LastKey = null;
		}
		#endregion

		/// <summary>
		/// Binds every stage's visualizer to the keyboard. Every stage except the start stage is
		/// hidden at once, with keys faded to 0 and highlighting off.
		/// </summary>
		private void PreloadStages(Keyboard keyboard)
		{
			for (int i = 0; i < _stages.Length; i++)
			{
				var vis = _stages[i].KeyboardVisualizer;
				vis.Initialize(keyboard, false);
				if(i != _startStage)
				{
					StartCoroutine(vis.FadeKeys(_keyAlpha, 0, 0));
					vis.shouldShowHighlight = false;
				}
			}
		}

		/// <summary>
		/// Main progression loop. It ends after the last stage, when _currentStage reaches
		/// _stages.Length.
		/// </summary>
		IEnumerator StageTransitions()
		{
			Keyboard.Key key = null;
			_keyboard.OnKeyDown += delegate (Keyboard.Key k)
			{
				key = k;
			};

			while(_currentStage < _stages.Length)
			{
				var stage = _stages[_currentStage];
				if (stage.StageHandler != null)
					stage.StageHandler.Invoke();

				var exitKey = _stages[_currentStage].KeyboardVisualizer
					.GetVisualKey(stage.ExitKey);
				// The exit needs both the exit key as the most recent press and the player within
				// 0.1 units of that key.
				yield return new WaitUntil(() => 
					key != null && 
					key == exitKey.key &&
					Vector3.Distance(_player.transform.position, exitKey.transform.position) < 0.1f);


				// fix being stuck when key is pressed on transition
				_keyboard.SetListening(false);

				// On the last stage the player walks to the end target, and the level advances to
				// the next level once the eyes finish closing.
				if (_currentStage == _stages.Length - 1)
				{
					_player.Movement.MoveTo(_endSceneTarget.position, Time.deltaTime);
					CameraFader.Instance.CloseEyes(2f, NextLevel);
				}
				else
				{
					var nextStage = _stages[_currentStage + 1];
					var origin = stage.CamPos.position;
					var dest = nextStage.CamPos.position;
					// The camera moves between the two stage camera points over 2 seconds, shaped
					// by _camTransitionCurve.
					var cameraRoutine = pTween.To(2,
						(float t) =>
						{
							Camera.main.transform.position = Vector3.Slerp(origin, dest,
								_camTransitionCurve.Evaluate(t));
						});
					StartCoroutine(cameraRoutine);

					stage.KeyboardVisualizer.shouldShowHighlight = false;
					StartCoroutine(stage.KeyboardVisualizer.FadeKeys(_keyAlpha, 0,
						_keyFadeDuration));
					nextStage.KeyboardVisualizer.shouldShowHighlight = true;
					StartCoroutine(nextStage.KeyboardVisualizer.FadeKeys(0,
						_keyAlpha, _keyFadeDuration));

					// A missing entry key logs an error and ends progression altogether.
					var targetVk = nextStage.KeyboardVisualizer.GetVisualKey(nextStage.EntryKey);
					if (targetVk == null)
					{
						Debug.LogError("Couldn't find entry key for stage " + _currentStage);
						yield break;
					}
					_player.Initialize(nextStage.KeyboardVisualizer, _player.transform.position);
					_player.Movement.MoveTo(targetVk.transform.position, Time.deltaTime);

                    var closeDist = 0.099999994f;
					// Input stays off until the player is almost exactly on the entry key.
					yield return new WaitUntil(() => Vector3.Distance(_player.transform.position,
						targetVk.transform.position) < closeDist);

					_keyboard.SetListening(true);
				}
				// Advancing the index here is what ends the previous stage's handler coroutines.
				_currentStage++;
			}
		}

		/// <summary>
		/// In the editor, draws green lines at each stage's spawn x bounds and small spheres at
		/// each pattern slot position.
		/// </summary>
		void OnDrawGizmos()
		{
			if (_stages != null)
			{
				foreach (var stage in _stages)
				{
					// stage stuff
					stage.DrawGizmos();

					// spawning stuff
					Gizmos.color = Color.green;
					var minPos = stage.KeyboardVisualizer.transform.position + _spawnXRange.min * Vector3.right;
					Gizmos.DrawLine(minPos - Vector3.forward * 10, minPos + Vector3.forward * 10);
					var maxPos = stage.KeyboardVisualizer.transform.position + _spawnXRange.max * Vector3.right;
					Gizmos.DrawLine(maxPos - Vector3.forward * 10, maxPos + Vector3.forward * 10);
				}
			}
			// spawning stuff
			var step = Mathf.Abs(_spawnXRange.max - _spawnXRange.min) / (CarPattern.Count - 1);
			foreach (var stage in _stages)
			{
				for (int i = 0; i < CarPattern.Count; i++)
				{
					Gizmos.DrawWireSphere(stage.KeyboardVisualizer.transform.position + _spawnBaseOffset + (Vector3.right * (_spawnXRange.min + step * i)), 0.1f);
				}
			}
		}
	}
}
