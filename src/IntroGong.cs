/*
 * Acts as a swinging gong target. An arrow entering its trigger counts as a hit, raises OnHit with
 * the running total, plays a rate-limited sound and restarts the swing tween. Begin, once started
 * as a coroutine, steers the object around a waypoint loop, or off to the right once isMovingOut
 * is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using KeyboardSports;
using UnityEngine;

public class IntroGong : MonoBehaviour {
    public Action<int>       OnHit;
    public AnimationCurve    AnimationCurve;
    public List<AudioClip>   AudioClips;
    public List<Transform>   positions;
    public int               hitCount;
    public bool              isMovingOut = false;
    public Transform         gong;
    private float            speed = 3f;
    private float            nextHitSound;
    private bool             _canGong = true;
    private Vector3          target;
    private int              targetIndex;
    private Vector3          velocity;
    private Vector3          dampVelocity;
    private Coroutine        lastGong;
    private float            currentAnimTime;
    
    public IEnumerator Begin() {
        target = positions[0].position;
        while (true) {
            if (!isMovingOut){
                // Within 1 unit of the target it moves on to the next waypoint and wraps around,
                // so with three waypoints the order is 0, 1, 2, 0, 1.
                if ((target - transform.position).magnitude < 1f) {
                    targetIndex = (targetIndex + 1) % positions.Count;
                    target = positions[targetIndex].position;
                }
            }else{
                target = positions[0].position + Vector3.right * 15f;
            }
            // Velocity eases toward a unit direction over about 2 seconds, so the gong curves
            // between waypoints at up to about 3 units per second.
            velocity = Vector3.SmoothDamp(velocity, (target - transform.position).normalized, ref dampVelocity, 2f);
            transform.position += velocity * Time.deltaTime * speed;
            yield return null;
        }
    }

    private void OnTriggerEnter(Collider col) {
        Arrow a = col.GetComponent<Arrow>();

        if (a!=null && !a.didHit) {
            a.ArrowHitSomething();
            hitCount++;
            OnHit?.Invoke(hitCount);

            // A hit within 0.1 seconds of a swing starting plays at the 0.2 factor. The final
            // volume is 0.4–0.5 when a new swing starts and 0.08–0.1 otherwise.
            var volume = .2f;
            if (_canGong) {
                volume = 1;
                _canGong = false;
                StartCoroutine(GongRoutine());
            }
            // Separately from the swing cooldown, at most one hit sound starts per 0.2 seconds.
            if (Time.time > nextHitSound) {
                nextHitSound = Time.time + 0.2f;
                AudioManager.Instance.shortEffects.Play(
                    AudioClips,
                    (s) => {
                        s.priority -= 10;
                        s.transform.position = transform.position;
                        s.volume = UnityEngine.Random.Range(.4f, .5f) * volume;
                        s.pitch = UnityEngine.Random.Range(.94f, 1.1f);
                    }, true);
            }
        }
    }

    private IEnumerator GongRoutine() {
        if (lastGong != null) {
            StopCoroutine(lastGong);
        }

        lastGong = StartCoroutine(
            pTween.Then(
            pTween.To(1, 0, 1, (t) => {
                currentAnimTime  = t;
                // Quaternion.Lerp clamps its factor, and at 60 fps Time.deltaTime * 200 is about
                // 3.3. The gong therefore takes the curve's angle almost every frame instead of
                // easing toward it.
                gong.localRotation = Quaternion.Lerp(
                    gong.localRotation,
                    Quaternion.Euler(AnimationCurve.Evaluate(t) * 0.5f, 0, 0),
                    Time.deltaTime * 200
                );
            }), () => {
                currentAnimTime = 0;
            }));

        yield return new WaitForSeconds(0.1f);
        _canGong = true;

    }
}
