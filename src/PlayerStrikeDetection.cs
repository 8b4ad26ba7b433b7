/*
 * Detects the player car's collisions and runs the crash sequence. Wall contacts block steering
 * toward the wall. Opponent contacts are judged by closing speed: a hard or head-on hit stops the
 * player, detaches the camera rig so CameraMoveStrike can glide it on, and then either asks
 * SceneLoader to rebuild the car or, in endless mode without a shield, shows the continue prompt.
 * A softer hit only pushes the opponent into a back, left or right crash state.
 * ExecuteReturnPlayerTaskOnNewCar later takes the drivetrain SceneLoader holds and restores
 * control, camera, layers and the running state, while isInCrashExecute and gameEnded keep one
 * crash at a time and stop anything resuming after the game ends.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine.SceneManagement;

/// <summary>
/// detects player crash and do crash tasks
/// </summary>
public class PlayerStrikeDetection : MonoBehaviour {
    public LayerMask rayLayerMask;
    public static PlayerStrikeDetection instance;
    public bool isShieldActive;

    private FinishGameMenu finishGameMenu;

    /// <summary>
    /// player driveTrain
    /// </summary>
    public CarDriveTrain driveTrain;
    public PlayerScore playerScore;

    /// <summary>
    /// for managing crash
    /// </summary>
    private Rigidbody playerRigidBody;
    /// <summary>
    /// strikeNo counts hard crashes, lifeNo counts completed returns to the road, and keyNo counts
    /// returns started through SetReturnPlayer.
    /// </summary>
    public ObscuredInt strikeNo = 0;
    public ObscuredInt lifeNo = 0;
    public ObscuredInt keyNo = 0;
    private IngameMenu menuHandler;
    /// <summary>
    /// for managing crash camera
    /// </summary>
    private Transform playerPos;
    private GameObject mainCamera;
    private CameraMoveStrike cameraMove;
    public bool gameEnded = false;

    private AIController oppController;
    private BoxCollider[] playerColliders;
    private BoxCollider collider1st, collider3rd;

    private LevelController levelController;
    /// <summary>
    /// Time.time when an endless-mode crash opened the continue prompt.
    /// </summary>
    public float crashTime;
    public bool isInCrashExecute;
    /// <summary>
    /// Loop flag for the overlap check in SetCrashedCar_Layer; it stays true while an opponent
    /// still sits over the player.
    /// </summary>
    private bool finded;

    /// <summary>
    /// Makes SetCarCrashed run once; the end-of-game paths also set it so a later SetCarCrashed
    /// call does nothing.
    /// </summary>
    private bool carCrashedSetted = false;
    private GameObject firstPersonParent;

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// Setup is spread over frames, so the score, the view colliders and the level controller are
    /// read one or two frames after other objects have started.
    /// </summary>
    IEnumerator Start() {
        driveTrain = transform.root.GetComponent<CarDriveTrain>();
        yield return null;

        playerScore = PlayerScore.instance;
        yield return null;
        collider1st = CarViewController.instance.collider1st.gameObject.GetComponent<BoxCollider>();
        collider3rd = CarViewController.instance.collider3rd.gameObject.GetComponent<BoxCollider>();
        levelController = LevelController.instance;
        playerRigidBody = GetComponentInChildren<Rigidbody>();
    }

    void OnCollisionExit(Collision c) {
    }

    /// <summary>
    /// stops player car when crashed with the walls and any car that behind player car
    /// </summary>
    /// <param name="c"></param>
    void OnCollisionStay(Collision c) {
        // disable steer when collision happened in walls
        if (c.transform.tag == "Wall" && !gameEnded && driveTrain) {
            // The contact's x relative to the car's centre picks the side: a wall contact to the
            // right blocks steering right, any other contact blocks steering left.
            if (c.contacts[0].point.x > transform.position.x) {
                driveTrain.steerDisable = CarDriveTrain.SteerDisable.right;
            } else {
                driveTrain.steerDisable = CarDriveTrain.SteerDisable.left;
            }
        }
    }

    void OnCollisionEnter(Collision c) {
        // The crash logic runs as a coroutine because it waits frames between steps, so the camera
        // shake below starts before the crash result is known.
        StartCoroutine(ExecuteCollisionEnterTask(c));

        if (c.transform.tag == "Opponent" || c.transform.tag == "Wall") {
            PerlinShake shake = Camera.main.GetComponent<PerlinShake>();
            if (shake && driveTrain != null) {
                // Shake scales with speed and is clamped: at m_speed 30 it lasts 0.5 s at speed
                // 7.5, and at m_speed 48 the 0.8 s and 12 are cut to 0.6 s and 10.
                shake.duration = driveTrain.m_speed / 60;
                shake.duration = Mathf.Clamp(shake.duration, 0, 0.6f);
                shake.speed = driveTrain.m_speed / 4;
                shake.speed = Mathf.Clamp(shake.speed, 0, 10);
                shake.PlayShake();
            }
        }
    }

    private IEnumerator ExecuteCollisionEnterTask(Collision c) {
        // disable steer when collision happened in walls
        CheckWallCollision(c);

        // disable steer when collision happened in car
        if (!isInCrashExecute && c.transform.tag == "Opponent" && !gameEnded) {
            oppController = c.transform.GetComponent<AIController>();
            ObnofenDriveTrain hitDriveTrain = oppController.driveTrain;
            if (!oppController.getHittedByPlayer()) {
                // Closing speed is the player speed minus the opponent speed; a car turned about y
                // (localRotation.y > 0, as the 180 degree oncoming cars are) counts its speed as
                // negative, so it adds up. Same way at 30 and 20 gives 10, a soft hit; 40 against
                // 20 gives 20, which is over 12 and a hard crash. An oncoming car is always a hard
                // crash.
                if (driveTrain.GetSpeed() - (oppController.transform.localRotation.y > 0 ? -Mathf.Abs(hitDriveTrain.GetSpeed()) : Mathf.Abs(hitDriveTrain.GetSpeed())) > 12 ||
                    // if car back crashed add forspeed
                    oppController.transform.localRotation.y > 0) {
                    isInCrashExecute = true;
                    strikeNo++;
                    SharedMenuData.gameSoundController.PlayKnockOut(transform.position);
                    SetCrashedCar_CameraParams();
                    yield return null;
                    SetCrashedCars_MoveParams(c);
                    yield return null;


                    // With a shield, or outside endless mode, the car is rebuilt after a one
                    // second real-time wait; endless without a shield leaves the choice to the
                    // continue prompt.
                    if (StaticValues.gameMode != StaticValues.GameMode.endless || isShieldActive) {
                        StartCoroutine(ReturnPlayer());
                    } else {
                        crashTime = Time.time;
                        Instantiate(GameManager.resourceManager.continueGameAfterCrash);
                        yield return null;
                        SharedMenuData.gameSoundController.PlayAfterCrash();
                    }
                } else {
                    oppController.SetHittedByPlayer();
                    SharedMenuData.gameSoundController.PlayCollision(transform.position);
                    // The opponent is locked against rotation and vertical motion and made very
                    // heavy before the side of the hit is judged.
                    oppController.driveTrain.rigidBody.constraints = RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezePositionY;
                    oppController.driveTrain.rigidBody.mass = 50000;
                    yield return null;
                    Vector3 oppPosition = c.transform.position;

                    Vector3 oppSize = oppController.boxCollider.size;

                    Vector3 carPosition = this.transform.position;
                    Vector3 carSize = levelController.carView == CarViewController.CarView.thirdPerson ? collider3rd.size : collider1st.size;
                    yield return null;
                    Vector3 crashPos = c.contacts[0].point;
                    Vector3 oppPos = c.gameObject.transform.position;

                    Debug.Log("crash: " + crashPos + " car pos: " + carPosition + " car Size: " + carSize + " OppPos: " + oppPos);

                    // Contact inside the player's width (plus 0.1 on each side) and not ahead of
                    // the car's centre by more than 0.05 counts as a back crash and carries no
                    // penalty; any other contact costs a crash penalty and sets a left or right
                    // crash by which side of the player the opponent is on.
                    if (crashPos.x < (carPosition.x + carSize.x / 2 + 0.1f) && (crashPos.x > (carPosition.x - carSize.x / 2 - 0.1f)) &&
                        crashPos.z < (carPosition.z + 0.05f)) {
                        // crash back
                        Debug.Log("OnBeMaZade");
                        oppController.SetBackCrash();
                    } else {
                        playerScore.ApplyCrashPenalty();
                        if (oppPos.x > carPosition.x) {
                            oppController.SetLeftCrash();
                        } else {
                            oppController.SetRightCrash();
                        }
                    }
                    driveTrain.brakeFactor = 1;
                    yield return null;
                }
            }
        }
    }

    private void CheckWallCollision(Collision c) {
        if (c.transform.tag == "Wall" && !gameEnded && driveTrain != null) {
            SharedMenuData.gameSoundController.PlayCollision(transform.position);
            if (c.contacts[0].point.x > transform.position.x) {
                driveTrain.steerDisable = CarDriveTrain.SteerDisable.right;
            } else {
                driveTrain.steerDisable = CarDriveTrain.SteerDisable.left;
            }
        }
    }

    private void SetCrashedCar_CameraParams() {
        playerPos = LevelController.instance.playerPos;
        // Unparenting keeps the world position, so the camera rig stays where it was while
        // CameraMoveStrike moves it forward, easing from the current speed towards 8.33.
        playerPos.SetParent(null, true);
        levelController = LevelController.instance;
        cameraMove = LevelController.instance.cameraMove;

        if (levelController.carView == CarViewController.CarView.firstPerson) {
            levelController.StartCrashVibrateAnim();
            levelController.SetTimeTrailBlackScreen();
        }

        if (cameraMove != null && driveTrain != null) {
            cameraMove.enabled = true;
            cameraMove.StartMoveCamera(driveTrain.GetSpeed(), 8.33f);
        }
    }

    private void SetCrashedCars_MoveParams(Collision c) {
        StopPlayer();

        // The in-game menu gets the same crash flag as this component.
        IngameMenu.instance.isInCrashExecute = true;

        if (oppController == null) {
            // The AIController on the collider's root is the fallback when the one on the hit
            // transform was not found.
            oppController = c.transform.root.GetComponent<AIController>();
        }
        if (oppController) {
            oppController.SetHittedByPlayer();
            oppController.isCrashed = true;
            oppController.StopOpponent();
        }
    }

    /// <summary>
    /// A soft stop leaves the rigidbody dynamic so the car can coast; a hard stop makes it
    /// kinematic at once. Exceptions are caught and ignored, so a failing step ends the stop
    /// without reporting.
    /// </summary>
    public void StopPlayer(bool softStop = false) {
        try {
            StartCoroutine(SetCrashedCar_Layer(true));

            CarController cc = GetComponent<CarController>();
            if (cc != null) {
                cc.enabled = false;
            }

            driveTrain.brakeFactor = 1;
            driveTrain.powerFactor = 0;
            driveTrain.steerFactor = 0;

            if (!softStop && playerRigidBody) {
                playerRigidBody.isKinematic = true;
            }

            StartCoroutine(ReleaseBrakeAfterStop());
        } catch (Exception) { }
    }

    /// <summary>
    /// Polls each frame until speed is at or below 0.5, then makes the body kinematic, also after a
    /// soft stop, and releases brake and power.
    /// </summary>
    IEnumerator ReleaseBrakeAfterStop() {
        while (driveTrain.GetSpeed() > 0.5) {
            yield return null;
        }
        if (playerRigidBody) {
            playerRigidBody.isKinematic = true;
        }
        driveTrain.brakeFactor = 0;
        driveTrain.powerFactor = 0;
    }

    IEnumerator SetCrashedCar_Layer(bool setToCrashedCar) {
        // Going to the crashed layer happens at once over two frames; going back first waits two
        // real seconds, then repeats a box cast until no opponent overlaps the car.
        if (setToCrashedCar) {
            driveTrain.findCrashedCar = true;
            gameObject.layer = LayerMask.NameToLayer("CrashedCar");
            StartCoroutine(ChangeCarLayer(CarViewController.instance.collider1st, "CrashedCar"));
            yield return null;
            StartCoroutine(ChangeCarLayer(CarViewController.instance.collider3rd, "CrashedCar"));
            StartCoroutine(ChangeCarLayer(CarViewController.instance.wheels, "CrashedCar"));
        }

        // don't know why when camera is changing can't find player shield
        else {
            yield return new WaitForSecondsRealtime(2);
            do {
                finded = false;
                Vector3 rayPos = CarViewController.instance.collider3rd.transform.position;
                rayPos.y += 5;
                // The box is half the third-person collider size with a height half-extent of 10,
                // cast from 5 above the car with zero distance, so it only tests what already
                // overlaps the car's footprint.
                Vector3 boxSize = CarViewController.instance.collider3rd.GetComponent<BoxCollider>().size;

                boxSize /= 2;
                boxSize.y = 10;
                RaycastHit[] hits = Physics.BoxCastAll(rayPos, boxSize, transform.forward, Quaternion.Euler(Vector3.zero), 0, LayerMask.GetMask("Opponent"));
                if (hits.Length > 0) {
                    finded = true;
                    // WaitForSeconds counts scaled time, so multiplying by timeScale makes each
                    // retry about 0.1 real seconds even while time is slowed.
                    yield return new WaitForSeconds(0.1f * Time.timeScale);
                }
            } while (finded);
            driveTrain.findCrashedCar = false;
            gameObject.layer = LayerMask.NameToLayer("car");
            StartCoroutine(ChangeCarLayer(CarViewController.instance.collider1st, "car"));
            yield return null;
            StartCoroutine(ChangeCarLayer(CarViewController.instance.collider3rd, "car"));
            StartCoroutine(ChangeCarLayer(CarViewController.instance.wheels, "car"));
        }
    }

    IEnumerator ChangeCarLayer(GameObject baseObject, string layerName) {
        baseObject.layer = LayerMask.NameToLayer(layerName);
        // The child list is taken before the frame wait, so children added during that frame keep
        // their old layer.
        Transform[] childObjects = baseObject.GetComponentsInChildren<Transform>();
        yield return null;
        foreach (Transform child in childObjects) {
            child.gameObject.layer = LayerMask.NameToLayer(layerName);
        }
    }

    public void SetCarCrashed() {
        if (!carCrashedSetted) {
            StartCoroutine(SetCrashedCar_Layer(true));
            SetFinishingGameMenu();
            carCrashedSetted = true;
        }
    }

    public void SetReturnPlayer() {
        // Returns without the one second wait.
        keyNo++;
        StartCoroutine(ReturnPlayer(false));
    }

    private int CalculateLineNumber(GameObject car) {
        int lineNo = 0;
        float xPos = car.transform.position.x;

        xPos -= 2.3f;
        // Lanes start at x 2.3 and are 3 apart: x 8.3 gives (int)6 / 3 = 2, and a right lane at x
        // 11.72 gives (int)9.42 / 3 = 3. Integer division truncates, so x between -0.7 and 5.3
        // falls to lane 0.
        lineNo = (int)(xPos) / 3;
        return lineNo;
    }

    public void SetOpponentMeshRenderer() {
        if (oppController) {
            // for set opponent render for better visualize hitted opponent look
            StartCoroutine(oppController.SetOpponentMeshRenderer());
        }
    }

    private void SetFinishingGameMenu(PlayerScore playerScore = null) {
        // The in-game menu scene is unloaded and the three finish scenes are loaded additively, so
        // the driving scene stays loaded under them.
        gameEnded = true;
        SceneManagerPro.UnloadScene("InGameMenu");
        SceneManagerPro.LoadSceneAsync("TopMenu", LoadSceneMode.Additive);
        SceneManagerPro.LoadSceneAsync("TopMenu_Buttons", LoadSceneMode.Additive);
        SceneManagerPro.LoadSceneAsync("FinishGameMenu", LoadSceneMode.Additive);
    }

    public void EndTimeTrailTime(PlayerScore playerScore) {
        StopPlayer(true);
        carCrashedSetted = true;
        SetFinishingGameMenu(playerScore);
    }

    /// <summary>
    /// The wait is in real time because CameraMoveStrike slows timeScale to 1/1000 once its two
    /// second move ends.
    /// </summary>
    IEnumerator ReturnPlayer(bool needWait = true) {
        if (needWait) {
            yield return new WaitForSecondsRealtime(1);
        }

        if (StaticValues.gameMode == StaticValues.GameMode.career) {
            // In career mode the car is only rebuilt while more than one second of time remains;
            // otherwise the career is marked as having no built car.
            if (!SharedMenuData.activeCareer.timeUp && SharedMenuData.activeCareer.remainTime > 1) {
                SceneLoader.instance.ReBuildPlayerCar(needWait);
            } else {
                SharedMenuData.activeCareer.SetCarNotBuilt();
            }
        } else {
            SceneLoader.instance.ReBuildPlayerCar(needWait);
        }
    }

    public void ExecuteReturnPlayerTaskOnNewCar(bool needWait = true) {
        isInCrashExecute = true;
        if (IngameMenu.instance != null) {
            IngameMenu.instance.isInCrashExecute = true;
        }
        StartCoroutine(ReturnPlayerCarHandler(needWait));
    }

    IEnumerator ReturnPlayerCarHandler(bool needWait = true) {
        // The component works on the new car's drivetrain from here on, and that car starts on the
        // crashed layer.
        driveTrain = SceneLoader.instance.playerDriveTrain;
        yield return null;
        StartCoroutine(SetCrashedCar_Layer(true));
        isInCrashExecute = true;

        if (needWait) {
            yield return new WaitForSecondsRealtime(1);
        } else {
            cameraMove = LevelController.instance.cameraMove;
            // Without the wait, the return holds until the crash camera move has ended, which
            // clears inited after two seconds or when it is disabled.
            while (cameraMove.inited) {
                yield return null;
            }
        }

        yield return null;

        if (!gameEnded) {
            // enable the car control
            CarController cc = GetComponent<CarController>();
            if (cc != null) {
                cc.enabled = true;
            }
            Rigidbody rb = SceneLoader.instance.player.GetComponent<Rigidbody>();
            if (rb) {
                rb.isKinematic = false;
            }

            if (levelController == null) {
                levelController = LevelController.instance;
            }

            CarViewController.instance.StartCrashCarView();
            // Layer restore runs in the background, so the car drives off at 8.33 along its
            // forward before opponents can collide with it again.
            StartCoroutine(SetCrashedCar_Layer(false));
            rb.velocity = transform.forward * 8.33f;
        }

        if (cameraMove == null) {
            cameraMove = levelController.cameraMove;
        }

        cameraMove.StopAllCoroutines();
        cameraMove.enabled = false;
        yield return null;

        playerPos = SceneLoader.instance.playerCarPosition.transform;
        Vector3 newPos = playerPos.position;
        newPos.y += 0.05f;
        transform.position = newPos;
        // The camera rig, detached at the crash, is moved with the car to the spawn point raised
        // by 0.05 and parented back at local zero.
        playerPos.SetParent(transform, true);
        playerPos.localPosition = Vector3.zero;

        yield return null;

        if (StaticValues.gameMode == StaticValues.GameMode.endless) {
            IngameMenu.instance.ShowCounter();
        } else {
            if (StaticValues.isGameRunning) {
                // Outside endless mode, a running game returns to normal time here, undoing the
                // slow-down left by the crash camera.
                Time.timeScale = 1;
            }
        }

        Debug.Log("Bargashitm ke");

        if (levelController.carView == CarViewController.CarView.firstPerson) {
            levelController.firstPersonCameraPosition.localPosition = Vector3.zero;
        }

        gameObject.SetActive(true);

        yield return null;
        // end
        isInCrashExecute = false;
        if (IngameMenu.instance != null) {
            IngameMenu.instance.isInCrashExecute = false;
        }

        SharedMenuData.gameSoundController.PlayAfterCrashResume();

        if (!gameEnded) {
            if (LevelController.instance.blackScreenActived) {
                LevelController.instance.HideBlackScreen();
            }

            // Only a return that reaches the road while the game is still on counts as a life.
            lifeNo++;

            if (driveTrain == null) {
                driveTrain = SceneLoader.instance.playerDriveTrain;
            }


            if (StaticValues.gameMode == StaticValues.GameMode.career || StaticValues.gameMode == StaticValues.GameMode.dailyBonus) {
                // In career and daily bonus modes a set carNotBuilt flag is cleared without
                // resuming the game; only when it is clear does the game run again.
                if (SharedMenuData.activeCareer.carNotBuilt) {
                    SharedMenuData.activeCareer.carNotBuilt = false;
                } else {
                    StaticValues.isGameRunning = true;
                }
            }
            if (StaticValues.gameMode == StaticValues.GameMode.freeRide || StaticValues.gameMode == StaticValues.GameMode.timeTrail) {
                StaticValues.isGameRunning = true;
            }

            driveTrain.findCrashedCar = false;
        }
    }

    public void SetCareerFinished() {
        // gameEnded is set before stopping, so later collisions and a pending return leave the car
        // stopped; this and SetCareerTimeUp follow the same steps.
        gameEnded = true;
        StopPlayer(true);
        carCrashedSetted = true;
        SetFinishingGameMenu(playerScore);
    }
    public void SetCareerTimeUp() {
        gameEnded = true;
        StopPlayer(true);
        carCrashedSetted = true;
        SetFinishingGameMenu(playerScore);
    }
}
