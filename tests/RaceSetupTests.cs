// Race setup (J25 game mode, J26 map and light, J27 race loading, J35 back to the garage). The mode
// and map menus' scenes are built here; the loading and race scenes come from RaceScenes.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Direction = StaticValues.GameModeDirection;

/// <summary>
/// Race-setup tests: each one starts from Garage, then opens menu scenes through SceneManagerPro or
/// loads the loading scene. It then checks what the menus show, which PlayerPrefs keys they save
/// and which StaticValues or SharedMenuData fields reach the race.
/// </summary>
public class RaceSetupTests : GameTest
{
    /// <summary>
    /// Order matters: the game starts and the garage is entered before the "m5" value is written.
    /// Only then are the three menu scenes registered, so later loads of those names build the
    /// menus defined below.
    /// </summary>
    void Garage(int careerNumber = 0)
    {
        StartGame();
        EnterGarage();
        // The value is stored as text and followed by LoadData. The first test repeats this pair
        // before reopening the mode menu, so the menu reads the new number.
        StaticValues.UpdateData("m5", careerNumber.ToString());
        StaticValues.LoadData();
        UnityHost.RegisterScene("BackgroundMenu", () => UnityHost.Build<BackgroundMenu>());
        UnityHost.RegisterScene("SelectGameModeMenu", BuildSelectGameModeMenu);
        UnityHost.RegisterScene("SelectMapMenu", BuildSelectMapMenu);
    }

    /// <summary>
    /// Builds a lock controller, sets its lock type and parents it to the menu with
    /// worldPositionStays false, which keeps its local transform. The caller stores the result in
    /// the menu's matching field.
    /// </summary>
    static T Lock<T>(Component menu, string name, LockManager.LockType type) where T : ItemLockController
    {
        T l = UnityHost.Build<T>(name);
        l.lockType = type;
        l.transform.SetParent(menu.transform, false);
        return l;
    }

    /// <summary>
    /// Both controllers share LockType.gameMode. Only the two-way one is given Direction.twoWay;
    /// the one-way one keeps whatever direction it starts with.
    /// </summary>
    static void BuildSelectGameModeMenu()
    {
        SelectGameMode menu = UnityHost.Build<SelectGameMode>();
        menu.oneWayLockController = Lock<GameModeLockController>(menu, "OneWayLock", LockManager.LockType.gameMode);
        menu.twoWayLockController = Lock<GameModeLockController>(menu, "TwoWayLock", LockManager.LockType.gameMode);
        ((GameModeLockController)menu.twoWayLockController).direction = Direction.twoWay;
    }

    /// <summary>
    /// The day and night locks differ only in the light each one is given.
    /// </summary>
    static void BuildSelectMapMenu()
    {
        SelectMap menu = UnityHost.Build<SelectMap>();
        menu.dayLockController = Lock<MapLockController>(menu, "DayLock", LockManager.LockType.map);
        menu.nightLockController = Lock<MapLockController>(menu, "NightLock", LockManager.LockType.map);
        ((MapLockController)menu.dayLockController).light = SceneLoading.Light.day;
        ((MapLockController)menu.nightLockController).light = SceneLoading.Light.night;
    }

    /// <summary>Opens a menu scene over the garage (MainMenu's start button opens the mode menu over "BackgroundMenu").</summary>
    static T Open<T>(string scene) where T : MonoBehaviour
    {
        // The scene loads additively, so it is added next to scenes already open, such as
        // BackgroundMenu, instead of replacing them.
        SceneManagerPro.LoadSceneAsync(scene, LoadSceneMode.Additive);
        Assert.True(UnityHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<T>() != null, 5), scene + " opens");
        // Two more frames pass after the component appears, so the menu's first frames have run
        // before the test reads its fields.
        UnityHost.RunFrames(2);
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>
    /// Builds a bare object with only a SelectGameModeEnum, the argument the mode menu's click
    /// handlers take. Direction defaults to oneWay.
    /// </summary>
    static SelectGameModeEnum Pick(StaticValues.GameMode mode, Direction direction = Direction.oneWay)
    {
        SelectGameModeEnum e = new GameObject("Button").AddComponent<SelectGameModeEnum>();
        e.gameMode = mode;
        e.gameModeDirection = direction;
        return e;
    }

    /// <summary>
    /// The map buttons' counterpart to Pick. btnLight_Click also takes one, and there the map field
    /// is ignored by the test (Map.random is passed with a light).
    /// </summary>
    static SelectMapEnum Place(SceneLoading.Map map, SceneLoading.Light light = SceneLoading.Light.random)
    {
        SelectMapEnum e = new GameObject("Button").AddComponent<SelectMapEnum>();
        e.mapName = map;
        e.light = light;
        return e;
    }


