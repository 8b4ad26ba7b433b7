using UnityEngine;
using System.Collections;
using Util;

public class PerlinShake : MonoBehaviour
{
	// Main public vars
	public float duration = 0.5f; // How long the camera will shake
	public float speed = 1.0f; // Speed of the shake
	public float magnitude = 0.1f;	// amount of movement the camera will have 
	private Transform myTransform; // Cached gameobject transform
	public bool test;
	private bool inShake;

	private CarDriveTrain drivetrain;

	// Shake funtion that we will call whenever we want the camera to shake.  	
	public void PlayShake()
	{
		// Test & Return if already shaking
		if (inShake)
			return;
		
		// Stop any coroutines already started & play the Shake coroutine
		StopAllCoroutines();
		// The coroutine is started by its method name, so renaming Shake stops it from ever
		// running.
		StartCoroutine("Shake");	
	}

	void OnEnable()
	{
		// Loading the gameObject transform
		inShake = false;
		// A shake cut off mid-way leaves inShake set, which would block PlayShake.
		StopAllCoroutines();
		myTransform = transform;
	}
	
	// Shake Coroutine. 
	IEnumerator Shake()
	{
		inShake = true;
		
		// Save the camera's original position before the shake	
		Vector3 originalCamPos = myTransform.localPosition;
		
		// Elapsed time tracking
		float elapsed = 0.0f; 

		// Random start value
		float randomStart = Random.Range (-1000.0f, 1000.0f);

		// While the shake time is not up, we'll keep shaking
		while (elapsed < duration) 
		{
			elapsed += Time.deltaTime;			
			
			// Full strength until halfway, then a linear fade; at 0.75 complete the damper is 1 -
			// 0.5 = 0.5.
			float percentComplete = elapsed / duration;			
			
			// We want to reduce the shake from full power to 0 starting half way through
			float damper = 1.0f - Mathf.Clamp(2.0f * percentComplete - 1.0f, 0.0f, 1.0f);

			// Calculate the noise parameter starting randomly and going as fast as speed allows
			float alpha = randomStart + speed * percentComplete;
			
			// Map noise to [-1, 1]
			float x = Util.Noise.GetNoise(alpha, 0,0) * 2.0f - 1.0f;
			float y = Util.Noise.GetNoise(0, alpha,0) * 2.0f - 1.0f;

			
			// Apply the amount of shake
			x *= magnitude * damper;
			y *= magnitude * damper;

			// Update the cameras position
			myTransform.localPosition = new Vector3(x, y, originalCamPos.z);


			yield return null;		// wait for next frame
		}

		// Reset the cameras position and position
		myTransform.localPosition = originalCamPos;
		inShake = false;
	}

	void Update()
	{
		// Skipping during a triggered shake keeps both code paths from writing the position in the
		// same frame.
		if (inShake || LevelController.instance.carView == CarViewController.CarView.firstPerson)
			return;

		if(!drivetrain)
		{
			GameObject playerCar = GameObject.FindGameObjectWithTag("PlayerCar");
			if(playerCar)
			{
				drivetrain = playerCar.GetComponent<CarDriveTrain>();
			}
			// The car is looked up every frame until one is tagged, and jitter starts on the frame
			// after it is found.
			return;
		}


		Vector3 originalCamPos = myTransform.localPosition;


		// This local shadows the public magnitude field.
		float magnitude = 0.005f; 
		if(LevelController.instance.carView == CarViewController.CarView.firstPerson)
		{
			magnitude = 0.00055f;
		}
		// Scales with speed and frame time; at speed 40 and 0.02 s it is 40 × 0.005 × 0.02 =
		// 0.004.
		float damper = drivetrain.m_speed * magnitude * Time.deltaTime;
		
		// Random noise parameter
		float randomStart = Random.Range (-1000.0f, 1000.0f);
		
		// Map noise to [-1, 1]
		float x = Util.Noise.GetNoise(randomStart, 0,0) * 2.0f - 1.0f;
		float y = Util.Noise.GetNoise(0, randomStart,0) * 2.0f - 1.0f;


		if( drivetrain.m_speed > 35.0f)
		{
			// Apply the amount of shake
			x *= damper;
			y *= damper;
			
			// Update the cameras position
			myTransform.localPosition = new Vector3(x, y, originalCamPos.z);
		}


	}

}
