/*
 * Moves a camera that orbits the car toward named presets in cameraViews. It writes orbit targets
 * into a CameraRotate component and tweens the camera's field of view and a look-at object
 * alongside. Each request stops running coroutines, records its view in currentView, and starts a
 * handler that locks rotation, runs the two tweens and waits until both handles are cleared. It
 * frees the camera only if its view is still current. The interior route passes through a
 * "CustomizeBeforeIntrior" preset, then the named view, then loads a menu scene additively.
 * camera, cameraRotate and lookAtObject must be set, by SetCamera or the inspector, before any
 * request.
 */
using Assets.SimpleAndroidNotifications;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
#pragma warning disable 0219
#pragma warning disable 0219
/// <summary>
/// مدیریت دوربین دوبعدی که دور ماشین حرکت می کنه
/// </summary>
public class CameraManager : MonoBehaviour
{
	[Header("Main Property")]
	public CameraRotate cameraRotate;
	public Camera camera;
	public GameObject lookAtObject;	
	/// <summary>
	/// Handles of the running look-at and FOV tweens; each tween sets its own handle to null when
	/// done, and the handlers poll these for null to know the tween finished.
	/// </summary>
	private Coroutine lookAtRoutin;
	private Coroutine fovRoutin;
	/// <summary>
	/// Name of the most recent request; a handler compares its own view against it before
	/// unlocking, so an older request cannot free a camera a newer one still needs.
	/// </summary>
	private string currentView;

	public CameraView[] cameraViews;

	[Header("Animation Property")]
	public float defaultZoomDamping = 5f;
	public float defaultMinDistance = 4f;
	public float lookAtAnimationSpeed = 0.2f;
	public float fieldOfViewAnimationSpeed = 0.2f;
	private void Start()
	{
    }

    public void SetCamera(ref Camera camera, ref CameraRotate cameraRotate, ref GameObject lookAtObject)
	{
		this.cameraRotate = cameraRotate;
		this.camera = camera;
		this.lookAtObject = lookAtObject;
	}

	/// <summary>
	/// Snapshots the present state into the "CustomizeDefault" preset so requesting that view later
	/// returns here; such a preset must exist in cameraViews. cameraPosition packs xDeg, yDeg and
	/// currentDistance in the x, y, z order the handlers read back.
	/// </summary>
	private void SetDefaultCameraPosition()
	{
		CameraView view = FindCameraView("CustomizeDefault");
		view.fieldOfView = camera.fieldOfView;
		view.lookAtPosition = lookAtObject.transform.position;
		view.cameraPosition = new Vector3(cameraRotate.xDeg, cameraRotate.yDeg, cameraRotate.currentDistance);
	}
	public void SetCameraPosition(string viewName, bool setDefaultPos = false)
	{
		if(setDefaultPos)
		SetDefaultCameraPosition();

		currentView = viewName;
		// Stopping everything first ends any earlier handler and its tweens, so two requests never
		// drive the camera at once.
		StopAllCoroutines();
		CameraView view = FindCameraView(viewName);
		// An unknown name starts nothing, but coroutines are already stopped and currentView
		// changed, so the camera stays wherever it was halted.
		if (view !=null)
		{
			StartCoroutine(SetCameraPositionHandler(view, view.lookAtPosition));
		}
	}

	public void SetCameraPosition(string viewName, Vector3 dynamicLookAtPosition, bool setDefaultPos = false)
	{
		if (setDefaultPos)
			SetDefaultCameraPosition();

		currentView = viewName;
		StopAllCoroutines();
		CameraView view = FindCameraView(viewName);
		if (view !=null)
		{
			StartCoroutine(SetCameraPositionHandler(view, dynamicLookAtPosition));
		}
	}

