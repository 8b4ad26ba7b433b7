/*
 * Passes every collider that enters this trigger to LightCarManager.DestroyCar, with no tag check.
 */
using UnityEngine;

public class EndBridgeTrigger : MonoBehaviour {

    public LightCarManager carManager;

    public void OnTriggerEnter(Collider c) {
        carManager.DestroyCar(c.gameObject);
    }
}
