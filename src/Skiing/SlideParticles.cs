/*
 * Turns SkiController events into snow effects: braking bursts slide particles, and each skiing
 * frame switches jump particles by jump readiness and emits slide particles on turns.
 */
using KeyboardSports;
using UnityEngine;

namespace Skiing
{
    public class SlideParticles : MonoBehaviour
    {
        [SerializeField]
        private SkiController skiController;

        [SerializeField]
        private ParticleSystem slideParticles;

        [SerializeField]
        private ParticleSystem jumpParticles;

        [SerializeField]
        private float amount = 1.0f;

        void Start()
        {
            // Handlers run from the controller's Update, so this needs skiController assigned.
            skiController.OnSkiing += SkiController_OnSkiing;
            skiController.OnBreak += SkiController_OnBreak;
        }

        private void SkiController_OnBreak(float obj)
        {
            slideParticles.Emit(5);
        }

        private void SkiController_OnSkiing(Vector3 dir, SkiController.State state, bool isReadyToJump)
        {
            jumpParticles.enableEmission = isReadyToJump;

            // Only turns sharper than 0.15 emit; the count truncates |x| × amount, so with amount
            // 1 and a unit direction it is usually 0, while amount 10 with x = 0.8 gives 8.
            if (Mathf.Abs(dir.x) > 0.15f)
            {
                slideParticles.Emit((int)Mathf.Abs(dir.x * amount));
            }
        }
    }
}
