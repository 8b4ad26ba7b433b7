/*
 * Feeds keyboard input into the car's CarDriveTrain every frame: the Horizontal axis steers,
 * Vertical sets power and Jump brakes. Start sets up the drive train from SharedMenuData.ingameCar
 * with an initial speed of 8.3 and records when it was created.
 */
using UnityEngine;

public class KeyboardUserController : CarController
{
    const float desireSpeed = 27.777779f;
    const float minSpeed = 8.333334f;

    public CarDriveTrain driveTrain;

    bool lockBrake = false;// cannot use this flag

    float maxCarSpeed;
    float maxSteer;    

    private OpponentLightController lightController;

    private float instanciateTime;

    void Start()
    {
        driveTrain = this.gameObject.GetComponent<CarDriveTrain>();
        driveTrain.SetDriveTrainVariables(SharedMenuData.ingameCar);
        driveTrain.SetInitialSpeed(8.3f);
        lightController = this.GetComponentInChildren<OpponentLightController>();
        Car car = SharedMenuData.ingameCar;
        maxCarSpeed = car.maxSpeed;
        maxSteer = car.steering;
        instanciateTime = Time.time;
    }


    void Update()
    {
        // Input is ignored only while both hold: less than timeBeforeTimerStart seconds have
        // passed since Start, and lifeNo cast to int is 0.
        if (instanciateTime + CareerManager.instance.timeBeforeTimerStart > Time.time && (int)PlayerStrikeDetection.instance.lifeNo == 0)
            return;
        // The horizontal axis drives steering.
        float steer = Input.GetAxis("Horizontal");
        driveTrain.steerFactor = steer;

        driveTrain.powerFactor = Input.GetAxis("Vertical");

        float brake = Input.GetAxis("Jump");

        // When driveTrain.lockBrake is set, the brake factor is forced to zero, but the raw brake
        // value still drives the brake light.
        if (driveTrain.lockBrake)
            driveTrain.brakeFactor = 0.0f;
        else
            driveTrain.brakeFactor = brake;

        if (lightController)
            lightController.SetBrakeLight(brake);
    }
}
