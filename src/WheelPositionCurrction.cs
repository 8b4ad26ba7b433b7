/*
 * Places and spins a visible wheel model so it follows a car wheel. Init looks under a
 * Wheels-tagged object in the car for a child tagged with this object's name, and takes its
 * WheelCollider and temp_model child. With a collider, one downward raycast on the Ground layer
 * fixes a ground height, and after that the wheel sits radius plus 0.02 above it and spins by rpm.
 * The yaw is always copied from temp_model's local y angle.
 */
using UnityEngine;

public class WheelPositionCurrction : MonoBehaviour {

	private float y;
	public Transform dynamicWheelTransform;
	public  Transform myTransform;
	public  WheelCollider wc;
	public bool skidding;
	public Material skidMaterial;
	LineRenderer lineRenderer;
	float xRot;
	public LayerMask layerMask;
	bool ySetted;
	Rigidbody rb;
	void Awake()
	{
		myTransform = transform;
		layerMask = LayerMask.GetMask("Ground");
		// dynamicWheelTransform is still unset here, so this call runs Init during Awake.
		LateUpdate ();
	}

	void Start1()
	{
		LateUpdate ();
	}

	// Update is called once per frame
	void LateUpdate () {
		if (skidding && !lineRenderer) {
			lineRenderer = gameObject.AddComponent<LineRenderer>();
			lineRenderer.material = skidMaterial;
			
		}

		if (dynamicWheelTransform) {
			if (wc) {
				if(!ySetted)
				{
					RaycastHit hit;

					// The ray reaches radius plus suspension distance; if it misses, the height
					// stays unset and the cast repeats next frame.
					if (Physics.Raycast (wc.transform.position, -Vector3.up, out hit, wc.radius + wc.suspensionDistance,layerMask)) {
						ySetted=true;
						y=hit.point.y;
					}
				
				}else
				{
						Vector3 pos=new Vector3(myTransform.position.x,y+wc.radius+0.02f,myTransform.position.z);
						myTransform.position=pos;
						if(StaticValues.isGameRunning)
						{
							// Adds a quarter of the rpm in degrees each frame; for example 120 rpm
							// adds 30 degrees.
							xRot+=0.25f*wc.rpm;
						}
						Vector3 steer=new Vector3(xRot,dynamicWheelTransform.localEulerAngles.y,0);
						myTransform.localEulerAngles=steer;
				}

			} else {
				// Without a collider the spin comes from the car's forward speed, and only when
				// time runs faster than half speed.
				if(StaticValues.isGameRunning && Time.timeScale>0.5f)
				{
					xRot+=Vector3.Dot(rb.velocity, rb.transform.forward)*2;
				}
				Vector3 steer=new Vector3(xRot,dynamicWheelTransform.localEulerAngles.y,0);
				myTransform.localEulerAngles=steer;
			}

		} else {
			Init();
		}
	}

	void Init()
	{
		Transform[] carTransforms = transform.root.GetComponentsInChildren<Transform> ();
		foreach (Transform wheelsParent in carTransforms) {
			if (wheelsParent.tag == "Wheels") {
				Transform[] wheelsChildren = wheelsParent.GetComponentsInChildren<Transform> ();
				foreach (Transform child in wheelsChildren) {
					if (child.tag == transform.name) {
						wc = child.GetComponent<WheelCollider> ();
						dynamicWheelTransform=child.FindChild("temp_model");
					}
				}
			}
		}

		rb = transform.root.GetComponent<Rigidbody> ();
	}
}
