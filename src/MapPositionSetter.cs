/*
 * Moves the assigned object to x = 0, y = 0 and the z value held by MapTiler.mt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapPositionSetter : MonoBehaviour {
    public GameObject g;
    private IEnumerator ActiveScene() {
        // This line runs inside the StartCoroutine call in Start, before the coroutine's only
        // yield.
        g.transform.position = new Vector3(0, 0, MapTiler.mt.z);
        yield return null;
    }

    void Start() {
        StartCoroutine(ActiveScene());
    }
}
