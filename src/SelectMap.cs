/*
 * Drives the map and light selection screen shown before a race. It reads the game mode, direction
 * and selected car from shared static state and redraws the whole panel through SetMenu after
 * every change. The chosen map and light live in lastMap and lastLight, are saved to PlayerPrefs
 * and are copied into StaticValues for the race. On each map change the day and night lock
 * controllers are re-checked, and CheckMapIsUnlocked falls back to whichever light is open.
 * Leaving goes either to the loading scene or, after an animated close, back to the game mode
 * menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Data;
using Mono.Data.SqliteClient;

public class SelectMap : BaseMenu
{
    
    public Animator menuAnim;

    [Space(10)]
    public GameObject leftLightObject;

    [Header("Career Property")]
    public Sprite careerIcon;

    [Header("Endless Property")]
    public Sprite endleesIcon;

    [Header("TimeTrail Property")]
    public Sprite timeTrailIcon;

    [Header("FreeRide Property")]
    public Sprite freeRideIcon;

    [Header("DailyBonus Property")]
    public Sprite dailyBonusIcon;

    public List<int> dailyBonusCarsId;

    [Space(10)]
    public GameObject map1_border;
    public GameObject map2_border;
    public GameObject map3_border;

    [Header("Day Property")]
    public GameObject dayBorder;

    [Header("Night Property")] 
    public GameObject nightBorder;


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
    public GameObject densityObject;
    public Slider traphicDensity;
    public Slider traphicSpeed;

    public Button btnNextStep;

    StaticValues.GameMode lastGameMode;
    StaticValues.GameModeDirection lastGameModeDirection;

    public Button btnMap1;
    public Button btnMap2;

    /// <summary>
    /// Set by start and back and never cleared in this class. After either one, the screen ignores
    /// further map, light, start and back clicks until its scene is gone.
    /// </summary>
    bool lockClick;

    public ItemLockController dayLockController;
    public ItemLockController nightLockController;

    public GameObject btnStart;
    public GameObject btnCannotStart;

    /// <summary>
    /// Current map and light choice. CheckMapIsUnlocked can rewrite lastLight when the saved light
    /// is locked on the chosen map.
    /// </summary>
    SceneLoading.Map lastMap;
    SceneLoading.Light lastLight;

    /// <summary>
    /// Restores the last map and light from PlayerPrefs, casting the stored value 1 when nothing
    /// has been saved yet, and then draws the menu.
    /// </summary>
    public void Awake()
    {
        SetMenuName("SelectMapMenu");
        menuAnim.SetTrigger("normalActive");
        SharedMenuData.menuName = "SelectMapMenu";

        //لود کردن بودن مپ قبلی
        lastMap = (SceneLoading.Map)PlayerPrefs.GetInt("LastMap", 1);
        StaticValues.mapName = lastMap;
        //لود کردن بودن لایت قبلی
        lastLight = (SceneLoading.Light)PlayerPrefs.GetInt("LastLight", 1);

        #region چک
        // Both lock controllers must evaluate the restored map before CheckMapIsUnlocked reads
        // their isLocked flags.
        dayLockController.CheckMapLockState(lastMap);
        nightLockController.CheckMapLockState(lastMap);
        bool result = CheckMapIsUnlocked();
        
        #endregion

        // Assigned after the check because CheckMapIsUnlocked may have swapped lastLight to the
        // other, unlocked light.
        StaticValues.light = lastLight;

        SetMenu(lastMap, lastLight, result);
        
    }

    
    /// <summary>
    /// Receives the SelectMapEnum of the pressed button and uses only its mapName. Saves the map,
    /// re-checks both lights against it and redraws with the resulting unlock state.
    /// </summary>
    public void btMap_Click(SelectMapEnum mapEnum) {
        if (lockClick)
            return;

        GameManager.soundManager.PlayClick1();

        lastMap = mapEnum.mapName;
        StaticValues.mapName = lastMap;

        PlayerPrefs.SetInt("LastMap", (int)lastMap );

        #region آزاد کردن نور
        dayLockController.CheckMapLockState(lastMap);
        nightLockController.CheckMapLockState(lastMap);

        bool result = CheckMapIsUnlocked();
        
        #endregion

        SetMenu(lastMap,lastLight,result);
    }

    /// <summary>
    /// Keeps the current light if it is unlocked for the map; otherwise it switches to the other
    /// light when that one is open and saves the switch. For example, a saved night light on a map
    /// where night is locked and day is open becomes day and returns true. When both lights are
    /// locked, or lastLight is neither day nor night, it returns false. The result also decides
    /// which one of btnStart and btnCannotStart is shown.
    /// </summary>
    bool CheckMapIsUnlocked() {
        bool returnValues = false;
        //انتخاب لایت
        if (lastLight == SceneLoading.Light.night) {
            if (!nightLockController.isLocked)
                returnValues = true;
            else {
                if (!dayLockController.isLocked) {
                    lastLight = SceneLoading.Light.day;
                    PlayerPrefs.SetInt("LastLight", (int)lastLight);
                    returnValues = true;
                }
            }
        }
        else if (lastLight == SceneLoading.Light.day) {
            if (!dayLockController.isLocked)
                returnValues = true;
            else {
                if (!nightLockController.isLocked) {
                    lastLight = SceneLoading.Light.night;
                    PlayerPrefs.SetInt("LastLight", (int)lastLight);
                    returnValues = true;
                }
            }
        }

        if (!returnValues) {
            btnStart.SetActive(false);
            btnCannotStart.SetActive(true);
        }
        else {
            btnStart.SetActive(true);
            btnCannotStart.SetActive(false);
        }
        
        return returnValues;
    }

    /// <summary>
    /// Saves the pressed light and redraws without re-running the lock check. SetMenu therefore
    /// receives the default isUnlocked of true, and the start buttons keep the state from the last
    /// map check.
    /// </summary>
    public void btnLight_Click(SelectMapEnum lightEnum)
    {
        if (lockClick)
            return;

        GameManager.soundManager.PlayClick1();

        lastLight = lightEnum.light;

        StaticValues.light = lastLight;
        PlayerPrefs.SetInt("LastLight", (int)lastLight);
        SetMenu(lastMap,lastLight);
        
    }

    /// <summary>
    /// Locks further clicks and stores the traffic slider values, but only in free ride mode. It
    /// then copies lastMap and lastLight into StaticValues so any light fallback reaches the race.
    /// </summary>
    public void btnStartRace_Click()
    {
        if (lockClick)
            return;

        lockClick = true;

        SharedMenuData.gameSoundController.PlayStartRace();

        if (StaticValues.gameMode == StaticValues.GameMode.freeRide) {
            SharedMenuData.freeRideTraphicDensity = traphicDensity.value;
            SharedMenuData.freeRideTraphicSpeed = traphicSpeed.value;
        }

        StaticValues.light = lastLight;
        StaticValues.mapName = lastMap;

        // Invoke finds the method by its name string, so renaming LoadLoading would silently stop
        // the scene change. The 0.3 s delay starts after the start-race sound is triggered.
        Invoke("LoadLoading", 0.3f);
    }

    /// <summary>
    /// Switches to the in-game sound and replaces all loaded scenes with SceneLoading.
    /// </summary>
    void LoadLoading() {
        SharedMenuData.gameSoundController.PlayInGame();
        SceneManagerPro.LoadScene("SceneLoading", LoadSceneMode.Single);
    }

    

    public override void CloseMenu()
    {
        btnBack_Click();
    }

    /// <summary>
    /// Blocks input for 0.25 s, the same length that CloseWindow waits for the closing animation.
    /// </summary>
    public void btnBack_Click() {
        if (lockClick)
            return;

        lockClick = true;

        GameManager.soundManager.PlayClick1();

        GameManager.blockClickManager.StartBlockClick_WithTime(0.25f);
        StartCoroutine(CloseWindow());
    }

    /// <summary>
    /// After the deactivate animation, requests the game mode menu additively and then unloads this
    /// menu's own scene.
    /// </summary>
    IEnumerator CloseWindow()
    {
        menuAnim.SetTrigger("normalDeactive");
        yield return new WaitForSeconds(0.25f);

        SceneManagerPro.LoadSceneAsync("SelectGameModeMenu", LoadSceneMode.Additive);
        SceneManagerPro.UnloadScene("SelectMapMenu");
    }

    /// <summary>
    /// Rebuilds the panel in a fixed order: clear the map markers, apply the game mode, show the
    /// selected map, set the direction, apply the light, then show the car. The light step must
    /// follow the mode step, because a locked light hides the highScoreObject that endless and time
    /// trail have just shown. isUnlocked defaults to true for callers that skip the lock check.
    /// </summary>
    void SetMenu(SceneLoading.Map selectedMap,SceneLoading.Light selectedLight, bool isUnlocked = true)
    {
        StaticValues.GameMode gameMode = StaticValues.gameMode;
        StaticValues.GameModeDirection gameModeDirection = StaticValues.gameModeDirection;

        // Clearing first leaves only the selected map's icon and border active. A map value other
        // than map1 to map3 leaves none shown.
        DeactiveAllMapBorder();

        Car selectedCar = SharedMenuData.GetSelectedCar();

        switch (gameMode) {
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
        }

        switch (selectedMap) {
            case SceneLoading.Map.map1:
                SwitchToMap1();
                break;
            case SceneLoading.Map.map2:
                SwitchToMap2();
                break;
            case SceneLoading.Map.map3:
                SwitchToMap3();
                break;
            default:
                break;
        }

        // Runs for every mode, including career where gameModeDirectionObject is hidden, so the
        // direction labels stay current.
        SetSelectedGameModeDirection(gameModeDirection);

        SetSelectedLight(selectedLight, isUnlocked);

        SetCarData(selectedCar);
    }

    /// <summary>
    /// Shows this map's icon and border and its Persian name; the other two map methods follow the
    /// same pattern.
    /// </summary>
    void SwitchToMap1() {
        txtMapName.SetPersianText("جنگلی");
        map1Icon.SetActive(true);
        map1_border.SetActive(true);
    }

    void SwitchToMap2() {
        txtMapName.SetPersianText("شهری");
        map2Icon.SetActive(true);
        map2_border.SetActive(true);
    }

    void SwitchToMap3() {
        txtMapName.SetPersianText("کوهستانی");
        map3Icon.SetActive(true);
        map3_border.SetActive(true);
    }

    /// <summary>
    /// Career hides the direction, high score and traffic density panels.
    /// </summary>
    void SwitchToCareerMode()
    {
        gameModeImage.sprite = careerIcon;
        txtGameMode.SetPersianText("مرحله ای");
        gameModeDirectionObject.SetActive(false);
        highScoreObject.SetActive(false);
        densityObject.SetActive(false);
    }

    /// <summary>
    /// Shows the best score for the current direction using "N0", a whole number with group
    /// separators, such as 12345 shown as "12,345" under an English culture.
    /// </summary>
    void SwitchToEndlessMode(StaticValues.GameModeDirection gameModeDirection)
    {
        gameModeImage.sprite = endleesIcon;
        txtGameMode.SetPersianText("بی پایان");
        gameModeDirectionObject.SetActive(true);
        highScoreObject.SetActive(true);
        densityObject.SetActive(false);

        if (gameModeDirection == StaticValues.GameModeDirection.oneWay)
            txtHighScore.text = StaticValues.endlessScore.oneWay.maxScore.ToString("N0");
        else
            txtHighScore.text = StaticValues.endlessScore.twoWay.maxScore.ToString("N0");
        
    }

    /// <summary>
    /// Same layout as endless, but reads the time trail records.
    /// </summary>
    void SwitchToTimeTrailMode(StaticValues.GameModeDirection gameModeDirection)
    {
        gameModeImage.sprite = timeTrailIcon;
        txtGameMode.SetPersianText("زمان دار");
        gameModeDirectionObject.SetActive(true);
        highScoreObject.SetActive(true);
        densityObject.SetActive(false);

        if (gameModeDirection == StaticValues.GameModeDirection.oneWay)
            txtHighScore.text = StaticValues.timeTrailScore.oneWay.maxScore.ToString("N0");
        else
            txtHighScore.text = StaticValues.timeTrailScore.twoWay.maxScore.ToString("N0");
    }

    /// <summary>
    /// Free ride shows the direction panel and the traffic density and speed sliders, which
    /// btnStartRace_Click copies into SharedMenuData.
    /// </summary>
    void SwitchToFreeRideMode()
    {
        gameModeImage.sprite = freeRideIcon;
        txtGameMode.SetPersianText("تفریحی");
        gameModeDirectionObject.SetActive(true);
        highScoreObject.SetActive(false);
        densityObject.SetActive(true);
    }

    void SwitchToDailyBonusMode(StaticValues.GameModeDirection gameModeDirection)
    {
        gameModeImage.sprite = dailyBonusIcon;
        txtGameMode.SetPersianText("روزانه");
        gameModeDirectionObject.SetActive(true);
        highScoreObject.SetActive(true);
        densityObject.SetActive(false);

        if (gameModeDirection == StaticValues.GameModeDirection.oneWay)
            txtHighScore.text = StaticValues.dailyBonusScore.oneWay.maxScore.ToString("N0");
        else
            txtHighScore.text = StaticValues.dailyBonusScore.twoWay.maxScore.ToString("N0");
    }

    /// <summary>
    /// Picks the first company logo whose sprite name equals the car's company name. It shows the
    /// car name and its power rounded to a whole number by "F0".
    /// </summary>
    void SetCarData(Car car) {
        Sprite sprite = GameManager.resourceManager.companyLogos.Where(sprites => sprites.name == car.GetCompanyName()).FirstOrDefault().GetAsset<Sprite>();

        carLogo.sprite = sprite;
        carName.text = car.GetCarName();
        txtCarPower.text = car.GetCarPower().ToString("F0");
    }

    void DeactiveAllMapBorder()
    {
        map1_border.SetActive(false);
        map2_border.SetActive(false);
        map3_border.SetActive(false);

        map1Icon.SetActive(false);
        map2Icon.SetActive(false);
        map3Icon.SetActive(false);
    }

    /// <summary>
    /// Shows exactly one of the one-way and two-way images with its Persian label. Any other
    /// direction value leaves them as they were.
    /// </summary>
    void SetSelectedGameModeDirection(StaticValues.GameModeDirection gameModeDirection) {
        switch (gameModeDirection)
        {
            case StaticValues.GameModeDirection.oneWay:
                txtGameModeDirection.SetPersianText("یک طرفه");
                imgTwoWayDirection.SetActive(false);
                imgOneWayDirection.SetActive(true);
                break;
            case StaticValues.GameModeDirection.twoWay:
                txtGameModeDirection.SetPersianText("دو طرفه");
                imgOneWayDirection.SetActive(false);
                imgTwoWayDirection.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// For an unlocked light, highlights that light's border and icon and sets its label. When
    /// locked, it hides every light marker, disables the label and also hides the high score panel.
    /// </summary>
    void SetSelectedLight(SceneLoading.Light light, bool isUnlocked)
    {
        if (isUnlocked) {
            txtLightName.enabled = true;
            switch (light) {
                case SceneLoading.Light.day:
                    nightBorder.SetActive(false);
                    dayBorder.SetActive(true);
                    txtLightName.SetPersianText("روز");
                    dayIcon.SetActive(true);
                    nightIcon.SetActive(false);
                    break;
                case SceneLoading.Light.night:
                    dayBorder.SetActive(false);
                    nightBorder.SetActive(true);
                    txtLightName.SetPersianText("شب");
                    dayIcon.SetActive(false);
                    nightIcon.SetActive(true);
                    break;
            }
        }
        else {
            nightBorder.SetActive(false);
            dayBorder.SetActive(false);
            txtLightName.enabled = false;
            dayIcon.SetActive(false);
            nightIcon.SetActive(false);
            highScoreObject.SetActive(false);
        }
        
    }
}
