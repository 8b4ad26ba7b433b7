/*
 * When the PlayerPosition object enters, sets the snow emitter to isSnowy. The emitter's active
 * state is changed only if it differs.
 */
using UnityEngine;

public class SnowManager : MonoBehaviour {
    public GameObject snowEmitter;
    public bool isSnowy = true;
    void OnTriggerEnter(Collider c) {
        if (c.gameObject.tag == "PlayerPosition" && snowEmitter.activeSelf != isSnowy) {
            snowEmitter.SetActive(isSnowy);
        }
    }
}
