using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

/// <summary>
/// J39-J40, career. What the scenes hold: the garage's "careers" object (CarGarageMenu.careers, off
/// until the career menu shows it) with one object a stage, named "Career_N" and holding its
/// CareerBase goal, under it its pin (CareerPin, lock/key pins, sunshine) with the box the menu's ray
/// hits two levels down, and its CareerDetailPosCorrection; the garage's CareerPinManager; the
/// "BackgroundMenu" and "CareerMenu" scenes; the race scene of RaceHost plus the HUD's checkpoint
/// flag bar (CareerFlagCreator); the continue window the ResourceManager hands out at time up.
/// </summary>
public class CareerTests : GameTest
{
    /// <summary>
    /// One layer serves two ends: Stage puts each pin's box on it, and Garage gives the CareerMenu
    /// the mask 1 &lt;&lt; PinLayer. If the two differ, Tap cannot select a stage.
    /// </summary>
    static readonly int PinLayer = LayerMask.NameToLayer("CareerPin");

    void Garage(int careerNumber)
    {
        StartGame();
        EnterGarage();
        // The career number is written as text under "m5", then LoadData reads it back into
        // StaticValues. The second test starts at 0 and expects both the number and "m5" to read 1
        // after its first race.
        StaticValues.UpdateData("m5", careerNumber.ToString());
        StaticValues.LoadData();
        StaticValues.weather = SceneLoading.Weather.normal; // as the garage's start button (MainMenu.StartRace) leaves it
        // Registers all 3 × 2 map and light scenes, so whichever stage starts finds its race
        // scene. Each one builds the race scene and then the HUD flag bar.
        foreach (SceneLoading.Map map in new[] { SceneLoading.Map.map1, SceneLoading.Map.map2, SceneLoading.Map.map3 })
            foreach (SceneLoading.Light light in new[] { SceneLoading.Light.day, SceneLoading.Light.night })
                UnityHost.RegisterScene(RaceScenes.SceneName(map, light), () => { RaceScenes.BuildRaceScene(); BuildFlagBar(); });
        UnityHost.RegisterScene("BackgroundMenu", () => UnityHost.Build<BackgroundMenu>());
        // The mask is set inside the builder because Build leaves the menu inactive until the load
        // ends.
        UnityHost.RegisterScene("CareerMenu", () => UnityHost.Build<CareerMenu>().layerMask = 1 << PinLayer);
        GameObject pins = UnityHost.Build("CareerPinManager", typeof(CareerPinManager));
        // With this threshold, the first test expects a stage 5 above the car's power to get the
        // hard material and one 50 above to get the super hard one.
        pins.GetComponent<CareerPinManager>().powerUntilHardCareer = 10;
        GameObject careers = UnityHost.Build("careers");
        foreach (GameObject go in new[] { pins, careers }) SceneManager.MoveGameObjectToScene(go, SceneManager.GetSceneByName("CarGarage"));
        // Only the pin manager is switched on. The careers object stays off, and the first test
        // checks that it is off again after Back.
        pins.SetActive(true);
        CarGarageMenu.instance.careers = careers;
        // One frame lets the newly active pin manager run its Start before any stage exists,
        // because Frame calls RunStarts.
        UnityHost.RunFrames(1);
    }

    static void BuildFlagBar()
    {
        CareerFlagCreator bar = UnityHost.Build<CareerFlagCreator>("CareerFlags");
        // A prefab, so the bar clones flags from it. For one checkpoint the second test expects a
        // single clone at x 200, half of this 400.
        bar.flagObject = UnityHost.Prefab("Flag");
        bar.maxBarSize = 400;
    }

