/*
 * Applies drive, brake and sideways steering to a Rigidbody car each physics step, using the
 * steerFactor, powerFactor and brakeFactor fields. FixedUpdate keeps a floor speed while the game
 * runs and chooses drag. It then gets motor torque from ComputeDriveForce, writes torques to the
 * flagged wheels, and shifts the car sideways, either by setting its velocity or by translating
 * it. Init lazily caches the Rigidbody and Transform, so the setters work even before Start runs.
 */
using System.Collections;
using System.Collections.Generic;
using EVP;
using UnityEngine;
using UnityEngine.UI;

public class CarDriveTrain : MonoBehaviour
{
    public enum SteerDisable
    {
        left,
        right,
        none
    }
    [Range(-1, 1)]
    public float steerFactor;
    [Range(0, 1)]
    public float powerFactor;
    [Range(0, 1)]
    public float brakeFactor;
    [Range(0, 1)]
    public float suspentionRate = 1;
    [Range(0, 1)]
    public float nitroFactor;
    public SteerDisable steerDisable = SteerDisable.none;
    public float m_speed;
    public float maxSpeedForward = 30.0f;
    public float forceCurveShape = 0.4f;
    public float maxDriveForce = 2000.0f;
    public float maxSteer = 250.0f;
    public float brakePower = 500.0f;
    public float steerMultiplier = 50f;
    public float steerMinimizer = 1f;
    public bool isObnofen = true;
    public Rigidbody m_rigidBody;
    Transform myTransform;
    public Wheel[] wheels; //public array of wheels references
    public float animateSteer;
    public bool findCrashedCar = false;
    bool initialized = false;
    float lastSteer;
    public bool lockBrake;
    float drag;
    float turn;

    /// <summary>
    /// Checks once per real-time second whether all wheels are grounded. The first time they are,
    /// it adds FreezePositionY to the existing constraints and stops. With an empty wheels array
    /// the check passes on the first tick.
    /// </summary>
    IEnumerator Start()
    {
        if (!initialized) Init();

        while (true)
        {
            yield return new WaitForSecondsRealtime(1);
            bool grounded = true;
            foreach (var wheel in wheels)
            {
                if (!wheel.wheelCollider.isGrounded)
                {
                    grounded = false;
                    break;
                }
            }
            if (grounded)
            {
                m_rigidBody.constraints = m_rigidBody.constraints | RigidbodyConstraints.FreezePositionY;
                yield break;
            }
        }
    }


    void Init()
    {
        // The centre of mass is lowered only when the Rigidbody is fetched here; a Rigidbody
        // assigned in the Inspector keeps its own centre of mass.
        if (m_rigidBody == null)
        {
            m_rigidBody = GetComponent<Rigidbody>();
            m_rigidBody.centerOfMass = new Vector3(0.0f, -0.9f, 0.0f);
        }
        if (myTransform == null)
        {
            myTransform = transform;
        }

        findCrashedCar = false;
        initialized = true;
    }

    public void ReleaseSteer()
    {
        // FixedUpdate can call this every step while a side is disabled, so several coroutines may
        // run at once; each one just sets none after 0.2 s of scaled time.
        StartCoroutine(ReleaseSteerRoutine());
    }

    private IEnumerator ReleaseSteerRoutine()
    {
        yield return new WaitForSeconds(0.2f);
        steerDisable = SteerDisable.none;
    }

    public void SetDriveFactors(float maxSpeed, float maxForce)
    {
        if (!initialized) Init();
        maxSpeedForward = maxSpeed;
        maxDriveForce = maxForce;
    }

    public void SetInitialSpeed(float speed)
    {
        if (!initialized) Init();

        m_rigidBody.velocity = myTransform.forward * speed;
    }

    public void SetSpeed(float speed)
    {
        // This is world-space velocity, so only its world Z component is replaced.
        var localVelocity = m_rigidBody.velocity;
        localVelocity.z = speed;
        m_rigidBody.velocity = localVelocity;
    }

