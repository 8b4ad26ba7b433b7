/*
 * Makes the plane lights blink by moving every listed object between the Flares layer, for 0.5
 * seconds, and the Career layer, for 1 second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AirPlaneLightController : MonoBehaviour {
    public List<GameObject> airPlaneLights;
    private float lastActionTime;
    private bool lightOn;

    void OnEnable() {
        // The blink loop starts again on each enable, because Unity stops a behaviour's coroutines
        // when its object is disabled.
        StartCoroutine(LightHandler());
    }

    IEnumerator LightHandler() {
        while (true) {
            // lightOn starts false, so the first state shown is Flares.
            if (lightOn) {
                ChangeLayer("Career");
                lightOn = false;
                yield return new WaitForSeconds(1);
            } else {
                ChangeLayer("Flares");
                lightOn = true;
                yield return new WaitForSeconds(.5f);
            }
        }
    }

    void ChangeLayer(string layerName) {
        foreach (GameObject g in airPlaneLights) {
            g.layer = LayerMask.NameToLayer(layerName);
        }
    }
}
