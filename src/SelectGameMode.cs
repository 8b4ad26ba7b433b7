/*
 * Drives the game mode selection menu. On Start it hides each mode tile whose unlock level exceeds
 * the player's career number, restores the last mode and direction, and draws the right panel
 * through SetMenu. Mode and direction clicks update lastGameMode and lastGameModeDirection, rerun
 * the lock checks where needed, and redraw; CheckGameModeIsUnlocked may switch to whichever
 * direction is unlocked and save it in PlayerPrefs. Update polls the daily bonus gift state once
 * more than a second has passed, to toggle the glow, the connecting indicator and the next button.
 * Leaving plays a close animation, loads the next menu scene additively and unloads this one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Linq;

public class SelectGameMode : BaseMenu
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened menu.
    /// </summary>
    public static SelectGameMode instance;

    public Animator menuAnim;

    [Header("Career Property")]
    public GameObject careerBorder;
    public Sprite careerIcon;
 
    [Header("Endless Property")]
    public GameObject endlessParent;
    public GameObject endlessBorder;
    public Sprite endleesIcon;

    [Header("TimeTrail Property")]
    public GameObject timeTrailParent;
    public GameObject timeTrailBorder;
    public Sprite timeTrailIcon;

    [Header("FreeRide Property")]
    public GameObject freeRideParent;
    public GameObject freeRideBorder;
    public Sprite freeRideIcon;

    [Header("DailyBonus Property")]
    public GameObject dailyBonusParent;
    public GameObject dailyBonusBorder;
    public Sprite dailyBonusIcon;
    public Button btnDailyBonus;
    public Text txtDailyBonusTime;
    public GameObject dailyBonusGlow;
    /// <summary>
    /// Shown while the gift state is ordered after TimerOn, and hidden otherwise.
    /// </summary>
    public GameObject connectingToServer;

    [Space(10)]
    public GameObject leftGameModeDirectionObject;

    [Header("OneWay Property")]
    public GameObject oneWayBorder;

    [Header("TwoWay Property")]
    public GameObject twoWayBorder;

    [Header("Right Panel Property")]
    public Image carLogo;
    public Text carName;
    public Text txtCarPower;

    [Space(10)]
    public GameObject gameModeObject;
    public Image gameModeImage;
    public PersianText txtGameMode;

    [Space(5)]
    public GameObject gameModeDirectionObject;
    public GameObject imgOneWayDirection;
    public GameObject imgTwoWayDirection;
    public PersianText txtGameModeDirection;

    [Space(10)]
    public GameObject map_light_parent;

    [Space(5)]
    public GameObject map1Icon;
    public GameObject map2Icon;
    public GameObject map3Icon;
    public PersianText txtMapName;

    [Space(10)]
    public GameObject dayIcon;
    public GameObject nightIcon;
    public PersianText txtLightName;

    public GameObject highScoreObject;
    public Text txtHighScore;

    public GameObject dailyBonusPrizeObject;
    public GameObject keyIcon;
    public GameObject coinIcon;
    public Text txtDailyBonusPrize;

    public GameObject btnNextStep;
    public GameObject btnNextStepDiactive;

    /// <summary>
    /// The selection shown in the menu. It is copied into StaticValues.gameMode and
    /// gameModeDirection when the next step is taken, and once in Start.
    /// </summary>
    private StaticValues.GameMode lastGameMode;
    private StaticValues.GameModeDirection lastGameModeDirection;

    public ItemLockController oneWayLockController;
    public ItemLockController twoWayLockController;

    /// <summary>
    /// Time.time of the last daily bonus poll. Starting at zero means the first Update polls at
    /// once unless the game has run for one second or less.
    /// </summary>
    private float lastCheckTime;
    private float timeToDailyBonus;

    private TimeSpan ts;

    private DailyBonusTimeManager timeManager;

    /// <summary>
    /// Set by the next and back buttons so that a second click while the close coroutine runs is
    /// ignored.
    /// </summary>
    private bool lockClick = false;

    /// <summary>
    /// Static, so the chosen mode survives this menu's scene being unloaded and loaded again; the
    /// direction goes through PlayerPrefs instead. The value 1 is cast to StaticValues.GameMode in
    /// Start.
    /// </summary>
    static int lastStoredGameMode = 1;
    void Awake()
    {
        instance = this;
        // Cached for Start, Update and SwitchToDailyBonusMode to read the gift state; Awake runs
        // before Start, so the cache is ready when Start uses it.
        timeManager = GameManager.dailyBonusManager.timeManager;
    }

    void CalculateTimeToNextDailyBonus()
    {
    }

    void Start()
    {
        SetMenuName("SelectGameMode", false);

        // A mode tile is hidden when the career number is zero or below the unlock level the lock
        // manager reports for that mode's key. For example, with an unlock level of 5, career
        // number 3 hides the tile and 5 shows it.
        if ((int)StaticValues.careerNumber == 0 || (int)StaticValues.careerNumber < GameManager.lockManager.GetUnlockLevel(LockManager.LockType.gameMode, "dailyBonus"))
        {
            dailyBonusParent.SetActive(false);
        }
        if ((int)StaticValues.careerNumber == 0 || (int)StaticValues.careerNumber < GameManager.lockManager.GetUnlockLevel(LockManager.LockType.gameMode, "freeRide oneWay"))
        {
            freeRideParent.SetActive(false);
        }
        if ((int)StaticValues.careerNumber == 0 || (int)StaticValues.careerNumber < GameManager.lockManager.GetUnlockLevel(LockManager.LockType.gameMode, "timeTrail oneWay"))
        {
            timeTrailParent.SetActive(false);
        }
        if ((int)StaticValues.careerNumber == 0 || (int)StaticValues.careerNumber < GameManager.lockManager.GetUnlockLevel(LockManager.LockType.gameMode, "endless oneWay"))
        {
            endlessParent.SetActive(false);
        }

        // The restored mode goes into StaticValues at once; the direction falls back to enum value
        // 0 when no preference was saved.
        lastGameMode = (StaticValues.GameMode)lastStoredGameMode;
        StaticValues.gameMode = lastGameMode;

        lastGameModeDirection = (StaticValues.GameModeDirection)PlayerPrefs.GetInt("LastGameModeDirection", 0);
        StaticValues.gameModeDirection = lastGameModeDirection;

        // A remembered daily bonus mode falls back to career when no gift is available.
        // StaticValues.gameMode has already been set from the stored value by this point.
        if (lastGameMode == StaticValues.GameMode.dailyBonus && timeManager.giftState != DailyBonusTimeManager.GiftState.GiftAvailable)
        {
            lastGameMode = StaticValues.GameMode.career;
        }

        // Both lock controllers must be updated for the mode before CheckGameModeIsUnlocked reads
        // their isLocked flags.
        oneWayLockController.CheckGameModeLockState(lastGameMode);
        twoWayLockController.CheckGameModeLockState(lastGameMode);

        bool isUnlocked = CheckGameModeIsUnlocked();

        SetMenu(lastGameMode, lastGameModeDirection, isUnlocked);

        SharedMenuData.menuName = "SelectGameMode";
        // The entry animation depends on the previous menu: it plays forward when coming from the
        // main menu and in reverse from any other menu.
        if (SharedMenuData.previousMenuName.Equals("MainMenu"))
        {
            menuAnim.SetTrigger("normalActive");
        }
        else
        {
            menuAnim.SetTrigger("reverseActive");
        }
        SharedMenuData.previousMenuName = "SelectGameMode";


    }

    public override void Update()
    {
        // The base update runs first, then the throttled daily bonus poll.
        base.Update();
        SetDailyBonusState();
    }

    void SetDailyBonusState()
    {
        // The UI is refreshed only when more than one second of game time has passed since the
        // last refresh.
        if (Time.time - lastCheckTime > 1)
        {
            if (timeManager.giftState == DailyBonusTimeManager.GiftState.GiftAvailable)
            {
                dailyBonusGlow.SetActive(true);
            }
            else
            {
                dailyBonusGlow.SetActive(false);
            }
            // Any gift state ordered after TimerOn (SendGiftReceived, GetGiftData) is treated as
            // "still contacting the server". While the daily bonus mode is selected, the next
            // button is disabled in that state.
            if (timeManager.giftState > DailyBonusTimeManager.GiftState.TimerOn)
            {
                connectingToServer.SetActive(true);
                // The next button is forced here only while the daily bonus mode is selected; for
                // other modes CheckGameModeIsUnlocked sets its state.
                if (lastGameMode == StaticValues.GameMode.dailyBonus)
                {
                    btnNextStep.SetActive(false);
                    btnNextStepDiactive.SetActive(true);
                }
            }
            else
            {
                connectingToServer.SetActive(false);
                if (lastGameMode == StaticValues.GameMode.dailyBonus)
                {
                    btnNextStep.SetActive(true);
                    btnNextStepDiactive.SetActive(false);
                }
            }

            lastCheckTime = Time.time;
        }
    }

    /// <summary>
    /// Redraws the whole right panel. It clears every mode border, lets the mode-specific method
    /// set the icon, title, panels and border, then applies the direction markers and the car data.
    /// For daily bonus, the active mission supplies the car and direction, which override the
    /// caller's direction in the parameter, lastGameModeDirection and StaticValues.
    /// </summary>
    void SetMenu(StaticValues.GameMode gameMode, StaticValues.GameModeDirection gameModeDirection, bool isUnlocked = true)
    {
        // Borders are cleared first so only the border set by the Switch method stays visible.
        DeactiveAllGameModeBorder();
        Car selectedCar = SharedMenuData.GetSelectedCar();

        switch (gameMode)
        {
            case StaticValues.GameMode.career:
                SwitchToCareerMode();
                break;
            case StaticValues.GameMode.endless:
                SwitchToEndlessMode(gameModeDirection);
                break;
            case StaticValues.GameMode.timeTrail:
                SwitchToTimeTrailMode(gameModeDirection);
                break;
            case StaticValues.GameMode.freeRide:
                SwitchToFreeRideMode();
                break;
            case StaticValues.GameMode.dailyBonus:
                DailyBonusManager.DailyBonusMission mission = GameManager.dailyBonusManager.GetActiveDailyBonusMission();
                selectedCar = mission.car;
                StaticValues.gameModeDirection = mission.career.direction;
                // The chained assignment also updates the parameter, so
                // SetSelectedGameModeDirection below shows the mission's direction.
                lastGameModeDirection = gameModeDirection = StaticValues.gameModeDirection;
                SwitchToDailyBonusMode(mission);
                break;
        }
        // Runs for every mode, including those whose direction panel was just hidden. When locked,
        // it also hides the high score panel that the Switch method may have shown.
        SetSelectedGameModeDirection(gameModeDirection, isUnlocked);
        SetCarData(selectedCar);
    }

    /// <summary>
    /// Career has no direction choice, score, prize, map or light panel, so all of them are hidden
    /// and only the career border is shown.
    /// </summary>
    void SwitchToCareerMode()
    {
        gameModeImage.sprite = careerIcon;
        txtGameMode.SetPersianText("مرحله ای");

        gameModeDirectionObject.SetActive(false);
        leftGameModeDirectionObject.SetActive(false);

        dailyBonusPrizeObject.SetActive(false);

        highScoreObject.SetActive(false);
        map_light_parent.SetActive(false);

        careerBorder.SetActive(true);
    }

    /// <summary>
    /// Endless shows the direction panel and the high score recorded for the chosen direction.
    /// </summary>
    void SwitchToEndlessMode(StaticValues.GameModeDirection gameModeDirection)
    {
        gameModeImage.sprite = endleesIcon;
        txtGameMode.SetPersianText("بی پایان");

        gameModeDirectionObject.SetActive(true);
        leftGameModeDirectionObject.SetActive(true);

        dailyBonusPrizeObject.SetActive(false);

        highScoreObject.SetActive(true);
        map_light_parent.SetActive(false);

        if (gameModeDirection == StaticValues.GameModeDirection.oneWay)
        {
            // Format N0 adds group separators and no decimals; for example, 12345 becomes 12,345
            // in a culture that uses commas.
            txtHighScore.text = StaticValues.endlessScore.oneWay.maxScore.ToString("N0");
        }
        else
        {
            txtHighScore.text = StaticValues.endlessScore.twoWay.maxScore.ToString("N0");
        }

        endlessBorder.SetActive(true);
    }

    /// <summary>
    /// Same layout as endless, but it reads the time trail score records.
    /// </summary>
    void SwitchToTimeTrailMode(StaticValues.GameModeDirection gameModeDirection)
    {
        gameModeImage.sprite = timeTrailIcon;
        txtGameMode.SetPersianText("زمان دار");

        gameModeDirectionObject.SetActive(true);
        leftGameModeDirectionObject.SetActive(true);

        dailyBonusPrizeObject.SetActive(false);

        highScoreObject.SetActive(true);
        map_light_parent.SetActive(false);

        if (gameModeDirection == StaticValues.GameModeDirection.oneWay)
        {
            txtHighScore.text = StaticValues.timeTrailScore.oneWay.maxScore.ToString("N0");
        }
        else
        {
            txtHighScore.text = StaticValues.timeTrailScore.twoWay.maxScore.ToString("N0");
        }

        timeTrailBorder.SetActive(true);
    }

    /// <summary>
    /// Free ride shows the direction choice but no high score.
    /// </summary>
    void SwitchToFreeRideMode()
    {
        gameModeImage.sprite = freeRideIcon;
        txtGameMode.SetPersianText("تفریحی");

        gameModeDirectionObject.SetActive(true);
        leftGameModeDirectionObject.SetActive(true);

        highScoreObject.SetActive(false);

        dailyBonusPrizeObject.SetActive(false);
        map_light_parent.SetActive(false);

        freeRideBorder.SetActive(true);
    }

    void SwitchToDailyBonusMode(DailyBonusManager.DailyBonusMission mission)
    {
        // The mission's map and light are written to StaticValues here, while the panel that would
        // show them stays hidden.
        StaticValues.mapName = mission.career.map;
        StaticValues.light = mission.career.light;

        gameModeImage.sprite = dailyBonusIcon;
        txtGameMode.SetPersianText("روزانه");

        gameModeDirectionObject.SetActive(false);
        leftGameModeDirectionObject.SetActive(false);

        highScoreObject.SetActive(false);

        dailyBonusPrizeObject.SetActive(false);
        map_light_parent.SetActive(false);

        // Disables the next button at once when the gift state is ordered after TimerOn, without
        // waiting for the next Update poll. CheckGameModeIsUnlocked runs before SetMenu, so this
        // overrides its result.
        if (timeManager.giftState > DailyBonusTimeManager.GiftState.TimerOn)
        {
            btnNextStep.SetActive(false);
            btnNextStepDiactive.SetActive(true);
        }

        dailyBonusBorder.SetActive(true);
    }

    /// <summary>
    /// Shows the icon and name of the given map and hides the other two icons; a map value outside
    /// the three cases changes nothing.
    /// </summary>
    void SetMapProperty(SceneLoading.Map map)
    {
        switch (map)
        {
            case SceneLoading.Map.map1:
                txtMapName.SetPersianText("جنگلی");
                map1Icon.SetActive(true);
                map2Icon.SetActive(false);
                map3Icon.SetActive(false);
                break;
            case SceneLoading.Map.map2:
                txtMapName.SetPersianText("شهری");
                map1Icon.SetActive(false);
                map2Icon.SetActive(true);
                map3Icon.SetActive(false);
                break;
            case SceneLoading.Map.map3:
                txtMapName.SetPersianText("کوهستانی");
                map1Icon.SetActive(false);
                map2Icon.SetActive(false);
                map3Icon.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Shows the day or night icon and label; a light value outside the two cases changes nothing.
    /// </summary>
    void SetLightProperty(SceneLoading.Light light)
    {
        switch (light)
        {
            case SceneLoading.Light.day:
                txtLightName.SetPersianText("روز");
                dayIcon.SetActive(true);
                nightIcon.SetActive(false);
                break;
            case SceneLoading.Light.night:
                txtLightName.SetPersianText("شب");
                dayIcon.SetActive(false);
                nightIcon.SetActive(true);
                break;
        }
    }

    void SetCarData(Car car)
    {
        // Picks the company logo whose asset name equals the car's company name; when names
        // repeat, the first match wins.
        Sprite companySprite = GameManager.resourceManager.companyLogos.Where(sprite => sprite.name == car.GetCompanyName()).FirstOrDefault().GetAsset<Sprite>();
        carLogo.sprite = companySprite;
        carName.text = car.GetCarName();
        // Format F0 rounds the power to a whole number; for example, 245.6 becomes 246.
        txtCarPower.text = car.GetCarPower().ToString("F0");
    }

    /// <summary>
    /// Turns on the border of the given mode. Career turns on nothing, and no other border is
    /// cleared here.
    /// </summary>
    void SetSelectedGameModeBorder(StaticValues.GameMode gameMode)
    {
        switch (gameMode)
        {
            case StaticValues.GameMode.career:
                break;
            case StaticValues.GameMode.endless:
                endlessBorder.SetActive(true);
                break;
            case StaticValues.GameMode.timeTrail:
                timeTrailBorder.SetActive(true);
                break;
            case StaticValues.GameMode.freeRide:
                freeRideBorder.SetActive(true);
                break;
            case StaticValues.GameMode.dailyBonus:
                dailyBonusBorder.SetActive(true);
                break;
        }
    }

    void DeactiveAllGameModeBorder()
    {
        careerBorder.SetActive(false);
        endlessBorder.SetActive(false);
        timeTrailBorder.SetActive(false);
        freeRideBorder.SetActive(false);
        dailyBonusBorder.SetActive(false);
    }

    /// <summary>
    /// When the direction is unlocked, the chosen direction's border, label and icon are shown and
    /// the other's are hidden. When locked, both directions' markers, the label and the high score
    /// panel are hidden.
    /// </summary>
    void SetSelectedGameModeDirection(StaticValues.GameModeDirection gameModeDirection, bool isUnlocked)
    {
        if (isUnlocked)
        {
            txtGameModeDirection.enabled = true;
            switch (gameModeDirection)
            {
                case StaticValues.GameModeDirection.oneWay:
                    twoWayBorder.SetActive(false);
                    oneWayBorder.SetActive(true);

                    txtGameModeDirection.SetPersianText("یک طرفه"); //one way

                    imgTwoWayDirection.SetActive(false);
                    imgOneWayDirection.SetActive(true);
                    break;
                case StaticValues.GameModeDirection.twoWay:
                    oneWayBorder.SetActive(false);
                    twoWayBorder.SetActive(true);

                    txtGameModeDirection.SetPersianText("دو طرفه"); //two way

                    imgOneWayDirection.SetActive(false);
                    imgTwoWayDirection.SetActive(true);
                    break;
            }
        }
        else
        {
            twoWayBorder.SetActive(false);
            oneWayBorder.SetActive(false);

            txtGameModeDirection.enabled = false;

            imgOneWayDirection.SetActive(false);
            imgTwoWayDirection.SetActive(false);

            highScoreObject.SetActive(false);
        }
    }

    /// <summary>
    /// Receives the clicked button's SelectGameModeEnum component, whose gameMode becomes the
    /// selection. The current direction is kept and checked again against the new mode's locks.
    /// </summary>
    public void btnGameMode_Click(SelectGameModeEnum gameModeEnum)
    {  
        GameManager.soundManager.PlayClick1();
        lastGameMode = gameModeEnum.gameMode;
        oneWayLockController.CheckGameModeLockState(lastGameMode);
        twoWayLockController.CheckGameModeLockState(lastGameMode);

        // Stored in the static field so that opening the menu again restores this mode.
        lastStoredGameMode = (int)lastGameMode;

        bool isUnlocked = CheckGameModeIsUnlocked();

        SetMenu(lastGameMode, lastGameModeDirection, isUnlocked);
    }

    /// <summary>
    /// Keeps the chosen direction if it is unlocked; otherwise it switches to the other direction
    /// when that one is unlocked and saves it to PlayerPrefs. For example, twoWay locked with
    /// oneWay open yields oneWay and true. Both locked yields false and leaves the direction
    /// unchanged. The next button and its disabled copy are swapped to match the result.
    /// </summary>
    bool CheckGameModeIsUnlocked()
    {
        bool isUnlocked = false;
        if (lastGameModeDirection == StaticValues.GameModeDirection.twoWay)
        {
            if (twoWayLockController.isLocked)
            {
                if (!oneWayLockController.isLocked)
                {
                    lastGameModeDirection = StaticValues.GameModeDirection.oneWay;
                    PlayerPrefs.SetInt("LastGameModeDirection", (int)lastGameModeDirection);
                    isUnlocked = true;
                }
            }
            else
            {
                isUnlocked = true;
            }
        }
        else if (lastGameModeDirection == StaticValues.GameModeDirection.oneWay)
        {
            if (oneWayLockController.isLocked)
            {
                if (!twoWayLockController.isLocked)
                {
                    lastGameModeDirection = StaticValues.GameModeDirection.twoWay;
                    PlayerPrefs.SetInt("LastGameModeDirection", (int)lastGameModeDirection);
                    isUnlocked = true;
                }
            }
            else
            {
                isUnlocked = true;
            }
        }

        if (!isUnlocked)
        {
            btnNextStep.SetActive(false);
            btnNextStepDiactive.SetActive(true);
        }
        else
        {
            btnNextStep.SetActive(true);
            btnNextStepDiactive.SetActive(false);
        }

        return isUnlocked;
    }

    /// <summary>
    /// Changes only the direction and redraws. SetMenu gets its default isUnlocked of true, and the
    /// lock check is not run again.
    /// </summary>
    public void btnGameModeDirection_Click(SelectGameModeEnum gameModeEnum)
    {
        GameManager.soundManager.PlayClick1();
        lastGameModeDirection = gameModeEnum.gameModeDirection;
        PlayerPrefs.SetInt("LastGameModeDirection", (int)lastGameModeDirection);
        SetMenu(lastGameMode, lastGameModeDirection);
    }

    /// <summary>
    /// The choice is written to StaticValues before closing because CloseWindow picks the next
    /// scene from StaticValues.gameMode.
    /// </summary>
    public void btnNextStep_Click()
    {
        if (lockClick)
        {
            return;
        }
        lockClick = true;
        StaticValues.gameMode = lastGameMode;
        StaticValues.gameModeDirection = lastGameModeDirection;
        StartCoroutine(SelectGameModeHandler());
    }

    /// <summary>
    /// Writes the selection again, then plays the click through the shared game sound controller
    /// before waiting for the forward close.
    /// </summary>
    IEnumerator SelectGameModeHandler()
    {
        StaticValues.gameMode = lastGameMode;
        StaticValues.gameModeDirection = lastGameModeDirection;

        SharedMenuData.gameSoundController.PlayClick1();
        yield return StartCoroutine(CloseWindow(true));
    }

    /// <summary>
    /// Opens the club menu after the forward close animation.
    /// </summary>
    public void btnClub_Click()
    {
        StartCoroutine(CloseWindow(true, true));
    }

    public void btnBack_Click()
    {
        if (lockClick)
        {
            return;
        }
        lockClick = true;

        StartCoroutine(CloseWindow(false));
    }

    /// <summary>
    /// Sends the base menu's close request through the back button, so the same click lock applies.
    /// </summary>
    public override void CloseMenu()
    {
        btnBack_Click();
    }

    /// <summary>
    /// Plays the exit animation, then loads the next menu additively and unloads this menu's scene.
    /// normalDeactive chooses the forward path (career, daily bonus or map menu, by
    /// StaticValues.gameMode) or the backward path to the main menu with its top buttons;
    /// isClubSelected overrides both with the club menu.
    /// </summary>
    IEnumerator CloseWindow(bool normalDeactive, bool isClubSelected = false)
    {
        GameManager.soundManager.PlayClick1();
        // Blocks clicks for 0.2 seconds, the same length as the forward animation wait.
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);

        // Environment sound is muted during the animation and afterwards restored to the value
        // saved here.
        Setting.onOrOff enviromentSound = StaticValues.enviromentSound;
        StaticValues.enviromentSound = Setting.onOrOff.off;

        if (normalDeactive)
        {
            menuAnim.SetTrigger("normalDeactive");
            yield return new WaitForSeconds(0.2f);
        }
        else
        {
            menuAnim.SetTrigger("reverseDeactive");
            yield return new WaitForSeconds(0.25f);
            // The backward path also asks the background menu to unload, then waits another 0.2
            // seconds.
            BackgroundMenu.instance.UnloadMenu();
            yield return new WaitForSeconds(0.2f);
        }

        StaticValues.enviromentSound = enviromentSound;

        // Waits one more frame before any scene load starts.
        yield return null;


        if (!isClubSelected)
        {
            if (normalDeactive)
            {
                if (StaticValues.gameMode == StaticValues.GameMode.career)
                {
                    SceneManagerPro.LoadSceneAsync("CareerMenu", LoadSceneMode.Additive);
                }
                else if (StaticValues.gameMode == StaticValues.GameMode.dailyBonus)
                {
                    SceneManagerPro.LoadSceneAsync("DailyBonusMenu", LoadSceneMode.Additive);
                }
                else
                {
                    SceneManagerPro.LoadSceneAsync("SelectMapMenu", LoadSceneMode.Additive);
                }
            }
            else
            {
                SceneManagerPro.LoadSceneAsync("TopMenu_Buttons", LoadSceneMode.Additive);
                SceneManagerPro.LoadSceneAsync("MainMenu", LoadSceneMode.Additive);
            }
        }
        else
        {
            SceneManagerPro.LoadSceneAsync("ClubMenu", LoadSceneMode.Additive);
        }
        // Unloads this menu's own scene last, after the next scene's load has been requested.
        SceneManagerPro.UnloadScene("SelectGameModeMenu");
    }
}
