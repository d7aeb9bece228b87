/*
 * Runs one wave as a list of challenges that is stepped by hand. StartWave turns on the wave's
 * objects and creates the routine. The Spawner calls UpdateWave once a frame, so each yield return
 * null lasts one frame. For each challenge the routine waits delayBeforeStart and then hands the
 * challenge's spawns to Spawner.AddSpawn on their own delays. If waitForEnd is set, it also waits
 * until the spawner has no live or queued opponents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Waves
{
	/// <summary>
	/// One step of a wave. repositionToHitPlayer is passed to AddSpawn, and waitForEnd holds the
	/// wave until the field is clear.
	/// </summary>
	[Serializable]
	public class WaveChallenge
	{
		public Challenge challenge;
		public bool repositionToHitPlayer;
		public float delayBeforeStart;
		public bool waitForEnd;
	}

	/// <summary>
	/// A wave is one bigger difficulty level. It contains a small list of challenges
	/// </summary>
	public class Wave : MonoBehaviour
	{
		public event Action<Opponent> OnOpponentExplode;
		/// <summary>
		/// Challenges before this index are skipped. A value at or past challenges.Count gives an
		/// empty wave.
		/// </summary>
		[SerializeField]
		int startAtChallenge = 0;

        public List<WaveChallenge> challenges;

		public List<GameObject> WaveSpecificObjects;
		IEnumerator currentRoutine;
		protected Spawner spawner;

		public void StartWave(Spawner spawner)
		{
			this.spawner = spawner;
			foreach(GameObject o in WaveSpecificObjects)
			{
				o.SetActive(true);
			}
			currentRoutine = StartWaveRoutine();
		}

        /// <summary>
        /// Called only once in the game to preactivate objects and cache them in
        /// </summary>
        public virtual void PreInitialize(KeyboardVisualizer visualizer)
        {

        }

		/// <summary>
		/// Called before each waves starts.
		/// </summary>
		public virtual void Initialize(KeyboardVisualizer visualizer)
        {

        }

        public virtual IEnumerator StartWaveRoutine()
        {
            for (int i = startAtChallenge, count = challenges.Count; i < count; i++)
            {
                WaveChallenge waveChallenge = challenges[i];
                Debug.Log("Starting challenge: " + waveChallenge.challenge.name);

                float delayedStartTime = Time.time + waveChallenge.delayBeforeStart;
                while (Time.time < delayedStartTime)
                {
                    yield return null;
                }

                Challenge sceneChallenge = Instantiate(waveChallenge.challenge);
                IEnumerator challengeRoutine = SpawnChallenge(waveChallenge);
                // Steps the nested routine inline, so spawns already due are added in one step.
                // Example: delays 0, 2, 2 add one spawn at once and the other two together about 2
                // s later.
                while (challengeRoutine.MoveNext())
                {
                    yield return null;
                }
                if(waveChallenge.waitForEnd)
                {
                    while (spawner.isAnyOpponentsAlive())
                    {
                        yield return null;
                    }
                }
                yield return null;
            }
        }

        protected IEnumerator SpawnChallenge(WaveChallenge waveChallenge)
        {
            float challengeStartTime = Time.time;
            for (int j = 0, count = waveChallenge.challenge.spawns.Count; j < count; j++)
            {
                Challenge.Spawn spawn = waveChallenge.challenge.spawns[j];

                // Delays count from the challenge's start, not from the previous spawn.
                while (Time.time < (challengeStartTime + spawn.delay))
                {
                    yield return null;
                }

                spawner.AddSpawn(spawn, waveChallenge.repositionToHitPlayer);
            }
        }

        /// <summary>
        /// Returns false if wave is completed
        /// </summary>
        public bool UpdateWave()
		{
            // StartWave must run first, because currentRoutine is only set there. A finished
            // routine keeps returning false.
            return currentRoutine.MoveNext();
        }
        /// <summary>
        /// Called just after wave is completed and before next one starts.
        /// </summary>
        public virtual void OnWaveEnd()
		{
            foreach (GameObject o in WaveSpecificObjects)
            {
                o.SetActive(false);
            }
        }

		void Opponent_OnExplode(Opponent opponent)
		{
			if(OnOpponentExplode != null)
			{
				OnOpponentExplode(opponent);
			}
		}
	}
}