    [Fact]
    public void LockedModesCannotBeChosenAndTheDirectionIsRemembered()
    {
        // At career 0 only the career mode is open: its border shows and the other four mode
        // parents are hidden.
        Garage(careerNumber: 0);
        Open<BackgroundMenu>("BackgroundMenu");
        SelectGameMode menu = Open<SelectGameMode>("SelectGameModeMenu");
        Assert.True(menu.careerBorder.activeSelf);
        Assert.All(new[] { menu.endlessParent, menu.timeTrailParent, menu.freeRideParent, menu.dailyBonusParent }, p => Assert.False(p.activeSelf));
        Assert.Equal("Alpha Coupe", menu.carName.text);
        // Back unloads both the mode menu and BackgroundMenu, leaving MainMenu with
        // TopMenu_Buttons.
        menu.btnBack_Click();
        Assert.True(UnityHost.RunUntil(() => !Loaded("SelectGameModeMenu"), 3));
        Assert.False(Loaded("BackgroundMenu"));
        Assert.True(Loaded("MainMenu") && Loaded("TopMenu_Buttons"));

        // Two careers passed: every mode shows; free ride's two-way road opens at career 4.
        StaticValues.UpdateData("m5", "2");
        StaticValues.LoadData();
        Open<BackgroundMenu>("BackgroundMenu");
        menu = Open<SelectGameMode>("SelectGameModeMenu");
        Assert.True(menu.freeRideParent.activeSelf);
        // Choosing endless and then two-way saves the direction to "LastGameModeDirection" as 1.
        menu.btnGameMode_Click(Pick(StaticValues.GameMode.endless));
        menu.btnGameModeDirection_Click(Pick(StaticValues.GameMode.endless, Direction.twoWay));
        Assert.Equal(1, PlayerPrefs.GetInt("LastGameModeDirection"));
        Assert.True(menu.twoWayBorder.activeSelf && menu.endlessBorder.activeSelf);
        // Free ride at career 2 shows the two-way lock, not clickable, with "4" as its text. The
        // saved direction falls back to 0, so one-way is selected and the next-step button shows.
        menu.btnGameMode_Click(Pick(StaticValues.GameMode.freeRide));
        Assert.True(menu.twoWayLockController.gameObject.activeSelf);
        Assert.False(menu.twoWayLockController.button.interactable);
        Assert.Equal("4", menu.twoWayLockController.txtLockDesc.text);
        Assert.Equal(0, PlayerPrefs.GetInt("LastGameModeDirection"));
        Assert.True(menu.oneWayBorder.activeSelf && menu.btnNextStep.activeSelf);

        // Next step commits the choice: StaticValues.gameMode becomes freeRide and the direction
        // oneWay, and the map menu replaces the mode menu.
        menu.btnNextStep_Click();
        Assert.True(UnityHost.RunUntil(() => !Loaded("SelectGameModeMenu") && Loaded("SelectMapMenu"), 3));
        Assert.Equal(StaticValues.GameMode.freeRide, StaticValues.gameMode);
        Assert.Equal(Direction.oneWay, StaticValues.gameModeDirection);
        NoErrors();
    }

    [Fact]
    public void NextClubAndBackButtonsOpenTheirMenus()
    {
        // At career 1 the mode menu opens with career chosen, so next step leads to CareerMenu
        // instead of the map menu.
        Garage(careerNumber: 1);
        // Each pair is a tap and the scene it must open. The mode menu is reopened on every pass
        // because each tap unloads it.
        foreach (var (tap, scene) in new (Action<SelectGameMode>, string)[] { (m => m.btnNextStep_Click(), "CareerMenu"), (m => m.btnClub_Click(), "ClubMenu") })
        {
            SelectGameMode menu = Open<SelectGameMode>("SelectGameModeMenu");
            tap(menu);
            Assert.True(UnityHost.RunUntil(() => !Loaded("SelectGameModeMenu") && Loaded(scene), 3), scene);
        }
        Assert.Equal(StaticValues.GameMode.career, StaticValues.gameMode);
        // The map menu's back button returns to the mode menu, the reverse of the free-ride next
        // step above.
        SelectMap map = Open<SelectMap>("SelectMapMenu");
        map.btnBack_Click();
        Assert.True(UnityHost.RunUntil(() => !Loaded("SelectMapMenu") && Loaded("SelectGameModeMenu"), 3));
        NoErrors();
    }

