/*
 * When a player car enters this trigger, re-arms the linked AirPlaneController and hides its plane
 * so the next pass can replay the animation.
 */
using UnityEngine;

public class AirPlaneDeactiver : MonoBehaviour {
    public AirPlaneController airPlaneController;

    void OnTriggerEnter(Collider c) {
        if (c.transform.root.CompareTag("PlayerCar")) {
            airPlaneController.animated = false;
            airPlaneController.airPlaneAnim.gameObject.SetActive(false);
        }
    }
}
