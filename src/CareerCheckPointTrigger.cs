/*
 * Forwards a trigger hit by an object tagged PlayerPosition to the linked check point.
 */
using UnityEngine;

public class CareerCheckPointTrigger : MonoBehaviour {
    public CareerCheckPoint careerCheckPointController;	
	void OnTriggerEnter (Collider c) {
		if (c.transform.tag.Equals ("PlayerPosition")) {
            careerCheckPointController.ExecuteCheckPointTask();
        }
	}
}
