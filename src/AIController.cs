/*
 * Drives one AI traffic car on a road of up to four lanes numbered 0 to 3 by writing power, brake,
 * steer and drag values into its drive train. FixedUpdate adjusts drag by distance from the player
 * and then runs the heavier work: one random lane-change check, forward raycasts and a destroy
 * check. That work runs only when the frame count matches the frameLate slot, or on every physics
 * step while a lane change or braking is active. Forward raycasts from three front sensors feed
 * HandleOpponentMovement, which turns the gap and speed of the car ahead into power and brake
 * factors. A lane change passes through the flags changeLine, checkChangeLineLock and
 * changeLineLock: a target lane is picked after side box casts, then the car steers until it is
 * within 0.2 of that lane's x. Cars that cut in or are cut off coordinate through
 * setChangeLineBrake. The public crash entry points start coroutines that ease rotation, drag and
 * power.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIController : MonoBehaviour
{
    public enum OpponentState
    {
        move,
        brake
    };

    private enum RayPosition
    {
        forwardLeft,
        forwardRight,
        left,
        right
    }

    public OpponentState oppState;
    public ObnofenDriveTrain driveTrain;
    public OpponentLightController lightController;
    public Animator crashAnim;

    public AudioSource horn;

    [Space(10)]
    [Header("Raycast Transform Position")]
    public Transform leftFrontSensor;
    public Transform centerFrontSensor;
    public Transform rightFrontSensor;
    public Transform leftSideSensor;
    public Transform rightSideSensor;

    [Header("Mesh Object Array")]
    [Space(10)]
    public MeshRenderer[] meshRenderers;

    /// <summary>
    /// Speeds here are in km/h and are divided by 3.6 wherever used, so 70, 90 and 110 become about
    /// 19.44, 25 and 30.56 m/s.
    /// </summary>
    private float minCarSpeed = 70f;
    private float maxCarSpeed = 90f;
    private float maxPossibleSpeed = 110f;

    [Space(10)]
    public LayerMask raycastlayerMask;

    public float maxRaycastDistance = 50f;
    public float cameraFarView = 200f;
    public float maxBackDistance = 50f;
    public BoxCollider boxCollider;
    public CrashedCarController crashController;

    private Transform oppTransform;
    public Transform playerPos;
    public bool changeLine = false;
    public float sideColliderSize = 0f;
    /// <summary>
    /// Compared with Time.frameCount % 11, so only 0 to 10 ever match. Cars with different values
    /// run their checks in different frames.
    /// </summary>
    public int frameLate = 10;
    public bool isHittedByPlayer = false;
    public bool isCrashed = false;
    public bool isDestroyedObject = false;
    public bool changeLineBrake = false;
    public bool needWaitForPlayer = true;
    public bool isBiDirectionalRoad = false;
    /// <summary>
    /// Written by CalculateHitDistance on every call. It is -1 when the car is hit by the player
    /// and otherwise holds the nearest forward-sensor distance or -1.
    /// </summary>
    public float hitDistance = -1f;
    /// <summary>
    /// Time of the last random lane-change roll or active lane-change step. The next random roll
    /// waits until 10 s have passed since then.
    /// </summary>
    private float autoChangeLineTime = 0f;
    public bool findCrashedCar = false;
    public float distanceFromPlayer = 0f;
    public bool inited = false;
    private Transform myTransform;
    private float maxSpeed;
    public int playerLifeNoInCrash = 0;
    private float lastChangeSpeedTime = 0f;
    public bool ShowLog = false;
    private bool decreasePowerForce = false;
    /// <summary>
    /// Throttle kept across calls while following a car ahead. It is raised or lowered in steps and
    /// clamped to 0..1.
    /// </summary>
    private float powerForce = 0f;
    /// <summary>
    /// Frame count of the last powerForce change, so the follow throttle moves at most once every
    /// 10 frames.
    /// </summary>
    private float lastActionFrame = 0f;
    /// <summary>
    /// Forward hit distance from the previous HandleOpponentMovement call. A value of -1 or 0 means
    /// there was no earlier gap, which resets powerForce to 0.5.
    /// </summary>
    private float lastDistance = -1f;
    private ArrayList validLines = null;

    private void OnEnable()
    {
        myTransform = this.transform;
        // Freezes vertical position and all rotation axes, so physics cannot tip or yaw the car.
        // The yaw after a crash is written straight to the transform by CrashRotationSimulator.
        driveTrain.rigidBody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationY;

        Init();

        // False on the first enable because inited is still false, and true on every later
        // re-enable of the same component.
        needWaitForPlayer = inited;
        inited = true;
    }
    
    /// <summary>
    /// Name of the car that last requested a lane-change brake. It is only stored.
    /// </summary>
    private String brakeOppName = null;

    public bool changeLineLock = false;
    public int lineIndex = -1;
    public int selectedLine = -1;
    private Transform changeLineRayPosition = null;
    public float finalXPosition = 0;
    /// <summary>
    /// Random.Range(0, 450) gives 0 to 449 and the roll must exceed 448, so only 449 wins: a 1 in
    /// 450 chance per check.
    /// </summary>
    private int changeLineChance = 450;
    private int wonChanceNo = 448;
    public bool checkChangeLineLock = false;
    private Vector3 changeLineOppTransform = new Vector3();
    public bool lockChangeLineBrake = false;
    private float changeLineSpeed = 0;
    /// <summary>
    /// Added to half of sideColliderSize to give the half-length of the side box used to test
    /// whether a lane is free. With sideColliderSize 0 the box is 20 long.
    /// </summary>
    private float extraSideColliderSize = 10f;

    private void Init()
    {
        // Starts the animator reset and the collider reactivation before the state reset below.
        StartCoroutine(ReAnimateOpponent());

        oppState = OpponentState.move;

        if (StaticValues.gameModeDirection == StaticValues.GameModeDirection.twoWay)
        {
            isBiDirectionalRoad = true;
        }

        oppTransform = this.transform;

        // Only looked up when not assigned. The lookup expects an object tagged "PlayerPosition"
        // to exist.
        if (!playerPos)
        {
            playerPos = GameObject.FindGameObjectWithTag("PlayerPosition").GetComponent<Transform>();
        }

        if (driveTrain == null)
        {
            driveTrain = this.GetComponent<ObnofenDriveTrain>();
        }

        lightController.TurnOffSignalLight();
        lightController.TurnOffUpLight();

        // On a two-way road, cars in lanes 0 and 1 get a fixed 70 km/h. CalculateLineNumber
        // returns 404 between lanes, which fails the < 2 test and falls to the random speed.
        if (isBiDirectionalRoad && CalculateLineNumber() < 2)
        {
            maxSpeed = 70f / 3.6f;
        }
        else
        {
            // Random 70–90 km/h, for example 80 / 3.6 ≈ 22.2 m/s, before the mode multiplier.
            maxSpeed = UnityEngine.Random.Range(minCarSpeed, maxCarSpeed) / 3.6f;
        }

        if (StaticValues.gameMode == StaticValues.GameMode.career)
        {
            maxSpeed *= SharedMenuData.activeCareer.obnofenSpeed;
        }
        else if (StaticValues.gameMode == StaticValues.GameMode.freeRide || StaticValues.gameMode == StaticValues.GameMode.endless)
        {
            maxSpeed *= SharedMenuData.freeRideTraphicSpeed;
        }

        // Caps the scaled speed at 110 km/h. For example, 25 m/s times a multiplier of 1.5 = 37.5
        // is cut to about 30.56 m/s.
        maxSpeed = Mathf.Clamp(maxSpeed, 0f, maxPossibleSpeed / 3.6f);

        driveTrain.findCrashedCar = false;
        driveTrain.brakeFactor = 0;
        driveTrain.powerFactor = 1f;
        driveTrain.steerFactor = 0f;
        driveTrain.SetInitialSpeeds(maxSpeed, maxSpeed);

        driveTrain.rigidBody.isKinematic = false;

        // Restores the live collision layer, undoing SetCrashCarLayer from an earlier crash when
        // the car is re-enabled.
        crashController.SetLiveLayer();

        findCrashedCar = false;
        autoChangeLineTime = 0f;
        changeLineBrake = false;
        isDestroyedObject = false;
        isHittedByPlayer = false;
        isCrashed = false;
        changeLine = false;
        checkChangeLineLock = false;
        // The current lane becomes both the start lane and the target, so no lane change is
        // pending after Init.
        lineIndex = CalculateLineNumber();
        selectedLine = lineIndex;
        finalXPosition = CalculateXPosition(selectedLine);
        changeLineLock = false;
        lockChangeLineBrake = false;
        driveTrain.rigidBody.drag = 0.1f;
        driveTrain.rigidBody.mass = 1100f;
    }

    /// <summary>
    /// Plays the recovery animation for one frame, turns the animator off and waits another frame
    /// before reactivating the collider's parent object. Without an animator, the parent is
    /// reactivated at once.
    /// </summary>
    private IEnumerator ReAnimateOpponent()
    {
        if (crashAnim != null)
        {
            crashAnim.enabled = true;
            crashAnim.Play("BackToNormalStateAfterCrash");
            yield return null;
            crashAnim.enabled = false;
            isDestroyedObject = false;
            yield return null;
        }
        boxCollider.transform.parent.gameObject.SetActive(true);
    }

    private void FixedUpdate()
    {
        if (!inited)
        {
            return;
        }

        // Every 3 s there is a 19 in 100 chance (rolls 81 to 99) of nudging the top speed.
        if (lastChangeSpeedTime + 3f < Time.time)
        {
            if (UnityEngine.Random.Range(0, 100) > 80)
            {
                // Moves the top speed by up to ±5, then clamps it to 70–90 km/h in m/s (about
                // 19.44 to 25). This clamp can also pull back a speed that Init scaled by the mode
                // multiplier.
                driveTrain.maxSpeedForward = driveTrain.maxSpeedForward + UnityEngine.Random.Range(-5f, 5f);
                driveTrain.maxSpeedForward = Mathf.Clamp(driveTrain.maxSpeedForward, (minCarSpeed) / 3.6f, (Mathf.Min(maxCarSpeed, maxPossibleSpeed)) / 3.6f);
            }
            lastChangeSpeedTime = Time.time;
        }

        // Distance-based drag only applies in the first 20 s of a level or on two-way roads.
        // Elsewhere, drag returns to 0.1 unless the car is stopped for a crash.
        if (Time.timeSinceLevelLoad < 20f || isBiDirectionalRoad)
        {
            if (driveTrain.brakeFactor == 0)
            {
                // The quaternion's y component is exactly zero only with no yaw, so a car rotated
                // by a crash keeps its current drag.
                if (oppTransform.rotation.y == 0f)
                {
                    driveTrain.rigidBody.drag = 0.1f;
                    if (distanceFromPlayer > 250f)
                    {
                        driveTrain.rigidBody.drag = distanceFromPlayer / 50f;
                    }
                    else if (distanceFromPlayer > 200f)
                    {
                        driveTrain.rigidBody.drag = distanceFromPlayer / 100f;
                    }
                    else if (distanceFromPlayer > 150f)
                    {
                        driveTrain.rigidBody.drag = distanceFromPlayer / 200f;
                    }
                    else if (distanceFromPlayer > 70f)
                    {
                        driveTrain.rigidBody.drag = distanceFromPlayer / 400f;
                    }

                    // Beyond 70 this replaces the tiered value above, so the final drag is the
                    // distance squared over 45000. For example, 80 gives about 0.14, 150 gives 0.5
                    // and 300 gives 2.
                    if (distanceFromPlayer > 70f)
                    {
                        driveTrain.rigidBody.drag = (distanceFromPlayer * distanceFromPlayer) / 45000f;
                    }
                }
            }
        }
        else
        {
            if (!findCrashedCar)
            {
                driveTrain.rigidBody.drag = 0.1f;
            }
        }
        
        // A lane change in progress or active braking forces this block to run every physics step.
        // Otherwise it runs only in this car's frameLate slot.
        if ((Time.frameCount % 11 == frameLate) || changeLine || driveTrain.brakeFactor > 0f)
        {
            if (!findCrashedCar)
            {
                if (!isDestroyedObject)
                {
                    HandleChangeLineTask();

                    // While another car has asked this one to brake for a lane change,
                    // ExecuteChangeLineBrake sets power and brake instead of the forward raycast
                    // logic.
                    if (!lockChangeLineBrake)
                    {
                        HandleOpponentMove();
                    }
                }
            }
            else
            {
                // A car hit by the player only locks its brakes once it is also marked as crashed.
                // A car stopped behind a crash brakes at once with higher drag.
                if (isHittedByPlayer)
                {
                    if (isCrashed)
                    {
                        driveTrain.rigidBody.drag = 1f;
                        driveTrain.brakeFactor = 1f;
                        driveTrain.powerFactor = 0;
                    }
                }
                else
                {
                    driveTrain.rigidBody.drag = 3f;
                    driveTrain.brakeFactor = 1f;
                    driveTrain.powerFactor = 0;
                }

                // The crash hold is released once the player's strike count equals the life count.
                // A car hit by the player on a two-way road in lane 0 or 1 is made non-kinematic
                // again.
                if (PlayerStrikeDetection.instance.strikeNo == PlayerStrikeDetection.instance.lifeNo)
                {
                    findCrashedCar = false;
                    driveTrain.findCrashedCar = false;
                    if (isHittedByPlayer && isBiDirectionalRoad && CalculateLineNumber() < 2)
                    {
                        StartOpponent();
                        isHittedByPlayer = false;
                        driveTrain.rigidBody.drag = 0.1f;
                    }
                }
            }
            // Also refreshes distanceFromPlayer, which the drag code at the top of the next step
            // reads.
            CheckDestroyCondition();
        }
    }

    private void HandleOpponentMove()
    {
        RaycastHit hit = new RaycastHit();
        // -1 marks an unknown speed. In the brake formula it makes the speed ratio 1, so braking
        // then depends only on distance.
        float hitedOppSpeed = -1f;
        float hitDistance = -1f;

        // When the car is hit by the player or nothing is hit, this returns a default hit whose
        // distance is 0, so the > 0 test below treats that as no obstacle.
        hit = CalculateHitDistance();
        hitDistance = hit.distance;

        bool isPlayer = false;

        if (hitDistance > 0f)
        {
            if (hit.transform.tag.Equals("Opponent"))
            {
                ObnofenDriveTrain rayHitCarState = hit.transform.root.GetComponent<ObnofenDriveTrain>();
                if (rayHitCarState)
                {
                    // A car that runs into a crashed car becomes a crash blocker itself through
                    // SetCrashedCarParams.
                    if (rayHitCarState.findCrashedCar)
                    {
                        SetCrashedCarParams();
                    }
                    else
                    {
                        hitedOppSpeed = rayHitCarState.GetSpeed();
                    }
                }
            }
            else
            {
                // Any hit not tagged "Opponent" is checked for a CarDriveTrain, and finding one
                // marks the target as the player.
                CarDriveTrain rayHitCarState = hit.transform.root.GetComponent<CarDriveTrain>();
                if (rayHitCarState)
                {
                    if (rayHitCarState.findCrashedCar)
                    {
                        SetCrashedCarParams();
                    }
                    else
                    {
                        hitedOppSpeed = rayHitCarState.GetSpeed();
                        isPlayer = true;
                    }
                }
            }
        }

        HandleOpponentMovement(hitDistance, hitedOppSpeed, false, isPlayer);
    }

    /// <summary>
    /// Marks this car as stopped for a crash and records the current life count. FixedUpdate
    /// compares that count against strikeNo to release the hold.
    /// </summary>
    public void SetCrashedCarParams()
    {
        findCrashedCar = true;
        driveTrain.SetCrashedCarDrag();
        playerLifeNoInCrash = PlayerStrikeDetection.instance.lifeNo;

        OpponentCreator.instace.BlockLeftHandSide(this.gameObject);
    }

    private RaycastHit CalculateHitDistance()
    {
        RaycastHit nearestHit = new RaycastHit();
        RaycastHit rayHit = new RaycastHit();
        // Writes the class field, not a local, so hitDistance keeps the latest sensor result
        // between calls.
        hitDistance = -1f;
        if (!isHittedByPlayer)
        {
            // The center sensor sets the first candidate. Each side sensor replaces it only if it
            // hit and is nearer, or if the center missed (a negative value).
            hitDistance = Raycast(maxRaycastDistance, centerFrontSensor, out nearestHit);

            float sideHitDistance = Raycast(maxRaycastDistance, leftFrontSensor, out rayHit);
            if (sideHitDistance >= 0f)
            {
                if (sideHitDistance < hitDistance || hitDistance < 0f)
                {
                    hitDistance = sideHitDistance;
                    nearestHit = rayHit;
                }
            }

            sideHitDistance = Raycast(maxRaycastDistance, rightFrontSensor, out rayHit);
            if (sideHitDistance >= 0f)
            {
                if (sideHitDistance < hitDistance || hitDistance < 0f)
                {
                    hitDistance = sideHitDistance;
                    nearestHit = rayHit;
                }
            }
        }

        return nearestHit;
    }

    /// <summary>
    /// isHandlingSteer is true only when ExecuteChangeLineBrake calls this method with a stored
    /// distance and speed. In that mode the method leaves oppState and the headlight alone and does
    /// not take the tiered drag path.
    /// </summary>
    private void HandleOpponentMovement(float hitDistance, float hitedOppSpeed, bool isHandlingSteer, bool isPlayer)
    {
        float tempDriveTrainPower = 1f;
        float tempDriveTrainBrake = 0f;

        if (!isHandlingSteer)
        {
            // When the car is yawed and the player is ahead, it flashes the up light and keeps
            // full power without braking. The early return also skips the lastDistance update.
            if (myTransform.localRotation.y > 0f && isPlayer)
            {
                lightController.TurnOnUpLight();
                driveTrain.powerFactor = tempDriveTrainPower;
                driveTrain.brakeFactor = tempDriveTrainBrake;
                return;
            }
            lightController.TurnOffUpLight();
        }

        if (!isHittedByPlayer)
        {
            // Obstacles closer than 35 cause braking. At 35 or more, or with no hit, power stays
            // at 1.
            if ((hitDistance > 0f) && (hitDistance < 35f))
            {
                if (!isHandlingSteer)
                {
                    oppState = OpponentState.brake;
                }

                tempDriveTrainPower = 0f;
                // Brake = (1 − d/maxRaycastDistance) × the closing-speed ratio. For example, d 20
                // of 50 gives 0.6; own speed 25 and other 15 give 10/26 ≈ 0.385; the result is a
                // brake of about 0.23.
                tempDriveTrainBrake = (1f - (hitDistance / maxRaycastDistance)) * Mathf.Clamp01(Mathf.Clamp01((driveTrain.currentSpeed - hitedOppSpeed) / (driveTrain.currentSpeed + 1f)));
                // Brakes weaker than 0.1 are dropped to zero, which hands control to the
                // follow-distance throttle below.
                if (tempDriveTrainBrake < 0.1f)
                {
                    tempDriveTrainBrake = 0f;
                }

                if (hitDistance < 5f)
                {
                    if (isPlayer)
                    {
                        tempDriveTrainPower = 0f;
                        tempDriveTrainBrake = 1f;
                        driveTrain.rigidBody.drag = 5f;
                        // Caps the top speed just under the player's speed, so the car cannot push
                        // into the player from under 5 away.
                        driveTrain.maxSpeedForward = hitedOppSpeed - 1f;
                    }
                    else
                    {
                        if (isHandlingSteer)
                        {
                            if (driveTrain.currentSpeed > hitedOppSpeed)
                            {
                                driveTrain.maxSpeedForward = hitedOppSpeed - 1f;
                                tempDriveTrainPower = 0f;
                            }
                        }
                        else
                        {
                            // Tiered drag and brake are used when the car ahead is slower by more
                            // than 5, 3 or 2. Otherwise only a light 0.1 brake is applied.
                            if ((driveTrain.currentSpeed) > (hitedOppSpeed + 5f))
                            {
                                driveTrain.rigidBody.drag = 4f;
                                tempDriveTrainBrake = 1f;
                            }
                            else if ((driveTrain.currentSpeed) > (hitedOppSpeed + 3f))
                            {
                                driveTrain.rigidBody.drag = 3f;
                                tempDriveTrainBrake = 0.85f;
                            }
                            else if ((driveTrain.currentSpeed) > (hitedOppSpeed + 2f))
                            {
                                driveTrain.rigidBody.drag = 2f;
                                tempDriveTrainBrake = 0.55f;
                            }
                            else
                            {
                                driveTrain.rigidBody.drag = 0.1f;
                                tempDriveTrainBrake = 0.1f;
                            }
                        }
                    }
                }
                else
                {
                    driveTrain.rigidBody.drag = 0.1f;
                }

                // Zero brake means the car is closing slowly or not at all. The throttle is then
                // tuned to hold the gap rather than to stop.
                if (tempDriveTrainBrake == 0f)
                {
                    if (ShowLog)
                    {
                        Debug.Log("HitDistance: " + hitDistance + " || LastHitDistance: " + lastDistance + " || HittedOppSpeed: " + hitedOppSpeed);
                    }

                    if ((hitDistance > 12f) && hitedOppSpeed > 0)
                    {
                        decreasePowerForce = false;

                        if (lastDistance > 0f)
                        {
                            // Steps at most once every 10 frames. A growing gap adds 0.15 throttle
                            // and a shrinking one takes off 0.25, so the car backs off faster than
                            // it closes in.
                            if (Mathf.Abs(Time.frameCount - lastActionFrame) > 10f)
                            {
                                if (hitDistance > lastDistance)
                                {
                                    powerForce = Mathf.Clamp01(powerForce + 0.15f);
                                    tempDriveTrainPower = powerForce;
                                }
                                else
                                {
                                    powerForce = Mathf.Clamp01(powerForce - 0.25f);
                                    tempDriveTrainPower = powerForce;
                                }
                                lastActionFrame = Time.frameCount;
                            }
                        }
                        else
                        {
                            // The first follow step after no earlier gap starts at half throttle.
                            powerForce = 0.5f;
                            tempDriveTrainPower = powerForce;
                            lastActionFrame = Time.frameCount;
                        }
                    }
                    else if ((hitDistance > 0f) && (hitDistance < 15f))
                    {
                        if (isPlayer)
                        {
                            tempDriveTrainBrake = 1f;
                            tempDriveTrainPower = 0f;
                            driveTrain.rigidBody.drag = 1f;
                        }
                        else
                        {
                            tempDriveTrainBrake = 0.1f;
                            // Lowers the stored throttle by 0.05 once per close approach. The flag
                            // is only cleared again when a gap over 12 comes back.
                            if (!decreasePowerForce)
                            {
                                powerForce = Mathf.Clamp01(powerForce - 0.05f);
                                decreasePowerForce = true;
                            }
                        }
                    }
                }
            }
            else
            {
                if (!isHandlingSteer)
                {
                    oppState = OpponentState.move;
                }
            }
        }
        else
        {
            if (isCrashed)
            {
                tempDriveTrainPower = 0f;
                tempDriveTrainBrake = 1f;
            }
            else
            {
                // A car hit by the player but not yet marked crashed keeps its current power, with
                // brakes released.
                tempDriveTrainPower = driveTrain.powerFactor;
                tempDriveTrainBrake = 0f;
            }
        }

        // Stored even when it is -1, so a lost target restarts the follow throttle at 0.5 on the
        // next approach.
        lastDistance = hitDistance;

        lightController.SetBrakeLight(tempDriveTrainBrake);
        driveTrain.powerFactor = tempDriveTrainPower;
        driveTrain.brakeFactor = tempDriveTrainBrake;
    }

    private void HandleChangeLineTask()
    {
        // Random lane changes are only rolled more than 10 s after the last one and when within 80
        // of the player in z.
        if (!changeLine && ((Time.time - autoChangeLineTime) > 10f))
        {
            if (Mathf.Abs(playerPos.position.z - oppTransform.position.z) < 80f)
            {
                int tempChanceNo = UnityEngine.Random.Range(0, changeLineChance);
                if (tempChanceNo > wonChanceNo)
                {
                    autoChangeLineTime = Time.time;
                    changeLine = true;
                }
            }
        }

        if (changeLine)
        {
            // Refreshed on every active step, so the 10 s pause counts from when the lane change
            // ends.
            autoChangeLineTime = Time.time;
            // Lane selection runs only until a target is locked. If no lane is free, changeLine
            // stays set and selection is retried on every step.
            if (!checkChangeLineLock)
            {
                ExecuteChangeLineTask();
            }
        }

        if (changeLineLock)
        {
            ChangeOpponentLine(finalXPosition);
        }

        if (changeLineBrake)
        {
            ExecuteChangeLineBrake();
        }
    }

    /// <summary>
    /// Returns the hit distance, or -1 on a miss. Callers treat any negative value as no obstacle.
    /// </summary>
    private float Raycast(float maxDistance, Transform rayPosition, out RaycastHit hit)
    {
        if (Physics.Raycast(rayPosition.position, rayPosition.forward, out hit, maxDistance, raycastlayerMask))
        {
            return hit.distance;
        }
        else
        {
            return -1;
        }
    }

    private void CheckDestroyCondition()
    {
        distanceFromPlayer = Mathf.Abs(oppTransform.position.z - playerPos.position.z);

        // Cars more than cameraFarView ahead or maxBackDistance behind the player are handed to
        // OpponentCreator for removal. So are cars that have fallen below −10 or risen above 0.3
        // in y.
        if ((oppTransform.position.z) > (playerPos.position.z + cameraFarView))
        {
            isDestroyedObject = true;
            OpponentCreator.instace.DestroyOpponent(this.gameObject);
        }
        else if (oppTransform.position.z < (playerPos.position.z - maxBackDistance))
        {
            isDestroyedObject = true;
            OpponentCreator.instace.DestroyOpponent(this.gameObject);
        }
        else if (oppTransform.position.y < -10f)
        {
            isDestroyedObject = true;
            OpponentCreator.instace.DestroyOpponent(this.gameObject);
        }
        else if (oppTransform.position.y > 0.3f)
        {
            isDestroyedObject = true;
            OpponentCreator.instace.DestroyOpponent(this.gameObject);
        }
    }

    private bool ExecuteChangeLineTask()
    {
        validLines = null;
        if (!changeLineLock)
        {
            // Between lanes CalculateLineNumber returns 404. CalculateChangableLine has no case
            // for it, so the list is empty and the method returns false.
            lineIndex = CalculateLineNumber();
            validLines = CalculateChangableLine(lineIndex);
            if (validLines.Count > 0)
            {
                // The list holds boxed ints, so the chosen entry is turned back into an int
                // through its string form.
                selectedLine = int.Parse(validLines[UnityEngine.Random.Range(0, validLines.Count)].ToString());
                // A higher lane index lies to the right, so the right side sensor is used to watch
                // the target lane.
                if (selectedLine > lineIndex)
                {
                    changeLineRayPosition = rightSideSensor;
                }
                else
                {
                    changeLineRayPosition = leftSideSensor;
                }
                finalXPosition = CalculateXPosition(selectedLine);
                changeLineLock = true;
                // checkChangeLineLock stops HandleChangeLineTask from picking again.
                // changeLineLock starts the steering in ChangeOpponentLine.
                checkChangeLineLock = true;
                lightController.SetSignalLight(lineIndex, selectedLine, isBiDirectionalRoad);
                return true;
            }
        }

        return false;
    }

    private float CalculateXPosition(int lineNumber)
    {
        // Lane centres are 2.3 + 3n, plus 0.42 for lanes 2 and 3: 2.3, 5.3, 8.72 and 11.72.
        float finalX = 2.3f + (lineNumber * 3) + (lineNumber > 1 ? 0.42f : 0f);

        // Pushes the target 0.2 past the centre in the direction of travel. Moving from x 2.3 to
        // lane 1 gives 5.5, and ChangeOpponentLine finishes once x passes 5.3.
        if (finalX > oppTransform.position.x)
        {
            finalX = finalX + 0.2f;
        }
        else
        {
            finalX = finalX - 0.2f;
        }

        return finalX;
    }

    private void ChangeOpponentLine(float finalXPosition)
    {
        // The side box is 110 long, centred on the sensor. Cars found in it can abort the change
        // or make one of the two cars brake.
        RaycastHit[] hits = CheckOpponentSide(changeLineRayPosition, 55f);
        if (hits != null && hits.Length > 0)
        {
            ArrayList validHits = CalculateValidHitedOpponent(hits, selectedLine, lineIndex);
            if (validHits.Count > 0)
            {
                HandleValidHitedOpponentBrake(validHits);
            }
        }

        // Full steer toward the target, with no easing. The sign is set by which side of
        // finalXPosition the car is on.
        if (oppTransform.position.x < finalXPosition)
        {
            driveTrain.steerFactor = 1f;
        }
        else if (oppTransform.position.x > finalXPosition)
        {
            driveTrain.steerFactor = -1f;
        }

        float xRemaining = Mathf.Abs(oppTransform.position.x - finalXPosition);

        // Within 0.2 of the target, the new lane is committed and every lane-change flag and the
        // signal are cleared.
        if (xRemaining < 0.2f)
        {
            lineIndex = selectedLine;
            changeLineLock = false;
            checkChangeLineLock = false;
            changeLine = false;
            driveTrain.steerFactor = 0;
            lightController.TurnOffSignalLight();
            
        }
    }

    private void HandleValidHitedOpponentBrake(ArrayList validHits)
    {
        if (validHits.Count > 0)
        {
            for (int i = 0; i < validHits.Count; i++)
            {
                // 4.5 is used as the length of the other car when neither an AIController nor a
                // CarStatic is found.
                float opponentWidth = 4.5f;
                RaycastHit hit = (RaycastHit)validHits[i];
                if (hit.transform.tag.Equals("Opponent"))
                {
                    AIController ai = hit.transform.GetComponent<AIController>();
                    if (ai != null)
                    {
                        // The box collider's z size is used as the other car's length.
                        opponentWidth = ai.boxCollider.size.z;
                    }
                }
                else
                {
                    CarStatic carStatic = hit.transform.root.GetComponentInChildren<CarStatic>();
                    if (carStatic != null)
                    {
                        opponentWidth = carStatic.carLength;
                    }
                }

                // A hit is checked as ahead, alongside and behind. Only one of these z tests can
                // match a given car.
                HandleForwardOpponent(hit, opponentWidth);
                HandleSideOpponent(hit, opponentWidth);
                HandleBackOpponent(hit, opponentWidth);
            }
        }
        else
        {
            changeLineBrake = false;
            lockChangeLineBrake = false;
        }
    }

    private void HandleSideOpponent(RaycastHit hit, float width)
    {
        // True when the z spans of the two cars overlap, with a 0.25 margin on each end. For
        // example, this car at z 100 with length 4 spans 97.75–102.25, and another car at z 104
        // with length 4.5 spans 101.75–106.25, so they overlap. The target is then reset to the
        // current lane, and the car steers back to its own lane centre.
        if (hit.transform.position.z + (width / 2f) > oppTransform.position.z - (boxCollider.size.z / 2f) - 0.25f)
        {
            if (hit.transform.position.z - (width / 2f) < oppTransform.position.z + (boxCollider.size.z / 2f) + 0.25f)
            {
                lightController.TurnOffSignalLight();
                selectedLine = lineIndex;
                finalXPosition = CalculateXPosition(lineIndex);
            }
        }
    }

    private void HandleForwardOpponent(RaycastHit hit, float width)
    {
        // The other car's rear is more than 0.25 beyond this car's front.
        if (hit.transform.position.z - (width / 2f) > oppTransform.position.z + (boxCollider.size.z / 2f) + 0.25f)
        {
            //Handled Player Detector
            if (hit.transform.root.name.StartsWith(SharedMenuData.ingameCar.GetCarName()))
            {
                CarDriveTrain carDriveTrain = hit.transform.root.GetComponent<CarDriveTrain>();
                if (carDriveTrain != null)
                {
                    lightController.TurnOffSignalLight();
                    selectedLine = lineIndex;
                    finalXPosition = CalculateXPosition(lineIndex);
                }
                return;
            }

            AIController otherOpponent = hit.transform.root.GetComponent<AIController>();
            if (otherOpponent)
            {
                Vector3 tempPosition = new Vector3();
                tempPosition.x = oppTransform.position.x;
                tempPosition.y = hit.transform.position.y;
                // Target point is the other car's rear at this car's x. ExecuteChangeLineBrake
                // measures the gap from this car's front to that point.
                tempPosition.z = hit.transform.position.z - (otherOpponent.boxCollider.size.z / 2f);
                setChangeLineBrake(otherOpponent.driveTrain.GetSpeed(), tempPosition, otherOpponent.name);
            }
        }
    }

    private void HandleBackOpponent(RaycastHit hit, float width)
    {
        // The other car's front is more than 0.25 behind this car's rear, so the other car is told
        // to brake behind this car.
        if (hit.transform.position.z + (width / 2f) < oppTransform.position.z - (boxCollider.size.z / 2f) - 0.25f)
        {
            AIController otherOpponent = hit.transform.root.GetComponent<AIController>();
            if (otherOpponent)
            {
                Vector3 tempPosition = new Vector3();
                tempPosition.x = hit.transform.root.transform.position.x;
                tempPosition.y = oppTransform.position.y;
                tempPosition.z = oppTransform.position.z - (boxCollider.size.z / 2f);
                otherOpponent.setChangeLineBrake(driveTrain.GetSpeed(), tempPosition, this.name);
            }
        }
    }

    /// <summary>
    /// Stores a snapshot of the point to stay behind and the speed to match. ExecuteChangeLineBrake
    /// does not refresh them afterwards. The lock also stops FixedUpdate from running
    /// HandleOpponentMove.
    /// </summary>
    public void setChangeLineBrake(float maxMoveSpeed, Vector3 position, string name)
    {
        brakeOppName = name;
        changeLineSpeed = maxMoveSpeed;
        changeLineBrake = true;
        lockChangeLineBrake = true;
        changeLineOppTransform = position;
    }

    public void ExecuteChangeLineBrake()
    {
        // A brake state already set by the forward sensors takes over and clears the lane-change
        // brake.
        if (oppState == OpponentState.brake)
        {
            changeLineBrake = false;
            lockChangeLineBrake = false;
            return;
        }
        if (lockChangeLineBrake)
        {
            RaycastHit hit = CalculateHitDistance();
            float hitDistance = hit.distance;
            // Any forward sensor hit releases the lock, so the normal raycast braking resumes on
            // the next step.
            if (hitDistance > 0f)
            {
                lockChangeLineBrake = false;
                return;
            }

            Vector3 tempPosition = new Vector3();
            tempPosition.x = oppTransform.position.x;
            tempPosition.y = oppTransform.position.y;
            tempPosition.z = oppTransform.position.z + (boxCollider.size.z / 2f);
            // Gap from this car's front centre to the stored point. With the stored speed it runs
            // through the same braking rules as a forward hit.
            float tempDistance = Vector3.Distance(tempPosition, changeLineOppTransform);

            Debug.DrawLine(tempPosition, changeLineOppTransform);
            HandleOpponentMovement(tempDistance, changeLineSpeed, true, false);
        }
    }

    private ArrayList CalculateValidHitedOpponent(RaycastHit[] hits, int selectedLine, int lineIndex)
    {
        ArrayList validHits = new ArrayList();
        foreach (RaycastHit hit in hits)
        {
            // For the edge lanes, any hit on that side counts. For lanes 1 and 2, a hit counts
            // only if its edge crosses the boundary of the target lane.
            if (selectedLine == 0)
            {
                if (hit.transform.position.x < oppTransform.position.x)
                {
                    validHits.Add(hit);
                    continue;
                }
            }

            if (selectedLine == 3)
            {
                if (hit.transform.position.x > oppTransform.position.x)
                {
                    validHits.Add(hit);
                    continue;
                }
            }

            // Cars tagged "Opponent" are taken as 2 wide. Other cars use the carWidth from their
            // CarStatic when one is found.
            float opponentWidth = 2f;
            if (!hit.transform.tag.Equals("Opponent"))
            {
                CarStatic carStatic = hit.transform.root.GetComponentInChildren<CarStatic>();
                if (carStatic != null)
                {
                    opponentWidth = carStatic.carWidth;
                }
            }

            if (selectedLine == 1)
            {
                if (selectedLine > lineIndex)
                {
                    // Moving right into lane 1, the hit counts if its left edge is left of x 6.95.
                    // For example, a car at x 7.5 with width 2 has its left edge at 6.5, so it
                    // counts.
                    if (hit.transform.position.x - (opponentWidth / 2f) < 6.95f)
                    {
                        validHits.Add(hit);
                        continue;
                    }
                }
                if (selectedLine < lineIndex)
                {
                    // Moving left into lane 1, the hit counts if its right edge reaches past x
                    // 3.7.
                    if (hit.transform.position.x + (opponentWidth / 2f) > 3.7f)
                    {
                        validHits.Add(hit);
                        continue;
                    }
                }
            }
            else if (selectedLine == 2)
            {
                // Moving into lane 2, the boundaries are 10.25 when moving right and 6.95 when
                // moving left.
                if (selectedLine > lineIndex)
                {
                    if (hit.transform.position.x - (opponentWidth / 2f) < 10.25f)
                    {
                        validHits.Add(hit);
                        continue;
                    }
                }
                if (selectedLine < lineIndex)
                {
                    if (hit.transform.position.x + (opponentWidth / 2f) > 6.95f)
                    {
                        validHits.Add(hit);
                        continue;
                    }
                }
            }
        }

        return validHits;
    }

    /// <summary>
    /// Returns each neighbouring lane whose side box is empty. Lanes outside 0..3, including 404,
    /// get an empty list.
    /// </summary>
    private ArrayList CalculateChangableLine(int lineIndex)
    {
        ArrayList valideLines = new ArrayList();
        if (lineIndex == 0)
        {
            RaycastHit[] hits = CheckOpponentSide(rightSideSensor, (sideColliderSize / 2f) + extraSideColliderSize);
            if ((hits == null || hits.Length == 0))
            {
                valideLines.Add(1);
            }
        }
        else if (lineIndex == 1)
        {
            // On two-way roads, a car in lane 1 or 2 is not offered the move between those two
            // lanes. Lane 1 can then only move to 0, and lane 2 only to 3.
            if (!isBiDirectionalRoad)
            {
                RaycastHit[] hits = CheckOpponentSide(rightSideSensor, (sideColliderSize / 2f) + extraSideColliderSize);
                if ((hits == null || hits.Length == 0))
                {
                    valideLines.Add(2);
                }
            }

            RaycastHit[] leftHits = CheckOpponentSide(leftSideSensor, (sideColliderSize / 2f) + extraSideColliderSize);
            if ((leftHits == null || leftHits.Length == 0))
            {
                valideLines.Add(0);
            }
        }
        else if (lineIndex == 2)
        {
            if (!isBiDirectionalRoad)
            {
                RaycastHit[] hits = CheckOpponentSide(leftSideSensor, (sideColliderSize / 2f) + extraSideColliderSize);
                if ((hits == null || hits.Length == 0))
                {
                    valideLines.Add(1);
                }
            }

            RaycastHit[] rightHits = CheckOpponentSide(rightSideSensor, (sideColliderSize / 2f) + extraSideColliderSize);
            if ((rightHits == null || rightHits.Length == 0))
            {
                valideLines.Add(3);
            }
        }
        else if (lineIndex == 3)
        {
            RaycastHit[] hits = CheckOpponentSide(leftSideSensor, (sideColliderSize / 2f) + extraSideColliderSize);
            if ((hits == null || hits.Length == 0))
            {
                valideLines.Add(2);
            }
        }

        return valideLines;
    }

    private RaycastHit[] CheckOpponentSide(Transform rayPosition, float rayDistance)
    {
        // A box 2.5 wide, 0.2 tall and twice rayDistance long, aligned with the car, is cast with
        // zero length. A null or empty result counts as a free lane.
        return Physics.BoxCastAll(rayPosition.position, new Vector3(1.25f, 0.1f, rayDistance), rayPosition.forward, oppTransform.rotation, 0f, raycastlayerMask);
    }

    public void setChangeLine()
    {
        // Requests a lane change from outside. Selection and steering then run in the next physics
        // steps.
        changeLine = true;
    }

    public void SetRightCrash()
    {
        if (horn)
        {
            horn.Play();
        }
        // −5, 5 and 0 are the final yaw angles in degrees for right, left and rear hits.
        ExecuteCrashSimulation(-5);
    }

    public void SetLeftCrash()
    {
        if (horn)
        {
            horn.Play();
        }
        ExecuteCrashSimulation(5);
    }

    public void SetBackCrash()
    {
        ExecuteCrashSimulation(0);
    }

    private void ExecuteCrashSimulation(int finalYRotation)
    {
        // Moves the car to the crash collision layer before the three coroutines start easing
        // rotation, drag and power.
        crashController.SetCrashCarLayer();
        StartCoroutine(CrashRotationSimulator(finalYRotation));
        StartCoroutine(CrashDragSimulator());
        StartCoroutine(CrashPowerSimulator());
        if (crashAnim != null)
        {
            crashAnim.enabled = true;
            crashAnim.SetTrigger("crash");
        }
        lightController.TurnOnFlusher();
    }

    private IEnumerator CrashRotationSimulator(int finalYRotation)
    {
        // Positive yaw steers right. Zero, used for rear hits, steers left.
        if (finalYRotation > 0)
        {
            driveTrain.steerFactor = 1f;
        }
        else
        {
            driveTrain.steerFactor = -1f;
        }
        Quaternion finalRotation = Quaternion.Euler(0, finalYRotation, 0);
        float Angle = Quaternion.Angle(transform.rotation, finalRotation);
        while (Angle > 0.5f)
        {
            // Each frame covers 0.8 × deltaTime of the remaining angle, an exponential approach.
            // The loop stops within 0.5 degrees.
            transform.rotation = Quaternion.Slerp(transform.rotation, finalRotation, 0.8f * Time.deltaTime);
            Angle = Quaternion.Angle(transform.rotation, finalRotation);
            yield return null;
        }
    }

    private IEnumerator CrashDragSimulator()
    {
        // Eases drag toward 2 but stops once it passes 0.8. It exits at once if drag is already
        // that high.
        while (driveTrain.rigidBody.drag < 0.8f)
        {
            driveTrain.rigidBody.drag = Mathf.Lerp(driveTrain.rigidBody.drag, 2f, 0.85f * Time.deltaTime);
            yield return null;
        }
    }

    private IEnumerator CrashPowerSimulator()
    {
        // Power decays by about e^(−0.5t), so going from 1 down to 0.05 takes roughly ln 20 / 0.5
        // ≈ 6 s.
        while (driveTrain.powerFactor > 0.05f)
        {
            driveTrain.powerFactor = Mathf.Lerp(driveTrain.powerFactor, 0f, 0.5f * Time.deltaTime);
            yield return null;
        }
    }

    public IEnumerator SetOpponentMeshRenderer()
    {
        // The returned array includes the root's own transform, so the root layer is set twice.
        Transform[] childs = transform.root.GetComponentsInChildren<Transform>();
        transform.root.gameObject.layer = LayerMask.NameToLayer("CrashedCar");
        foreach (Transform child in childs)
        {
            child.gameObject.layer = LayerMask.NameToLayer("CrashedCar");
        }
        bool active = true;

        // Toggles every mesh renderer every 0.2 s, starting hidden, until isDestroyedObject
        // becomes true.
        while (!isDestroyedObject)
        {
            active = !active;
            if (meshRenderers != null && meshRenderers.Length > 0)
            {
                foreach (MeshRenderer mesh in meshRenderers)
                {
                    mesh.enabled = active;
                }
            }

            yield return new WaitForSeconds(0.2f);
        }
    }
    
    public void StopOpponent()
    {
        StartCoroutine(StopOpponentHandler());
    }

    private IEnumerator StopOpponentHandler()
    {
        // Makes the body kinematic so physics stops moving it, and clears the signal and brake
        // lights.
        Rigidbody rb = transform.GetComponent<Rigidbody>();
        rb.isKinematic = true;
        lightController.TurnOffSignalLight();
        lightController.SetBrakeLight(0f);
        yield return null;
    }

    public void StartOpponent()
    {
        Rigidbody rb = transform.GetComponent<Rigidbody>();
        rb.isKinematic = false;
    }

    private IEnumerator SetCrashedOpponentColliders()
    {
        BoxCollider[] colliders = this.GetComponentsInChildren<BoxCollider>();
        // Waits one frame, then turns off every BoxCollider found on this object and its children.
        yield return null;
        if (colliders != null && colliders.Length > 0)
        {
            foreach (BoxCollider box in colliders)
            {
                box.enabled = false;
            }
        }
    }

    /// <summary>
    /// Bands of (x − 2.3) / 3 map to lanes: x below 2.96 gives 0, 4.46–6.08 gives 1, 7.94–9.5 gives
    /// 2, and 11.0 or more gives 3. For example, x 5.3 gives 1.0, which is lane 1. Positions in the
    /// gaps, such as x 4.0 (0.57), return 404.
    /// </summary>
    public int CalculateLineNumber() 
    {
        float pos = this.transform.position.x;
        float dividedValue = 0f;
        
        pos = pos - 2.3f;
        dividedValue = pos / 3f;
        if(dividedValue < 0.22f){
            return 0;
        }
        else if (dividedValue >= 0.72f && dividedValue < 1.26f)
        {
            return 1;
        }
        else if (dividedValue >= 1.88f && dividedValue < 2.4f)
        {
            return 2;
        }
        else if (dividedValue >= 2.9f)
        {
            return 3;
        }

        return 404;
    }

    private int CalculateLineIndex(Transform trans)
    {
        int line = 0;
        float pos = trans.position.x;
        pos -= 2.3f;
        // The cast truncates pos before the integer division. For example, x 8.72 gives 6.42, then
        // 6, then 6 / 3 = 2.
        line = (int)pos / 3;
        return line;
    }

    internal void SetHittedByPlayer()
    {
        isHittedByPlayer = true;
        // Being hit by the player also puts this car into the crash-blocker state.
        SetCrashedCarParams();
    }

    public bool getHittedByPlayer()
    {
        return isHittedByPlayer;
    }

    internal void SetOpponentCrash()
    {
        if (changeLine)
        {
            // Only a car in the middle of a lane change that is more than 150 ahead of the player
            // is destroyed here. It is destroyed directly, not through OpponentCreator.
            if (playerPos.position.z < (myTransform.position.z - 150f))
            {
                Destroy(this.gameObject);
            }
        }
    }
}
