// In the race (J33 pause and views, J34 finish, J36 tutorial, J38 acceleration bench). The race's
// and tutorial scenes come from example/RaceScenes.cs; the pause, finish and bench scenes are built here.
extern alias server;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using GameServer = server::GameServer;
using Lesson = InGameTutorial.TrainingType;

public class InRaceTests : GameTest
{

    static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    static void Pedals(float gas, float brake = 0, float steer = 0)
    {
        CrossPlatformInputManager.SetAxisValue("Vertical", gas);
        CrossPlatformInputManager.SetAxisValue("Jump", brake);
        CrossPlatformInputManager.SetAxisValue("Horizontal", steer);
    }

    [Fact]
    public void J33_PauseFreezesTheRaceAndItsMenuResumesReplaysAndLeavesAndTheCameraCyclesTheViews()
    {
        StartGame();
        EnterGarage();
        UnityHost.RegisterScene("PauseGameMenu", () => UnityHost.Build<PauseGameMenuAnim>());
        RaceHost.StartRace(StaticValues.GameMode.endless);
        UnityHost.RunSeconds(2);
        IngameMenu hud = IngameMenu.instance;
        LevelController level = LevelController.instance;

        // The camera button: third person, first person, top, third person again, kept for the next race.
        var views = new[] { CarViewController.CarView.firstPerson, CarViewController.CarView.top, CarViewController.CarView.thirdPerson };
        foreach (CarViewController.CarView view in views)
        {
            hud.btnCamera_Click();
            Assert.Equal(view, level.carView);
            Assert.Equal(view, CarViewController.instance.view);
            Assert.Equal((int)view, PlayerPrefs.GetInt("CarView"));
            Assert.Equal(view == CarViewController.CarView.firstPerson, level.camera1st.gameObject.activeSelf);
            Assert.Same(view == CarViewController.CarView.firstPerson ? level.gameCamera_1st : level.gameCamera_3rd, level.proflareScript.GameCamera);
            if (view == CarViewController.CarView.top) Assert.Equal(7.08f, level.camera3rd.smoothFollowSettings.distance);
        }

        // Pause: one menu however often it is tapped; the race stands still under it.
        hud.btnPause_Clicked();
        Assert.True(UnityHost.RunUntil(() => PauseGameMenuAnim.instance != null, 1));
        hud.btnPause_Clicked();
        Assert.Equal("False | False | False", hud.pauseState.text);
        UnityHost.RunSeconds(1);
        Assert.Equal(1, Enumerable.Range(0, SceneManager.sceneCount).Count(i => SceneManager.GetSceneAt(i).name == "PauseGameMenu"));
        Assert.Equal(0.000001f, Time.timeScale);
        Assert.False(StaticValues.isGameRunning);
        float z = RaceHost.Car.transform.position.z;
        UnityHost.RunSeconds(2);
        Assert.Equal(z, RaceHost.Car.transform.position.z, 2);

        // Continue: the menu goes, the counter counts 3.5 real seconds, then the race runs on.
        PauseGameMenuAnim.instance.btnCountinueGame();
        Assert.True(UnityHost.RunUntil(() => !Loaded("PauseGameMenu"), 1));
        Assert.True(hud.counterObject.activeSelf);
        UnityHost.RunSeconds(3);
        Assert.False(StaticValues.isGameRunning);
        UnityHost.RunSeconds(0.6f);
        Assert.False(hud.counterObject.activeSelf);
        Assert.True(StaticValues.isGameRunning);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(RaceHost.Car.transform.position.z > z + 2);

        // Replay from the pause menu: missions and the odometer are saved, the race starts again.
        hud.btnPause_Clicked();
        Assert.True(UnityHost.RunUntil(() => PauseGameMenuAnim.instance != null, 1));
        float driven = PlayerScore.instance.totalDistance;
        PauseGameMenuAnim.instance.btnReply_Clicked();
        Assert.Equal(GameManager.missionManager.GetCurrentMissions().OfType<MissionDistance_PartialSave>().First().neededDistance - driven, float.Parse(ExecDbQuery.GetString("H", "Pack1_totalDistance_partialSave_remainDistance", "")), 3);
        Assert.Equal(driven.ToString(), Security.Decrypt((string)((System.Collections.ArrayList)ExecDbQuery.LoadCar(1)[0])[21]));
        GameObject first = RaceHost.Car;
        Assert.True(UnityHost.RunUntil(() => RaceHost.Car != null && RaceHost.Car != first && IngameMenu.instance != null && IngameMenu.instance != hud, 10));
        Assert.Equal(CarViewController.CarView.thirdPerson, LevelController.instance.carView);

        // Missions and settings open over the pause menu; the garage button leaves the race.
        UnityHost.RunSeconds(2);
        IngameMenu.instance.btnPause_Clicked();
        Assert.True(UnityHost.RunUntil(() => PauseGameMenuAnim.instance != null, 1));
        driven += PlayerScore.instance.totalDistance;
        PauseGameMenuAnim.instance.btnMissions_Click();
        PauseGameMenuAnim.instance.btnSetting_Click();
        Assert.True(UnityHost.RunUntil(() => Loaded("MissionMenu") && Loaded("SettingMenu"), 1));
        PauseGameMenuAnim.instance.btnGarage_Clicked();
        Assert.True(UnityHost.RunUntil(() => Loaded("CarGarage") && SharedMenuData.selectedCar.activeSelf, 10));
        Assert.Equal(driven, float.Parse(Security.Decrypt((string)((System.Collections.ArrayList)ExecDbQuery.LoadCar(1)[0])[21])), 4);
        Assert.Equal(1f, Time.timeScale);
        NoErrors();
    }

