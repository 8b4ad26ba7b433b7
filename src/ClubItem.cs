/*
 * Unity component whose Start and Update callbacks are empty, so it runs no logic.
 */
using UnityEngine;
public class ClubItem : MonoBehaviour {

	void Start () {
	
	}
	void Update () {
	
	}
}
