// The race (J28 driving, J29 traffic, J30 score, J31 crash, J32 time trial, J37 power-ups): a race
// from RaceHost, driven by the on-screen controls (CrossPlatformInputManager axes), tilt or keys.
// Where a test needs traffic of its own it stops the OpponentCreator and puts pool cars in lanes.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using Mode = StaticValues.GameMode;

public class RaceTests : GameTest
{
    static GameObject Car => RaceHost.Car;
    static CarDriveTrain DriveTrain => Car.GetComponent<CarDriveTrain>();
    static float Kmh => DriveTrain.GetSpeed() * 3.6f;
    static float X => Car.transform.position.x;
    static PlayerScore Score => PlayerScore.instance;

    static void Axis(string name, float value) => CrossPlatformInputManager.SetAxisValue(name, value);

    GameObject Race(Mode mode, StaticValues.GameModeDirection direction = StaticValues.GameModeDirection.oneWay, Action addToScene = null)
    {
        StartGame();
        EnterGarage();
        if (addToScene != null)
            UnityHost.RegisterScene(RaceScenes.SceneName(SceneLoading.Map.map1, SceneLoading.Light.day), () => { RaceScenes.BuildRaceScene(); addToScene(); });
        return RaceHost.StartRace(mode, direction);
    }

    /// <summary>Traffic only where the test puts it: the creator stops and its cars go back to the pool.</summary>
    static void QuietRoad()
    {
        OpponentCreator.instace.enabled = false;
        foreach (GameObject car in OpponentCreator.instace.opponentCars.Where(c => c.activeSelf)) OpponentCreator.instace.DestroyOpponent(car);
    }

    static float LaneX(int lane) => 2.3f + lane * 3 + (lane > 1 ? 0.42f : 0);

    /// <summary>A pool car in a lane, dz ahead of the player's car, as OpponentCreator.CreateOpponent puts it.</summary>
    static AIController Place(int lane, float dz, bool oncoming = false)
    {
        GameObject car = OpponentCreator.instace.opponentCars.First(c => !c.activeSelf);
        car.transform.position = new Vector3(LaneX(lane), 0, Car.transform.position.z + dz);
        car.transform.rotation = Quaternion.Euler(0, oncoming ? 180 : 0, 0);
        (lane < 2 ? OpponentCreator.leftOpponents : OpponentCreator.rightOpponents).Add(car);
        car.SetActive(true);
        return car.GetComponent<AIController>();
    }

    /// <summary>Steers with the touch control until the car is at x, then lets go.</summary>
    static void SteerTo(float x)
    {
        float side = Math.Sign(x - X);
        Axis("Horizontal", side);
        Assert.True(UnityHost.RunUntil(() => (x - X) * side < 0.25f, 5), "the car steers to " + x);
        Axis("Horizontal", 0);
        UnityHost.RunFrames(30);
    }