    /// <summary>
    /// What the finish scenes hold: the finish menu with its score board (rows from the score item
    /// prefab, the level-up window prefab, the gift window for double cash).
    /// </summary>
    static void RegisterFinish()
    {
        UnityHost.RegisterScene("FinishGameMenu", () =>
        {
            GameObject root = UnityHost.Build("FinishGameMenu", typeof(FinishGameMenu), typeof(FinishGameBoard));
            FinishGameBoard board = root.GetComponent<FinishGameBoard>();
            root.GetComponent<FinishGameMenu>().finishGameBoard = board;
            board.content = GameScenes.Child(root, "Content").transform;
            board.itemPrefab = UnityHost.Prefab("ScoreItem", typeof(FinishGameScoreItem));
            board.extraObject.SetActive(false);
            GameObject levelUp = UnityHost.Prefab("LevelUpWindow", typeof(LevelUp));
            levelUp.GetComponent<LevelUp>().mainWindow = levelUp;
            levelUp.GetComponent<LevelUp>().labelText.persianText = "سطح x";
            board.levelUpWindow = levelUp;
            GiftWindow gift = board.giftWindow = GameScenes.Child(root, "GiftWindow", "Untagged", typeof(GiftWindow)).GetComponent<GiftWindow>();
            gift.txtDesc = GameScenes.Child(gift.gameObject, "Desc", "Untagged", typeof(PersianText)).GetComponent<PersianText>();
            gift.txtDesc.persianText = "X";
            (gift.silverCoinIcon, gift.goldCoinIcon, gift.keyIcon) = (GameScenes.Child(gift.gameObject, "Silver"), GameScenes.Child(gift.gameObject, "Gold"), GameScenes.Child(gift.gameObject, "Key"));
            gift.gameObject.SetActive(false);
        });
    }

