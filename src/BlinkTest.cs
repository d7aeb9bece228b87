/*
 * Pressing the right arrow restarts a blink: running coroutines stop, the eyes open at once, and a
 * seven-second blink starts one frame later.
 */
using UnityEngine;
using System.Collections;

public class BlinkTest : MonoBehaviour {

	public CameraFilterPack_Blur_Movie blur;
	public AnimationCurve blurCurve;
    public float blurFactor = 100f;
    void Update () {
		if (Input.GetKeyDown (KeyCode.RightArrow)) {
			StopAllCoroutines ();
			StartCoroutine (TriggerBlink());
		}
    }

	IEnumerator TriggerBlink()
	{
		CameraFader.Instance.OpenEyes (0f);
		yield return null;
		CameraFader.Instance.BlinkEyes (7f);
	}
}
