/*
 * Runs an in-game driving tutorial as a state machine over TrainingType. Each frame Update
 * dispatches on trainType to an Execute method. On its first call that method shows the step
 * through InitializeTrainTask, and later calls poll the drive train or player score until the
 * step's goal is met. CompletedTrainTask plays the tick-and-hide sequence in DeactiveTraining,
 * then moves to the step's nextTrainType, or straight to TrainingFinished when autoTraining is
 * off. The step methods share the isTrainInitialized and isTrainCompleted flags, which are reset
 * together whenever the step changes. The final step waits for active opponents to clear, steers
 * the car into a lane band, brakes it to a stop and plays a closing animation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class InGameTutorial : MonoBehaviour {

    /// <summary>
    /// When true, a completed step advances to its nextTrainType; when false, completing a step
    /// jumps straight to TrainingFinished.
    /// </summary>
    public bool autoTraining = true;
    private Transform playerPos;
    private CarDriveTrain driveTrain;
    public LevelController levelController;
    public PlayerScore playerScore;
    public OpponentCreator opponentCreator;

    public GameObject editProfile;
    public GameObject blockChangeView;

    /// <summary>
    /// Per-step configuration, found by GetTrain through trainType. gameObject and UIGameObject are
    /// switched on when the step is shown, and tick is visible during the hide pause.
    /// </summary>
    [System.Serializable]
    public class TrainParam
    {
        public TrainingType trainType;
        public GameObject gameObject;
        public GameObject UIGameObject;
        public Animator uiAnim;
        public Animator descriptionAnim;
        public GameObject tick;
        /// <summary>
        /// Total seconds of the hide pause in DeactiveTraining, split in two halves; for example 2
        /// gives 1 s with the tick before HideDescription fires, then 1 s more before the step is
        /// turned off.
        /// </summary>
        public float waitBeforeNextTraining;
        /// <summary>
        /// Read by CompletedTrainTaskHandler only when autoTraining is true, and read
        /// unconditionally by the first-person shortcut in ExecuteChangeCamera.
        /// </summary>
        public TrainingType nextTrainType;

    }

    /// <summary>
    /// trainType is the step that should run and selectedTrainType is the step actually running;
    /// internal transitions set both together, so a mismatch means trainType was changed from
    /// outside.
    /// </summary>
    [Header("Train Property")]
    public TrainingType trainType;
    /// <summary>
    /// A step type with no entry here leaves currentTrain null, and Update then does nothing each
    /// frame.
    /// </summary>
    public TrainParam[] trains;
    public enum TrainingType 
    {
        Gas,
        Brake,
        Steering,
        ChangeView,
        HighSpeed,
        NearMiss,
        TrainingFinished
    }
    

    
    /// <summary>
    /// isTrainInitialized gates each step's one-time setup; isTrainCompleted stops polling once
    /// completion has started, so completion is not triggered again while the hide sequence runs.
    /// </summary>
    private bool isTrainInitialized;
    private bool isTrainCompleted;
    /// <summary>
    /// Set while ForceDeactiveTraining runs, so Update starts it only once per outside change.
    /// </summary>
    private bool trainChangeDetected;
    /// <summary>
    /// Stays false for the first 2 seconds of Start, which keeps Update idle during that time.
    /// </summary>
    private bool inited;

    /// <summary>
    /// currentTrain is the step being executed; selectedTrain is the one last shown by
    /// InitializeTrainTask, and is the one ForceDeactiveTraining hides.
    /// </summary>
    private TrainParam currentTrain;
    private TrainParam selectedTrain;
    private TrainingType selectedTrainType;
    
   
    /// <summary>
    /// Keeps the HighSpeed check off until the slow-down and setup have finished.
    /// </summary>
    bool speedSetted;
    float gasTime;
    Image gasDown;
    Image gasUp;
    float brakeTime;
    Image brakeDown;
    Image brakeUp;
    /// <summary>
    /// Counts how often the steering target was reached; the second time completes the Steering
    /// step.
    /// </summary>
    int steerNo;
    bool isRightDirection;
    CarViewController.CarView carView;
    /// <summary>
    /// Counts entries into the ChangeView step and is never reset, which is how the first pass is
    /// told apart from the second.
    /// </summary>
    int changeViewNo;
    /// <summary>
    /// Snapshot of playerScore.nearMissCount taken at setup; any later increase completes the
    /// NearMiss step.
    /// </summary>
    int nearMissCount;
    



    /// <summary>
    /// Reads the three controllers from the object tagged LevelController. opponentCreator must
    /// come from there or from the Inspector, because it is used even when the tag is not found.
    /// maxOpponentNo starts at 0; the NearMiss step raises it to 5 and the finished step sets it
    /// back to 0.
    /// </summary>
    void Awake()
    {
        GameObject levelControllerObject = GameObject.FindGameObjectWithTag("LevelController");
        if (levelControllerObject != null)
        {
            levelController = levelControllerObject.GetComponent<LevelController>();
            playerScore = levelControllerObject.GetComponent<PlayerScore>();
            opponentCreator = levelControllerObject.GetComponent<OpponentCreator>();
        }

        opponentCreator.maxOpponentNo = 0;
    }

    /// <summary>
    /// Caches the player transform and drive train, and marks the Inspector-chosen trainType as
    /// selected so Update does not treat it as an outside change; the 2 second wait delays the
    /// first step.
    /// </summary>
    IEnumerator Start()
    {
        playerPos = GameObject.FindGameObjectWithTag("PlayerPosition").transform;
        driveTrain = SceneLoader.instance.playerDriveTrain;

        selectedTrainType = trainType;        
        currentTrain = GetTrain(trainType);
        yield return new WaitForSeconds(2f);
        inited = true;
    }

    void Update()
    {
        if (!inited)
            return;

        // On an outside change, stop running steps, hide the last shown step once, and let
        // ForceDeactiveTraining switch to the new type.
        if (trainType != selectedTrainType)
        {
            if (!trainChangeDetected)
            {
                trainChangeDetected = true;
                StartCoroutine(ForceDeactiveTraining(selectedTrain));            
            }
            return;
        }

        if (currentTrain == null)
            return;

        // ChangeView and HighSpeed are coroutines started again every frame; each run checks
        // isTrainInitialized to decide whether its setup is still needed.
        switch (trainType)
        {
            case TrainingType.Gas:                
                ExecuteGasTraining();
                break;
            case TrainingType.Brake:
               ExecuteBrakeTraining();
                break;
            case TrainingType.Steering:
                ExecuteSteeringTraining();                
                break;
            case TrainingType.ChangeView:
                StartCoroutine(ExecuteChangeCamera());              
                break;
            case TrainingType.NearMiss:
                ExecuteNearMissTraining();             
                break;
            case TrainingType.HighSpeed:                
                StartCoroutine(ExecuteHighSpeedTraining());                                
                break;
            case TrainingType.TrainingFinished:
                ExecuteTrainingFinishedTask();
                break;

        }
      

    }

    /// <summary>
    /// On its first call this method sets maxOpponentNo to 0 and records this step as selected.
    /// After that, each frame it waits until no opponents are active, then starts the closing
    /// sequence once.
    /// </summary>
    private void ExecuteTrainingFinishedTask()
    {
        if (!isTrainInitialized)
        {
            opponentCreator.maxOpponentNo = 0;
            selectedTrain = currentTrain;
            selectedTrainType = currentTrain.trainType;
            isTrainInitialized = true;
        }

        if (!isTrainCompleted)
        {
            if (opponentCreator.GetActiveOpponenetNo() == 0)
            {
                isTrainCompleted = true; 
                StartCoroutine(ExecuteAfterFinishTrainingTask());              
            }
        }

    }

    /// <summary>
    /// Closing sequence, in order: force the third-person view, wait for the gate zone, take away
    /// touch control and the in-game menu, steer into the lane band, brake to a stop, play the
    /// camera animation and finally re-activate this step's gameObject.
    /// </summary>
    IEnumerator ExecuteAfterFinishTrainingTask()
    {
        //Change View
        if (levelController.carView == CarViewController.CarView.firstPerson)
        {
            levelController.ChangeView();
        }

        //Wait till 100 meter before tunle gate      
        float pos;
        // z modulo 600 repeats every 600 units, and the loop ends once that remainder lies between
        // 100 and 500; for example z = 1330 gives 130 and stops, while z = 1250 gives 50 and keeps
        // waiting.
        do
        {
            pos = playerPos.position.z % 600f;          
            yield return null;
        } while (pos < 100 || pos>500);

       
        //player Controller disable
        playerPos.root.GetComponent<TouchUserController>().enabled = false;

        //Inout manu
        SceneManagerPro.UnloadScene("InGameMenu");
        //steer car
        float lineNumber;
        // Steers at half strength toward the band 1.26 to 1.88 from whichever side the lane number
        // lies, for example -0.5 at 2.1. It re-reads the lane number every frame and keeps the
        // last steerFactor until the loop exits.
        do
        {
            lineNumber = playerScore.CalculateOrginalLineNumber();            
            if (lineNumber < 1.26f)
            {
                driveTrain.steerFactor = 0.5f;
            }
            else if (lineNumber > 1.88f)
            {
                driveTrain.steerFactor = -0.5f;
            }
            yield return null;

            



        } while (lineNumber < 1.26f || lineNumber > 1.88f);


        // The race is over, so CarDriveTrain's floor speed no longer keeps the car from stopping.
        StaticValues.isGameRunning = false;
        // Full brake, no power and straight wheels, then wait until GetSpeed is no longer
        // positive.
        driveTrain.brakeFactor = 1f;
        driveTrain.powerFactor = 0;
        driveTrain.steerFactor = 0;

        while (driveTrain.GetSpeed() > 0)
        {
            yield return null;
        }

        //Start After Tutorial Animation
        levelController.camera3rd.GetComponentInChildren<Animator>().SetTrigger("ShowAnim");

        // Gives the closing animation 3.5 seconds before the step's gameObject is shown.
        yield return new WaitForSeconds(3.5f);

        //Active Game Controllers   
        currentTrain.gameObject.SetActive(true);
       
       
    }


    /// <summary>
    /// Button handler; the work is done in OK_Handler so it can wait for the UI animation.
    /// </summary>
    public void btnOK_Click()
    {       
        StartCoroutine(OK_Handler());  
    }

    /// <summary>
    /// Plays a click and triggers the step UI's deactive animation. After 0.25 s it destroys
    /// currentTrain.gameObject and instantiates the editProfile prefab.
    /// </summary>
    IEnumerator OK_Handler()
    {       
        SharedMenuData.gameSoundController.PlayClick2();       
        currentTrain.uiAnim.SetTrigger("deactive");

        yield return new WaitForSeconds(0.25f);
        Destroy(currentTrain.gameObject);
        Instantiate(editProfile);               
    }

    /// <summary>
    /// The first run slows the car to 70 km/h or less if it is above 80 km/h, then shows the step;
    /// later runs complete it once speed exceeds 100 km/h. GetSpeed is scaled by 3.6, so 28 reads
    /// as 100.8 and completes the step.
    /// </summary>
    IEnumerator ExecuteHighSpeedTraining()
    {
        if (!isTrainInitialized)
        {
            isTrainInitialized = true;
            speedSetted = false;
            if (driveTrain.GetSpeed() * 3.6f > 80)
            {
                yield return StartCoroutine(SpeedDownCar());
            }
            InitializeTrainTask(currentTrain);
            speedSetted = true;
        }
                
        if (speedSetted && !isTrainCompleted)
        {
            if (driveTrain.GetSpeed() * 3.6f > 100f)
            {                             
                CompletedTrainTask(currentTrain);

            }
        }

    }
    /// <summary>
    /// Takes touch control away, cuts power and brakes at half strength until speed drops to 70
    /// km/h or less, then gives touch control back.
    /// </summary>
    IEnumerator SpeedDownCar()
    {
        playerPos.root.GetComponent<TouchUserController>().enabled = false;             
        driveTrain.powerFactor = 0f;
        driveTrain.brakeFactor = 0.5f;        
        while (driveTrain.GetSpeed() * 3.6f > 70f)
        {           
            yield return null;
        }

        playerPos.root.GetComponent<TouchUserController>().enabled = true;       

    }

    /// <summary>
    /// On the first call it finds the released and pressed images under the step UI by child path.
    /// While powerFactor is positive it shows the pressed image and adds to gasTime, and the step
    /// completes after more than 2 s of gas at a speed above 17. Letting go swaps the images back
    /// but keeps gasTime, so the 2 s can come from several presses.
    /// </summary>
    public void ExecuteGasTraining()
    {
        if (!isTrainInitialized)
        {
            gasUp = currentTrain.UIGameObject.transform.FindChild("background").GetComponent<Image>();
            gasDown = currentTrain.UIGameObject.transform.FindChild("background/Image").GetComponent<Image>();
            gasUp.enabled = true;
            gasDown.enabled = false;
            gasTime = 0f;

            InitializeTrainTask(currentTrain);
            isTrainInitialized = true;
        }

        if (!isTrainCompleted)
        {
            if (driveTrain.powerFactor > 0)
            {
                gasUp.enabled = false;
                gasDown.enabled = true;

                gasTime += Time.deltaTime;
                if (gasTime > 2f && driveTrain.GetSpeed() > 17f)
                {
                    CompletedTrainTask(currentTrain);                   
                }
            }
            else
            {
                gasUp.enabled = true;
                gasDown.enabled = false;
            }
        }
    }

    /// <summary>
    /// Follows the gas step's pattern with brakeFactor: more than 0.5 s of accumulated braking
    /// while speed is below 10 completes the step.
    /// </summary>
    public void ExecuteBrakeTraining()
    {
        if (!isTrainInitialized)
        {
            brakeUp = currentTrain.UIGameObject.transform.FindChild("background").GetComponent<Image>();
            brakeDown = currentTrain.UIGameObject.transform.FindChild("background/Image").GetComponent<Image>();
            brakeUp.enabled = true;
            brakeDown.enabled = false;            
            brakeTime = 0f;

            InitializeTrainTask(currentTrain);
            isTrainInitialized = true;
        }

        if (!isTrainCompleted)
        {
            if (driveTrain.brakeFactor > 0)
            {
                brakeUp.enabled = false;
                brakeDown.enabled = true;

                brakeTime += Time.deltaTime;
                if (brakeTime > 0.5f && driveTrain.GetSpeed() < 10f)
                {
                    CompletedTrainTask(currentTrain);
                }
            }
            else
            {
                brakeUp.enabled = true;
                brakeDown.enabled = false;
            }
        }
    }

    /// <summary>
    /// Setup picks the target side from the current lane number. Below 1.26 it aims right and needs
    /// 1.86 or more; otherwise it aims left and needs to drop below 1.26. It rebuilds the
    /// description text with the chosen side word and leaves steering unrestricted.
    /// </summary>
    public void ExecuteSteeringTraining()
    {
        if (!isTrainInitialized)
        {
          
            string side;
            if (playerScore.CalculateOrginalLineNumber() < 1.26f)
            {
                isRightDirection = true;
                side = "راست";
            }
            else
            {
                side = "چپ";
                isRightDirection = false;
            }
            currentTrain.descriptionAnim.gameObject.GetComponentInChildren<PersianText>().SetPersianText("گوشی را به " + side + " بچرخان و به سمت " + side + " جاده برو");
                       
            InitializeTrainTask(currentTrain);
            isTrainInitialized = true;
            driveTrain.steerDisable = CarDriveTrain.SteerDisable.none;

        }

        if (!isTrainCompleted)
        {
            // Reaching the target blocks steering back toward the starting side and passes the
            // updated count to ExecuteSteeringTaskFinished.
            if (isRightDirection && playerScore.CalculateOrginalLineNumber() >= 1.86f)
            {
                steerNo++;
                driveTrain.steerDisable = CarDriveTrain.SteerDisable.left;
                StartCoroutine(ExecuteSteeringTaskFinished(steerNo));
                
            }
            else if (!isRightDirection && playerScore.CalculateLineNumber() < 1.26f)
            {
                driveTrain.steerDisable = CarDriveTrain.SteerDisable.right;
                steerNo++;               
                StartCoroutine(ExecuteSteeringTaskFinished(steerNo));
            }
        }
    }
   
    /// <summary>
    /// On the first entry, if the view is already first person, the step is skipped to
    /// nextTrainType. On the second entry, if the view is already third person, it is skipped to
    /// HighSpeed and view changes are blocked. Otherwise the current view is recorded and the step
    /// is shown, with a different description on the second entry.
    /// </summary>
    public IEnumerator ExecuteChangeCamera()
    {
        if (!isTrainInitialized)
        {
            changeViewNo++;

            carView = levelController.carView;

            if (changeViewNo == 1 && carView == CarViewController.CarView.firstPerson)
            {
                this.trainType = currentTrain.nextTrainType;
                selectedTrainType = trainType;
                currentTrain = GetTrain(trainType);
                yield return null;
            }
           else  if (changeViewNo == 2 && carView==CarViewController.CarView.thirdPerson)
            {
                trainType = TrainingType.HighSpeed;
                selectedTrainType = trainType;                
                currentTrain = GetTrain(trainType);
                blockChangeView.SetActive(true);
                yield return null;
            }
            else
            {
                if(changeViewNo==2)
                {
                    currentTrain.descriptionAnim.gameObject.GetComponentInChildren<PersianText>().SetPersianText("برای برگشتن به نمای بیرونی روی دوربین کلیک کن");
                }
                InitializeTrainTask(currentTrain);
                isTrainInitialized = true;
            }


        }
        // A view that differs from the recorded one ends the step. The first pass uses normal
        // completion; the second blocks further view changes and moves to HighSpeed, or to
        // TrainingFinished when autoTraining is off.
        if (isTrainInitialized && !isTrainCompleted && carView != levelController.carView)
        {

            if (changeViewNo == 2)
            {
                isTrainCompleted = true;
                blockChangeView.SetActive(true);

                yield return StartCoroutine(DeactiveTraining(currentTrain));

                if (autoTraining)
                {
                    trainType = TrainingType.HighSpeed;
                }
                else
                {
                    trainType = TrainingType.TrainingFinished;
                }
               
                selectedTrainType = trainType;
                
                currentTrain = GetTrain(trainType);
                

                isTrainInitialized = false;
                isTrainCompleted = false;

            }
            else
            {
                CompletedTrainTask(currentTrain);
            }
        }
    }

    /// <summary>
    /// The first success hides the step and restarts Steering with cleared flags, so setup picks
    /// the opposite side from the new lane. The second success completes the step normally and
    /// frees steering.
    /// </summary>
    private IEnumerator ExecuteSteeringTaskFinished(int steerNo)
    {
        if (steerNo == 2)
        {            
            CompletedTrainTask(currentTrain);
            driveTrain.steerDisable = CarDriveTrain.SteerDisable.none;            
        }
        else
        {
            isTrainCompleted = true;
            yield return StartCoroutine(DeactiveTraining(currentTrain));
            this.trainType = TrainingType.Steering;
            selectedTrainType = trainType;
            
            isTrainInitialized = false;
            isTrainCompleted = false;
        }
             


    }

    /// <summary>
    /// Raises maxOpponentNo from 0 to 5 for the duration of this step.
    /// </summary>
    private void ExecuteNearMissTraining()
    {
        if (!isTrainInitialized)
        {
            opponentCreator.maxOpponentNo = 5;
            nearMissCount = (int)playerScore.nearMissCount;
            InitializeTrainTask(currentTrain);
            isTrainInitialized = true;
        }

        if (!isTrainCompleted)
        {
            if (nearMissCount < (int)playerScore.nearMissCount)
            {
                CompletedTrainTask(currentTrain);
            }
        }

    }

    /// <summary>
    /// Records the step as selected, activates its objects, and fires ShowDescription plus a UI
    /// trigger made from GetAnimatorTriggerName and "Training", for example SteeringTraining or
    /// DefaultTraining.
    /// </summary>
    private void InitializeTrainTask(TrainParam trainData)
    {
        selectedTrain = trainData;
        selectedTrainType = trainData.trainType;

        trainData.gameObject.SetActive(true);
        trainData.UIGameObject.SetActive(true);
        trainData.descriptionAnim.SetTrigger("ShowDescription");       
        trainData.uiAnim.SetTrigger(GetAnimatorTriggerName(trainData.trainType)+"Training");
        
    }

    private string GetAnimatorTriggerName(TrainingType type)
    {
        if (type == TrainingType.Steering)
            return "Steering";
        if (type == TrainingType.NearMiss)
            return "NearMiss";
        else return "Default";
    }

    private void CompletedTrainTask(TrainParam trainData)
    {
        StartCoroutine(CompletedTrainTaskHandler(trainData));
    }

    /// <summary>
    /// Sets isTrainCompleted before its first yield, so the polling method stops calling it in
    /// later frames. After the hide sequence it picks the next step, sets both type fields together
    /// so Update sees no outside change, and clears the flags for the next step's setup.
    /// </summary>
    private IEnumerator CompletedTrainTaskHandler(TrainParam trainData)
    {
        isTrainCompleted = true;
        yield return StartCoroutine(DeactiveTraining(trainData));
        
        if (autoTraining)
        {
            trainType = trainData.nextTrainType;
        }
        else
        {
            trainType = TrainingType.TrainingFinished;
        }
       
        selectedTrainType = trainType;        
        currentTrain = GetTrain(trainType);        

        isTrainInitialized = false;
        isTrainCompleted = false;
       

    }

    /// <summary>
    /// Hides the last shown step unless the running type is TrainingFinished, then switches
    /// currentTrain to the new trainType with cleared flags and re-arms change detection.
    /// </summary>
    private IEnumerator ForceDeactiveTraining(TrainParam trainData)
    {
        if (selectedTrainType != TrainingType.TrainingFinished)
            yield return StartCoroutine(DeactiveTraining(trainData));

        isTrainInitialized = false;
        isTrainCompleted = false;
       
        selectedTrainType = trainType;
        currentTrain = GetTrain(trainType);

        trainChangeDetected = false;

    }


    /// <summary>
    /// Plays a click, swaps the step UI for the tick, fires HideDescription halfway through the
    /// pause, and turns off the tick and the step object at the end.
    /// </summary>
    private IEnumerator DeactiveTraining(TrainParam trainData)
    {
        SharedMenuData.gameSoundController.PlayClick1();       
        trainData.UIGameObject.SetActive(false);
        trainData.tick.SetActive(true);
        yield return new WaitForSeconds(trainData.waitBeforeNextTraining / 2f);
        trainData.descriptionAnim.SetTrigger("HideDescription");
        yield return new WaitForSeconds(trainData.waitBeforeNextTraining / 2f);
        trainData.tick.SetActive(false);
        trainData.gameObject.SetActive(false);

    }

    /// <summary>
    /// Linear search that returns the first TrainParam with a matching trainType, or null when
    /// there is none.
    /// </summary>
    private TrainParam GetTrain(TrainingType type)
    {
        foreach (var train in trains)
        {
            if (train.trainType == type)
                return train;
        }
        return null;
    }

}
