/*
 * Runs the waves and turns their queued spawn requests into pooled opponents. Initialize gives
 * every spawn position an empty queue, builds one warmed pool per distinct prefab and
 * pre-initializes the waves. StartNextWave picks and starts a wave. Waves push Challenge.Spawn
 * entries through AddSpawn into per-position queues. Each Update drains those queues, then steps
 * the current wave and moves on when its routine ends. CompletedWaves and CurrentDifficulty are
 * static, so all Spawners share them, and this class never resets them.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using KeyboardSports.Waves;
using System.Linq;

namespace KeyboardSports.Waves
{
    public class Spawner : MonoBehaviour
    {
        /// <summary>
        /// One spawn point. Its queue stays null until Initialize runs, and lastSpawnTime lets
        /// UpdateSpawnQueue release at most one queued spawn from it per frame.
        /// </summary>
        [Serializable]
        public class SpawnPosition
        {
            public Transform target;

            [HideInInspector]
            public Queue<Challenge.Spawn> queue;

            [HideInInspector]
            public float lastSpawnTime;
        }

        /// <summary>
        /// The OnDead handler uses the first entry whose MonsterName occurs in the dying opponent's
        /// name.
        /// </summary>
        [Serializable]
        public class DeathParticles 
        {
            public string MonsterName;
            public ParticleSystem DeathParticleSystem;
        }
            
        public event Action<Spawner> OnWavesCompleted;

        public bool isSpawning = false;

        [SerializeField]
        List<SpawnPosition> topRight;
        [SerializeField]
        List<SpawnPosition> topLeft;
        [SerializeField]
        List<SpawnPosition> top;
        [SerializeField]
        List<SpawnPosition> left;
        [SerializeField]
        List<SpawnPosition> right;
        [SerializeField]
        List<SpawnPosition> custom;

        [SerializeField]
        List<Opponent> prePooledOpponents;
        [SerializeField]
        int poolWarmUpSize;

        [SerializeField]
        ConfettiSpawner confettiSpawner;

    	/// <summary>
    	/// Keyed by prefab asset, so only prefabs listed in prePooledOpponents can be spawned.
    	/// </summary>
    	Dictionary<Opponent, Pool<Opponent>> pools;

        public List<Opponent> sceneOpponents;
    	public List<Wave> waves;

    	/// <summary>
    	/// If you start at level 0 that's wave 1.
    	/// </summary>
    	public int ForceStartLevel = -1;
        public List<DeathParticles> MonsterDeathParticleSystem;
        public static int CurrentDifficulty = 0;
        /// <summary>
        /// Starts at -1, so the first StartNextWave brings it to 0. With WavesToSpawn 3 it runs 0,
        /// 1, 2, 3 over four waves, and the fifth call ends the game.
        /// </summary>
        public static int CompletedWaves = -1;
        Wave currentWave = null;
        /// <summary>
        /// Starts at 0, so the first wave is waves[0] unless ForceStartLevel is set. Later picks
        /// lie between 1 and waves.Count - 1.
        /// </summary>
        int nextWaveIndex;
    	public int WavesToSpawn;

        Player player;
        KeyboardVisualizer keyboardVisualizer;
    	/// <summary>
    	/// Must run before StartNextWave and AddSpawn, because it creates the queues, pools and
    	/// player reference they use. An empty waves list is only logged.
    	/// </summary>
    	public void Initialize(KeyboardVisualizer keyboardVisualizer, Player player)
        {
            this.player = player;
            this.keyboardVisualizer = keyboardVisualizer;
            if (waves.Count == 0)
            {
                Debug.LogError("No waves attached to wave spawner. This will make for very short game. Game over");
            }

            sceneOpponents = new List<Opponent>();

            SetupSpawnPositions(left);
            SetupSpawnPositions(right);
            SetupSpawnPositions(top);
            SetupSpawnPositions(topLeft);
            SetupSpawnPositions(topRight);
            SetupSpawnPositions(custom);
            SetupPools();

            for(int i = 0; i < waves.Count; i++)
            {
                waves[i].PreInitialize(keyboardVisualizer);
            }

            isSpawning = true;
    	}
        /// <summary>
        /// Replaces each queue with an empty one, which drops any spawns still pending.
        /// </summary>
        void SetupSpawnPositions(List<SpawnPosition> spawnPositions)
        {
            for (int i = 0, count = spawnPositions.Count; i < count; i++)
            {
                SpawnPosition spawnPosition = spawnPositions[i];
                spawnPosition.queue = new Queue<Challenge.Spawn>();
            }
        }
        /// <summary>
        /// A prefab listed twice gets one pool. Its factory closes over that prefab, so each pool
        /// only makes copies of its own key.
        /// </summary>
        void SetupPools()
        {
            pools = new Dictionary<Opponent, Pool<Opponent>>();
            for(int i = 0, count = prePooledOpponents.Count; i < count; i++)
            {
                Opponent opponent = prePooledOpponents[i];
                if (pools.ContainsKey(opponent) == false)
                {
                    Pool<Opponent> pool = new Pool<Opponent>(() =>
                    {
                        return Instantiate(opponent);
                    });
                    pool.WarmUp(poolWarmUpSize);
                    pools.Add(opponent, pool);
                }
            }
        }
    	/// <summary>
    	/// Example with 4 waves: successive calls take CompletedWaves to 0, 1, 2, 3, 4. Only at 4
    	/// (4 % 4 == 0) does CurrentDifficulty go up, because 0 is excluded.
    	/// </summary>
    	public void StartNextWave()
    	{
    		if (nextWaveIndex >= waves.Count || CompletedWaves >= WavesToSpawn)
    		{
    			Debug.Log("No more waves. Game is over! You won!");
    			if (OnWavesCompleted != null)
    			{
    				OnWavesCompleted(this);
    			}
    			isSpawning = false;
    			return;
    		}
            CompletedWaves++;
            if(CompletedWaves > 0)
            {
                if (CompletedWaves % (waves.Count) == 0)
                {
                    CurrentDifficulty++;
                }
            }

    		// A ForceStartLevel of 0 or more overrides the pick on every call, so the same wave
    		// repeats.
    		currentWave = waves [ForceStartLevel < 0 ? nextWaveIndex : ForceStartLevel];
    		int lastWaveIndex = waves.IndexOf(currentWave);
            currentWave.Initialize(keyboardVisualizer);
            currentWave.StartWave(this);
            isSpawning = true;

    		//Get new wave now
    		nextWaveIndex = UnityEngine.Random.Range(1, waves.Count);
            // Integer Random.Range excludes its upper bound. With two waves the only pick is 1, so
            // the reroll runs only with more than two, where another index always exists.
            while(lastWaveIndex == nextWaveIndex && waves.Count > 2)
            {
                nextWaveIndex = UnityEngine.Random.Range(1, waves.Count);
            }
    		confettiSpawner.RemoteSpawn();
        }
        public int GetCurrentWaveIndex()
        {
            return waves.IndexOf(currentWave);
        }
        /// <summary>
        /// Works for Left and right. TopCenter, TopRight, TopLeft
        /// </summary>
        public void AddSpawn(Challenge.Spawn spawn, bool repositionToHitPlayer)
        {
            // Without repositioning, spawn.index picks the entry. With it, X is the top entry
            // nearest the player along x and Z is the left entry nearest along z. Top, topLeft,
            // topRight and custom use X, and left and right use Z, so those lists need at least
            // that many entries. Example: player at x 2 with targets at x -4, 0, 4 gives diffs 6,
            // 2, 2, and strict < keeps index 1.
            int indexBaseOnPlayerPositionX = spawn.index;
            int indexBaseOnPlayerPositionZ = spawn.index;
            if(repositionToHitPlayer)
            {
                //Find index of top, topLeft and topRight that is closest to the player. 
                var lowestDiff = float.PositiveInfinity;
                for (int i = 0, count = top.Count; i < count; i++)
                {
                    float diff = Mathf.Abs(player.transform.position.x - top[i].target.position.x);
                    if(diff < lowestDiff)
                    {
                        lowestDiff = diff;
                        indexBaseOnPlayerPositionX = i;
                    }
                }

                //Find the side the player will be closest to
                lowestDiff = float.PositiveInfinity;
                for (int i = 0, count = left.Count; i < count; i++)
                {
                    float diff = Mathf.Abs(player.transform.position.z - left[i].target.position.z);
                    if (diff < lowestDiff)
                    {
                        lowestDiff = diff;
                        indexBaseOnPlayerPositionZ = i;
                    }
                }
            }

            // A spawn whose side matches none of these checks goes into no queue.
            if (spawn.side == Challenge.Side.Left)
            {
                left[indexBaseOnPlayerPositionZ].queue.Enqueue(spawn);
            }
            if (spawn.side == Challenge.Side.Right)
            {
                right[indexBaseOnPlayerPositionZ].queue.Enqueue(spawn);

            }
            if(spawn.side == Challenge.Side.TopCenter)
            {
                top[indexBaseOnPlayerPositionX].queue.Enqueue(spawn);
            }
            if (spawn.side == Challenge.Side.TopRight)
            {
                topRight[indexBaseOnPlayerPositionX].queue.Enqueue(spawn);
            }
            if (spawn.side == Challenge.Side.TopLeft)
            {
                topLeft[indexBaseOnPlayerPositionX].queue.Enqueue(spawn);
            }
            if (spawn.side == Challenge.Side.Custom)
            {
                custom[indexBaseOnPlayerPositionX].queue.Enqueue(spawn);
            }
        }

        bool isQueueNonEmpty(List<SpawnPosition> spawnpositions)
        {
            bool isNonEmpty = false;
            for (int i = 0, count = spawnpositions.Count; i < count; i++)
            {
                SpawnPosition spawnPosition = spawnpositions[i];
                if(spawnPosition.queue.Count > 0)
                {
                    isNonEmpty = true;
                }
            }
            return isNonEmpty;
        }

        /// <summary>
        /// Queued spawns count as alive too. A waitForEnd challenge therefore waits until every
        /// queue is empty and every spawned opponent has died.
        /// </summary>
        public bool isAnyOpponentsAlive()
    	{
            bool isAnyOpponentsAlive = sceneOpponents.Count > 0;
    		return isAnyOpponentsAlive || 
                isQueueNonEmpty(left) ||
                isQueueNonEmpty(right) ||
                isQueueNonEmpty(topRight) ||
                isQueueNonEmpty(topLeft) ||
                isQueueNonEmpty(top) ||     
                isQueueNonEmpty(custom)
                ;
    	}

    	/// <summary>
    	/// lastSpawnTime must be strictly below Time.time, which holds only on a later frame. Each
    	/// position therefore releases at most one entry per call, and all spawn.Amount opponents
    	/// come out together.
    	/// </summary>
    	void UpdateSpawnQueue(List<SpawnPosition> spawnPositions)
        {
            for(int j = 0, count = spawnPositions.Count; j < count; j++)
            {
                SpawnPosition spawnPosition = spawnPositions[j];
                if (spawnPosition.queue.Count > 0 && spawnPosition.lastSpawnTime < Time.time)
                {   
                    spawnPosition.lastSpawnTime = Time.time;
                    Challenge.Spawn spawn = spawnPosition.queue.Dequeue();
                    Opponent opponentPrefab = spawn.opponent;
                    if (pools.ContainsKey(opponentPrefab))
                    {
                        for (int i = 0; i < spawn.Amount; i++)
                        {
                            Opponent opponent = pools[opponentPrefab].New();
                            Vector3 position = Vector3.zero;
                            if (spawn.side == Challenge.Side.Custom)
                            {
                                position = spawn.CustomStartPosition.position;
                            }
                            else
                            {
                                // The direction to the target is turned about world up by a random
                                // angle, and the distance is kept. This puts the opponent on an
                                // arc through the target. Example: SpawnPositionDegrees 30 gives
                                // an angle between -15 and 15.
                                float distanceToTarget = Vector3.Distance(transform.position, spawnPosition.target.position);

                                float randomizedDegree = UnityEngine.Random.Range(-spawn.SpawnPositionDegrees/2f, spawn.SpawnPositionDegrees/2f); 
                                //Apply degrees random to monsters direction after getting directional challenge
                                Vector3 arcDirection = Quaternion.AngleAxis(randomizedDegree, Vector3.up) * (spawnPosition.target.position - transform.position).normalized; 
                                position = transform.position + arcDirection * distanceToTarget;
                            }
                            opponent.Initialize(position, keyboardVisualizer, player);
                            sceneOpponents.Add(opponent);
                            // A fresh handler is added on each spawn. It captures opponentPrefab,
                            // so the instance goes back to the pool it came from.
                            opponent.OnDead += ((Opponent o) =>
                            {
                                //Detect if this is a specific monster
                                var deathparticles = MonsterDeathParticleSystem.FirstOrDefault(m => o.name.Contains(m.MonsterName));
                                // Matching is by substring, so an instance name with a clone
                                // suffix still matches its MonsterName.
                                if(deathparticles != null)
                                {
                                    deathparticles.DeathParticleSystem.transform.position = o.transform.position;
                                    deathparticles.DeathParticleSystem.Emit(30);
                                }

                                sceneOpponents.Remove(o);
                                pools[opponentPrefab].Recycle(o);
                                o.ClearOnDeadAction();
                            });
                        }
                    }
                    else
                    {
                        // The entry was already dequeued, so no opponent ever appears for it.
                        Debug.LogError("Spawning opponent that was not in pool. This does not currently work, just use the pool. " + opponentPrefab.name);
                    }
                }
    		}
        }

        void UpdateSpawnQueues()
        {
            UpdateSpawnQueue(left);
            UpdateSpawnQueue(right);
            UpdateSpawnQueue(top);
            UpdateSpawnQueue(topLeft);
            UpdateSpawnQueue(topRight);
            UpdateSpawnQueue(custom);
        }

        /// <summary>
        /// Queues drain before the wave steps, so spawns added in this frame's step wait for the
        /// next frame. OnWaveEnd runs before StartNextWave picks the next wave.
        /// </summary>
        private void Update()
        {
            if (isSpawning)
            {
                UpdateSpawnQueues();
                if (currentWave != null && !currentWave.UpdateWave())
                {
                    currentWave.OnWaveEnd();
                    StartNextWave();
                }
            }
        }

    	/// <summary>
    	/// Editor markers for top, left and right targets only.
    	/// </summary>
    	private void OnDrawGizmos()
    	{
            Gizmos.color = Color.red;
            foreach(SpawnPosition spawnPosition in top)
            {
                Transform target = spawnPosition.target;
                Gizmos.DrawSphere(target.position, 0.25f);
            }
            foreach (SpawnPosition spawnPosition in left)
            {
                Transform target = spawnPosition.target;
                Gizmos.DrawSphere(target.position, 0.25f);
            }
            foreach (SpawnPosition spawnPosition in right)
            {
                Transform target = spawnPosition.target;
                Gizmos.DrawSphere(target.position, 0.25f);
            }
        }
    }
}