    [Fact]
    public void MapAndLightLocksAndFreeRideTrafficReachTheRace()
    {
        Garage(careerNumber: 2);
        StaticValues.gameMode = StaticValues.GameMode.freeRide;
        SelectMap menu = Open<SelectMap>("SelectMapMenu");
        // With free ride set before opening, the menu starts on map1 and day and shows the traffic
        // density controls.
        Assert.True(menu.map1_border.activeSelf && menu.dayBorder.activeSelf && menu.densityObject.activeSelf);

        // Choosing map2 saves 2 under "LastMap". Day stays open, while night shows a lock needing
        // "3".
        menu.btMap_Click(Place(SceneLoading.Map.map2));
        Assert.Equal(2, PlayerPrefs.GetInt("LastMap"));
        Assert.False(menu.dayLockController.gameObject.activeSelf);
        Assert.True(menu.nightLockController.gameObject.activeSelf);
        Assert.False(menu.nightLockController.button.interactable);
        Assert.Equal("3", menu.nightLockController.txtLockDesc.text);
        // map3 cannot be raced at career 2: the cannot-start button replaces start.
        menu.btMap_Click(Place(SceneLoading.Map.map3));
        Assert.True(menu.btnCannotStart.activeSelf);
        Assert.False(menu.btnStart.activeSelf);

        menu.btMap_Click(Place(SceneLoading.Map.map1));
        // Night saves 2 under "LastLight" and brings the start button back on map1.
        menu.btnLight_Click(Place(SceneLoading.Map.random, SceneLoading.Light.night));
        Assert.Equal(2, PlayerPrefs.GetInt("LastLight"));
        Assert.True(menu.btnStart.activeSelf && menu.nightBorder.activeSelf);
        // The sliders are set directly. The race must read 0.6 as traffic speed and 0.4 as the
        // density on both sides.
        menu.traphicDensity.value = 0.4f;
        menu.traphicSpeed.value = 0.6f;
        StaticValues.weather = SceneLoading.Weather.normal;
        menu.btnStartRace_Click();

        // Until both opponent lists exist the lifted sum is null, and null > 0 is false, so the
        // wait goes on. It ends once the car exists and at least one opponent is listed.
        Assert.True(UnityHost.RunUntil(() => RaceHost.Car != null && OpponentCreator.leftOpponents?.Count + OpponentCreator.rightOpponents?.Count > 0, 20));
        Assert.Equal("map1-night-normal", SceneManager.GetActiveScene().name);
        Assert.Equal(0.6f, SharedMenuData.freeRideTraphicSpeed);
        Assert.Equal(0.4f, OpponentCreator.instace.leftSideDensity);
        Assert.Equal(0.4f, OpponentCreator.instace.rightSideDensity);
        // Traffic drives at 70-90 km/h times the slider: under 15 m/s here, not 19-25.
        Assert.All(OpponentCreator.rightOpponents.Cast<GameObject>(), o => Assert.InRange(o.GetComponent<Rigidbody>().velocity.z, 11, 15.1f));
        NoErrors();
    }

    [Fact]
    public void LoadingShowsTheRaceThenBuildsThePlayersCarFromItsRow()
    {
        Garage();
        // This plate text must reappear on the race car's TextMesh.
        ExecDbQuery.SubmitPlate("RACE 27", 1);
        // Missions are read before one is stored as completed. Their descriptions and types are
        // compared with the loading screen's rows further down.
        MissionBase[] missions = GameManager.missionManager.GetCurrentMissions();
        ExecDbQuery.InsertOrUpdateMission("Pack1totalScore_completed", true.ToString());
        StaticValues.gameMode = StaticValues.GameMode.endless;
        StaticValues.mapName = SceneLoading.Map.map2;
        StaticValues.light = SceneLoading.Light.night;
        StaticValues.weather = SceneLoading.Weather.normal;
        SceneManagerPro.LoadScene("SceneLoading", LoadSceneMode.Single);
        // A filled map label shows the loading screen has written its texts. Before SceneLoading
        // exists, the null-lifted comparison is false.
        Assert.True(UnityHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<SceneLoading>()?.txtMapName.text.Length > 0, 3));