    /// <summary>A stage under the garage's careers object: Career_N with its pin and detail corrector.</summary>
    static T Stage<T>(int no, int powerRequired, SceneLoading.Map map, SceneLoading.Light light) where T : CareerBase
    {
        GameObject go = UnityHost.Build("Career_" + no, typeof(T));
        go.transform.SetParent(CarGarageMenu.instance.careers.transform, false);
        // Stages sit 20 units apart on x so that their pins project to different screen points
        // when tapped.
        go.transform.position = new Vector3(20 * no, 0, 0);
        T career = go.GetComponent<T>();
        career.powerRequired = powerRequired;
        career.map = map;
        career.light = light;
        career.direction = StaticValues.GameModeDirection.twoWay;
        // These defaults show up in the menu: the coin prize reads "2,000" and the key prize "2",
        // and the 60 appears in the expected description text.
        career.coinPrize = 2000;
        career.keyPrize = 2;
        career.careerTime = 60;
        career.bonusTime = 20;
        GameObject pin = UnityHost.Build("Pin", typeof(CareerPin));
        pin.transform.SetParent(go.transform, false);
        pin.transform.localPosition = new Vector3(0, 0, 30);
        GameObject box = GameScenes.Child(pin, "Collider", "CareerPin", typeof(BoxCollider));
        // Putting the box on PinLayer makes it part of the menu's mask. Its size of 4 gives the
        // projected tap point something to hit.
        box.layer = PinLayer;
        box.GetComponent<BoxCollider>().size = new Vector3(4, 4, 4);
        GameScenes.Child(go, "Detail", "Untagged", typeof(CareerDetailPosCorrection));
        // Build leaves objects inactive, and no scene builder activates these two, so they are
        // switched on here after their fields are set.
        foreach (GameObject g in new[] { go, pin }) g.SetActive(true);
        return career;
    }

