/*
 * Drops an object into its placed pose once the camera comes near. Until then its colliders are
 * off and it sits elsewhere. When the camera's z comes within distanceTrigger of the resting z and
 * delay seconds pass, it tweens down from above and behind, plays landing effects and turns its
 * colliders back on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using KeyboardSports;
using UnityEngine;

public class AirplaneFallingObject : MonoBehaviour {

	public float distanceTrigger = 270;
	public float delay = 5;
	public List<AudioClip> sfxOnLand;

	public bool startRandomRotation = false;
	
	private IEnumerator Start() {
		var cam = Camera.main.transform;

		var cols = GetComponentsInChildren<Collider>();
		for (int i = 0, count = cols.Length; i < count; i++) {
			cols[i].enabled = false;
		}
		
		var endPosition = this.transform.position;
		var endRotation = this.transform.rotation;
		var upRotation = startRandomRotation ? Quaternion.Euler( UnityEngine.Random.onUnitSphere ) : endRotation;
		var upPosition = endPosition + Vector3.up * 200 + Vector3.forward * -50;
		this.transform.position += upPosition * 5f;
		
		// E.g. with a resting z of 1000 and distanceTrigger 270, it waits until the camera passes
		// z 730.
		while ((endPosition.z - cam.position.z) > distanceTrigger) {
			yield return null;
		}

		yield return new WaitForSeconds(delay);
		var animTime = 1f;
		
		StartCoroutine( pTween.To( 1f, t => {
			transform.position = Vector3.Lerp( upPosition, endPosition, t );
			// Scaling t by 1.1 makes the rotation settle slightly before the position does.
			transform.rotation = Quaternion.Lerp( upRotation, endRotation, t * 1.1f );
		} ) );
		
		yield return new WaitForSeconds( animTime - 0.1f );
		
		FallingObjectsParticles.Instance.HitGroundParticles(this.transform.position, 100);
		AudioManager.Instance.shortEffects.Play(sfxOnLand, s => s.pitch = UnityEngine.Random.Range(0.9f, 1.1f));
		
		for (int i = 0, count = cols.Length; i < count; i++) {
			cols[i].enabled = true;
		} 
		
	}

	private void Update() {
		
	}
}
