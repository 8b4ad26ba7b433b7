/*
 * When a player car enters this trigger, plays one of the take-off animations at random. The
 * animated flag blocks any replay until AirPlaneDeactiver clears it.
 */
using UnityEngine;

public class AirPlaneController : MonoBehaviour {
    public enum AirPlaneAnimType { TakeOff1, TakeOff2, TakeOff3 }
    public Animator airPlaneAnim;
    [HideInInspector]
    public bool animated;
    public AirPlaneAnimType animType;

    void StartAirPlaneAnimation() {
        if (!animated) {
            animated = true;
            // The integer Random.Range excludes its upper bound, so this picks from 0 to 2 across
            // the three enum values. The trigger name sent to the animator is the enum member's
            // name.
            animType = (AirPlaneAnimType)Random.Range(0, System.Enum.GetNames(typeof(AirPlaneAnimType)).Length);
            airPlaneAnim.gameObject.SetActive(true);
            airPlaneAnim.enabled = true;
            airPlaneAnim.SetTrigger(animType.ToString());
        }
    }

    void OnTriggerEnter(Collider c) {
        if (c.transform.root.CompareTag("PlayerCar")) {
            StartAirPlaneAnimation();
        }
    }
}
