/*
 * Keeps a screen-space arrow pinned over an anchor child of the object tagged CustomizeArrowPos,
 * and shows or hides it depending on which way that anchor faces the camera. Update keeps looking
 * for the anchor until it exists. After that, each frame it projects the cached world position to
 * the screen, sizes the arrow from the projected gap up to the TopPoint child, and drives the
 * Animator's show and hide triggers.
 */
using UnityEngine;

public class CustomizeArrowPosCurrection : MonoBehaviour {
	public enum ArrowType {
		Rim,
		Spoiler,
		Decal,
		Color,
		Plate,
		Suspention,
		Window,
		Intrior,
		Lining
	};

	public ArrowType arrowType;
	public Animator arrowAnim;
	public Vector3 position;
	public RectTransform arrowTrans;
	/// <summary>
	/// Its screen height above the anchor sets the arrow's height.
	/// </summary>
	private Transform topPosition;
	/// <summary>
	/// Read in Start, this is the upper bound for growing and the base of the 75% floor.
	/// </summary>
	private Vector2 defaultArrowSize;
	private Vector2 currentArrowSize;
	private Camera mainCamera;
	private float angle;
	public Transform positionTrans { get; private set; }


	void Start(){
		mainCamera = Camera.main;
		findPositionTrans ();
		defaultArrowSize = arrowTrans.sizeDelta;
		currentArrowSize = defaultArrowSize;
	}

	void Update(){
		// This branch repeats every frame while the tagged object is missing, so the arrow stays
		// unplaced until it exists.
		if (positionTrans == null) {
			findPositionTrans ();
		} else {
			arrowTrans.position = mainCamera.WorldToScreenPoint (position);

			Vector2 currentArrowSize_Temp = arrowTrans.sizeDelta;
			// Only the height follows the projection; the width keeps its current value.
			currentArrowSize_Temp.y = mainCamera.WorldToScreenPoint (topPosition.position).y - mainCamera.WorldToScreenPoint (position).y;

			//arrow size down
			if (currentArrowSize_Temp.y < currentArrowSize.y && currentArrowSize_Temp.y > 0) {
				arrowTrans.sizeDelta = currentArrowSize_Temp;
				currentArrowSize = currentArrowSize_Temp;
			} 
			//arrow size up
			else if (currentArrowSize_Temp.y > currentArrowSize.y && currentArrowSize_Temp.y <= defaultArrowSize.y) {
				arrowTrans.sizeDelta = currentArrowSize_Temp;
				currentArrowSize = currentArrowSize_Temp;
			}

			//arrow limit size
			if (arrowTrans.sizeDelta.y < defaultArrowSize.y * .75f) {
				Vector3 limitedSizeDelta = defaultArrowSize;
				limitedSizeDelta.y *= .75f;
				arrowTrans.sizeDelta = limitedSizeDelta;
				currentArrowSize = limitedSizeDelta;
			}

			//Set Arrow Hide or Show
			angle = Vector3.Angle (positionTrans.forward, -mainCamera.transform.forward);
			if (angle > 70f) {
				// Skipping Hide and Init keeps repeated frames from stacking triggers.
				if (!arrowAnim.GetCurrentAnimatorStateInfo (0).IsName ("Hide")) {
					if (!arrowAnim.GetCurrentAnimatorStateInfo (0).IsName ("Init")) {
						arrowAnim.SetTrigger ("hide");
					}
				}
			} else {
				if (!arrowAnim.GetCurrentAnimatorStateInfo (0).IsName ("Show")) {
					arrowAnim.SetTrigger ("show");
				}
			}
		}
	}

	/// <summary>
	/// The child is found by the arrowType name, so enum names must match child names. Its position
	/// is copied once, so later moves are not followed. For Rim, the car height is added to y.
	/// </summary>
	void findPositionTrans(){
		GameObject arrowPosObject = GameObject.FindGameObjectWithTag ("CustomizeArrowPos");
		if (arrowPosObject) {
			positionTrans = arrowPosObject.transform.FindChild (arrowType.ToString ());
			position = positionTrans.position;
			if (arrowType == ArrowType.Rim) {
				position.y += SharedMenuData.GetSelectedCar ().carHeight;
				Debug.Log ("Car Height is: " + SharedMenuData.GetSelectedCar ().carHeight + " || " + position);
			}
			topPosition = arrowPosObject.transform.FindChild ("TopPoint");
		}
	}

}
