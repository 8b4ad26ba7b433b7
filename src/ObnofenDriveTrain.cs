/*
 * Moves a car's Rigidbody along z from three control factors that other code sets. Each physics
 * step applies braking before power, so braking wins when both factors are positive. It then sets
 * the sideways velocity from steerFactor, or zeroes it, and copies the z velocity into
 * currentSpeed. SetInitialSpeeds gives the speed cap and starting velocity; while maxSpeedForward
 * stays 0, the clamps hold z velocity at 0.
 */
using UnityEngine;
using System.Collections;
using System;

public class ObnofenDriveTrain : MonoBehaviour
{
    [Header("DriveTrain Change Speed")]
    public float speedForce = 0.5f;
    public float brakeForce = 0.5f;
    public float steerForce = 0.5f;


    [Header("DriveTrain Factors")]
    [Range(-1, 1)]
    public float steerFactor;
    [Range(0, 1)]
    public float powerFactor;
    [Range(0, 1)]
    public float brakeFactor;

    [Header("Obnofen Property")]
    public Rigidbody rigidBody;
    public float maxSpeedForward;
    public float currentSpeed;
    [HideInInspector]
    public float finalXPosition;
    public bool findCrashedCar;

    /// <summary>
    /// Z position stored at the end of the previous FixedUpdate, which CheckCarMovement compares
    /// against.
    /// </summary>
    float lastPos;

    /// <summary>
    /// Cleared while the lift coroutine runs, so only one lift is pending at a time.
    /// </summary>
    public bool pickUp = true;

    Transform myTransform;

    private void Start()
    {
        myTransform = transform;
    }


    public void SetInitialSpeeds(float initialSpeed, float maxSpeed)
    {
        maxSpeedForward = maxSpeed;
     
        // Velocity is set directly, so the car starts at speed without accelerating. It uses
        // transform because myTransform stays null until Start runs.
        rigidBody.velocity = transform.forward * initialSpeed;
        currentSpeed = initialSpeed;
      

    }

    void FixedUpdate()
    {

        // Braking takes priority over power. The stall check only runs on steps where power is
        // applied.
        if (brakeFactor > 0)
        {
            SetObnofenSpeedDown();
            
        }
        else if (powerFactor > 0)
        {
            SetObnofenSpeedUp();
            CheckCarMovement();
            
        }
        

        if (steerFactor != 0)
        {
            SetMasecaSteer();
        }
        else
        {
            // With no steer input, lateral velocity is cancelled on every step, so the car keeps
            // no sideways motion.
            Vector3 vel = rigidBody.velocity;
            vel.x = 0;
            rigidBody.velocity = vel;
        }


        // Stored after the movement calls, so the next step's CheckCarMovement compares against
        // this step's position.
        lastPos = myTransform.position.z;
        currentSpeed = rigidBody.velocity.z;
    }


    void CheckCarMovement()
    {
        // Exact float equality, so only a z position identical to the last step's counts as not
        // moving.
        if (myTransform.position.z == lastPos && pickUp)
        {
            StartCoroutine(PickUpOpponentHandler());
        }
    }

    /// <summary>
    /// Raises the car by 0.01 in y, then blocks another lift for 0.5 seconds.
    /// </summary>
    IEnumerator PickUpOpponentHandler()
    {
        pickUp = false;
        Vector3 pos = myTransform.position;
        pos.y += (0.01f);
        myTransform.position = pos;
        yield return new WaitForSeconds(0.5f);
        pickUp = true;

    }


    void SetObnofenSpeedUp()
    {
        if (Mathf.Abs(currentSpeed) < maxSpeedForward)
        {
            // ForceMode.Acceleration ignores mass. With powerFactor 1 and speedForce 0.5 this adds
            // 0.5 units/s². The clamp below caps z velocity either way.
            rigidBody.AddForce(myTransform.forward * powerFactor * speedForce, ForceMode.Acceleration);
        }

        Vector3 vel = rigidBody.velocity;
        vel.z = Mathf.Clamp(vel.z, -maxSpeedForward, maxSpeedForward);
        rigidBody.velocity = vel;
    }

    void SetObnofenSpeedDown()
    {
        // localRotation.y is the quaternion's y component, not an angle. When it is positive,
        // braking pushes negative z speed toward zero, and the clamp to [-max, 0] stops it from
        // crossing into positive speed.
        if (myTransform.localRotation.y > 0)
        {
            if (currentSpeed <0)
            {
                rigidBody.AddForce(-myTransform.forward * brakeFactor * brakeForce, ForceMode.VelocityChange);
            }
            Vector3 vel = rigidBody.velocity;
            vel.z = Mathf.Clamp(vel.z, -maxSpeedForward, 0);
            currentSpeed = vel.z;
            rigidBody.velocity = vel;
        }
        else
        {
            // Mirror case: braking reduces positive z speed, and the clamp to [0, max] keeps it
            // from going negative.
            if (currentSpeed > 0)
            {
                rigidBody.AddForce(-myTransform.forward * brakeFactor * brakeForce, ForceMode.VelocityChange);
            }
            Vector3 vel = rigidBody.velocity;
            vel.z = Mathf.Clamp(vel.z, 0, maxSpeedForward);
            currentSpeed = vel.z;
            rigidBody.velocity = vel;
        }
    }

    void SetMasecaSteer()
    {
        // Steering scales with speed and reaches full strength at 12 units/s. At speed 6,
        // steerFactor 1 and steerForce 0.5, x velocity is 0.5 * 0.5 = 0.25. Zero speed gives no
        // steer; an oncoming car's negative speed steers by its size.
        float steerPower = steerFactor * Mathf.Clamp01(Mathf.Abs(currentSpeed) / 12);
        Vector3 vel = rigidBody.velocity;
        vel.x = (steerForce * steerPower);
        rigidBody.velocity = vel;
    }

    public float GetSpeed()
    {
        return currentSpeed;
    }

    public void SetCrashedCarDrag()
    {
        findCrashedCar = true;
    }



}
