//This script moves the driver's viewpoint depending on the driving conditions.
using UnityEngine;

public class FirstPersonPosition : MonoBehaviour
{
    CarDriveTrain drivetrain;
    Vector3 basePosition;
    Vector3 targetPosition;

    /// <summary>
    /// Offsets are local, in metres. The view moves back on acceleration and forward on braking.
    /// </summary>
    Vector3 whiplashPosition = new Vector3(0, 0, -0.015f);
    Vector3 brakePosition = new Vector3(0, 0, 0.015f);

    Transform myTransform;

    float lerpSpeed;

    float lastPowerFactor;
    bool whiplash;
    float whilplashTime = -100;

    void Start()
    {
        myTransform = transform;
    }

    void Update()
    {
        // Fetch the target's drivetrain
        if (!drivetrain)
        {
            // Searches each frame until a car tagged "PlayerCar" exists. The first frame that
            // finds it does not move the view.
            GameObject car = GameObject.FindGameObjectWithTag("PlayerCar");
            if (car)
            {
                drivetrain = car.GetComponent<CarDriveTrain>();
                basePosition = Vector3.zero;
            }

            return;
        }

        // Setup target position
        targetPosition = basePosition;

        // Begin whiplash (snap back) if conditions are met
        if (drivetrain.powerFactor > 0.1f && drivetrain.powerFactor > lastPowerFactor)
        {
            whiplash = true;
            whilplashTime = Time.time;
        }

        // Apply braking motion
        if (drivetrain.brakeFactor > 0.1f)
        {
            targetPosition = brakePosition;
            lerpSpeed = 4f;
            whiplash = false;
        }
        else if (whiplash) // Snap back
        {
            targetPosition = whiplashPosition;
            lerpSpeed = 4f;

            if (whilplashTime + 0.15f < Time.time)
                whiplash = false;
        }
        else // Revert to "normal" position
        {
            lerpSpeed = 0.5f;
            targetPosition = basePosition;
        }

        // Lerp with a factor scaled by deltaTime: at 60 fps and speed 4, each frame closes about
        // 6.7% of the gap.
        myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, targetPosition, lerpSpeed * Time.deltaTime);

        // Store last power factor
        lastPowerFactor = drivetrain.powerFactor;

    }
}
