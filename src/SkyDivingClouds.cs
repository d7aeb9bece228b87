/*
 * Fades a cloud according to its distance from the main camera. Each frame the alpha is read from
 * opacityCurve at that distance, and the RGB color is kept.
 */
using UnityEngine;

public class SkyDivingClouds : MonoBehaviour
{
	[SerializeField] private Renderer cloudRenderer;
	[SerializeField] private AnimationCurve opacityCurve;

	#region Locals

	private float distance;
	private Material mat;
	private Transform camTrans;
	#endregion

	private void Awake()
	{
		camTrans = Camera.main.transform;
		// Reading material gives this renderer its own instance, so the fade changes only this
		// cloud.
		mat = cloudRenderer.material;
	}

	private void Update()
	{
		distance = Vector3.Distance(transform.position, camTrans.position);
		mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, opacityCurve.Evaluate(distance));
	}
}
