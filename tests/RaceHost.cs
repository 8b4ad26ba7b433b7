// What the race's scenes hold, as the Unity player would load them (scenes are engine assets, not
// written): the host's part for every test of a race (loading, driving, traffic, score, crash,
// pause, finish, tutorial, career, missions, daily race). Only what the game's code reads.
//
// How to use it (in a GameTest):
//     StartGame(); EnterGarage();        // the garage is up: selected car, mission pack loaded
//     RaceHost.Register();               // after StartGame (a start resets the registered scenes)
//     GameObject car = RaceHost.StartRace(StaticValues.GameMode.endless);  // the menus' choice, then "SceneLoading"
//     ... RaceHost.Car, LevelController.instance, PlayerScore.instance, IngameMenu.instance ...
// StartRace sets what the mode and map menus leave in StaticValues (mode, direction, map, light,
// weather normal as MainMenu.StartRace sets it), loads "SceneLoading" as SelectMap does, and runs
// until the car is on the road, the HUD is up and the loading scene is gone. Career and daily
// bonus races need what their menus set first (SharedMenuData.activeCareer; the daily mission).
// Without input the car holds the race's floor speed (8.33 m/s) and traffic comes from ahead. The
// race ends back in the garage by loading "GarageSceneLoading", as the pause and finish menus do.
//
// Registered scenes:
//   "SceneLoading"          SceneLoading: map images (off), texts, three mission rows, one tip.
//   "map1..3-day|night-normal"  the race (BuildRaceScene): the object tagged "LevelController"
//                           (LevelController with its cameras and flare, PlayerScore, CareerManager
//                           with a checkpoint prefab), the anchor tagged "PlayerPosition" (with
//                           CameraMoveStrike and the trigger box checkpoints meet), the road
//                           (MapTiler with two parts: its Start makes the race scene the active one),
//                           SceneLoader + InGameMenuLoader, OpponentCreator with a pool of PoolSize opponent cars
//                           (OpponentCar: drive train, lights, sensors, crash animator, near-miss trigger).
//   "InGameMenu"            IngameMenu (the HUD: texts, animators, controls), the horn button
//                           (HornController) and the "EventSystem".
//   "GarageSceneLoading"    GarageSceneLoading.
// To add to a scene, wrap its builder: UnityHost.RegisterScene(RaceHost.SceneName(map, light),
// () => { RaceHost.BuildRaceScene(); ...yours... }); RaceHost.Level is the level object it just
// built (to set, say, PlayerScore.timeTrailTime). The player's car comes from its body in
// GameScenes.CarBody, which holds the parts Car.AddNeededComponents moves to the race car
// (CarDriveTrain with its EVP wheels and WheelColliders, CarSound, DashboardHandController,
// CarDashboard, CarDynamic) and its collision boxes.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class RaceHost
{
    /// <summary>Opponent cars in the OpponentCreator's pool: more than both sides' limits (12 + 12).</summary>
    public const int PoolSize = 25;

    public static string SceneName(SceneLoading.Map map, SceneLoading.Light light) => map + "-" + light + "-normal";

    /// <summary>The player's race car (tagged "PlayerCar" by SceneLoader).</summary>
    public static GameObject Car => GameObject.FindGameObjectWithTag("PlayerCar");

    /// <summary>
    /// Today's daily-bonus mission, as DailyBonusManager's list holds it: a distance stage on map 1 by
    /// day, one minute long, with the second car.
    /// </summary>
    public static CareerDistance SetDailyMission(float neededDistance)
    {
        GameObject daily = UnityHost.Prefab("Daily", typeof(CareerDistance));
        CareerDistance career = daily.GetComponent<CareerDistance>();
        career.isDailyBonusCareer = true;
        career.careerTime = 60;
        career.neededDistance = neededDistance;
        career.map = SceneLoading.Map.map1;
        career.light = SceneLoading.Light.day;
        GameManager.dailyBonusManager.dailyBonusMissions = new System.Collections.Generic.List<DailyBonusManager.DailyBonusMissionDef> { new DailyBonusManager.DailyBonusMissionDef {
            missionName = "Daily", mission = new AssetLoader { name = "Daily", asset = daily },
            car = new DailyBonusManager.DailyBonusCar { carId = 2, colors = new() { 1 }, windows = new() { 14 }, intriorColors = new() { 1 } } } };
        return career;
    }

    public static void Register()
    {
        UnityHost.RegisterScene("SceneLoading", BuildSceneLoading);
        foreach (SceneLoading.Map map in new[] { SceneLoading.Map.map1, SceneLoading.Map.map2, SceneLoading.Map.map3 })
            foreach (SceneLoading.Light light in new[] { SceneLoading.Light.day, SceneLoading.Light.night })
                UnityHost.RegisterScene(SceneName(map, light), BuildRaceScene);
        UnityHost.RegisterScene("InGameMenu", BuildInGameMenu);
        UnityHost.RegisterScene("GarageSceneLoading", () => UnityHost.Build("GarageSceneLoading", typeof(GarageSceneLoading)));
    }

    /// <summary>From the menus' choice to the car on the road (see the top of the file).</summary>
    public static GameObject StartRace(StaticValues.GameMode mode, StaticValues.GameModeDirection direction = StaticValues.GameModeDirection.oneWay,
        SceneLoading.Map map = SceneLoading.Map.map1, SceneLoading.Light light = SceneLoading.Light.day)
    {
        StaticValues.gameMode = mode;
        StaticValues.gameModeDirection = direction;
        StaticValues.mapName = map;
        StaticValues.light = light;
        StaticValues.weather = SceneLoading.Weather.normal;
        SceneManagerPro.LoadScene("SceneLoading", LoadSceneMode.Single);
        if (!UnityHost.RunUntil(() => Car != null && IngameMenu.instance != null && !SceneManager.GetSceneByName("SceneLoading").isLoaded, 20))
            throw new InvalidOperationException("The race did not start: " + string.Join("\n", UnityHost.exceptions));
        return Car;
    }

    static void BuildSceneLoading()
    {
        SceneLoading loading = UnityHost.Build<SceneLoading>();
        foreach (GameObject image in new[] { loading.map1Image, loading.map2Image, loading.map3Image }) image.SetActive(false);
        loading.missionData = new SceneLoading.MissionData[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject row = GameScenes.Child(loading.gameObject, "Mission" + i, "Untagged", typeof(PersianText));
            loading.missionData[i] = new SceneLoading.MissionData { tick = GameScenes.Child(row, "Tick"), txtDescription = row.GetComponent<PersianText>() };
            loading.missionData[i].tick.SetActive(false);
        }
        loading.tips = new[] { "Tip" };
    }

    /// <summary>The object tagged "LevelController" that BuildRaceScene built last (a wrapper may set its fields).</summary>
    public static GameObject Level { get; private set; }

    /// <summary>One race scene; every map and light holds the same.</summary>
    public static void BuildRaceScene()
    {
        GameObject level = Level = UnityHost.Build("LevelController", typeof(LevelController), typeof(PlayerScore), typeof(CareerManager));
        level.tag = "LevelController";
        LevelController lc = level.GetComponent<LevelController>();
        lc.camera3rd = UnityHost.Build("Camera3rd", typeof(EVP.VehicleCameraController)).GetComponent<EVP.VehicleCameraController>();
        lc.camera1st = UnityHost.Build("Camera1st", typeof(EVP.VehicleCameraController)).GetComponent<EVP.VehicleCameraController>();
        lc.gameCamera_3rd.tag = "MainCamera";
        lc.proflareScript = UnityHost.Build("ProFlare", typeof(ProFlareBatch)).GetComponent<ProFlareBatch>();
        lc.blackScreenAnim.gameObject.SetActive(false);

        GameObject checkPoint = UnityHost.Prefab("CheckPoint", typeof(CareerCheckPoint));
        GameObject trigger = GameScenes.Child(checkPoint, "Trigger", "Untagged", typeof(BoxCollider), typeof(CareerCheckPointTrigger));
        trigger.GetComponent<BoxCollider>().isTrigger = true;
        trigger.GetComponent<BoxCollider>().size = new Vector3(40, 10, 1);
        trigger.GetComponent<CareerCheckPointTrigger>().careerCheckPointController = checkPoint.GetComponent<CareerCheckPoint>();
        level.GetComponent<CareerManager>().checkPoint = checkPoint;

        GameObject anchor = UnityHost.Build("PlayerPosition", typeof(CameraMoveStrike), typeof(BoxCollider));
        anchor.tag = "PlayerPosition";
        anchor.GetComponent<BoxCollider>().isTrigger = true;
        lc.playerPos = anchor.transform;
        lc.cameraMove = anchor.GetComponent<CameraMoveStrike>();

        UnityHost.Build("SceneLoader", typeof(SceneLoader), typeof(InGameMenuLoader));
        // What the race instantiates (checkpoints) joins the active scene, not "SceneLoading".
        MapTiler road = UnityHost.Build<MapTiler>("Road");
        road.mapParts = new[] { GameScenes.Child(road.gameObject, "Part1").transform, GameScenes.Child(road.gameObject, "Part2").transform };

        OpponentCreator creator = UnityHost.Build<OpponentCreator>();
        creator.playerPos = anchor.transform;
        GameObject opponent = OpponentCar();
        creator.opponentCars = new GameObject[PoolSize];
        for (int i = 0; i < PoolSize; i++)
        {
            creator.opponentCars[i] = UnityEngine.Object.Instantiate(opponent, creator.transform);
            creator.opponentCars[i].name = "Opponent " + i;
        }
    }

    /// <summary>
    /// An opponent car (an asset, off; the pool holds copies): tagged "Opponent", its drive train,
    /// lights with signals, collision box on the "Opponent" layer, the sensors its AIController casts
    /// from, its crash animator and the near-miss trigger the player's car enters.
    /// </summary>
    public static GameObject OpponentCar()
    {
        GameObject car = UnityHost.Prefab("Opponent", typeof(Rigidbody));
        car.tag = "Opponent";
        ObnofenDriveTrain driveTrain = car.AddComponent<ObnofenDriveTrain>();
        driveTrain.rigidBody = car.GetComponent<Rigidbody>();
        OpponentLightController lights = car.AddComponent<OpponentLightController>();
        lights.headLight = GameScenes.Child(car, "HeadLight");
        lights.brakeLight = GameScenes.Child(car, "BrakeLight");
        CrashedCarController crash = car.AddComponent<CrashedCarController>();
        GameObject colliders = GameScenes.Child(car, "Colliders");
        GameObject box = GameScenes.Child(colliders, "Body", "Untagged", typeof(BoxCollider));
        box.GetComponent<BoxCollider>().size = new Vector3(1.8f, 1.4f, 4.4f);
        crash.objectToBeCrashedCar = new[] { box };
        AIController ai = car.AddComponent<AIController>();
        ai.driveTrain = driveTrain;
        ai.lightController = lights;
        ai.crashController = crash;
        ai.boxCollider = box.GetComponent<BoxCollider>();
        ai.horn = car.AddComponent<AudioSource>();
        ai.raycastlayerMask = LayerMask.GetMask("Default", "Opponent", "car");
        ai.leftFrontSensor = Sensor(car, "LeftFront", -0.9f, 2.3f);
        ai.centerFrontSensor = Sensor(car, "CenterFront", 0, 2.3f);
        ai.rightFrontSensor = Sensor(car, "RightFront", 0.9f, 2.3f);
        // The side sensors sit in the next lanes: their box casts look for cars there, not at this one.
        ai.leftSideSensor = Sensor(car, "LeftSide", -3, 0);
        ai.rightSideSensor = Sensor(car, "RightSide", 3, 0);
        // Enough push to hold 70-90 km/h against the drag AIController sets; a lane change in about a second.
        driveTrain.speedForce = 10;
        driveTrain.steerForce = 3;
        lights.leftSignalLight = GameScenes.Child(car, "LeftSignal");
        lights.rightSignalLight = GameScenes.Child(car, "RightSignal");
        ai.crashAnim = GameScenes.Child(car, "Model", "Untagged", typeof(Animator)).GetComponent<Animator>();
        // The near-miss trigger reaches a car passing in the next lane (centres up to 3.7 m apart);
        // no ray sees it ("Ignore Raycast").
        GameObject nearMiss = GameScenes.Child(car, "NearMiss", "Untagged", typeof(BoxCollider), typeof(PlayerNearMissController));
        nearMiss.layer = LayerMask.NameToLayer("Ignore Raycast");
        nearMiss.GetComponent<BoxCollider>().isTrigger = true;
        nearMiss.GetComponent<BoxCollider>().size = new Vector3(5.6f, 1.4f, 3.4f);
        nearMiss.GetComponent<PlayerNearMissController>().oppCollider = box.GetComponent<BoxCollider>();
        car.SetActive(false);
        return car;
    }

    static Transform Sensor(GameObject car, string name, float x, float z)
    {
        Transform t = GameScenes.Child(car, name).transform;
        t.localPosition = new Vector3(x, 0.5f, z);
        return t;
    }

    static void BuildInGameMenu()
    {
        UnityHost.Build("IngameMenu", typeof(IngameMenu));
        HornController horn = UnityHost.Build<HornController>("Horn");
        horn.horn = horn.gameObject.AddComponent<AudioSource>();
        horn.horn.clip = new AudioClip();
        UnityHost.Build("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule), typeof(UITouchInputModule)).tag = "EventSystem";
    }
}