    [Fact]
    public void J34_ATimeTrialEndsOnTheFinishBoardThatPaysLevelsUpSendsTheNewBestAndDoublesWithAVideo()
    {
        using GameServer.Server server = GameServer.Server.Start(0);
        Environment.SetEnvironmentVariable(GameScenes.ServerUrlVariable, server.Url);
        StartGame();
        Assert.True(UnityHost.RunUntil(() => { System.Threading.Thread.Sleep(2); return StaticValues.userId != "0"; }, 30));
        EnterGarage();
        StaticValues.UpdateData("b6", "1000");  // one more xp is a level
        StaticValues.LoadData();
        RegisterFinish();
        Pedals(gas: 1);
        RaceHost.StartRace(StaticValues.GameMode.timeTrail);

        // The trial's 10 s run out: the HUD goes, the top menus and the finish menu come.
        Assert.True(UnityHost.RunUntil(() => Find<FinishGameMenu>() != null, 15));
        Pedals(gas: 0);
        Assert.False(Loaded("InGameMenu"));
        // The double-cash button shows about half the time: a seed whose first roll shows it.
        UnityEngine.Random.InitState(Enumerable.Range(0, 100).First(seed => new System.Random(seed).Next(0, 100) <= 50));
        FinishGameMenu menu = Find<FinishGameMenu>();
        FinishGameBoard board = menu.finishGameBoard;
        Assert.True(UnityHost.RunUntil(() => !menu.btnSkip.activeSelf, 5));
        UnityHost.RunFrames(1);
        PlayerScore score = PlayerScore.instance;
        Assert.True(score.score > 0);
        Assert.Equal(((int)score.score).ToString("N0"), menu.txtScore.text);
        Assert.Equal(Color.green, menu.txtScore.color);
        Assert.True(board.newRecordAnim.IsTriggerSet("active"));

        // Rows: distance (100 a km), near misses, speeding; one way has no wrong-way row.
        int distanceCash = (int)(score.totalDistance * 100), speedCash = (int)(score.totalHighSpeedTime * 10);
        var rows = board.boardItems.Select(i => i.GetComponent<FinishGameScoreItem>()).ToList();
        Assert.Equal(new[] { "مسافت", "مویی رد کردن", "سرعت غیر مجاز" }, rows.Select(r => r.txtTitle.persianText));
        Assert.Equal(score.totalDistance.ToString("F2").Replace(".", "/") + " کیلومتر", rows[0].txtSeconds.persianText);
        Assert.Equal(new[] { distanceCash.ToString(), "0", speedCash.ToString() }, rows.Select(r => r.txtScore.text));
        int total = distanceCash + speedCash;
        Assert.Equal(total.ToString("N0"), menu.txtTotalCash.text);

        // Silver and xp credited; the level gained opens the level-up window, whose prize is the new level in gold.
        LevelUp levelUp = Find<LevelUp>();
        Assert.Equal(2, (int)StaticValues.level);
        Assert.Equal(total / 10, (int)StaticValues.xp);
        Assert.Equal((5000 + total).ToString(), ExecDbQuery.GetString("G", "b7", ""));
        Assert.Equal("22", ExecDbQuery.GetString("G", "b12", ""));
        levelUp.LevelBarCompleted();  // the animation's events
        levelUp.AnimationCompleted();
        Assert.Equal("2", levelUp.prizeValue.text);
        Assert.Equal("سطح 2", levelUp.labelText.persianText);
        levelUp.GetPrize();
        Assert.True(UnityHost.RunUntil(() => Find<LevelUp>() == null, 1));
        Assert.Equal("22", SharedMenuData.topMenu.txtGoldCoinNumber.text);
        Assert.Equal("FinishGameMenu", SharedMenuData.topMenuName);

        // The new best is stored, then sent: the server gets this run's score.
        Assert.Equal((int)score.score, (int)StaticValues.timeTrailScore.oneWay.maxScore);
        Assert.True(UnityHost.RunUntil(() => { System.Threading.Thread.Sleep(2); lock (server) return server.Requests.Any(r => r.StartsWith("UpdateRecords")); }, 30));
        Assert.Equal((int)score.score, server.Users[0].Records[2]);

        // Double cash: a video, then the gift window with 500 silver.
        Assert.True(menu.doubleCashBtn.activeSelf);
        menu.btnX2_Click();
        Assert.False(menu.doubleCashBtn.activeSelf);
        Assert.True(board.giftWindow.gameObject.activeSelf);
        Assert.Equal("500 سکه نقره", board.giftWindow.txtDesc.persianText);
        Assert.Equal((5500 + total).ToString(), ExecDbQuery.GetString("G", "b7", ""));

        // Replay (the garage button then does nothing): the race starts again.
        menu.btnReply_Clicked();
        menu.btnGarage_Click();
        Assert.True(UnityHost.RunUntil(() => RaceHost.Car != null && IngameMenu.instance != null && !Loaded("FinishGameMenu"), 10));
        Assert.False(Loaded("GarageSceneLoading") || Loaded("CarGarage"));
        Assert.Equal(StaticValues.GameMode.timeTrail, StaticValues.gameMode);
        NoErrors();
    }

