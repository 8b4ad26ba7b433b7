/*
 * Shows each cinematic camera in array order for time seconds; every step activates the next
 * camera and then turns off the previous one, so the last camera stays on.
 */
using UnityEngine;
using System.Collections;

public class CinamaticCameraController : MonoBehaviour {

    public GameObject[] cinematicCameras;
    public float time;

	IEnumerator Start () {
    
	   GameObject previousCamera=null;
        foreach (GameObject g in cinematicCameras) {
            g.SetActive(true);
            if (previousCamera!=null) {
                previousCamera.SetActive(false);
            }
            previousCamera = g;
            yield return new WaitForSeconds(time);
        }
	}
	

}
