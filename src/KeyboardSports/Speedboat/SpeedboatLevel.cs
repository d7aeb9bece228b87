/*
 * Runs the speedboat level. Initialize sets up the keyboard visuals, the player and a boat placed
 * on the G key, then starts an endless per-frame loop. Each frame, the loop moves a pivot along
 * local x at a speed read from a curve over distance, and passes that speed to the boat, sky,
 * ripples and air particles. Boat death reloads the current scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace KeyboardSports.Speedboat
{
    public class SpeedboatLevel : Level
    {
        [SerializeField]
        AnimationCurve normalizedSpeedOverDistance = AnimationCurve.Linear(0, 1, 1, 1);
        [SerializeField]
        AnimationCurve airParticlesOverNormalizedSpeed = AnimationCurve.Linear(0, 0, 1, 1);
        [SerializeField]
        float maxAirParticlesRate = 20;
        [SerializeField]
        float maxX;
        [SerializeField]
        float maxSpeed = 10;

        [Header("References")]

        [SerializeField]
        KeyboardVisualizer KeyboardVisualizer;
        [SerializeField]
        Player player;
        [SerializeField]
        GameObject playerInBoat;
        [SerializeField]
        Transform boatActionPivot;

        [SerializeField]
        Speedboat speedboat;
        [SerializeField]
        SkyParallax skyParallax;
        [SerializeField]
        Ripples ripples;
        [SerializeField]
        ParticleSystem airParticles;

        ParticleSystem.EmissionModule airParticlesEmission;
        Keyboard keyboard;
        KeyboardGraph graph;
        KeyboardVisualizer.VisualKey speedboatKey;

        ParticleSystem.MinMaxCurve airParticlesRateOverTime;

        public override void Initialize(Keyboard keyboard)
        {
            this.keyboard = keyboard;

            KeyboardVisualizer.Initialize(keyboard, false);
            graph = new KeyboardGraph(KeyboardVisualizer);

            player.Initialize(keyboard, KeyboardVisualizer, graph, KeyCode.LeftShift);
            player.isAbleToMove = true;

            speedboatKey = KeyboardVisualizer.GetVisualKey(KeyCode.G);
            speedboat.Initialize(keyboard, KeyboardVisualizer, speedboatKey.key);

            // The rate curve is kept in a field so the loop can change its constant and assign it
            // back each frame.
            airParticlesRateOverTime = new ParticleSystem.MinMaxCurve(0);
            airParticlesEmission = airParticles.emission;
            airParticlesEmission.rateOverTime = airParticlesRateOverTime;

            StartCoroutine(GameSequence());
        }

        private IEnumerator GameSequence()
        {
            // Swaps the walking player for the in-boat model for the rest of the level.
            player.gameObject.SetActive(false);
            playerInBoat.SetActive(true);

            speedboat.OnDeath += HandleOnDeath;

            // The loop never exits, so it runs until the scene is reloaded or the object is
            // destroyed.
            while (true)
            {
                var pivot = boatActionPivot.localPosition;
                float normalizedSpeed = normalizedSpeedOverDistance.Evaluate(pivot.x);
                // With maxSpeed 10 and a curve value of 0.5 at the pivot's x, the speed is 5 and
                // the pivot moves 5 units per second.
                var speed = maxSpeed * normalizedSpeed;
                var position = boatActionPivot.localPosition + Vector3.right * speed * Time.deltaTime;
                boatActionPivot.localPosition = position;

                speedboat.NormalizedSpeed = normalizedSpeed;
                speedboat.Speed = speed;
                // The sky's progress is the share of maxX covered so far, clamped to the range
                // 0–1.
                skyParallax.T = Mathf.Clamp01(position.x / maxX);
                ripples.Speed = speed;

                airParticlesRateOverTime.constant = airParticlesOverNormalizedSpeed.Evaluate(normalizedSpeed) * maxAirParticlesRate;
                // MinMaxCurve is a struct, so changing its constant alone does nothing until it is
                // assigned back to the emission module.
                airParticlesEmission.rateOverTime = airParticlesRateOverTime;

                yield return null;
            }
        }

        private void HandleOnDeath()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }

        private void OnDrawGizmos()
        {
            int resolution = 100;
            Gizmos.color = Color.yellow;

            var prev = Vector3.zero;

            for (int i = 0; i < resolution; ++i)
            {
                // Dividing by resolution − 1 places the 100 samples from 0 to exactly maxX, and
                // the curve values are scaled by 50 so they can be seen in the scene view.
                float x = maxX * i / (resolution - 1);
                Vector3 p = new Vector3(x, normalizedSpeedOverDistance.Evaluate(x) * 50, 0);
                Gizmos.DrawLine(prev, p);
                prev = p;
            }
        }
    }
}
