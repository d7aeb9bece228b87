/*
 * On Start, applies the transparency sort mode chosen in the inspector to the main camera. If
 * there is no main camera, it logs an error against this object.
 */
using UnityEngine;

public class SetCameraTransparencyMode : MonoBehaviour {

	[SerializeField]
	private TransparencySortMode mode;

	private void Start()
	{
		if (Camera.main != null)
		{
			Camera.main.transparencySortMode = mode;
		}
		else
		{
			Debug.LogError("(SetCameraTransparencyMode) - Unable to find camera to set transparence mode!", gameObject);
		}
	}
}
