/*
 * Plays a random impact clip at the item's position when it collides with relative speed over 1.
 * It stays silent for the first 2 seconds, then plays at most once every 0.15 s.
 */
using System.Collections.Generic;
using UnityEngine;
using KeyboardSports;

public class ShelfItem : MonoBehaviour
{
    public List<AudioClip> sfxImpact;

    float nextSoundtime;
    public float Velocityvolume = 1f;
    public float volume=1.0f;

    void Start () {
        nextSoundtime = Time.time + 2.0f;
	}
	
	void OnCollisionEnter (Collision collision) {
		if(Time.time>nextSoundtime)
		{
			// The cooldown restarts on every collision past the gate, even ones too slow to make a
			// sound.
			nextSoundtime = Time.time + 0.15f;
			if (collision.relativeVelocity.magnitude>1f)
			{
				KeyboardSports.AudioManager.Instance.shortEffects.Play(sfxImpact,(AudioSource s)=>
				{
					s.transform.position = transform.position;
					// At speed 10 the bonus is Clamp01(0.5) = 0.5, so volume is (0.6–0.9 × volume
					// + 0.5) × Velocityvolume; the bonus caps at speed 20.
					s.volume = (Random.Range(0.6f,0.9f) * volume + Mathf.Clamp01(collision.relativeVelocity.magnitude * 0.05f))*Velocityvolume;
					s.pitch = Random.Range(0.8f,1.3f);
				});
			}
		}
	}
}
