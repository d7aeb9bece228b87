/*
 * Plays a short recoil on a crossbow's string and body. Awake stores both rest local positions,
 * derives shot positions offset along the object's right axis and plays the recoil once, and
 * ShootAnim replays it.
 */
using UnityEngine;

public class CrossBow : MonoBehaviour {

    [SerializeField] private Transform               bowString;
    public                   Transform               bow;
    private                  Vector3                 bowStringBasePosition;
    private                  Vector3                 bowStringShootPosition;
    private                  Vector3                 bowBasePosition;
    private                  Vector3                 bowShootPosition;

    private void Awake() {
	bowStringBasePosition  = bowString.localPosition;
	// The string moves 0.6 units against the right axis while the body moves 0.3 units along it,
	// so at the shot pose the two parts spread apart.
	bowStringShootPosition = bowStringBasePosition - transform.right * 0.6f;
	bowBasePosition        = bow.localPosition;
	bowShootPosition       = bowBasePosition + transform.right       * 0.3f;
	ShootAnim();
    }

    public void ShootAnim() {
	StartCoroutine(
	    pTween.Then(
		pTween.To(0.06f, 0f, 1f, (t) => {
		    bowString.localPosition = Vector3.Lerp(bowStringBasePosition, bowStringShootPosition, t);
		    bow.localPosition       = Vector3.Lerp(bowBasePosition, bowShootPosition, t);
		}),
		pTween.To(0.05f, 0f, 1f, (t) => {
		    bowString.localPosition = Vector3.Lerp(bowStringShootPosition, bowStringBasePosition, t);
		    bow.localPosition       = Vector3.Lerp(bowShootPosition, bowBasePosition, t);
		})
	    )
	);
    }
}