    [Fact]
    public void TouchTiltAndKeysDriveTheCarAndTheDashboardFollows()
    {
        Race(Mode.endless);
        QuietRoad();
        IngameMenu.instance.btnCamera_Click();  // the dashboard runs in the first-person view
        DashboardHandController hand = Car.GetComponent<DashboardHandController>();
        CarDashboard dashboard = Car.GetComponent<CarDashboard>();
        Assert.True(Car.GetComponent<CarSound>().enabled);
        Assert.Equal(30, Kmh, 0);

        // Full throttle up to the top speed (180 km/h), through the gears; the dashboard and the HUD read it.
        Axis("Vertical", 1);
        Assert.True(UnityHost.RunUntil(() => Kmh > 100, 15));
        UnityHost.RunFrames(1);
        Assert.Equal(2, hand.gearIndex);
        Assert.InRange(hand.currentRPM, hand.shiftRPM, hand.maxRPM);
        Assert.Equal(Kmh.ToString("F0"), dashboard.txtDigitalSpeed.text);
        Assert.Equal(Kmh.ToString("F0"), IngameMenu.instance.txtSpeed.text);
        Assert.Equal((SharedMenuData.ingameCar.odoMeter + Score.totalDistance).ToString("F1"), dashboard.txtTotalODO.text);
        Assert.True(UnityHost.RunUntil(() => Kmh > 179.9f, 15));

        // A lane change at top speed reads above it: the gear stays the last one.
        float x = X;
        Axis("Horizontal", -1);
        UnityHost.RunSeconds(0.3f);
        Assert.True(X < x - 1);
        Assert.True(hand.carSpeed > hand.maxSpeed);
        Assert.Equal(hand.gearSpeedRatio.Length - 1, hand.gearIndex);
        Axis("Horizontal", 0);

        // Braking: the gears come down; the race holds 30 km/h.
        Axis("Vertical", 0);
        Axis("Jump", 1);
        Assert.True(UnityHost.RunUntil(() => Kmh < 31, 5));
        UnityHost.RunSeconds(1);
        Assert.Equal(30, Kmh, 0);
        Assert.Equal(1, hand.gearIndex);
        Assert.Equal("30", dashboard.txtDigitalSpeed.text);
        Axis("Jump", 0);

        // Tilting the phone to the right steers right.
        StaticValues.controlType = Setting.ControlType.tilt;
        x = X;
        Input.acceleration = new Vector3(0.15f, 0, 0);
        UnityHost.RunSeconds(1);
        Assert.True(X > x + 1);
        Input.acceleration = Vector3.zero;

        // The keyboard controller (a car set up with it instead of the touch one) reads the keys' axes.
        Car.GetComponent<TouchUserController>().enabled = false;
        Car.AddComponent<KeyboardUserController>();
        UnityHost.RunSeconds(2.5f);
        x = X;
        Input.SetAxis("Horizontal", -1);
        Input.SetAxis("Vertical", 1);
        UnityHost.RunSeconds(1);
        Assert.True(X < x - 1);
        Assert.True(Kmh > 35);
        NoErrors();
    }

    static GameObject[] ActiveCars() => OpponentCreator.instace.opponentCars.Where(c => c.activeSelf).ToArray();

    [Fact]
    public void TrafficComesByLaneBrakesBehindSlowerCarsLeavesAndGivesWayToTheHorn()
    {
        Race(Mode.endless);
        // A car every 5 m of the player's way, 100 m ahead, in a lane, at 70 to 90 km/h.
        var seen = new System.Collections.Generic.List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            Assert.True(UnityHost.RunUntil(() => ActiveCars().Except(seen).Any(), 5));
            GameObject car = ActiveCars().Except(seen).Single();
            seen.Add(car);
            Assert.Contains(Enumerable.Range(0, 4), lane => Math.Abs(LaneX(lane) - car.transform.position.x) < 0.01f);
            Assert.Equal(LevelController.instance.playerPos.position.z + 100, car.transform.position.z, 0.01f);
            Assert.InRange(car.GetComponent<Rigidbody>().velocity.z * 3.6f, 70, 90);
            Assert.Contains(car, OpponentCreator.leftOpponents.Cast<GameObject>().Concat(OpponentCreator.rightOpponents.Cast<GameObject>()));
        }

        // Two cars come up behind the player's car (30 km/h) in its lane: the first brakes behind it,
        // the second behind the first, with their brake lights on. A braking car rolls for a random
        // lane change each frame; a fixed seed makes the rolls the same on every run.
        UnityEngine.Random.InitState(1);
        QuietRoad();
        SteerTo(LaneX(2));
        AIController first = Place(2, -20), second = Place(2, -45);
        Assert.True(UnityHost.RunUntil(() => first.driveTrain.brakeFactor > 0, 5));
        Assert.True(first.lightController.brakeLight.activeSelf);
        Assert.True(UnityHost.RunUntil(() => second.oppState == AIController.OpponentState.brake && second.driveTrain.brakeFactor > 0, 10));
        Assert.True(second.lightController.brakeLight.activeSelf);
        UnityHost.RunSeconds(5);
        Assert.InRange(Car.transform.position.z - first.transform.position.z, 4.4f, 30);
        Assert.InRange(first.transform.position.z - second.transform.position.z, 4.4f, 35);
        Assert.Equal(0, (int)PlayerStrikeDetection.instance.strikeNo);
        // A faster car that comes within 5 m of the slower first one brakes hard (the second leaves the lane).
        OpponentCreator.instace.DestroyOpponent(second.gameObject);
        AIController third = Place(2, first.transform.position.z - Car.transform.position.z - 15);
        Assert.True(UnityHost.RunUntil(() => third.driveTrain.rigidBody.drag >= 2, 1));

