/*
 * Runs a street-crossing stage in which pooled cars drive along z across a lane band set relative
 * to the keyboard, while the player crosses on x. Initialize builds one pool per distinct car
 * prefab. Then either Initialize or each GameSequence starts a spawner coroutine: it plays the
 * designed CarPattern list when one is set, and picks random lanes otherwise. Either spawner can
 * first send a fast aimed car once the player targets a key past the band's middle. It then spawns
 * until the player stands on an exit key, starts the transition out, and restores the player's
 * colliders past the reset line. Live cars are tracked per prefab so RestartCleanup can return
 * them to their pools.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using KeyboardSports.Prototypes;
using KeyboardSports.Waves;

namespace KeyboardSports.Street
{
    public class CarsLevel : StagesLevel
    {
        [Header("Audio")]
        [SerializeField] bool changeMusicOnStart;
        [SerializeField] string introToCrossingTransition;

        [Header("Cars")]
        [SerializeField] List<StraightOpponent> _opponentPrefabs;
        /// <summary>
        /// Each spawn replaces x; y sets the car's height, and z is how far along z the car
        /// appears.
        /// </summary>
        [SerializeField] Vector3 _spawnBaseOffset = new Vector3(0f, 0.38f, 30f);
        /// <summary>
        /// Added to the keyboard's x to give the left and right edges of the spawn band.
        /// </summary>
        [SerializeField] floatRange _spawnXRange;

        [SerializeField] bool spawnFirstFastCar;
        [SerializeField] float _delayAfterFastCar;

        // Random Generation
        [SerializeField] AnimationCurve _firstStreetDistribution;
        [SerializeField] Collider[] _playerColliders;
        [SerializeField] floatRange _carRandomSpawnDelay;

        // Designed Sequence
        [SerializeField] CarSequence _carSequence;
        [SerializeField] bool loopSequence;

        // Run over
        [SerializeField] Transform resetCollidersLine;

        [SerializeField] KeyboardLed ledControl;

        private const int POOL_WARMUP_SIZE = 10;
        private Dictionary<Opponent, Pool<Opponent>> _pools;

        /// <summary>
        /// Random spawns use this many lanes, spaced evenly with one on each band edge.
        /// </summary>
        private const int nCarLanes = 5;


        private float _lastAimedSpawnTime = float.PositiveInfinity;
        private Vector3 _lastAimedSpawnPos;

        /// <summary>
        /// -1 matches no lane, so the first random spawn may pick any lane.
        /// </summary>
        private int lastRngLane = -1;

        [SerializeField] float carSpeed = 10f;

        private Dictionary<string, CarPattern> _patternLookup;

        /// <summary>
        /// Cars currently taken from each pool, keyed by prefab, so they can be handed back on
        /// restart or death.
        /// </summary>
        private Dictionary<Opponent, List<Opponent>> _enabledOpponents;

        [SerializeField] bool startSpawningOnInitialize;

        //Coroutines
        private Coroutine carSequenceCo;
        private Coroutine transitionOutCo;


        /// <summary>
        /// The pools are built before base.Initialize and before a spawner may start below, so
        /// SpawnCar finds its prefab's pool.
        /// </summary>
        public override void Initialize(Keyboard keyboard)
        {
            SetupPool();

            base.Initialize(keyboard);

            // This flag sets when cars start. With it, spawning starts once here and runs across
            // restarts. Without it, spawning starts in every GameSequence, and RestartCleanup
            // stops it and clears the cars.
            if (startSpawningOnInitialize)
            {
                // A missing or empty sequence falls back to random spawning.
                if (_carSequence == null || _carSequence.Patterns == null || _carSequence.Patterns.Count == 0)
                {
                    carSequenceCo = StartCoroutine(RandomCarSequence());
                }
                else
                {
                    carSequenceCo = StartCoroutine(DesignedCarSequence());
                }
            }

            // StopTransitions is hooked to OnPreRestart so a running TransitionOut is stopped
            // before the level restarts.
            OnPreRestart += StopTransitions;
        }


        protected override IEnumerator GameSequence()
        {
            yield return null;

            // The flag is cleared so the music transition plays on the first GameSequence only,
            // not after restarts.
            if (changeMusicOnStart)
            {
                changeMusicOnStart = false;

                AudioManager.Instance.StartTransition(introToCrossingTransition);
            }

            _automaticTransitionsCo = StartCoroutine(AutomaticTransitions());


            _playerKillable = _player.GetComponent<Killable>();
            if (_playerKillable != null)
            {
                // Clearing OnKill first keeps repeated attempts from stacking Restart handlers.
                _playerKillable.OnKill = null;
                _playerKillable.OnKill += Restart;
            }

            CameraFader.Instance.SetBlack(false, true);

            _player.LastKey = null;
            _player.IgnoreInput = false;

            if (!startSpawningOnInitialize)
            {
                if (_carSequence == null || _carSequence.Patterns == null || _carSequence.Patterns.Count == 0)
                {
                    carSequenceCo = StartCoroutine(RandomCarSequence());
                }
                else
                {
                    carSequenceCo = StartCoroutine(DesignedCarSequence());
                }
            }
        }


        /// <summary>
        /// Random spawner. The player's listed colliders stay triggers from here until the player
        /// passes resetCollidersLine.
        /// </summary>
        IEnumerator RandomCarSequence()
        {
            float minX = _keyboardVisualizer.transform.position.x + _spawnXRange.min;
            float maxX = _keyboardVisualizer.transform.position.x + _spawnXRange.max;

            float midpointX = (minX + maxX) / 2;

            foreach (Collider col in _playerColliders)
            {
                col.isTrigger = true;
            }

            if (spawnFirstFastCar)
            {
                // Fast car: while the player is left of the band's middle, the loop waits for a
                // targeted key right of it. It then waits 0.1 s and sends one aimed car at double
                // the first prefab's speed, then breaks out after _delayAfterFastCar. If the
                // player crosses the middle first, no fast car spawns.
                while (_player.transform.position.x < midpointX)
                {
                    if (_player.LastKey != null)
                    {
                        KeyboardVisualizer.VisualKey lastVk = _keyboardVisualizer.VisualKeyLookup[_player.LastKey];
                        if (lastVk != null)
                        {
                            if (lastVk.transform.position.x > midpointX)
                            {
                                yield return new WaitForSeconds(0.1f);

                                float speed = _opponentPrefabs[0].Speed * 2;
                                SpawnAimedCar(minX, maxX, true, speed);

                                yield return new WaitForSeconds(_delayAfterFastCar);
                                break;
                            }
                        }
                    }

                    yield return null;
                }
            }

            var exitKey = _keyboardVisualizer.GetVisualKey(_connections[0].ExitKey);

            // random cars
            float elapsed = 0f;
            // wait starts at 0, so the first random car spawns on the first frame; later gaps are
            // drawn from _carRandomSpawnDelay.
            float wait = 0f;

            Connection exitConnection;

            while (!IsPlayerAtExit(out exitConnection))
            {
                elapsed += Time.deltaTime;

                if (elapsed >= wait)
                {
                    SpawnRandomCar(minX, maxX, _firstStreetDistribution);
                    elapsed = 0f;

                    wait = UnityEngine.Random.Range(_carRandomSpawnDelay.min, _carRandomSpawnDelay.max);
                }
                yield return null;
            }

            // Spawning ends when the player stands on an exit, and the connection found there
            // drives the transition out.
            transitionOutCo = StartCoroutine(TransitionOut(exitConnection));

            yield return new WaitUntil(() => _player.transform.position.x > resetCollidersLine.position.x);

            foreach (Collider col in _playerColliders)
            {
                col.isTrigger = false;
            }

            // Past the reset line, a kill no longer restarts the level.
            _playerKillable.OnKill -= Restart;
        }


        /// <summary>
        /// Designed spawner: it handles the fast car and the exit like RandomCarSequence, but takes
        /// its cars from the sequence's patterns in order.
        /// </summary>
        IEnumerator DesignedCarSequence()
        {
            float minX = _keyboardVisualizer.transform.position.x + _spawnXRange.min;
            float maxX = _keyboardVisualizer.transform.position.x + _spawnXRange.max;

            float midpointX = (minX + maxX) / 2;

            foreach (Collider col in _playerColliders)
            {
                col.isTrigger = true;
            }
            if (spawnFirstFastCar)
            {
                while (_player.transform.position.x < midpointX)
                {
                    if (_player.LastKey != null)
                    {
                        KeyboardVisualizer.VisualKey lastVk = _keyboardVisualizer.VisualKeyLookup[_player.LastKey];
                        if (lastVk != null)
                        {
                            if (lastVk.transform.position.x > midpointX)
                            {
                                yield return new WaitForSeconds(0.1f);

                                float speed = _opponentPrefabs[0].Speed * 2;
                                SpawnAimedCar(minX, maxX, true, speed);

                                yield return new WaitForSeconds(_delayAfterFastCar);
                                break;
                            }
                        }
                    }

                    yield return null;
                }
            }

            var exitKey = _keyboardVisualizer.GetVisualKey(_connections[0].ExitKey);

            var patterns = _carSequence.Patterns;

            float elapsed = 0f;
            int i = 0;

            Connection exitConnection;
            while (!IsPlayerAtExit(out exitConnection))
            {
                elapsed += Time.deltaTime;

                // Each pattern waits its own Delay after the previous spawn. With loopSequence the
                // index wraps, so three patterns play 0, 1, 2, 0 and so on. Otherwise i moves past
                // the last index, spawning stops, and the loop keeps watching for the exit.
                if (i < patterns.Count && elapsed >= patterns[i].Delay)
                {
                    SpawnPattern(patterns[i], minX, maxX);
                    elapsed = 0f;

                    if (loopSequence)
                    {
                        i = (i + 1) % patterns.Count;
                    }
                    else
                    {
                        i++;
                    }

                }

                yield return null;
            }
            transitionOutCo = StartCoroutine(TransitionOut(exitConnection));

            yield return new WaitUntil(() => _player.transform.position.x > resetCollidersLine.position.x);

            foreach (Collider col in _playerColliders)
            {
                col.isTrigger = false;
            }

            _playerKillable.OnKill -= Restart;
        }



        /// <summary>
        /// True only when the player's last key is a connection's exit key and the player is within
        /// 0.01 units of that key. The first such connection in array order is returned, otherwise
        /// null.
        /// </summary>
        private bool IsPlayerAtExit(out Connection connection)
        {
            connection = null;

            for (int i = 0; i < _connections.Length; i++)
            {
                if (_player.LastKey == _connections[i].ExitVisualKey.key)
                {
                    if (Vector3.Distance(_player.transform.position, _connections[i].ExitVisualKey.transform.position) < 0.01f)
                    {
                        connection = _connections[i];
                        return true;
                    }
                }
            }

            return false;

        }


        public override void RestartCleanup()
        {
            if (!startSpawningOnInitialize)
            {
                // The lists are walked backwards because ReturnToPool removes each car from the
                // same list being iterated.
                foreach (var kv in _enabledOpponents)
                {
                    for (int i = kv.Value.Count - 1; i >= 0; i--)
                    {
                        ReturnToPool(kv.Value[i], kv.Key);
                    }
                }
            }

            if (carSequenceCo != null && !startSpawningOnInitialize)
            {
                StopCoroutine(carSequenceCo);
            }

            _playerKillable.OnKill -= Restart;

        }


        void StopTransitions()
        {
            if (transitionOutCo != null)
            {
                StopCoroutine(transitionOutCo);
            }
        }

        #region o  Spawning logic

        private void SetupPool()
        {
            _pools = new Dictionary<Opponent, Pool<Opponent>>();
            _enabledOpponents = new Dictionary<Opponent, List<Opponent>>();
            for (int i = 0, n = _opponentPrefabs.Count; i < n; i++)
            {
                Opponent opponent = _opponentPrefabs[i].GetComponent<Opponent>();
                // A prefab listed twice (to weight its chance) gets one pool and one enabled list.
                if (!_pools.ContainsKey(opponent))
                {
                    _enabledOpponents.Add(opponent, new List<Opponent>(POOL_WARMUP_SIZE));
                    // Each pool instantiates its own prefab on demand and is warmed with
                    // POOL_WARMUP_SIZE instances up front.
                    var pool = new Pool<Opponent>(() => { return Instantiate(opponent); });
                    pool.WarmUp(POOL_WARMUP_SIZE);
                    _pools.Add(opponent, pool);
                }
            }
        }


        private Opponent SpawnCar(Vector3 pos)
        {
            // The random index runs over the full list, duplicates included. The chosen prefab is
            // then the key to its shared pool and enabled list.
            Opponent prefab = _opponentPrefabs[UnityEngine.Random.Range(0, _opponentPrefabs.Count)].GetComponent<Opponent>();
            Opponent o = _pools[prefab].New();
            o.transform.position = pos;
            // Identity rotation makes transform.forward point along +z, so each car starts moving
            // along z at carSpeed.
            o.transform.rotation = Quaternion.identity;
            o.Initialize(pos, _keyboardVisualizer, _player);
            o.rigid.velocity = o.transform.forward * carSpeed;
            // The death handler returns the car to its own prefab's pool. ReturnToPool clears the
            // handler so reused cars do not collect several.
            o.OnDead += (Opponent op) => ReturnToPool(op, prefab);
            _enabledOpponents[prefab].Add(o);
            return o;
        }


        /// <summary>
        /// The car is hidden and its StraightOpponent speed is put back to OriginalSpeed, so a
        /// fast-car override does not carry into reuse. It is then recycled, loses its death
        /// handler and leaves the enabled list.
        /// </summary>
        private void ReturnToPool(Opponent o, Opponent prefab)
        {
            o.gameObject.SetActive(false);
            o.GetComponent<StraightOpponent>().Speed = o.GetComponent<StraightOpponent>().OriginalSpeed;
            _pools[prefab].Recycle(o);
            o.ClearOnDeadAction();
            _enabledOpponents[prefab].Remove(o);
        }


        /// <summary>
        /// Moves a spawn 2 units left or right at random when the last spawn was under 2 s ago and
        /// within 1 unit of this one. If that shift leaves the band, it is reversed with a 4-unit
        /// move. For example, at maxX a +2 shift goes out, so x ends at maxX - 2.
        /// </summary>
        private Vector3 OffsetPosition(Vector3 pos, float minX, float maxX)
        {
            if (Time.time - _lastAimedSpawnTime < 2f && Vector3.Distance(pos, _lastAimedSpawnPos) < 1f)
            {
                int f = UnityEngine.Random.Range(0f, 1f) > 0.5f ? -1 : 1;
                var laneOffset = 2f;
                pos += f * laneOffset * Vector3.right;

                // shift right if off left edge, shift left if off right edge
                if (pos.x > maxX || pos.x < minX)
                {
                    f = -f;
                    pos += f * 2 * laneOffset * Vector3.right;
                }
            }
            return pos;
        }


        /// <summary>
        /// Spawns a car in a random lane using an optional animation curve
        /// </summary>
        private void SpawnRandomCar(float minX, float maxX, AnimationCurve distribution = null)
        {
            // Only x is set from the lane; y and z come straight from _spawnBaseOffset, without
            // the keyboard position that aimed and pattern spawns add.
            Vector3 spawnPos = _spawnBaseOffset;

            var totalLaneWidth = Mathf.Abs(maxX - minX);
            // For minX -4 and maxX 4, laneWidth is 2 and the lanes sit at -4, -2, 0, 2 and 4.
            var laneWidth = totalLaneWidth / (nCarLanes - 1);

            int iLane = 0;
            // The lane is drawn again until it differs from the previous one. With a curve, the
            // sampled value is truncated to an int lane index.
            do
            {
                if (distribution != null)
                {
                    iLane = (int)OHelper.NonUniformRandom(distribution, 0f, nCarLanes, nCarLanes * 4);
                }
                else
                {
                    iLane = UnityEngine.Random.Range(0, nCarLanes);
                }
            } while (lastRngLane == iLane);

            // prevent double spawn on same lane in a row
            lastRngLane = iLane;
            spawnPos.x = minX + iLane * laneWidth;

            var opponent = SpawnCar(spawnPos);
            // Random spawns also update the last-spawn record, so OffsetPosition spreads later
            // aimed cars away from them.
            _lastAimedSpawnPos = spawnPos;
            _lastAimedSpawnTime = Time.time;
        }


        /// <summary>
        /// Spawns a car aimed at the player's position and shifted to apply pressure
        /// </summary>
        /// <param name="minX">leftmost bound</param>
        /// <param name="maxX">rightmost bound</param>
        private void SpawnAimedCar(float minX, float maxX, bool overrideSpeed = false, float speed = 10f)
        {
            Vector3 playerVel = _player.GetComponent<Rigidbody>().velocity;
            Vector3 spawnPos = _keyboardVisualizer.transform.position + _spawnBaseOffset;

            // A nearly still player gets a car aimed straight at its x, clamped to the band.
            if (playerVel.magnitude < 0.1f)
            {
                spawnPos.x = Mathf.Clamp(_player.transform.position.x, minX, maxX);
            }
            else
            {
                // This is how long a car takes to cover the z offset. At 30 units and speed 10
                // that is 3 s, so a player moving 2 units/s along x is predicted 6 units ahead.
                var timeToSpawnRatio = overrideSpeed ? (_spawnBaseOffset.z / speed) : (_spawnBaseOffset.z / _opponentPrefabs[0].Speed);
                Vector3 vectorPlayerToSpawn = _player.transform.position + (playerVel) * timeToSpawnRatio;
                Vector3 lastKeyPosition = _player.LastKey == null ? _player.transform.position : _keyboardVisualizer.
                                                                    VisualKeyLookup[_player.LastKey].transform.position;

                // The nearer of the predicted point and the targeted key wins, so a player who
                // will stop at a close key is not overshot.
                if (Vector3.Distance(_player.transform.position, lastKeyPosition) < Vector3.Distance(_player.transform.position, vectorPlayerToSpawn))
                {
                    spawnPos = lastKeyPosition;
                }
                else
                {
                    spawnPos = vectorPlayerToSpawn;
                }

                spawnPos.y = _spawnBaseOffset.y;
                spawnPos.x = Mathf.Clamp(spawnPos.x, minX, maxX);

                spawnPos.z = _spawnBaseOffset.z;
            }

            // offset new car from previously spawned
            spawnPos = OffsetPosition(spawnPos, minX, maxX);


            var opponent = SpawnCar(spawnPos);
            // The override goes on StraightOpponent's Speed after SpawnCar has set the rigidbody
            // velocity from carSpeed.
            if (overrideSpeed)
            {
                opponent.GetComponent<StraightOpponent>().Speed = speed;
            }

            _lastAimedSpawnPos = spawnPos;
            _lastAimedSpawnTime = Time.time;

        }


        /// <summary>
        /// Spawns cars in left-to-right order, and spawns an aimed car if the pattern didn't have a single car in it.
        /// </summary>
        private void SpawnPattern(CarPattern pattern, float minX, float maxX)
        {
            bool patternEmpty = true;

            // Pattern lanes spread CarPattern.Count slots over the same band from the keyboard
            // position plus the base offset; minX and maxX are used only by the aimed fallback.
            var laneWidth = Mathf.Abs(_spawnXRange.max - _spawnXRange.min) / (CarPattern.Count - 1);
            for (int i = 0; i < CarPattern.Count; i++)
            {
                if (pattern[i])
                {
                    var pos = _keyboardVisualizer.transform.position + _spawnBaseOffset + Vector3.right * (_spawnXRange.min + laneWidth * i);
                    SpawnCar(pos);
                    patternEmpty = false;
                }
            }

            if (patternEmpty)
            {
                SpawnAimedCar(minX, maxX);
            }
        }
        #endregion

        /// <summary>
        /// Green editor lines, 20 units long along z, mark both edges of the spawn band.
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.green;
            var pos = _keyboardVisualizer.transform.position + _spawnXRange.min * Vector3.right;
            Gizmos.DrawLine(pos - Vector3.forward * 10f, pos + Vector3.forward * 10f);

            pos = _keyboardVisualizer.transform.position + _spawnXRange.max * Vector3.right;
            Gizmos.DrawLine(pos - Vector3.forward * 10f, pos + Vector3.forward * 10f);
        }


    }
}
