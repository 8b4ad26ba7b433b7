/*
 * Logs the cross-platform Vertical and Horizontal input axis values every frame.
 */
using UnityEngine;

public class test : MonoBehaviour {

	void Update () {

		Debug.Log ("Vertical is:"+UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis ("Vertical")+
		           " horizontal is:"+UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Horizontal"));
	}
}
