/*
 * Runs a timed career mission. Once the player's score object appears, it counts down a time
 * limit. When time runs out it all but pauses the game and offers a continue. It loads and saves
 * per-career progress through ExecDbQuery keys built from the career name. Subclasses override
 * Update to track their own goal, set careerState when the goal is met, and then call
 * SetCareerCompleted, which saves once and hands off to PlayerStrikeDetection. The number parsed
 * from the object name ties the career to the unlocked count in StaticValues and to the
 * CareerToPlay PlayerPrefs entry.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using UnityEngine;
[ExecuteInEditMode]
public class CareerBase : MonoBehaviour {
    
    protected PlayerScore playerScore;
    protected string careerName;
    [HideInInspector]
    public ObscuredInt careerNumber;
    protected bool dataSetted;
    protected CareerType careerType;
    [HideInInspector]
    public CareerState careerState;
    [HideInInspector]
    public CareerState lastCareerState;
    [HideInInspector]
    public CareerProgressType progressType;
    [HideInInspector]
    public bool careerSaved;
    [HideInInspector]
    public ObscuredFloat remainTime;
    [HideInInspector]
    public bool timeUp;
    public bool isDailyBonusCareer;
    [Header("▼ Career Description Property")]
    public string careerDescription;
    public bool carNotBuilt;
    [Header("▼ Career Map")]
    public SceneLoading.Map map;
    public SceneLoading.Light light;
    public StaticValues.GameModeDirection direction;
    [Space(10)]

    public ObscuredInt xpPrize;
    public ObscuredInt coinPrize;
    public ObscuredInt keyPrize;
    [Header("▼ Career Property")]
    public ObscuredInt powerRequired;
    [Space(10)]
    public ObscuredFloat careerTime;
    public ObscuredFloat bonusTime;
    [HideInInspector]
    public float maxCareerTime;
    [HideInInspector]
    public ObscuredFloat highScore = 0;

    [Header("▼ Obnofen Property")]
    [Range(0,2)]
    public float leftSideDensity = 1;
    [Range(0,2)]
    public float rightSideDensity = 1;
    [Range(0,2)]
    public float obnofenSpeed = 1;

    [Header("▼ Career Prize Property")]
    public ObscuredFloat nearMissPrizeTime = 0.1f;
    [HideInInspector]
    public ObscuredInt timeUpNo = 0;
    private float lastLeftDensity = 1;
    private float lastRightDensity = 1;
    /// <summary>
    /// Time.time when the player score was found. The countdown waits timeBeforeTimerStart seconds
    /// after this.
    /// </summary>
    private float startTime;
    private bool started;

    [HideInInspector]
    public string bonusDescription
    {
        get { return bonusTime.ToString("F0") + " ثانیه مرحله رو زودتر انجام بده"; } 
    }

    /// <summary>
    /// Acts only in play mode, since the component also runs in the editor. It resets the timer to
    /// careerTime and names normal careers from the object name; subclasses then append a suffix
    /// and load data.
    /// </summary>
    protected virtual void Start() {
        if (Application.isPlaying) {
            maxCareerTime = careerTime;
            remainTime = careerTime;
                if (!isDailyBonusCareer) {
                    SetCareerName();
                }
        }
    }

    private void OnEnable() {
            // The first enable comes before Start names the career (Start loads it then); a daily
            // bonus career keeps no name.
            if (careerName != null || isDailyBonusCareer) {
                LoadCareerData();
            }
    }

    /// <summary>
    /// Does nothing once time is up or a result is set. Otherwise it works in three phases across
    /// frames: find the player score and reset the timer, wait timeBeforeTimerStart seconds, then
    /// subtract Time.deltaTime every frame until remainTime reaches zero.
    /// </summary>
    public virtual void Update() {
        if (Application.isPlaying) {
            if (timeUp || careerState != CareerState.notCompleted) {
                return;
            }

            if (playerScore == null) {
                FindPlayerScore();
                if (playerScore != null) {
                    remainTime = careerTime;
                    startTime = Time.time;
                    // Subclass hook for setup at the start of the run, e.g. CareerDistance places
                    // its check points here.
                    ExecutePlayerScoreFound();
                    if (!isDailyBonusCareer) {
                        // Remembers this career so LoadCareerData can reselect it in the career
                        // menu later.
                        PlayerPrefs.SetInt("CareerToPlay", careerNumber);
                    }
                }
            }
            else if (!started) {
                if (Time.time - startTime > CareerManager.instance.timeBeforeTimerStart) {
                    started = true;
                }
            }
            else {
                remainTime -= Time.deltaTime;
                if (remainTime <= 0) {
                    // This flag stops the countdown and the subclass goal tracking; only
                    // CareerContinuedHandler or ReloadData clears it.
                    timeUp = true;
                    CareerTimeUpTasks();
                }
            }
        }
    }

    public virtual void ExecutePlayerScoreFound() {
    }

    void CareerTimeUpTasks() {
        // A near-zero time scale all but freezes the scene while the continue prompt is up. The
        // waits in CareerContinuedHandler use real time, so they still run.
        Time.timeScale = 0.00001f;
        Instantiate(GameManager.resourceManager.continueGameAfterTimeUp);
    }

    public void SetCareerContinued() {
        StartCoroutine(CareerContinuedHandler());
    }

    /// <summary>
    /// Shows the counter and continue UI and waits 3.5 real seconds in total. If the car was marked
    /// not built, it rebuilds the car between the waits. It then adds 10 seconds and clears timeUp
    /// so Update resumes the countdown.
    /// </summary>
    IEnumerator CareerContinuedHandler() {
        IngameMenu.instance.ShowCounter();
        IngameMenu.instance.ShowContinueGameAfterCareerTimeUp();

        yield return new WaitForSecondsRealtime(2);

        if (carNotBuilt) {
            SceneLoader.instance.ReBuildPlayerCar(true);
        }

        yield return new WaitForSecondsRealtime(1.5f);

        timeUpNo++;
        remainTime += 10;
        timeUp = false;
    }

    /// <summary>
    /// Ends a timed-out run as failed: it restores normal time scale, sets the failed state, lets
    /// subclasses react, then notifies PlayerStrikeDetection.
    /// </summary>
    public void SetCareerFinished() {
        Time.timeScale = 1;
        careerState = CareerState.failed;
        ExecuteTimeUpTasks();
        PlayerStrikeDetection.instance.SetCareerTimeUp();
    }

    public virtual void ExecuteTimeUpTasks() {

    }

    public void SetCareerName() {
        careerName = name;
        string[] split = careerName.Split('_');
        // Takes the number after the last underscore, e.g. a name ending in "_12" gives 12.
        // int.Parse throws if that part is not a number.
        careerNumber = int.Parse(split[split.Length - 1]);
    }

    /// <summary>
    /// Normal careers read their stored light, state and high score under keys prefixed with
    /// careerName. Because of this, the subclass suffix must already be on the name when this runs.
    /// </summary>
    protected virtual void LoadCareerData() {
        if (Application.isPlaying) {
            if (!isDailyBonusCareer) {
                // A random light is resolved once and stored, so later loads reuse it. The fresh
                // random pick is only the default used when nothing is stored yet.
                if (light == SceneLoading.Light.random) {
                    light = (SceneLoading.Light)int.Parse(ExecDbQuery.GetString("I", careerName + "_light",
    ((int)SceneLoading.GetRandomLight()).ToString()));
                    ExecDbQuery.InsertOrUpdateCareer(careerName + "_light", ((int)light).ToString());
                }
                lastCareerState = (CareerState)int.Parse(ExecDbQuery.GetString("I", careerName + "_careerState", 0.ToString()));
                highScore = float.Parse(ExecDbQuery.GetString("I", careerName + "_highScore", "0"));
                // The career to select defaults to the next one after the unlocked count, unless
                // CareerToPlay was saved.
                int no = StaticValues.careerNumber + 1;
                if (PlayerPrefs.HasKey("CareerToPlay")) {
                    no = PlayerPrefs.GetInt("CareerToPlay", 1);
                }
                if (no == careerNumber && CareerMenu.instance != null) {
                    CareerMenu.instance.SetSelectedCareer(this);
                }
            }
            else {
                // Daily bonus careers store nothing and resolve a random light and map again on
                // every load.
                if (light == SceneLoading.Light.random) {
                    light = SceneLoading.GetRandomLight();
                }
                if (map == SceneLoading.Map.random) {
                    map = SceneLoading.GetRandomMap();
                }
            }
        }
    }

    protected virtual void SaveCareerData() {
        if (!isDailyBonusCareer) {
            // The state is written only when it beats the stored one, so a failed replay of a
            // completed career leaves completed stored.
            if (careerState > lastCareerState) {
                ExecDbQuery.InsertOrUpdateCareer(careerName + "_careerState", ((int)careerState).ToString());
            }

            if ((int)careerState > (int)CareerState.failed) {
                // Unlocking happens only when this is the first career not yet unlocked; replaying
                // an earlier career leaves the count alone.
                if (StaticValues.careerNumber + 1 == careerNumber) {
                    StaticValues.careerNumber++;
                    StaticValues.UpdateData("m5", careerNumber.ToString());
                }
                PlayerPrefs.SetInt("CareerToPlay", careerNumber + 1);
                if ((float)playerScore.score > (float)highScore) {
                    highScore = playerScore.score;
                    ExecDbQuery.InsertOrUpdateCareer(careerName + "_highScore", highScore.ToString());
                }
            }
        }
    }

    public void FindPlayerScore() {
        playerScore = PlayerScore.instance;
    }

    /// <summary>
    /// Adds nearMissPrizeTime per near miss and lifts maxCareerTime so it stays at least
    /// remainTime.
    /// </summary>
    public void AddNearMissTime() {
        remainTime += nearMissPrizeTime;
        if (remainTime > maxCareerTime) {
            maxCareerTime = remainTime;
        }
    }

    /// <summary>
    /// Shows elapsed over total time, e.g. careerTime 60 with remainTime 45 gives "15/60". A
    /// completed career reports the full time.
    /// </summary>
    public virtual string GetPassedDescription() {
        float pass;
        if (careerState == CareerState.completed) {
            pass = careerTime;
        }
        else {
            pass = careerTime - remainTime;
        }
        return pass.ToString() + "/" + careerTime.ToString();
    }

    /// <summary>
    /// Subclasses call this once after setting a result. Only failed or better states reach
    /// PlayerStrikeDetection, which rules out notCompleted.
    /// </summary>
    public virtual void SetCareerCompleted() {
        SaveCareerData();
        careerSaved = true;
        if (careerState >= CareerState.failed) {
            PlayerStrikeDetection.instance.SetCareerFinished();
        }
    }

    /// <summary>
    /// Loads the car and rounds its power, then compares the shortfall. Because both values are
    /// whole numbers, a gap of 0.9 or less means 0 or less, which is easy. A gap up to
    /// powerUntilHardCareer is hard, and anything larger is super hard. For example, required 50,
    /// car 45 and threshold 10 give hard.
    /// </summary>
    public CareerDifficulty GetMissionDifficulty(Car car) {
        car.LoadCar(true);
        int carPower = (int)Mathf.Round(car.GetCarPower());
        if (powerRequired - carPower <= 0.9f) {
            return CareerDifficulty.easy;
        }
        else if (powerRequired - carPower <= CareerPinManager.instance.powerUntilHardCareer) {
            return CareerDifficulty.hard;
        }
        else {
            return CareerDifficulty.super_hard;
        }
    }

    public void SetActiveCareer() {
        if (!isDailyBonusCareer) {
            // DontDestroyOnLoad works only on root objects, so normal careers are detached from
            // their parent first. DeactiveCareer later destroys the object.
            transform.parent = null;
        }

        DontDestroyOnLoad(transform.gameObject);
    }

    public void DeactiveCareer() {
        Destroy(gameObject);
    }

    /// <summary>
    /// Default for careers without a numeric goal; the goal subclasses override it.
    /// </summary>
    public virtual float GetNeededValue() {
        return 0;
    }

    public virtual float GetRemainValue() {
        return 0;
    }

    public virtual void ExecuteCheckPointTask() {

    }

    public virtual string GetRemainDescription() {
        return string.Empty;
    }

    public int GetCoinPrize() {
        if (lastCareerState == CareerState.completed || lastCareerState == CareerState.completedWithBonus) {
            // A career already completed pays a twentieth of its coins on replay, e.g. 1000
            // becomes 50. Integer division drops any remainder.
            return coinPrize / 20;
        }
        else {
            return coinPrize;
        }
    }

    public int GetKeyPrize() {
        return keyPrize;
    }

    public bool isBonusGotten() {
        if (lastCareerState == CareerState.completedWithBonus) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Resets the run for a replay without touching stored data. Subclasses also reset their goal
    /// counters here.
    /// </summary>
    public virtual void ReloadData() {
        maxCareerTime = (float)careerTime;
        remainTime = careerTime;
        careerState = CareerState.notCompleted;
        careerSaved = false;
        timeUp = false;
        started = false;
        timeUpNo = 0;
    }

    public virtual int GetCheckPointNumber() {
        return 0;
    }

    internal void SetCarNotBuilt() {
        carNotBuilt = true;
    }

    public enum CareerState {
        notCompleted, failed, completed, completedWithBonus
    }

    public enum CareerType {
        score, distance, near_miss, upgrade_car, customize_car, spend_coin, time, oppositeLine, driveInFixLine, nitro, doubleNearMiss, highSpeed, playInMode, spend_key
    }

    public enum CareerDifficulty {
        easy, hard, super_hard
    }

    public enum CareerProgressType {
        text, progressBar, progressBar_text
    }
}