        // Left 50 m behind, they go back to the pool.
        Axis("Vertical", 1);
        Assert.True(UnityHost.RunUntil(() => !first.gameObject.activeSelf && !second.gameObject.activeSelf && !third.gameObject.activeSelf, 30));
        Assert.Empty(OpponentCreator.rightOpponents);

        // Coming up at 110 km/h behind a car in the lane, the horn makes it signal and change lane.
        Assert.True(UnityHost.RunUntil(() => Kmh > 110, 15));
        Axis("Vertical", 0);
        AIController ahead = Place(2, 25);
        HornController horn = UnityEngine.Object.FindObjectOfType<HornController>();
        horn.OnHornDown();
        Assert.True(UnityHost.RunUntil(() => ahead.changeLine, 10));
        Assert.True(horn.horn.isPlaying);
        Assert.True(UnityHost.RunUntil(() => ahead.lightController.leftSignalLight.activeSelf || ahead.lightController.rightSignalLight.activeSelf, 1));
        Assert.True(UnityHost.RunUntil(() => !ahead.changeLine, 5));
        horn.OnHornUp();
        UnityHost.RunFrames(1);
        Assert.Equal(1, PlayerScore.instance.hornNumber);
        Assert.True(PlayerScore.instance.totalHornTime > 0);
        Assert.Contains(ahead.lineIndex, new[] { 1, 3 });
        Assert.Equal(LaneX(ahead.lineIndex), ahead.transform.position.x, 0.3f);
        Assert.True(UnityHost.RunUntil(() => Car.transform.position.z > ahead.transform.position.z + 10, 10));
        Assert.Equal(0, (int)PlayerStrikeDetection.instance.strikeNo);
        NoErrors();
    }

    [Fact]
    public void AnOncomingCarGivesWayToTheHornToo()
    {
        Race(Mode.endless, StaticValues.GameModeDirection.twoWay);
        QuietRoad();
        SteerTo(6);  // half in the oncoming lane 1
        AIController oncoming = Place(1, 60, oncoming: true);
        UnityEngine.Object.FindObjectOfType<HornController>().OnHornDown();
        Assert.True(UnityHost.RunUntil(() => oncoming.changeLine, 5));
        Assert.True(oncoming.lightController.headLight.activeSelf);  // it flashes its high beam at the player
        Assert.True(UnityHost.RunUntil(() => !oncoming.changeLine, 5));
        Assert.True(UnityHost.RunUntil(() => oncoming.transform.position.z < Car.transform.position.z - 5, 5));
        Assert.Equal(0, oncoming.lineIndex);
        Assert.Equal(LaneX(0), oncoming.transform.position.x, 0.3f);
        Assert.Equal(0, (int)PlayerStrikeDetection.instance.strikeNo);
        NoErrors();
    }

    [Fact]
    public void WithNoRoomForOncomingCarsTheOtherSideStillGetsItsTraffic()
    {
        // Free ride on a two-way road at density 0.1: the oncoming side takes no car (5 × 0.1).
        StartGame();
        EnterGarage();
        SharedMenuData.freeRideTraphicDensity = 0.1f;
        RaceHost.StartRace(Mode.freeRide, StaticValues.GameModeDirection.twoWay);
        int spawns = 0, count = 0;
        Assert.True(UnityHost.RunUntil(() =>
        {
            if (OpponentCreator.rightOpponents.Count > count) spawns++;
            count = OpponentCreator.rightOpponents.Count;
            return spawns > 8;
        }, 60));
        Assert.Empty(OpponentCreator.leftOpponents);
        NoErrors();
    }

    /// <summary>What the score gained per metre in the next frame.</summary>
    static float PointsPerMetre()
    {
        float score = Score.score, z = Score.lastPlayerPos;
        UnityHost.RunUntil(() => Score.lastPlayerPos != z, 1);  // a frame with a physics step
        return (Score.score - score) / (Score.lastPlayerPos - z);
    }

    [Fact]
    public void NearMissesScoreOnTheirSideWithCombosAndDoublesAndTheHudShowsIt()
    {
        Race(Mode.endless);
        QuietRoad();
        SteerTo(LaneX(2));
        CarScoreController boards = CarScoreController.instance;
        IngameMenu hud = IngameMenu.instance;

        // Under 100 km/h: a point a metre over 60 km/h, and a car close alongside scores nothing.
        Axis("Vertical", 1);
        Assert.True(UnityHost.RunUntil(() => Kmh > 65, 10));
        Assert.Equal(1, PointsPerMetre(), 3);
        Place(3, 0);
        UnityHost.RunFrames(10);
        Assert.Equal(0, (int)Score.nearMissCount);

        // Over 100 km/h two points a metre; passing a car on the left shows +100 on the left board.
        Assert.True(UnityHost.RunUntil(() => Kmh > 125, 15));
        Assert.Equal(2, PointsPerMetre(), 3);
        float score = Score.score;
        Place(1, 6);
        Assert.True(UnityHost.RunUntil(() => Score.nearMissCount == 1, 2));
        Assert.True(boards.txtTPLeftScore.gameObject.activeSelf);
        Assert.Equal("+100", boards.txtTPLeftScore.text);
        Assert.Equal(1, Score.leftNearMissCount);
        Assert.InRange(Score.score - score, 100, 130);

        // Another within 4 s (but not within 0.2 s: a double), on the right: a combo of 2, +200 on the right board.
        UnityHost.RunSeconds(0.3f);
        Place(3, 6);
        Assert.True(UnityHost.RunUntil(() => Score.nearMissCount == 2, 2));
        Assert.Equal("+200", boards.txtTPRightScore.text);
        Assert.Equal(1, Score.rightNearMissCount);
        UnityHost.RunSeconds(0.3f);
        Assert.Equal("2", hud.txtComboNo.text);

        // Between two cars side by side: a double near miss, its bonus twice the score on the middle board.
        Place(1, 6);
        Place(3, 6);
        Assert.True(UnityHost.RunUntil(() => Score.nearMissCount == 4, 2));
        Assert.Equal(1, Score.doubleNearMissCount);
        Assert.Equal(2, Score.leftNearMissCount);
        Assert.Equal(2, Score.rightNearMissCount);
        Assert.Equal("+800", boards.txtTPDualScore.text);
        Assert.Equal(new[] { "+300", "+400" }, new[] { boards.txtTPLeftScore.text, boards.txtTPRightScore.text }.OrderBy(t => t));

        // The HUD: score (five times a second), distance in km from the road's start.
        UnityHost.RunSeconds(0.3f);
        Assert.InRange(Score.score - float.Parse(hud.txtScore.text), 0, 20);
        Assert.Equal((LevelController.instance.playerPos.position.z / 1000).ToString("F2"), hud.txtDistance.text);
        NoErrors();
    }


    /// <summary>Drives into an oncoming car: a hard hit, whatever the speed.</summary>
    static void HitAnOncomingCar()
    {
        int strikes = PlayerStrikeDetection.instance.strikeNo;
        Place(1, 30, oncoming: true);
        Assert.True(UnityHost.RunUntil(() => PlayerStrikeDetection.instance.strikeNo == strikes + 1, 5));
    }

    [Fact]
    public void AHardHitRebuildsTheCarOrInEndlessOffersToGoOnForGold()
    {
        // Free ride: the car is rebuilt where the camera stopped and drives on.
        Race(Mode.freeRide, StaticValues.GameModeDirection.twoWay);
        QuietRoad();
        SteerTo(LaneX(1));
        GameObject crashed = Car;
        HitAnOncomingCar();
        UnityHost.RunFrames(3);
        Assert.True(IngameMenu.instance.isInCrashExecute);
        Assert.Equal("0", IngameMenu.instance.txtSpeed.text);
        Assert.True(UnityHost.RunUntil(() => PlayerStrikeDetection.instance.lifeNo == 1, 10));
        Assert.True(crashed == null);
        Assert.NotNull(Car);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(IngameMenu.instance.isInCrashExecute);
        UnityHost.RunSeconds(1);
        Assert.True(Car.transform.position.z > LevelController.instance.playerPos.position.z - 0.1f);
        Assert.Equal(30, Kmh, 0);

        // Endless: the continue window; its price doubles with each crash.
        Race(Mode.endless, StaticValues.GameModeDirection.twoWay);
        QuietRoad();
        SteerTo(LaneX(1));
        int gold = StaticValues.goldCoinNo;
        crashed = Car;
        HitAnOncomingCar();
        ContinueGameAfterCrash offer = null;
        Assert.True(UnityHost.RunUntil(() => (offer = UnityEngine.Object.FindObjectOfType<ContinueGameAfterCrash>()) != null, 5));
        Assert.Equal("×1", offer.txtNeededKey.text);
        Assert.Equal("1", offer.txtDescription.text);
        Assert.Equal(gold.ToString("N0"), offer.txtTotalOwnedKey.text);
        Assert.False(StaticValues.isGameRunning);

        // Paying goes on: a new car after the count-down.
        offer.btnContinueGame_Click();
        Assert.True(UnityHost.RunUntil(() => StaticValues.isGameRunning, 10));
        Assert.True(crashed == null);
        Assert.True(offer == null);
        Assert.Equal(gold - 1, (int)StaticValues.goldCoinNo);
        Assert.Equal((gold - 1).ToString(), ExecDbQuery.GetString("G", "b12", ""));
        Assert.Equal(1, (int)PlayerStrikeDetection.instance.lifeNo);
        Assert.Equal(1f, Time.timeScale);

        // The second crash costs 2; "no thanks" ends the run: the HUD gives way to the finish scenes.
        UnityHost.RunSeconds(1);
        HitAnOncomingCar();
        Assert.True(UnityHost.RunUntil(() => (offer = UnityEngine.Object.FindObjectOfType<ContinueGameAfterCrash>()) != null, 5));
        Assert.Equal("×2", offer.txtNeededKey.text);
        offer.btnNoThank_Click();
        Assert.True(UnityHost.RunUntil(() => Loaded("FinishGameMenu") && !Loaded("InGameMenu"), 10));
        Assert.True(Loaded("TopMenu") && Loaded("TopMenu_Buttons"));
        Assert.True(PlayerStrikeDetection.instance.gameEnded);
        Assert.Equal(gold - 1, (int)StaticValues.goldCoinNo);
        Assert.Equal(1f, Time.timeScale);
        NoErrors();
    }

    [Fact]
    public void ALightHitCostsATenthOfTheScoreAndCrashesTheCarHit()
    {
        Race(Mode.endless);
        QuietRoad();
        SteerTo(LaneX(2));
        Axis("Vertical", 1);
        Assert.True(UnityHost.RunUntil(() => Kmh > 95, 15));
        Axis("Vertical", 0);  // under 12 m/s faster than a car at 70 to 90 km/h
        AIController hit = Place(2, 10);
        float before = Score.score;
        Assert.True(UnityHost.RunUntil(() => { if (Score.score < before) return true; before = Score.score; return false; }, 8));
        Assert.InRange((float)Score.score, 0.9f * before, 0.9f * before + 2);
        Assert.Equal("-10%", CarScoreController.instance.txtTPDualScore.text);
        Assert.Equal(0, (int)PlayerStrikeDetection.instance.strikeNo);
        Assert.True(hit.isHittedByPlayer);
        Assert.True(hit.crashAnim.IsTriggerSet("crash"));
        Assert.Equal(LayerMask.NameToLayer("CrashedCar"), hit.boxCollider.gameObject.layer);
        UnityHost.RunSeconds(1);
        Assert.True(Quaternion.Angle(Quaternion.identity, hit.transform.rotation) > 1);
        NoErrors();
    }

    [Fact]
    public void TimeTrialCountsDownNearMissesAddTimeAndTimeUpEndsTheRun()
    {
        Race(Mode.timeTrail, addToScene: () => RaceScenes.Level.GetComponent<PlayerScore>().timeTrailTime = 30);
        QuietRoad();
        SteerTo(LaneX(2));
        float left = Score.timeTrailTime;
        UnityHost.RunSeconds(1);
        Assert.Equal(left - 1, Score.timeTrailTime, 1);
        Assert.Equal(Score.timeTrailTime.ToString("F1"), IngameMenu.instance.txtRemainTime.text);

        // Near misses over 100 km/h: half a second, a second for a double, on the middle board.
        CarScoreController boards = CarScoreController.instance;
        Axis("Vertical", 1);
        Assert.True(UnityHost.RunUntil(() => Kmh > 125, 15));
        left = Score.timeTrailTime;
        Place(1, 6);
        Assert.True(UnityHost.RunUntil(() => Score.nearMissCount == 1, 2));
        Assert.Equal("+0.5 s", boards.txtTPDualScore.text);
        Assert.InRange(Score.timeTrailTime - left, 0, 0.5f);
        UnityHost.RunSeconds(1.5f);
        left = Score.timeTrailTime;
        Place(1, 6);
        Place(3, 6);
        Assert.True(UnityHost.RunUntil(() => Score.nearMissCount == 3, 2));
        Assert.Equal(1, Score.doubleNearMissCount);
        Assert.Equal("+1 s", boards.txtTPDualScore.text);
        Assert.InRange(Score.timeTrailTime - left, 1, 1.5f);

        // Time up: the car stops and the finish scenes come.
        Assert.True(UnityHost.RunUntil(() => Loaded("FinishGameMenu") && !Loaded("InGameMenu"), 40));
        Assert.True(Score.timeTrailTime <= 0);
        Assert.True(PlayerStrikeDetection.instance.gameEnded);
        NoErrors();
    }

    static BasePowerUp PowerUp<T>(BasePowerUp.PowerUpType type, float time) where T : BasePowerUp
    {
        BasePowerUp powerUp = UnityHost.Prefab(type + "PowerUp", typeof(T)).GetComponent<BasePowerUp>();
        powerUp.powerUpType = type;
        powerUp.powerUpTime = time;
        return powerUp;
    }

    [Fact]
    public void PowerUpsOnTheRoadGiveAKeyOrDoubleTheScoreForAWhile()
    {
        Race(Mode.endless, addToScene: () => UnityHost.Build<PowerUpCreator>().powerUps = new[] {
            PowerUp<Key_PowerUp>(BasePowerUp.PowerUpType.key, 1), PowerUp<BasePowerUp>(BasePowerUp.PowerUpType.doubleScore, 5) });
        QuietRoad();
        Axis("Vertical", 1);
        Assert.True(UnityHost.RunUntil(() => Kmh > 120, 15));
        int keys = StaticValues.keyNumber;
        var taken = new System.Collections.Generic.HashSet<BasePowerUp.PowerUpType>();
        while (taken.Count < 2)
        {
            // One power-up at a time lies ahead in a lane; the player steers onto it.
            BasePowerUp ahead = null;
            Assert.True(UnityHost.RunUntil(() => (ahead = UnityEngine.Object.FindObjectsOfType<BasePowerUp>().FirstOrDefault(p => p.transform.position.z > Car.transform.position.z)) != null, 5));
            SteerTo(ahead.transform.position.x);
            Assert.True(UnityHost.RunUntil(() => Score.powerUp == ahead, 15));
            taken.Add(ahead.powerUpType);
            if (ahead.powerUpType == BasePowerUp.PowerUpType.key)
            {
                Assert.Equal(keys + 1, (int)StaticValues.keyNumber);
                Assert.Equal((keys + 1).ToString(), ExecDbQuery.GetString("G", "b10", ""));
                keys++;
            }
            else
            {
                Assert.Equal(4, PointsPerMetre(), 3);
                IngameMenu hud = IngameMenu.instance;
                Assert.True(hud.scorePowerUpTimerAnimObject.activeSelf);
                Assert.Equal("×2", hud.txtScorePowerUp.text);
                Assert.Equal(Score.powerUp.remainPowerUpTime / 5, hud.scorePowerUpTimerAnim.GetFloat("Time"), 1);
                Assert.True(UnityHost.RunUntil(() => Score.powerUp == null, 6));
                Assert.False(hud.scorePowerUpTimerAnimObject.activeSelf);
                Assert.Equal(2, PointsPerMetre(), 3);
            }
            // Its time up, it is taken back and goes away.
            Assert.True(UnityHost.RunUntil(() => ahead == null, 8));
            Assert.Null(Score.powerUp);
        }
        NoErrors();
    }
}