    static T Open<T>(string scene) where T : MonoBehaviour
    {
        SceneManagerPro.LoadSceneAsync(scene, LoadSceneMode.Additive);
        // The scene loads additively. The test waits up to 5 s for its component, then runs two
        // more frames so its Start and first Updates have run.
        Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<T>() != null, 5), scene + " opens");
        UnityHost.RunFrames(2);
        return Object.FindObjectOfType<T>();
    }

    /// <summary>A short tap on the stage's pin, where the menu's camera sees it.</summary>
    static void Tap(CareerMenu menu, CareerBase career)
    {
        // Projects the pin's box, not the stage, through the menu camera, because the box is what
        // the menu's ray can hit.
        Vector3 p = menu.careerCamera.WorldToScreenPoint(career.GetComponentInChildren<BoxCollider>().transform.position);
        // A touch in phase Began lasts one frame. SetTouches with no arguments then lifts it, and
        // two more frames let the menu react.
        Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(p.x, p.y), phase = TouchPhase.Began });
        UnityHost.RunFrames(1);
        Input.SetTouches();
        UnityHost.RunFrames(2);
    }


    static CareerPin Pin(CareerBase c) => c.GetComponentInChildren<CareerPin>();

    [Fact]
    public void TheMapColoursThePinsShowsTheChosenStageAndStartsItsRace()
    {
        // With career number 1 stored, stage 1 counts as cleared, so the test expects stage 2 to
        // be selected and CareerToPlay to be 2.
        Garage(careerNumber: 1);
        int power = (int)Mathf.Round(SharedMenuData.GetSelectedCar().GetCarPower());
        // The three stages sit at power - 5, power + 5 and power + 50 and expect the passed, hard
        // and super hard pins, the last one also locked.
        CareerReachSpeed passed = Stage<CareerReachSpeed>(1, power - 5, SceneLoading.Map.map2, SceneLoading.Light.night);
        passed.neededSpeed = 150;
        CareerNearMiss next = Stage<CareerNearMiss>(2, power + 5, SceneLoading.Map.map1, SceneLoading.Light.random);
        next.neededNearMiss = 8;
        CareerDistance locked = Stage<CareerDistance>(3, power + 50, SceneLoading.Map.map3, SceneLoading.Light.day);
        // Keys follow "Career_<no>_<goal>_<field>", as the stored light key and the second test's
        // keys show. The state is stored as the enum's integer text.
        ExecDbQuery.InsertOrUpdateCareer("Career_1_ReachSpeed_careerState", ((int)CareerBase.CareerState.completedWithBonus).ToString());
        ExecDbQuery.InsertOrUpdateCareer("Career_1_ReachSpeed_highScore", "12345");

        Open<BackgroundMenu>("BackgroundMenu");
        CareerMenu menu = Open<CareerMenu>("CareerMenu");
        CareerPinManager pins = CareerPinManager.instance;
        Assert.False(BackgroundMenu.instance.backgroundImage.activeSelf);
        Assert.Same(pins.passedMissionMat, Pin(passed).pinMeshRenderer.sharedMaterial);
        Assert.True(Pin(passed).keyPin.activeSelf);
        Assert.Same(pins.hardMissionMat, Pin(next).pinMeshRenderer.sharedMaterial);
        Assert.Same(pins.superHardMissionMat, Pin(locked).pinMeshRenderer.sharedMaterial);
        Assert.True(Pin(locked).lockPin.activeSelf);
        // The light rolled for stage 2 is kept under its own name.
        Assert.Equal(((int)next.light).ToString(), ExecDbQuery.GetString("I", "Career_2_NearMissCount_light", ""));
        // Also checks that nothing was stored under a light key without the stage's name in front.
        Assert.Equal("", ExecDbQuery.GetString("I", "_light", ""));

        // With no stage stored, the one after the last cleared is selected.
        Assert.Equal("مرحله 2", menu.txtLevel.text);
        Assert.Equal((power + 5).ToString(), menu.txtRecomendedPower.text);
        Assert.Equal("در 60 ثانیه 8 حرکت مویی انجام بده", menu.txtCareerDesc.text);
        Assert.Equal("2,000", menu.txtCoinPrize.text);
        Assert.Equal("2", menu.txtKeyPrize.text);
        // "-" means stage 2 has no stored high score.
        Assert.Equal("-", menu.txtHighScore.text);
        // The hard play button goes with a stage above the car's power. After stage 1 is tapped,
        // the easy one shows instead.
        Assert.True(menu.playButton_HardMode.activeSelf && !menu.playButton_EasyMode.activeSelf);
        Assert.True(menu.map1Icon.activeSelf && menu.imgTwoWayDirection.activeSelf);
        Assert.True(Pin(next).sunShineObject.activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt("CareerToPlay"));

        // For the passed stage the test expects a coin prize of "100", not the 2000 set, and the
        // stored 12345 shown as "12,345".
        Tap(menu, passed);
        Assert.Equal("مرحله 1", menu.txtLevel.text);
        Assert.Equal("100", menu.txtCoinPrize.text);
        Assert.Equal("12,345", menu.txtHighScore.text);
        Assert.True(menu.bonusDeactive.activeSelf && menu.playButton_EasyMode.activeSelf);
        Assert.True(menu.map2Icon.activeSelf && menu.nightIcon.activeSelf);
        Assert.Equal("شب", menu.txtLightName.text);
        Assert.True(Pin(passed).sunShineObject.activeSelf && !Pin(next).sunShineObject.activeSelf);
        // CareerToPlay follows the selection: 2 before the tap, 1 after it.
        Assert.Equal(1, PlayerPrefs.GetInt("CareerToPlay"));

        menu.btnBack_Click();
        // Back unloads the career menu and loads the game mode menu; the test allows up to 3 s for
        // the swap.
        Assert.True(UnityHost.RunUntil(() => !Loaded("CareerMenu") && Loaded("SelectGameModeMenu"), 3));
        Assert.False(CarGarageMenu.instance.careers.activeSelf);
        Assert.True(BackgroundMenu.instance.backgroundImage.activeSelf);

        // Shown again, the stored stage is selected; the upgrade button leaves for the upgrades.
        menu = Open<CareerMenu>("CareerMenu");
        Assert.Equal("مرحله 1", menu.txtLevel.text);
        menu.btnUpgradeCar_Click();
        Assert.True(UnityHost.RunUntil(() => !Loaded("CareerMenu") && Loaded("UpgradeMenu"), 3));
        // The upgrade menu is expected to know that it was opened from the career menu.
        Assert.Equal("CareerMenu", SharedMenuData.previousMenuName);

        menu = Open<CareerMenu>("CareerMenu");
        Tap(menu, passed);
        menu.btnStart_Click();
        // Allows up to 20 s for the loading scene to hand over to the race. A failure message
        // lists the exceptions the host collected.
        Assert.True(UnityHost.RunUntil(() => RaceHost.Car != null && IngameMenu.instance != null && !Loaded("SceneLoading"), 20), string.Join("\n", UnityHost.exceptions));
        // The name follows the tapped stage's map2 and night, plus the normal weather set in
        // Garage.
        Assert.Equal("map2-night-normal", SceneManager.GetActiveScene().name);
        Assert.Equal(StaticValues.GameMode.career, StaticValues.gameMode);
        Assert.Equal(StaticValues.GameModeDirection.twoWay, StaticValues.gameModeDirection);
        Assert.Same(passed, SharedMenuData.activeCareer);
        Assert.Null(passed.transform.parent);
        // The check uses == rather than Assert.Null, because in Unity a destroyed engine object
        // compares equal to null. The stages not being played are expected to be gone, while the
        // active one is detached.
        Assert.True(next == null);
        NoErrors();
    }

    /// <summary>The race of a stage the career menu started (SetActiveCareer, then "SceneLoading").</summary>
    static T Race<T>(int no, float careerTime, System.Action<T> goal) where T : CareerBase
    {
        T career = UnityHost.Build("Career_" + no, typeof(T)).GetComponent<T>();
        career.map = SceneLoading.Map.map1;
        career.light = SceneLoading.Light.day;
        career.careerTime = careerTime;
        career.bonusTime = 30;
        // The goal callback sets the fields of that goal type before the object is activated. One
        // frame then runs its Start before it is made the active career.
        goal(career);
        career.gameObject.SetActive(true);
        UnityHost.RunFrames(1);
        SharedMenuData.activeCareer = career;
        career.SetActiveCareer();
        RaceHost.StartRace(StaticValues.GameMode.career);
        return career;
    }

    static ContinueGameAfterTimeUp TimeUp(CareerBase career)
    {
        // Waits up to 30 s for the continue window. Time up is expected to almost stop the game's
        // time.
        Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<ContinueGameAfterTimeUp>() != null, 30), "time runs out");
        Assert.True(career.timeUp && Time.timeScale < 0.001f);
        return Object.FindObjectOfType<ContinueGameAfterTimeUp>();
    }

    /// <summary>After a continue: the counter, then ten more seconds.</summary>
    static void Continued(CareerBase career, int timeUpNo)
    {
        Assert.True(UnityHost.RunUntil(() => !career.timeUp, 6));
        Assert.Equal(timeUpNo, (int)career.timeUpNo);
        // A continue is expected to grant ten seconds, so just after the counter between 9.9 and
        // 10 remain, and time runs at full speed again.
        Assert.InRange((float)career.remainTime, 9.9f, 10);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void CheckpointsAndContinuesAddTimeAReachedGoalUnlocksTheNextStageAndAMissedOneFails()
    {
        Garage(careerNumber: 0);
        // 12 s cannot cover a 0.4 distance at this pace alone. The single checkpoint at half the
        // distance, 0.2, adds its 10 s, shown as "+10 s".
        CareerAverageCheckPointSpeed average = Race<CareerAverageCheckPointSpeed>(1, 12, c =>
        {
            c.neededDistance = 0.4f;
            c.desiredAverageSpeed = 60;
            c.checkPointNumber = 1;
            c.checkPointTime = 10;
        });
        CareerFlagCreator bar = Object.FindObjectOfType<CareerFlagCreator>();
        Assert.Equal(new[] { 200f }, bar.GetComponentsInChildren<RectTransform>().Where(t => t.name == "Flag(Clone)").Select(t => t.anchoredPosition.x));
        // Full throttle, steering to the road's right edge, clear of the traffic lanes.
        CrossPlatformInputManager.SetAxisValue("Vertical", 1);
        CrossPlatformInputManager.SetAxisValue("Horizontal", 1);
        // Steers right until x passes 15.5, then straightens.
        Assert.True(UnityHost.RunUntil(() => RaceHost.Car.transform.position.x > 15.5f, 10));
        CrossPlatformInputManager.SetAxisValue("Horizontal", 0);
        // Two near misses at over 100 km/h, sent as the opponents' near-miss triggers send them.
        PlayerScore score = PlayerScore.instance;
        int given = 0;
        Assert.True(UnityHost.RunUntil(() =>
        {
            // Sends at most two near misses, one on every 20th frame while above 100 km/h (speed ×
            // 3.6). ++given % 2 == 0 makes the first argument false and the second true.
            if (given < 2 && score.driveTrain.GetSpeed() * 3.6f >= 100 && Time.frameCount % 20 == 0)
                IngameMenu.instance.AddNearMissScore(++given % 2 == 0, Time.time);
            // Stops just past the checkpoint at 0.2.
            return score.totalDistance > 0.21f;
        }, 30));
        Assert.Equal("+10 s", IngameMenu.instance.txtAddedTime.text);
        Assert.Equal(2, (int)score.nearMissCount);
        // Allows up to 15 s for the goal to be judged and the finish menu to load.
        Assert.True(UnityHost.RunUntil(() => average.careerState != CareerBase.CareerState.notCompleted && Loaded("FinishGameMenu"), 15));
        Assert.Equal(CareerBase.CareerState.completed, average.careerState);
        Assert.Equal(Color.green, bar.txtAverageSpeed.color);
        // The completed state is stored as "2".
        Assert.Equal("2", ExecDbQuery.GetString("I", "Career_1_AverageCheckPointSpeed_careerState", ""));
        Assert.True(average.highScore > 0);
        Assert.Equal(((float)average.highScore).ToString(), ExecDbQuery.GetString("I", "Career_1_AverageCheckPointSpeed_highScore", ""));
        Assert.Equal(1, (int)StaticValues.careerNumber);
        Assert.Equal("1", ExecDbQuery.GetString("G", "m5", ""));
        // The number, "m5" and CareerToPlay all move on by one: the next stage is unlocked.
        Assert.Equal(2, PlayerPrefs.GetInt("CareerToPlay"));
        // Throttle released: race 2 runs at the floor speed, and a 3 s limit with five near misses
        // needed and none given runs out every time.
        CrossPlatformInputManager.SetAxisValue("Vertical", 0);

        // The race's floor speed, too slow for near misses to count: time runs out three times.
        CareerNearMiss nearMiss = Race<CareerNearMiss>(2, 3, c => c.neededNearMiss = 5);
        ContinueGameAfterTimeUp window = TimeUp(nearMiss);
        // The first continue is offered with a video.
        Assert.True(window.panelWithVideo.activeSelf);
        window.btnContinueGameWithVideo_Click();
        Continued(nearMiss, 1);
        window = TimeUp(nearMiss);
        Assert.True(window.panelWithoutVideo.activeSelf);
        // The key price doubles from ×2 to ×4 between the second and third time up.
        Assert.Equal("×2", window.txtNeededKey.text);
        window.btnContinueGame_Click();
        Continued(nearMiss, 2);
        // Paying keys for the second continue is expected to leave 18.
        Assert.Equal(18, (int)StaticValues.goldCoinNo);
        window = TimeUp(nearMiss);
        Assert.Equal("×4", window.txtNeededKey.text);
        window.btnNoThank_Click();
        Assert.True(UnityHost.RunUntil(() => nearMiss.careerState == CareerBase.CareerState.failed && Loaded("FinishGameMenu"), 5));
        Assert.Equal(1f, Time.timeScale);
        // A failed stage stores no state, and the career number stays at 1.
        Assert.Equal("", ExecDbQuery.GetString("I", "Career_2_NearMissCount_careerState", ""));
        Assert.Equal(1, (int)StaticValues.careerNumber);
        NoErrors();
    }
}