	/// <summary>
	/// cameraPositionAnimSpeed is unpacked as x zoomDampening, y maxZoomDampening, z lerpSpeed;
	/// cameraPosition as orbit x, orbit y, distance.
	/// </summary>
	private IEnumerator SetCameraPositionHandler(CameraView view, Vector3 lookAtPosition)//for open trun,front door etc
	{
		cameraRotate.lerpSpeed = view.cameraPositionAnimSpeed.z;
		cameraRotate.zoomDampening = view.cameraPositionAnimSpeed.x;
		cameraRotate.maxZoomDampening = view.cameraPositionAnimSpeed.y;
		cameraRotate.x = view.cameraPosition.x;
		cameraRotate.y = view.cameraPosition.y;
		cameraRotate.distance = view.cameraPosition.z;
		cameraRotate.cameraState = CameraRotate.CameraState.Locked;

		if (fovRoutin != null) StopCoroutine(fovRoutin);
		fovRoutin = StartCoroutine(FOVChanger(view));

		if (lookAtRoutin !=null) StopCoroutine(lookAtRoutin);
		lookAtRoutin = StartCoroutine(LookAtPositionChanger(view, lookAtPosition));

		// Both tweens run at once, so these two loops together wait for the slower one.
		while (fovRoutin != null)
			yield return null;

		while (lookAtRoutin !=null)
			yield return null;

		if (currentView.Equals(view.viewName) && !view.keepCameraLockAfterSetPostion)
			cameraRotate.cameraState = CameraRotate.CameraState.Free;

		if (view.setDefaultSettingAfterSetPosition == true)
		{
			cameraRotate.maxZoomDampening = defaultZoomDamping;
			cameraRotate.minDistance = defaultMinDistance;
		}

	}

	/// <summary>
	/// fieldOfViewAnimSpeed holds start fraction x, top fraction y and approach rate z. Each frame
	/// the fraction moves toward the top, and the FOV covers that fraction of the remaining gap.
	/// With x 0.05, y 0.2, z 0.1, the first frame's fraction is 0.065, so 60 toward 40 becomes
	/// 58.7. It stops within 0.2 degrees without snapping, so x or y must be above zero for the
	/// loop to end.
	/// </summary>
	private IEnumerator FOVChanger(CameraView view)
	{
		float speed = view.fieldOfViewAnimSpeed.x;
		float maxSpeed = view.fieldOfViewAnimSpeed.y;
		float lerpSpeed = view.fieldOfViewAnimSpeed.z;

		while (Mathf.Abs(camera.fieldOfView - view.fieldOfView) >0.2f)
		{
			speed = Mathf.Lerp(speed, maxSpeed, lerpSpeed);
			camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, view.fieldOfView, speed);
			yield return null;
		}

