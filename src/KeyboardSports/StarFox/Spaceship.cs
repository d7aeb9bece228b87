/*
 * Moves a ship across a keyboard layout. The first key held down becomes the movement key, and the
 * ship glides to that key's visual position; any other key pressed in the meantime fires at the
 * matching key on the aim layout. A shot shows a line that collapses toward the target, plays a
 * sound, turns the ship toward the target and sphere-casts from the camera to hit Shootable
 * objects. Key input is handled only after Initialize subscribes to the keyboard events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.StarFox
{
    public class Spaceship : MonoBehaviour
    {
		[Header("References")]
		[SerializeField] private AudioSource fireAudioSource;
		[SerializeField] private LineRenderer shootLineRenderer;
		[SerializeField] private Transform cameraTransform;

		private Keyboard keyboard;
		private KeyboardVisualizer keyboardVisualizer;
        private KeyboardVisualizer aimKeyboardVisualizer;

        private Keyboard.Key movementKey;
        private Vector3 targetPosition;

		[SerializeField] private float speed = 10f;

		[SerializeField] private float rotationSpeedShooting = 20f;
		[SerializeField] private float rotationSpeedNotShooting = 10f;

		private Vector3 position;

		private Quaternion targetRotation;
		private Quaternion rotation;

		[SerializeField] private float shootSphereCastRadius = 1f;
		[SerializeField] private float extraShootingRange = 1f;

		public void Initialize(Keyboard keyboard, KeyboardVisualizer keyboardVisualizer, KeyboardVisualizer aimKeyboardVisualizer, Keyboard.Key initialPositionKey)
		{
			this.keyboard = keyboard;
			this.keyboardVisualizer = keyboardVisualizer;
			this.aimKeyboardVisualizer = aimKeyboardVisualizer;

			ForcePosition(initialPositionKey);

			// Deactivates the aim layout's children so it stays hidden, while its key transforms
			// still give the positions that shots aim at.
			for(int ii = 0; ii < aimKeyboardVisualizer.transform.childCount; ii++)
			{
				aimKeyboardVisualizer.transform.GetChild(ii).gameObject.SetActive(false);
			}

			rotation = Quaternion.identity;
			targetRotation = Quaternion.identity;

			keyboard.OnKeyDown += KeyDownHandler;
			keyboard.OnKeyUp += KeyUpHandler;
		}

        private void KeyDownHandler(Keyboard.Key key)
        {
            // A press sets the destination only while no movement key is held; pressing the held
            // movement key again does nothing.
            if(movementKey == null)
            {
                movementKey = key;
				ChangeTarget(key);
            }
            else if(movementKey != key)
            {
                Shoot(key);
            }
        }

        private void KeyUpHandler(Keyboard.Key key)
        {
			// Releasing a shooting key changes nothing. Releasing the movement key frees it and
			// resets the aim rotation, but the ship still finishes gliding to its last target.
			if(movementKey == key)
			{
				movementKey = null;
				targetRotation = Quaternion.identity;
			}
        }

		private void Shoot(Keyboard.Key key)
		{			
			StartCoroutine(ShootCoroutine(key));
		}

		private IEnumerator ShootCoroutine(Keyboard.Key key)
		{			
			KeyboardVisualizer.VisualKey target = aimKeyboardVisualizer.VisualKeyLookup[key];

			Vector3 startPosition = transform.localPosition;
			// The end point is put in the parent's space, the same space as startPosition.
			Vector3 endPosition = transform.parent.InverseTransformPoint(target.transform.position);

			shootLineRenderer.SetPositions(new Vector3[]{startPosition, endPosition});
			shootLineRenderer.enabled = true;

			fireAudioSource.Play();

			Vector3 direction = target.transform.position - transform.position;
			// The ship keeps this aim until the next shot or until the movement key is released,
			// which restores identity.
			targetRotation = Quaternion.LookRotation(direction.normalized, Vector3.up);

			Vector3 directionFromCamera = target.transform.position - cameraTransform.position;
			var ray = new Ray(cameraTransform.position, directionFromCamera);

			// The cast starts at the camera and has no length limit, so every Shootable within the
			// radius along the camera ray is hit, including ones beyond the key.
			RaycastHit[] hits = Physics.SphereCastAll(ray, shootSphereCastRadius);

			for(int ii = 0; ii < hits.Length; ii++)
			{
				var shootable = hits[ii].collider.gameObject.GetComponent<Shootable>();

				if(shootable != null)
				{
					shootable.Hit();
				}
			}

			// Each tween step moves the line's start toward endPosition by t, so the beam
			// collapses onto the target before it is hidden.
			yield return StartCoroutine(pTween.To(.2f, (t) =>
			{
				shootLineRenderer.SetPositions(new Vector3[]{Vector3.Lerp(startPosition, endPosition, t), endPosition});
			}));

			shootLineRenderer.enabled = false;
		}
		

        private void ChangeTarget(Keyboard.Key key)
        {
            var target = keyboardVisualizer.VisualKeyLookup[key];

			targetPosition = transform.parent.InverseTransformPoint(target.transform.position);

        }

		/// <summary>
		/// Unlike ChangeTarget, this sets the smoothed position and the transform at once, so the
		/// ship starts on the key instead of gliding to it.
		/// </summary>
		private void ForcePosition(Keyboard.Key key)
        {
            var target = keyboardVisualizer.VisualKeyLookup[key];
			
			targetPosition = transform.parent.InverseTransformPoint(target.transform.position);
			position = targetPosition;

			transform.localPosition = position;
        }

		private void Update()
		{
			// MoveTowards gives constant-speed travel: at speed 10 and 60 fps the ship moves about
			// 0.17 units per frame and stops exactly on the target.
			position = Vector3.MoveTowards(position, targetPosition, speed * Time.deltaTime);
			transform.localPosition = position;


			// A non-identity target rotation means the ship is aiming after a shot, which uses the
			// faster rate (20 by default, against 10).
			var rotationSpeed = (targetRotation == Quaternion.identity) ? rotationSpeedNotShooting : rotationSpeedShooting;
			rotation = Quaternion.Slerp(rotation, targetRotation, rotationSpeed * Time.deltaTime);
			transform.localRotation = rotation;
		}
	}
}