    [Fact]
    public void J34_ACareerWinPaysItsPrizeAndKeysThenTheLevelUpThenEachUnlockWindowInTurn()
    {
        StartGame();
        EnterGarage();
        StaticValues.UpdateData("b6", "1000");
        StaticValues.LoadData();
        RegisterFinish();
        GameManager.lockManager.itemUnlockedWindow = UnityHost.Prefab("ItemUnlockedWindow", typeof(ItemUnlockedWindow));
        // The first career stage, as the career menu hands it on: 50 m in a minute.
        CareerDistance career = UnityHost.Build<CareerDistance>("Career_1");
        (career.map, career.light, career.neededDistance, career.careerTime) = (SceneLoading.Map.map1, SceneLoading.Light.day, 0.05f, 60);
        (career.coinPrize, career.keyPrize, career.xpPrize) = (1000, 2, 50);
        career.gameObject.SetActive(true);
        SharedMenuData.activeCareer = career;
        career.SetActiveCareer();
        RaceHost.StartRace(StaticValues.GameMode.career);

        Assert.True(UnityHost.RunUntil(() => Find<FinishGameMenu>() != null, 30));
        FinishGameMenu menu = Find<FinishGameMenu>();
        Assert.True(UnityHost.RunUntil(() => !menu.btnSkip.activeSelf, 5));
        UnityHost.RunFrames(1);
        Assert.Equal(CareerBase.CareerState.completedWithBonus, career.careerState);
        Assert.True(menu.continuePanel.activeSelf && !menu.garagePanel.activeSelf && !menu.doubleCashBtn.activeSelf);
        FinishGameScoreItem prize = menu.finishGameBoard.boardItems[0].GetComponent<FinishGameScoreItem>();
        Assert.Equal(("جایزه برد", "1,000", "2"), (prize.txtTitle.persianText, prize.txtScore.text, prize.txtKeyBonus.text));
        Assert.True(prize.bonusObject.activeSelf && menu.finishGameBoard.extraObject.activeSelf);
        Assert.Equal(4, menu.finishGameBoard.boardItems.Count);
        int total = int.Parse(menu.txtTotalCash.text, System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.CurrentCulture);
        Assert.Equal((5000 + total).ToString(), ExecDbQuery.GetString("G", "b7", ""));
        Assert.Equal(20 + 2 + 2, (int)StaticValues.goldCoinNo);  // the keys, paid as gold, and the level-up's prize
        Assert.Equal(2, (int)StaticValues.level);
        Assert.Equal((total - 1000) / 10 + 50, (int)StaticValues.xp);

        // The unlock windows wait for the level-up window, then come one at a time.
        UnityHost.RunSeconds(1);
        Assert.Null(Find<ItemUnlockedWindow>());
        Find<LevelUp>().GetPrize();
        foreach (string unlocked in new[] { "حالت بازی بی پایان یک طرفه آزاد شد", "جاده جنگلی شب آزاد شد" })
        {
            Assert.True(UnityHost.RunUntil(() => Find<ItemUnlockedWindow>() != null, 2));
            ItemUnlockedWindow window = Find<ItemUnlockedWindow>();
            Assert.Equal(unlocked, window.txtItemDescription.persianText);
            UnityHost.RunSeconds(1);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<ItemUnlockedWindow>());
            window.CloseWindow();
            Assert.True(UnityHost.RunUntil(() => window == null, 1));
        }
        Assert.Equal(("1", "1"), (ExecDbQuery.GetString("G", "m7", ""), ExecDbQuery.GetString("G", "m8", "")));

