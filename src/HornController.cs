/*
 * Plays the horn sound while the on-screen horn button is held, and tells the player car's horn
 * logic each frame. OnHornDown and OnHornUp switch isActive and the dashboard light. Update then
 * mutes the audio according to the car sound setting and starts or stops the clip to match
 * isActive.
 */
using UnityEngine;

public class HornController : MonoBehaviour
{

	PlayerHornController hornController;
	CarDashboard carDashboard;

	public AudioSource horn;

	public bool repeat;
	public float repeatPoint = 0;
	public float reapetEnd = 0;

	public float hornDistance = 20;

	public bool isActive = false;

	// Use this for initialization
	void Start ()
	{
		// Looks up the player car once at start. If no car has the "PlayerCar" tag yet, both
		// references stay null until OnHornDown retries the lookup.
		findHornController ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (StaticValues.carSound == Setting.onOrOff.off) {
			horn.mute = true;
		} else {
			horn.mute = false;
		}

		if(isActive) {
			// Runs on every frame the button is held, not once per press, passing the horn reach
			// each time.
			hornController.btnHorn_Cliked(hornDistance);
			if(!horn.isPlaying) {
				horn.Play();
			}
		}
		else if(horn.isPlaying){
			horn.Stop();
		}
	}

	public void btnHorn_Clicked ()
	{

	}

	void findHornController ()
	{
		GameObject playerCar = GameObject.FindGameObjectWithTag ("PlayerCar");

		if (playerCar) {
			hornController = playerCar.GetComponent<PlayerHornController> ();
			carDashboard = playerCar.GetComponent<CarDashboard>();
		}
	}

	public void OnHornDown() {
		// Retries the lookup because the player car may not have existed when Start ran.
		if(!hornController) {
			findHornController();
		}

		isActive = true;
		carDashboard.EnableLightUp();
	}

	public void OnHornUp() {
		isActive = false;
		hornController.SetHornDeactive();
		carDashboard.DisableLightUp();
	}

}
