/*
 * Plays a one-shot laser beam made of a start piece and a middle piece. Shoot starts the animation
 * unless one is already running. The pieces scale up along curves over powerUpTime, hold for
 * onTime, then scale down over powerDownTime. After that they are hidden and the shooting flag is
 * cleared, so Shoot can fire again.
 */
using UnityEngine;
using System.Collections;

namespace KeyboardSports.Prototypes
{
	public class LaserGun : MonoBehaviour 
	{
		[SerializeField]
		private GameObject laserBeamStart;
		[SerializeField]
		private GameObject laserBeamMiddle;
		[SerializeField]
		private float powerUpTime = 0.3f;
		[SerializeField]
		private float onTime = 0.5f;
		[SerializeField]
		private float powerDownTime = 0.3f;
		[SerializeField]
		private AnimationCurve powerUpStartCurve;
		[SerializeField]
		private AnimationCurve powerUpMiddleCurve;
		[SerializeField]
		private AnimationCurve powerDownStartCurve;
		[SerializeField]
		private AnimationCurve powerDownMiddleCurve;
		[SerializeField]
		private float beamMiddleScaleTarget = 1.0f;

		private bool shooting;

		// Use this for initialization
		void Start () 
		{
			laserBeamStart.SetActive(false);
			laserBeamMiddle.SetActive(false);
		}

		// Update is called once per frame
		void Update () {}

		[ContextMenu("Shoot")]
		public void Shoot()
		{
			// Calls made during a shot are ignored, not queued.
			if (shooting) { return; }
			shooting = true;
			StartCoroutine (ShootCo ());
		}

		private IEnumerator ShootCo()
		{
			laserBeamStart.SetActive (true);
			laserBeamMiddle.SetActive (true);

			float elapsed = 0.0f;
			// The middle piece grows toward unit width and height and stretches to
			// beamMiddleScaleTarget along local z.
			Vector3 middleTarget = new Vector3(1.0f, 1.0f, beamMiddleScaleTarget);
			while(elapsed <= powerUpTime)
			{
				laserBeamStart.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, powerUpStartCurve.Evaluate(elapsed / powerUpTime));
				laserBeamMiddle.transform.localScale = Vector3.Lerp(Vector3.zero, middleTarget, powerUpMiddleCurve.Evaluate(elapsed / powerUpTime));
				yield return null;
				// Time is added after the yield, so the first frame samples the curves at 0. The
				// loop exits once elapsed passes the duration, which is why the exact end values
				// are written afterwards.
				elapsed += Time.deltaTime;
			}

			// assign end values
			laserBeamStart.transform.localScale = Vector3.LerpUnclamped(Vector3.zero, Vector3.one, powerUpStartCurve.Evaluate(1.0f));
			laserBeamMiddle.transform.localScale = Vector3.LerpUnclamped(Vector3.zero, middleTarget, powerUpMiddleCurve.Evaluate(1.0f));

			yield return new WaitForSeconds(onTime);

			elapsed = 0.0f;
			// Power-down shrinks the middle piece's width and height to zero while its z heads to
			// beamMiddleScaleTarget.
			middleTarget = new Vector3(0.0f, 0.0f, beamMiddleScaleTarget);
			while(elapsed <= powerDownTime)
			{
				laserBeamStart.transform.localScale = Vector3.LerpUnclamped(Vector3.one, Vector3.zero, powerDownStartCurve.Evaluate(elapsed / powerDownTime));
				laserBeamMiddle.transform.localScale = Vector3.LerpUnclamped(Vector3.one, middleTarget, powerDownMiddleCurve.Evaluate(elapsed / powerDownTime));
				yield return null;
				elapsed += Time.deltaTime;
			}

			// assign end values
			laserBeamStart.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, powerDownStartCurve.Evaluate(1.0f));
			laserBeamMiddle.transform.localScale = Vector3.Lerp(Vector3.one, middleTarget, powerDownMiddleCurve.Evaluate(1.0f));

			// hide beam when down
			laserBeamStart.SetActive (false);
			laserBeamMiddle.SetActive (false);

			// Cleared only after the whole sequence, so Shoot stays blocked for powerUpTime +
			// onTime + powerDownTime plus frame overshoot.
			shooting = false;
		}
	}
}
