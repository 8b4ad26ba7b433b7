/*
 * Drives a tachometer from the drive train's speed. Each gear's band ends at maxSpeed times its
 * gearSpeedRatio entry and starts where the previous band ends. Start picks the first gear and
 * sets its band limits; Update needs those limits. Each frame Update shifts at most one gear when
 * speed leaves the band, otherwise it maps the speed linearly onto an RPM range.
 */
using UnityEngine;

public class DashboardHandController : MonoBehaviour 
{
    public CarDriveTrain driveTrain;

    [Header("Car Default Propertise")]
    public float minRPM;       //Initial RPM/
    public float maxRPM;
    public float shiftRPM;     //RPM used right after a gear shift.

    public float maxSpeed;                    //Maximum sepeed of a car
    public float reduceSpeedBeforeShifting;   //Speed margin below the gear's minimum speed before shifting down.

    public float[] gearSpeedRatio;            //Gear shifting point, where 1 determines maximum speed of a car

    [Header("Calculated Value")]
    public float currentRPM;
    public int gearIndex;
    public float carSpeed;
    public float minGearSpeed, maxGearSpeed;

    public int startGearIndex = -1;

    private bool started;

    void Start()
    {       
        driveTrain = GetComponent<CarDriveTrain>();

        maxSpeed = SharedMenuData.ingameCar.maxSpeed;

        gearIndex = GetGearIndex(driveTrain.GetSpeed());
        CalculateGearSpeed(gearIndex);

        started = true;
    }

    int GetGearIndex(float speed)
    {
        // A positive startGearIndex skips the speed lookup; zero or a negative value does not.
        if (startGearIndex > 0)
            return startGearIndex;

        float currentGearSpeed = 0;

        for (int i = 0; i < gearSpeedRatio.Length; i++)
        {
            float newGearSpeed = maxSpeed * gearSpeedRatio[i];
            // Bands exclude their lower edge, so a speed of 0 or one above the last band returns
            // -1. With maxSpeed 200 and ratios {0.25, 0.5, 1}, speed 60 gives gear 1 (50 < 60 ≤
            // 100).
            if (speed > currentGearSpeed && speed <= newGearSpeed)
                return i;

            currentGearSpeed = newGearSpeed;
        }

        return -1;
    }

    void CalculateGearSpeed(int gearIndex)
    {
        minGearSpeed = GetMinGearSpeed(gearIndex);
        maxGearSpeed = GetMaxGearSpeed(gearIndex);
    }

    public float GetMaxGearSpeed(int gearIndex)
    {
        // An index past the end is clamped to the top gear; a negative index gives -1.
        if (gearIndex >= gearSpeedRatio.Length)
            gearIndex = gearSpeedRatio.Length - 1;

        if (gearIndex >= 0 && gearIndex < gearSpeedRatio.Length)
            return maxSpeed * gearSpeedRatio[gearIndex];

        return -1;
    }

    public float GetMinGearSpeed(int gearIndex)
    {
        if (gearIndex == 0)
            return 0;

        if (gearIndex - 1 >= 0 && gearIndex < gearSpeedRatio.Length)
            return maxSpeed * gearSpeedRatio[gearIndex - 1];

        return 0;
    }

    void Update()
    {
        if (!started)
            return;

        carSpeed = driveTrain.GetSpeed();

        if (StaticValues.isGameRunning && carSpeed < 8.3333f)
        {
            carSpeed = 8.3333f;
        }

        // The margin below the band's lower edge keeps small speed dips from shifting down
        // repeatedly.
        if (carSpeed <= minGearSpeed - reduceSpeedBeforeShifting)
        {
            CalculateGearSpeed(gearIndex - 1);
            gearIndex--;

            if(gearIndex == 0)
                currentRPM = minRPM;
            else
                currentRPM = shiftRPM;
        }
        else if(carSpeed > maxGearSpeed)
        {
            // In top gear nothing changes here, so currentRPM keeps its last value while speed is
            // above the band.
            if(gearIndex < gearSpeedRatio.Length - 1)
            {
                CalculateGearSpeed(gearIndex + 1);
                gearIndex++;

                currentRPM = shiftRPM;
            }
        }
        else
        {
            // With a band of 50 to 100, speed 75, shiftRPM 2000 and maxRPM 6000, RPM is 0.5 × 4000
            // + 2000 = 4000.
            if(gearIndex <= 0)
                currentRPM = ((carSpeed - minGearSpeed) / (maxGearSpeed - minGearSpeed)) * (maxRPM - minRPM) + minRPM;
            else
                currentRPM = ((carSpeed - minGearSpeed) / (maxGearSpeed - minGearSpeed)) * (maxRPM - shiftRPM) + shiftRPM;
        }
    }
}