		// One frame more, so a tween that has nothing to do does not clear its handle before
		// StartCoroutine returns it.
		yield return null;
		fovRoutin = null;
	}

	private IEnumerator LookAtPositionChanger(CameraView view, Vector3 lookAtPosition)
	{
		float speed = view.lookAtPositionAnimSpeed.x;
		float maxSpeed = view.lookAtPositionAnimSpeed.y;
		float lerpSpeed = view.lookAtPositionAnimSpeed.z;

		while (Vector3.Distance(lookAtObject.transform.position, lookAtPosition) > 0.02f)
		{
			speed = Mathf.Lerp(speed, maxSpeed, lerpSpeed);
			lookAtObject.transform.position = Vector3.Lerp(lookAtObject.transform.position, lookAtPosition, speed);
			yield return null;
		}

		// Same extra frame as in FOVChanger before the handle is cleared.
		yield return null;
		lookAtRoutin = null;
	}

	public IEnumerator SetIntriorCameraPosition(string viewName, Vector3 windowLookAtPosition, Vector3 lookAtPosition)//should send window lookat dynamically
	{
		SetDefaultCameraPosition();
		currentView = viewName;
		StopAllCoroutines();
		// The (string, Vector3, Vector3) arguments resolve to the private two-stage coroutine
		// below, not to the public void overload.
		yield return StartCoroutine(SetCameraPosition(viewName, windowLookAtPosition, lookAtPosition));
	}

	/// <summary>
	/// Stage one runs only if "CustomizeBeforeIntrior" exists. Stage two runs only if viewName
	/// exists, and only it loads the menu scene.
	/// </summary>
	private IEnumerator SetCameraPosition(string viewName, Vector3 windowLookAtPosition, Vector3 lookAtPosition)
	{
		CameraView view = FindCameraView("CustomizeBeforeIntrior");

		if (view != null)
		{
			cameraRotate.isIntriorSetted = false;
			cameraRotate.zoomDampening = view.cameraPositionAnimSpeed.x;
			cameraRotate.maxZoomDampening = view.cameraPositionAnimSpeed.y;
			cameraRotate.lerpSpeed = view.cameraPositionAnimSpeed.z;
			cameraRotate.x = view.cameraPosition.x;
			cameraRotate.y = view.cameraPosition.y;
			cameraRotate.cameraState = CameraRotate.CameraState.Intrior;
			

			if (lookAtRoutin != null)
				StopCoroutine(lookAtRoutin);
			lookAtRoutin = StartCoroutine(LookAtPositionChanger(view, windowLookAtPosition));


			yield return new WaitForSeconds(0.15f);
			// After 0.15 s, minDistance drops to -5 (old value kept in tempMinDistance) so the
			// distance target of -1 is allowed. The loop then waits until currentDistance is 0.1
			// or below.
			cameraRotate.tempMinDistance = cameraRotate.minDistance;
			cameraRotate.minDistance = -5;
			cameraRotate.maxZoomDampening = view.cameraPositionAnimSpeed.y;
			cameraRotate.distance = -1.0f;
            while (cameraRotate.currentDistance > 0.1f)
            {
				yield return null;
			}
		}
        view = null;
        view = FindCameraView(viewName);
		if (view != null)
		{
			cameraRotate.zoomDampening = view.cameraPositionAnimSpeed.x;
			cameraRotate.maxZoomDampening = view.cameraPositionAnimSpeed.y;
			cameraRotate.lerpSpeed = view.cameraPositionAnimSpeed.z;
			cameraRotate.x = view.cameraPosition.x;
			cameraRotate.y = view.cameraPosition.y;
			cameraRotate.distance = view.cameraPosition.z;

			if (lookAtRoutin != null)
				StopCoroutine(lookAtRoutin);
			lookAtRoutin = StartCoroutine(LookAtPositionChanger(view, lookAtPosition));

			if (fovRoutin != null) StopCoroutine(fovRoutin);
			fovRoutin = StartCoroutine(FOVChanger(view));

			// This tolerance is 0.1, looser than the tween's 0.02, so the sequence can continue
			// while the look-at is still settling; the FOV tween is not awaited.
			while (Vector3.Distance(lookAtPosition, lookAtObject.transform.position) > 0.1f)
				yield return null;


			cameraRotate.isIntriorSetted = true;
			while (!cameraRotate.isCameraRotateSetted())
				yield return null;

			yield return new WaitForSeconds(1.0f);
			SceneManagerPro.LoadSceneAsync("CustomizeIntriorMenu", LoadSceneMode.Additive);
			
			yield return new WaitForSeconds(1.5f);
			cameraRotate.maxZoomDampening = defaultZoomDamping;
		}
	}

	/// <summary>
	/// Linear, case-sensitive search returning the first preset with that name, or null when none
	/// matches or the array is null.
	/// </summary>
	private CameraView FindCameraView(string viewName)
	{
		if (cameraViews != null)
		{
			foreach (var item in cameraViews)
			{
				if (item.viewName.Equals(viewName))
					return item;
			}
		}

		return null;
	}

	/// <summary>
	/// Serializable preset. The three AnimSpeed vectors each pack start, top and rate for their
	/// tween, except cameraPositionAnimSpeed, whose components feed CameraRotate's damping and lerp
	/// fields.
	/// </summary>
	[System.Serializable]
	public class CameraView
	{
		public string viewName;
		[Header("Main Property")]
		public float fieldOfView;
		public Vector3 cameraPosition, lookAtPosition;

		[Header("Animation Property")]
		public Vector3 fieldOfViewAnimSpeed;
		public Vector3 cameraPositionAnimSpeed;
		public Vector3 lookAtPositionAnimSpeed;

		/// <summary>
		/// Left true, the camera stays Locked after arriving and the user cannot rotate it.
		/// </summary>
		public bool keepCameraLockAfterSetPostion = true;
		public bool setDefaultSettingAfterSetPosition = true;
	}
}