    void FixedUpdate()
    {
        // speed
        if (StaticValues.isGameRunning)
        {
            // GetSpeed still returns the previous step's m_speed here, because m_speed is
            // refreshed further down. Below the floor, braking latches lockBrake and zero power
            // snaps speed to the floor. Above the floor, lockBrake clears once the brake is
            // released.
            if (GetSpeed() <= 8.33f)
            {
                if (brakeFactor > 0)
                    lockBrake = true;

                if (powerFactor <= 0)
                    SetSpeed(8.33f);
            }
            else
            {
                if (brakeFactor <= 0)
                    lockBrake = false;
            }
        }

        if (lockBrake == true)
            brakeFactor = 0;

        m_speed = m_rigidBody.velocity.magnitude;

        if (!findCrashedCar)
        {
            if (brakeFactor > 0)
                drag = 0.4f;
            else
                drag = 0;
        }
        else
            drag = 1.5f;

        m_rigidBody.drag = drag;

        var driveForce = ComputeDriveForce(powerFactor * maxDriveForce, maxDriveForce, true);

        foreach (var wheel in wheels)
        {
            if (wheel.drive)
            {
                wheel.wheelCollider.motorTorque = driveForce;
            }

            if (wheel.brake)
            {
                wheel.wheelCollider.brakeTorque = brakePower * brakeFactor;
            }

            // This sets a world rotation: steerFactor 1 gives a 10 degree yaw about world Y,
            // whatever the car's heading.
            if (wheel.steer)
                wheel.wheelTransform.rotation = Quaternion.Euler(new Vector3(0, steerFactor * 10, 0));
        }

        float maneuver = steerFactor;

        // A disabled side blocks steering toward it and resets turn. Any other input schedules
        // ReleaseSteer.
        if (steerDisable == SteerDisable.right)
        {
            if (maneuver > 0)
                maneuver = turn = 0;
            else
                ReleaseSteer();
        }
        else if (steerDisable == SteerDisable.left)
        {
            if (maneuver < 0)
                maneuver = turn = 0;
            else
                ReleaseSteer();
        }

        if (isObnofen)
        {
            var localVelocity = m_rigidBody.velocity;
            // Sideways world X velocity is set outright; maxSteer 250 with maneuver 1 gives 5
            // units per second.
            localVelocity.x = maxSteer * maneuver * 0.02f;
            m_rigidBody.velocity = localVelocity;
        }
        else
        {
            // This overwrites the public field every step: 0.0003, plus up to 0.0003 more once
            // m_speed * 3.6 passes 29. At m_speed 10 the extra is (36 - 29) / 233333, about
            // 0.00003.
            steerMultiplier = 0.0003f;
            steerMultiplier += Mathf.Clamp(((m_speed * 3.6f) - 29) / 233333, 0, 0.0003f);

            animateSteer = maneuver;
            // turn eases toward the input by 0.1 per 0.02 s step. CarDynamic reads animateSteer.
            // With maxSteer 250, a multiplier of 0.0006 and turn 1, Translate moves 0.15 local
            // units per step.
            turn = Mathf.Lerp(turn, animateSteer, 5 * Time.fixedDeltaTime);
            myTransform.Translate(maxSteer * steerMultiplier * steerMinimizer * turn, 0, 0);
            lastSteer = animateSteer; //storing steering value in lastSteer variable        
        }

        // This uses the freshly computed m_speed, so a slow car gets its Z velocity raised even
        // while power is applied.
        if (StaticValues.isGameRunning && GetSpeed() <= 8.33f)
        {
            SetSpeed(8.33f);
        }
    }

    EVP.CommonTools.BiasLerpContext m_forceBiasCtx = new EVP.CommonTools.BiasLerpContext();
    float ComputeDriveForce(float demandedForce, float maxForce, bool grounded)
    {
        var speedAbs = Mathf.Abs(m_speed);
        // Past the guide speed, 1 - speed / guide turns negative and pushes back: guide 30 at
        // speed 45 gives -0.5 * maxForce. A guide of 0 makes the ratio infinite, and Max then caps
        // the factor at -1.
        var guideMaxSpeed = m_speed < -0.1f ? 0 : maxSpeedForward;

        // Below the guide speed, the cap shrinks along a curve of the remaining speed fraction
        // shaped by forceCurveShape, unless the demand opposes the motion.
        if (speedAbs < guideMaxSpeed)
        {
            if ((m_speed < 0 && demandedForce > 0) || (m_speed > 0 && demandedForce < 0))
            {
            }
            else
            {
                maxForce *= EVP.CommonTools.BiasedLerp((1 - speedAbs / guideMaxSpeed), forceCurveShape, m_forceBiasCtx);
            }
            return Mathf.Clamp(demandedForce, -maxForce, maxForce);
        }
        else
        {
            var force = maxForce * Mathf.Max((1 - speedAbs / guideMaxSpeed), -1) * Mathf.Sign(m_speed);
            if ((m_speed < 0 && demandedForce > 0) || (m_speed > 0 && demandedForce < 0))
            {
                force = Mathf.Clamp(force + demandedForce, -maxForce, maxForce);
            }
            return force;
        }
    }

    public float GetSpeed()
    {
        return m_speed;
    }

    internal void SetDriveTrainVariables(Car car)
    {
        maxSteer = car.steering;
        brakePower = car.maxBrake;
        maxSpeedForward = car.maxSpeed;
        maxDriveForce = car.accelaration;
        forceCurveShape = 0.99f;
    }

    public void SetCrashedCarDrag()
    {
        findCrashedCar = true;
    }
}