        SceneLoading loading = UnityEngine.Object.FindObjectOfType<SceneLoading>();
        Assert.Equal("مسابقه بی پایان", loading.txtGameMode.text);
        Assert.Equal("شهری", loading.txtMapName.text);
        Assert.Equal("شب", loading.txtLight.text);
        Assert.Equal("1", loading.txtScoreFactor.text);
        Assert.True(loading.map2Image.activeSelf);
        Assert.False(loading.map1Image.activeSelf);
        // Rows must match the missions in order. A tick shows exactly on the rows whose mission is
        // a MissionScore.
        Assert.Equal(missions.Select(m => m.GetMissionDescription()), loading.missionData.Select(d => d.txtDescription.text));
        Assert.Equal(missions.Select(m => m is MissionScore), loading.missionData.Select(d => d.tick.activeSelf));

        // The loading scene unloads once the player's car exists. The car lives in the race scene,
        // which becomes active.
        Assert.True(UnityHost.RunUntil(() => RaceHost.Car != null && !Loaded("SceneLoading"), 5));
        GameObject car = RaceHost.Car;
        Assert.Equal("map2-night-normal", SceneManager.GetActiveScene().name);
        Assert.Equal(SceneManager.GetActiveScene(), car.scene);
        Assert.Equal("Alpha Coupe(Clone)", car.name);
        Assert.Equal("RACE 27", car.GetComponentInChildren<TextMesh>().text);
        // The garage's showroom car is hidden during the race. The race car's mass comes from
        // ingameCar.carWeight.
        Assert.False(SharedMenuData.selectedCar.activeSelf);
        Assert.Same(car.GetComponent<CarDriveTrain>(), SceneLoader.instance.playerDriveTrain);
        Assert.Single(car.GetComponentsInChildren<CarDriveTrain>());
        Assert.Equal(SharedMenuData.ingameCar.carWeight, car.GetComponent<Rigidbody>().mass);
        Assert.All(new Behaviour[] { car.GetComponent<CarSound>(), car.GetComponent<DashboardHandController>(), car.GetComponent<CarDynamic>(), car.GetComponent<TouchUserController>() }, b => Assert.True(b.enabled));
        // After three seconds the object tagged PlayerPosition is a child of the car, and the car
        // sits at x 7 to two decimal places.
        UnityHost.RunSeconds(3);
        Assert.Same(car.transform, GameObject.FindGameObjectWithTag("PlayerPosition").transform.parent);
        Assert.Equal(7, car.transform.position.x, 2);
        NoErrors();
    }

    [Fact]
    public void CareerAndDailyRacesGiveUpTheirStateOnTheWayBack()
    {
        Garage(careerNumber: 2);
        // A career object is built and activated by hand, so the trip back to the garage must
        // destroy it.
        GameObject career = UnityHost.Build("Career_3", typeof(CareerDistance));
        career.SetActive(true);
        SharedMenuData.activeCareer = career.GetComponent<CareerBase>();
        SharedMenuData.activeCareer.SetActiveCareer();
        StaticValues.gameMode = StaticValues.GameMode.career;
        SceneManager.LoadSceneAsync("GarageSceneLoading");
        Assert.True(UnityHost.RunUntil(() => Loaded("GarageSceneLoading") && Loaded("CarGarage"), 5));
        // One frame after both scenes load, CarGarage has become the active scene.
        UnityHost.RunFrames(1);
        Assert.Equal("CarGarage", SceneManager.GetActiveScene().name);
        Assert.True(UnityHost.RunUntil(() => Loaded("CareerMenu") && !Loaded("GarageSceneLoading"), 5));
        Assert.True(Loaded("CarGarage") && Loaded("BackgroundMenu"));
        // Unity's == reports a destroyed object as null, which Assert.Null would not see.
        Assert.True(career == null);

        RaceHost.SetDailyMission(1);
        // The mission is read before the race, so its careerObject can be checked after the
        // return.
        DailyBonusManager.DailyBonusMission mission = GameManager.dailyBonusManager.GetActiveDailyBonusMission();
        RaceHost.StartRace(StaticValues.GameMode.dailyBonus);
        Assert.Equal("Alpha Sedan(Clone)", RaceHost.Car.name);
        SceneManager.LoadSceneAsync("GarageSceneLoading");
        // The return is done when the showroom car is shown again. Time scale is back at 1, the
        // saved daily mission number is -1 and no daily mission is active.
        Assert.True(UnityHost.RunUntil(() => Loaded("CarGarage") && SharedMenuData.selectedCar.activeSelf, 10));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(-1, PlayerPrefs.GetInt("ActiveDailyBonusMissionNo"));
        Assert.Null(GameManager.dailyBonusManager.activeMission);
        Assert.True(mission.careerObject == null);
        NoErrors();
    }
}
