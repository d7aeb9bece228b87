/*
 * Pushes a loose object sideways in proportion to how far RotatingContainer's right axis tilts
 * from horizontal. Once CanLookInCrate is set, player contact knocks off its lid. Opened lids and
 * objects that fall below the level are tallied in one static counter shared by every instance.
 */
using UnityEngine;

public class MoveObjectRelativeToPlane : MonoBehaviour
{
	public float RayDistance = 0.75f;
	public Transform RotatingContainer;
	public float MoveSpeed;
	public bool CanLookInCrate;

	public static int LidOpenedCounter;

	public GameObject ThingsInCrate;

	[HideInInspector]
	public Rigidbody Rigidbody;

	private Transform _lid;
	private bool _isNotBox;

	// Use this for initialization
	void Start()
	{
		Rigidbody = GetComponent<Rigidbody>();
		// Falls back to the first child when the named lid is missing, and marks the object as a
		// non-box so its remaining children can pop off one per hit.
		_lid = transform.Find("model/crateLit");
		if (_lid == null && transform.childCount > 0)
		{
			_lid = transform.GetChild(0);
			_isNotBox = true;
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Falling below -30 also counts toward the counter before the object is destroyed.
		if (transform.position.y < -30)
		{
			LidOpenedCounter++;
			Destroy(gameObject);
		}
	}

	void FixedUpdate()
	{
		var worldUp = Vector3.up;
		var planeRightY = RotatingContainer.transform.right;
		var dot = Vector3.Angle(worldUp, planeRightY);
		var mag = -90;
		// The angle is 90 when the container is level. Minus 90 gives a signed tilt, for example
		// 80 becomes -10, and the two negations push along RotatingContainer.right scaled by that
		// tilt.
		dot += mag;
		var vel = -RotatingContainer.right * dot * Time.deltaTime * MoveSpeed;
		Rigidbody.AddForce(-vel);
	}


	void OnCollisionEnter(Collision other)
	{
		if (!CanLookInCrate) return;
		if (other.transform.tag == "Player" && _lid != null)
		{
			var rigid = _lid.gameObject.AddComponent<Rigidbody>();
			_lid.transform.SetParent(null);
			rigid.AddForce((transform.up + transform.right * Random.Range(-0.3f, 0.3f) + transform.forward * Random.Range(-0.3f, 0.3f)).normalized * 5, ForceMode.Impulse);
			rigid.AddTorque(Random.onUnitSphere * 100);
			if (_isNotBox && transform.childCount > 0)
				_lid = transform.GetChild(0);
			else
				_lid = null;
			LidOpenedCounter++;
			transform.SetParent(null);
		}
	}
};
