/*
 * Turns tilt, touch and on-screen axis input into steering, throttle and brake values on the
 * player's CarDriveTrain. Start copies the in-game car's drive train settings, maximum speed and
 * steering, and sets an initial speed of 8.3. Update ignores input during the delay before the
 * timer starts, but only while lifeNo is zero. It then widens the steering limit with speed,
 * smooths the steering input, and writes the power and brake factors.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityStandardAssets.CrossPlatformInput;

public class TouchUserController : CarController
{
	float maxCarSpeed;
	float maxSteer;
	/// <summary>
	/// Km/h values divided by 3.6 give m/s, which is the unit compared against GetSpeed below.
	/// </summary>
	const float desireSpeed = 100f / 3.6f;//Km/h

	const float minSpeed = 30 / 3.6f;//Km/h

	public CarDriveTrain driveTrain;
	public float fullTiltAngle = 14f;
	bool lockBrake;
	OpponentLightController lightController;

	float instanciateTime;

	float lastAngle;
	float steerValue;

	void Start()
	{
		this.driveTrain = this.gameObject.GetComponent<CarDriveTrain>();
		driveTrain.SetDriveTrainVariables(SharedMenuData.ingameCar);
		driveTrain.SetInitialSpeed(8.3f);

		this.lightController = GetComponentInChildren<OpponentLightController>();
		Car userSelectedCar = SharedMenuData.ingameCar;
		maxCarSpeed = userSelectedCar.maxSpeed;
		maxSteer = userSelectedCar.steering;
		instanciateTime = Time.time;
	}



	void Update()
	{
		if (instanciateTime + CareerManager.instance.timeBeforeTimerStart > Time.time && PlayerStrikeDetection.instance.lifeNo == 0)
			return;

		float tempSteerValue = 0;

		// Maps speed between 30 and 100 km/h onto 0–1 and scales the steering limit from 150 up to
		// maxSteer. For example, 65 km/h gives 0.5, so a maxSteer of 250 yields 200.
		driveTrain.maxSteer = Mathf.Clamp((driveTrain.GetSpeed() - minSpeed) / (desireSpeed - minSpeed), 0f, 1f) * (maxSteer - 150) + 150;


		if (StaticValues.controlType == Setting.ControlType.tilt || StaticValues.controlType == Setting.ControlType.auto_tilt)
		{

			float currentAngle = 0f;
			if (Input.acceleration != Vector3.zero)
			{
				currentAngle = Input.acceleration.x;
			}

			// This dead zone zeroes small, steady tilts so that slight device noise does not steer
			// the car.
			if (Mathf.Abs(currentAngle) < 0.03f && Mathf.Abs(currentAngle - lastAngle) < 0.01f)
				currentAngle = 0f;
			lastAngle = currentAngle;

			// With fullTiltAngle at 14, an x of about 0.078 times 90 gives about 7, which
			// InverseLerp turns into 0.75 and the formula turns into a steer value of 0.5.
			tempSteerValue = Mathf.InverseLerp(-fullTiltAngle, fullTiltAngle, currentAngle * 90) * 2 - 1f;

			steerValue = Mathf.MoveTowards(steerValue, tempSteerValue, 12 * Time.deltaTime);

		}
		else if (StaticValues.controlType == Setting.ControlType.touch || StaticValues.controlType == Setting.ControlType.auto_touch)
		{
			if (CrossPlatformInputManager.AxisExists("Horizontal"))
			{
				tempSteerValue = CrossPlatformInputManager.GetAxis("Horizontal");
			}
			if (Mathf.Abs(tempSteerValue) < .05f)
				tempSteerValue = 0f;

			steerValue = Mathf.Lerp(steerValue, tempSteerValue, 12 * Time.deltaTime);
		}

		driveTrain.steerFactor = steerValue;

		driveTrain.powerFactor = CrossPlatformInputManager.GetAxis("Vertical");

		float breakInput = CrossPlatformInputManager.GetAxis("Jump");
		// Any brake input above 0.1 cancels throttle for this frame.
		if (breakInput > .1f)
			driveTrain.powerFactor = 0;

		// When the drive train has lockBrake set, the brake factor is forced to zero whatever the
		// input.
		if (driveTrain.lockBrake)
			driveTrain.brakeFactor = 0;
		else
			driveTrain.brakeFactor = breakInput;

		if (lightController) lightController.SetBrakeLight(breakInput);
	}
}
