/*
 * Enemy that, once handed a player transform, accelerates its rigidbody toward that player and
 * turns to face it, and that dies after startHp hits. The last hit removes the rigidbody
 * constraints, throws the body upward at a random tilt with random spin, and a coroutine disables
 * the object half a second later. Re-enabling restores the saved constraints and hp, so the same
 * object can be reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
public class Baddie : MonoBehaviour
{
    public bool dead  = false;
    private Rigidbody rigidbody   = null;
    private RigidbodyConstraints constraints = RigidbodyConstraints.None;
    private int     hp = 0;
    private bool    active = false;
    private Transform player = null;

    public int     startHp = 10;
    public float   pushBackForce = 200f;
    public float   acceleration = 50f;
    public float   maxVelocity = 10f;
    public float   rotationVel = 500f;
    public float   minDistToPlayer = 1f;

    [Header("Death")]
    public float deathThrowForce = 300f;
    public float deathThrowTorque = 300f;
    public float deathThrowMaxAngle = 30f;

    private void Awake() {
        rigidbody = GetComponent<Rigidbody>();
        // Saved once so OnEnable can restore the constraints that a death clears.
        constraints = rigidbody.constraints;
    }

    private void OnEnable()
    {
        rigidbody.constraints = constraints;
        dead = false;
        hp = startHp;
    }

    public void Initialize(Transform player)
    {
        this.player = player;
        active = true;
    }

    private void FixedUpdate() {
        if(!dead && active) {
            var playerDir = player.position - transform.position;
            var currentVel = rigidbody.velocity;
            // Force is added only below maxVelocity and beyond minDistToPlayer, so speed is capped
            // softly and the push stops near the player.
            if(currentVel.magnitude < maxVelocity && playerDir.magnitude > minDistToPlayer)
                rigidbody.AddForce(acceleration * playerDir.normalized, ForceMode.Acceleration);

            {
                var curToTarget = Quaternion.LookRotation(playerDir, Vector3.up);
                var forwardTarget = curToTarget * Quaternion.Inverse(transform.rotation);

                Vector3 normAxis;
                float angle;
                forwardTarget.ToAngleAxis(out angle, out normAxis);
                // ToAngleAxis gives 0 to 360 degrees; 350 becomes -10, so the turn takes the short
                // way.
                if(angle > 180f) angle -= 360f;
                float sign = Mathf.Sign(angle);
                angle = Mathf.Abs(angle);

                normAxis = normAxis.normalized;
                float requestedAngle = Mathf.Min(angle, rotationVel * Time.fixedDeltaTime);
                // The angular velocity covers requestedAngle in exactly one physics step; with
                // rotationVel 500 and a 0.02 s step, that is at most 10 degrees per step.
                rigidbody.angularVelocity = sign * normAxis * requestedAngle * Mathf.Deg2Rad / Time.fixedDeltaTime;
            }
        }
    }

    public void TakeHit(Vector3 hitSource) {
        // Clamped at zero, so extra hits on a dead body keep hp at 0 and still reach the death
        // branch.
        hp = Mathf.Max(0, hp - 1);
        if(hp == 0) { // if dies
            rigidbody.constraints = RigidbodyConstraints.None;

            float angle = UnityEngine.Random.Range(-deathThrowMaxAngle, deathThrowMaxAngle);
            var direction = Quaternion.AngleAxis(angle, Vector3.back) * Vector3.up;
            rigidbody.AddForce(direction * deathThrowForce, ForceMode.Acceleration);
            rigidbody.AddTorque(UnityEngine.Random.rotationUniform.eulerAngles * deathThrowTorque, ForceMode.Acceleration);

            // Later hits still throw the body again, but the disabling coroutine starts only once.
            if(!dead) {
                dead = true;
                StartCoroutine(DeathThrow());
            }
        } else if(!dead) {
            rigidbody.AddForce(-pushBackForce * rigidbody.velocity.normalized, ForceMode.Acceleration);
        }
    }

    private IEnumerator DeathThrow() {
        yield return new WaitForSeconds(0.5f);
        gameObject.SetActive(false);
    }
}
}
