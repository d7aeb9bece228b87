/*
 * Moves the object around its starting local position each frame, adding two sine wobbles scaled
 * by an eased shake level and three-axis Perlin noise scaled by an eased wild level. Setting the
 * public shake and wildShake levels drives the effect.
 */
using UnityEngine;

public class AirplaneCameraShake : MonoBehaviour
{

    public float wildShake;
    public float shake;
    float currentShake;
    float currentWildShake;
    Vector3 basePosition;

    void Start() {
        this.basePosition = this.transform.localPosition;
        this.shake = 0;
    }

    void Update() {
        // MoveTowards with Time.deltaTime changes each level by at most one unit per second, so
        // raising shake from 0 to 2 ramps in over two seconds.
        this.currentShake = Mathf.MoveTowards(this.currentShake, this.shake, Time.deltaTime);
        this.currentWildShake = Mathf.MoveTowards(this.currentWildShake, this.wildShake, Time.deltaTime);

        float rollMag = 2;
        float pitchRoll = Mathf.Sin(Time.time * 29f) * .3f * this.currentShake;
        float yawRoll = Mathf.Sin(Time.time * 38f) * .2f * this.currentShake;

        Vector3 targetOffset = new Vector3(
            yawRoll + this.currentWildShake * (Mathf.PerlinNoise(rollMag * Time.time*4, rollMag * Time.time*5)),
            pitchRoll + this.currentWildShake * (Mathf.PerlinNoise(rollMag * Time.time*3, rollMag * Time.time*4)),
            this.currentWildShake * (Mathf.PerlinNoise(rollMag* Time.time*1, rollMag * Time.time*2))
        );
        // The offset replaces rather than adds to the last one, so the object cannot drift away
        // from basePosition.
        this.transform.localPosition = basePosition + (targetOffset);
    }
}
