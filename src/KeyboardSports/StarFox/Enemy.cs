/*
 * Spins its model every frame. On the first hit reported by its Shootable, it hides the model,
 * plays the explosion sound and particles, and destroys the whole object one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.StarFox
{
	public class Enemy : MonoBehaviour
	{
		[Header("References")]
		[SerializeField] private Transform modelTransform;
		[SerializeField] private AudioSource explosionAudioSource;
		[SerializeField] private ParticleSystem explosionParticleSystem;

		[SerializeField] private Vector3 rotationSpeed = Vector3.zero;

		private bool hasBeenHit;

		private void Awake()
		{
			Shootable shootable = GetComponent<Shootable>();
			shootable.OnHit += HandleOnHit;
		}

		private void HandleOnHit()
		{
			// Further hits during the explosion are ignored, so the coroutine starts only once.
			if(hasBeenHit)
			{
				return;
			}

			hasBeenHit = true;

			StartCoroutine(ExplosionCoroutine());
		}

		private IEnumerator ExplosionCoroutine()
		{
			modelTransform.gameObject.SetActive(false);

			explosionAudioSource.Play();
			explosionParticleSystem.Play();

			yield return new WaitForSeconds(1f);
			Destroy(gameObject);
		}

		private void Update()
		{
			modelTransform.Rotate(rotationSpeed * Time.deltaTime);
		}
	}
}