        menu.btnGarage_Click();
        Assert.True(UnityHost.RunUntil(() => Loaded("CarGarage") && SharedMenuData.selectedCar.activeSelf, 10));
        Assert.Equal(1, (int)StaticValues.careerNumber);
        NoErrors();
    }

    [Fact]
    public void J36_TheTutorialTeachesEachLessonInTurnThenAsksForTheProfileAndIsDoneForGood()
    {
        // A new device: OK on the splash screen's message box starts the tutorial.
        StartGame();
        Assert.True(UnityHost.RunUntil(() => Splash != null && Splash.messageBox.activeSelf, 60));
        // With this seed, a car of the near-miss lesson changes lanes toward another car ahead and asks whether that car is the player.
        UnityEngine.Random.InitState(3);
        Splash.MessageBoxOk();
        Assert.True(UnityHost.RunUntil(() => Find<InGameTutorial>() != null && IngameMenu.instance != null, 5));
        Assert.Equal(StaticValues.GameMode.tutorial, StaticValues.gameMode);
        InGameTutorial tutorial = Find<InGameTutorial>();
        Assert.Equal("Alpha Turbo(Clone)", RaceHost.Car.name);
        Assert.False(IngameMenu.instance.pauseGameObject.activeSelf);
        CarDriveTrain car = RaceHost.Car.GetComponent<CarDriveTrain>();
        Func<InGameTutorial.TrainParam> shown = () => tutorial.trains.FirstOrDefault(t => t.UIGameObject.activeSelf);
        InGameTutorial.TrainParam Shows(Lesson type)
        {
            Assert.True(UnityHost.RunUntil(() => shown()?.trainType == type, 10), type + " shows");
            return shown();
        }
        void Until(Func<bool> condition, float seconds = 10) => Assert.True(UnityHost.RunUntil(condition, seconds));
        float Line() => (RaceHost.Car.transform.position.x - 2.3f) / 3;

        // Gas: over two seconds of throttle, and faster than 17 m/s; the tick shows.
        InGameTutorial.TrainParam lesson = Shows(Lesson.Gas);
        Assert.Equal(0, OpponentCreator.instace.maxOpponentNo);
        Pedals(gas: 1);
        Until(() => lesson.tick.activeSelf);
        Assert.True(car.GetSpeed() > 17);
        // Brake: half a second of braking in all, ending under 10 m/s (the brake lets go at the race's floor speed).
        lesson = Shows(Lesson.Brake);
        while (lesson.UIGameObject.activeSelf)
        {
            Pedals(gas: 1);
            Until(() => car.GetSpeed() > 20);
            Pedals(gas: 0, brake: 1);
            Until(() => car.lockBrake || !lesson.UIGameObject.activeSelf);
        }
        Pedals(0);
        // Steering: to the side the text names, then back.
        for (int pass = 0; pass < 2; pass++)
        {
            lesson = Shows(Lesson.Steering);
            bool right = lesson.descriptionAnim.GetComponentInChildren<PersianText>().persianText.Contains("راست");
            Assert.Equal(pass == 1, right);
            Pedals(0, steer: right ? 1 : -1);
            Until(() => !lesson.UIGameObject.activeSelf);
            Pedals(0);
        }
        Assert.True(Line() >= 1.86f);
        // The view, twice: out of third person and back out of first person.
        for (int pass = 0; pass < 2; pass++)
        {
            lesson = Shows(Lesson.ChangeView);
            IngameMenu.instance.btnCamera_Click();
            Until(() => !lesson.UIGameObject.activeSelf);
        }
        Assert.Equal(CarViewController.CarView.top, LevelController.instance.carView);
        Assert.True(tutorial.blockChangeView.activeSelf);
        // High speed: over 100 km/h. Meanwhile, with no traffic yet, the player moves off the first lane's edge.
        lesson = Shows(Lesson.HighSpeed);
        Pedals(1, steer: -1);
        Until(() => RaceHost.Car.transform.position.x < -0.2f, 3);
        Pedals(1);
        Until(() => !lesson.UIGameObject.activeSelf);
        // Near miss: traffic comes back; the player passes a car in the first lane, just beside it.
        lesson = Shows(Lesson.NearMiss);
        Assert.Equal(5, OpponentCreator.instace.maxOpponentNo);
        Until(() => !lesson.UIGameObject.activeSelf, 60);
        Assert.True(PlayerScore.instance.nearMissCount >= 1);

        // The end: no traffic, the HUD goes, the car steers itself between the middle lanes and stops, the closing panel shows.
        InGameTutorial.TrainParam end = tutorial.trains.Last();
        Until(() => !Loaded("InGameMenu"), 60);
        Until(() => end.gameObject.activeSelf, 30);
        Assert.Equal(0, car.GetSpeed());
        Assert.InRange(Line(), 1.26f, 1.88f);
        Assert.Equal(0, OpponentCreator.instace.GetActiveOpponenetNo());
        Assert.True(LevelController.instance.camera3rd.GetComponentInChildren<Animator>().IsTriggerSet("ShowAnim"));

        // OK: the profile editor, which cannot be closed; submitting the name ends the tutorial for good.
        tutorial.btnOK_Click();
        EditProfile editor = null;
        Until(() => (editor = Find<EditProfile>()) != null, 1);
        Assert.False(editor.closeButton.activeSelf);
        editor.CloseMenu();
        UnityHost.RunFrames(30);
        Assert.True(editor != null);
        Assert.Equal("", editor.insertName.text);  // "Player" is cleared
        editor.insertName.text = "Racer 7";
        UnityHost.RunFrames(1);
        Assert.True(editor.submitBtn.interactable);
        editor.SubmitBtn_Clicked();
        Until(() => Loaded("CarGarage") && SharedMenuData.selectedCar != null && SharedMenuData.selectedCar.activeSelf);
        Assert.Equal(("True", "Racer 7"), (ExecDbQuery.GetString("G", "m2", ""), ExecDbQuery.GetString("G", "b1", "")));
        Assert.Equal(StaticValues.GameMode.random, StaticValues.gameMode);
        NoErrors();

        // A second start on this device goes to the garage.
        StartGame();
        Assert.True(UnityHost.RunUntil(() => Splash != null && Splash.messageBox.activeSelf, 60));
        Splash.MessageBoxOk();
        Assert.True(UnityHost.RunUntil(() => SharedMenuData.topMenu != null && SharedMenuData.selectedCar != null, 30));
        Assert.True(Find<InGameTutorial>() == null);
        NoErrors();
    }

    [Fact]
    public void J38_TheBenchMeasuresZeroToHundredAndTheBrakingFromHundred()
    {
        StartGame();
        EnterGarage();
        UnityHost.RegisterScene("AccelerationScene", () =>
        {
            CarAcceleration bench = UnityHost.Build<CarAcceleration>();
            bench.carId = 1;
        });
        SceneManager.LoadScene("AccelerationScene");
        UnityHost.RunFrames(2);
        CarAcceleration bench = Find<CarAcceleration>();
        bench.CreateNewCar();
        UnityHost.RunFrames(2);
        Assert.Equal("Alpha Coupe(Clone)", RaceHost.Car.name);
        Assert.Equal(10, RaceHost.Car.GetComponent<Rigidbody>().mass);
        Assert.Null(RaceHost.Car.GetComponent<TouchUserController>());

        bench.StartTest();
        Assert.True(UnityHost.RunUntil(() => bench.driveTrain.GetSpeed() * 3.6f >= 105, 30));
        float zeroToHundred = float.Parse(bench.txtTimer.text);
        Assert.InRange(float.Parse(bench.txtSpeed.text), 100, 101);
        Assert.InRange(zeroToHundred, 7, 11);  // 8.8 s: 32 N of drive on 10 kg, tapering
        Assert.True(float.Parse(bench.txtTimer2.text) > zeroToHundred);

        bench.ForceStop();
        Assert.True(UnityHost.RunUntil(() => bench.driveTrain.brakeFactor == 0, 10));
        float brakeTime = float.Parse(bench.txtBrakeTime.text), brakeDistance = float.Parse(bench.txtBrakeDistance.text);
        Assert.InRange(brakeTime, 0.8f, 1.1f);  // 0.9 s and 11 m: four brakes and the braking drag
        Assert.InRange(brakeDistance, 9, 13);

        // A new run started while the car still rolls from a stop is timed once a frame.
        bench.StartTest();
        UnityHost.RunSeconds(3);
        bench.ForceStop();
        UnityHost.RunSeconds(0.2f);
        bench.StartTest();
        UnityHost.RunSeconds(1);
        Assert.InRange(float.Parse(bench.txtTimer2.text), 0.9f, 1.1f);
        NoErrors();
    }
}
