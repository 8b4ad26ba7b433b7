// What the race's scenes hold, as the Unity player would load them (scenes are engine assets, not
// written): loading, driving, traffic, score, crash, pause, finish, tutorial, career, missions and
// the daily race. Only what the game's code reads; GameScenes.Start registers them.
//
//   "SceneLoading"          SceneLoading: map images (off), texts, three mission rows, one tip.
//   "map1..3-day|night-normal"  the race (BuildRaceScene): the object tagged "LevelController"
//                           (LevelController with its cameras and flare, PlayerScore, CareerManager
//                           with a checkpoint prefab), the anchor tagged "PlayerPosition" (with
//                           CameraMoveStrike and the trigger box checkpoints meet), the road
//                           (MapTiler with two parts: its Start makes the race scene the active one),
//                           SceneLoader + InGameMenuLoader, OpponentCreator with a pool of PoolSize opponent cars
//                           (OpponentCar: drive train, lights, sensors, crash animator, near-miss trigger).
//                           When the tutorial loads the map, the level object holds the OpponentCreator
//                           (InGameTutorial finds it there) and the chase camera the closing animation.
//   "InGameMenu"            IngameMenu (the HUD: texts, animators, controls), the horn button
//                           (HornController) and the "EventSystem".
//   "Tutorial"              InGameTutorial: the lessons, the ending panel and the profile editor.
//   "GarageSceneLoading"    GarageSceneLoading.
// The player's car comes from its body in GameScenes.CarBody, which holds the parts
// Car.AddNeededComponents moves to the race car (CarDriveTrain with its EVP wheels and
// WheelColliders, CarSound, DashboardHandController, CarDashboard, CarDynamic) and its collision boxes.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Lesson = InGameTutorial.TrainingType;

public static class RaceScenes
{
    /// <summary>Opponent cars in the OpponentCreator's pool: more than both sides' limits (12 + 12).</summary>
    public const int PoolSize = 25;

    public static string SceneName(SceneLoading.Map map, SceneLoading.Light light) => map + "-" + light + "-normal";

    public static void Register()
    {
        UnityHost.RegisterScene("SceneLoading", BuildSceneLoading);
        foreach (SceneLoading.Map map in new[] { SceneLoading.Map.map1, SceneLoading.Map.map2, SceneLoading.Map.map3 })
            foreach (SceneLoading.Light light in new[] { SceneLoading.Light.day, SceneLoading.Light.night })
                UnityHost.RegisterScene(SceneName(map, light), BuildRaceScene);
        UnityHost.RegisterScene("InGameMenu", BuildInGameMenu);
        UnityHost.RegisterScene("Tutorial", BuildTutorial);
        UnityHost.RegisterScene("GarageSceneLoading", () => UnityHost.Build("GarageSceneLoading", typeof(GarageSceneLoading)));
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

    /// <summary>One race scene; every map and light holds the same (the tutorial's map: see the top of the file).</summary>
    public static void BuildRaceScene()
    {
        GameObject level = Level = UnityHost.Build("LevelController", typeof(LevelController), typeof(PlayerScore), typeof(CareerManager));
        level.tag = "LevelController";
        LevelController lc = level.GetComponent<LevelController>();
        lc.camera3rd = UnityHost.Build("Camera3rd", typeof(EVP.VehicleCameraController)).GetComponent<EVP.VehicleCameraController>();
        lc.camera1st = UnityHost.Build("Camera1st", typeof(EVP.VehicleCameraController)).GetComponent<EVP.VehicleCameraController>();
        lc.gameCamera_3rd.tag = "MainCamera";
        if (StaticValues.gameMode == StaticValues.GameMode.tutorial)
            GameScenes.Child(lc.camera3rd.gameObject, "ChaseAnim", "Untagged", typeof(Animator));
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

        // The pool's cars sit under their own object; in the tutorial the OpponentCreator is on the level object.
        GameObject traffic = UnityHost.Build("OpponentCreator");
        OpponentCreator creator = (StaticValues.gameMode == StaticValues.GameMode.tutorial ? level : traffic).AddComponent<OpponentCreator>();
        creator.playerPos = anchor.transform;
        GameObject opponent = OpponentCar();
        creator.opponentCars = new GameObject[PoolSize];
        for (int i = 0; i < PoolSize; i++)
        {
            creator.opponentCars[i] = UnityEngine.Object.Instantiate(opponent, traffic.transform);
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

    /// <summary>
    /// "Tutorial": the lessons in their chain (the view lesson runs twice), the ending panel and the
    /// profile editor.
    /// </summary>
    static void BuildTutorial()
    {
        InGameTutorial tutorial = UnityHost.Build<InGameTutorial>();
        var chain = new (Lesson type, Lesson next)[] { (Lesson.Gas, Lesson.Brake), (Lesson.Brake, Lesson.Steering), (Lesson.Steering, Lesson.ChangeView),
            (Lesson.ChangeView, Lesson.ChangeView), (Lesson.HighSpeed, Lesson.NearMiss), (Lesson.NearMiss, Lesson.TrainingFinished), (Lesson.TrainingFinished, Lesson.TrainingFinished) };
        tutorial.trains = chain.Select(c =>
        {
            GameObject lesson = GameScenes.Child(tutorial.gameObject, c.type.ToString()), ui = GameScenes.Child(lesson, "UI");
            GameScenes.Child(GameScenes.Child(ui, "background", "Untagged", typeof(Image)), "Image", "Untagged", typeof(Image));
            GameObject description = GameScenes.Child(tutorial.gameObject, c.type + "Description", "Untagged", typeof(Animator));
            GameScenes.Child(description, "Text", "Untagged", typeof(PersianText));
            var train = new InGameTutorial.TrainParam { trainType = c.type, nextTrainType = c.next, gameObject = lesson, UIGameObject = ui, waitBeforeNextTraining = 1,
                uiAnim = ui.AddComponent<Animator>(), descriptionAnim = description.GetComponent<Animator>(), tick = GameScenes.Child(lesson, "Tick") };
            foreach (GameObject off in new[] { lesson, ui, train.tick }) off.SetActive(false);
            return train;
        }).ToArray();
        tutorial.blockChangeView.SetActive(false);
        tutorial.editProfile = GameScenes.EditProfileWindow();
    }
}
