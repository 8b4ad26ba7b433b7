// What the game's scenes and prefabs hold, as the Unity player would load them. Scenes and prefabs
// are engine assets, not written: the host builds them here, with the inspector values the game's
// code reads and blank art. The start (Program) and the tests use it.
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds the game's scenes and prefabs in code through UnityHost. Start registers one builder per
/// scene name, and the builders fill the inspector fields the game's components read. Asset names,
/// prices and unlock keys all share one naming scheme built from Company and CarNames.
/// </summary>
public static class GameScenes
{
    /// <summary>The setting that points the game at its server (the stand-in in stubs/GameServer).</summary>
    public const string ServerUrlVariable = "GAME_SERVER_URL";

    /// <summary>
    /// Prefixes every car name. "Coupe" becomes "Alpha Coupe", whose assets are "Alpha Coupe Body",
    /// "Alpha Coupe Tire1", "Alpha Coupe Tire2" and so on, and FillPrices and FillLocks key cars by
    /// that same full name.
    /// </summary>
    public const string Company = "Alpha";
    /// <summary>
    /// Six cars in a fixed order; FillPrices lists the same six in the same order.
    /// </summary>
    public static readonly string[] CarNames = { "Coupe", "Sedan", "Sport", "Racer", "Turbo", "Rally" };

    /// <summary>A fresh player and the first scene of the build, as the device starts the game.</summary>
    public static void Start()
    {
        // Runs before any registration, so each call to Start begins from UnityHost's reset state.
        UnityHost.Reset();
        // The environment setting wins when present. Only a missing variable (null) falls back to
        // the local default, because an empty value is not null and is kept by ??.
        StaticValues.baseUrl = Environment.GetEnvironmentVariable(ServerUrlVariable) ?? "http://127.0.0.1:5080/";
        UnityHost.RegisterScene("SplashScreen", BuildSplashScreen);
        UnityHost.RegisterScene("CarGarage", BuildCarGarage);
        // These two scenes are a single object holding a single component, so they are built
        // inline.
        UnityHost.RegisterScene("TopMenu", () => UnityHost.Build("TopMenu", typeof(TopMenu)));
        UnityHost.RegisterScene("TopMenu_Buttons", () => UnityHost.Build("TopMenu_Buttons", typeof(TopMenu_Buttons)));
        // Wrapped in a lambda, unlike the void builders passed directly, because BuildMainMenu
        // returns its MainMenu; the scene load drops that value.
        UnityHost.RegisterScene("MainMenu", () => BuildMainMenu());
        UnityHost.RegisterScene("MissionMenu", BuildMissionMenu);
        // The race scenes are registered here too, before any scene is loaded.
        RaceScenes.Register();
        // Loaded last, once every scene name has a builder, so any scene the splash screen goes on
        // to load can be built.
        SceneManager.LoadScene("SplashScreen");
    }

    /// <summary>
    /// Creates a child object carrying the given components. In Unity, components added to an
    /// inactive object get Awake and OnEnable only when it turns active. So the object stays off
    /// while it is parented (local transform kept, since worldPositionStays is false) and all
    /// listed components are attached, then it is switched on. Under an inactive parent it stays
    /// inactive in the hierarchy.
    /// </summary>
    public static GameObject Child(GameObject parent, string name, string tag = "Untagged", params Type[] components)
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.SetActive(false);
        go.transform.SetParent(parent.transform, false);
        foreach (Type t in components) go.AddComponent(t);
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Pairs a lookup name with the object the ResourceManager and MissionManager lists return for
    /// it.
    /// </summary>
    static AssetLoader Asset(string name, UnityEngine.Object asset) => new AssetLoader { name = name, asset = asset };

    /// <summary>
    /// Converts each int to an ObscuredInt through its implicit conversion, keeping the order.
    /// </summary>
    static ObscuredInt[] Levels(params int[] v) => Array.ConvertAll(v, i => (ObscuredInt)i);

    static CostManager.ItemCost Price(string name, int silver, int gold)
        => new CostManager.ItemCost { name = name, silverCost = silver, goldCost = gold };

    /// <summary>
    /// Every part type gets one price class, always named "D", holding the items given.
    /// </summary>
    static CostManager.ItemClassCost ClassPrices(params CostManager.ItemCost[] items)
        => new CostManager.ItemClassCost { className = "D", itemsCost = items };

    /// <summary>
    /// Unlock keys are plain strings; FillLocks writes cars by full name, modes as "mode direction"
    /// and maps as "mapN light".
    /// </summary>
    static LockManager.ItemUnlockData Unlock(string name, int level) => new LockManager.ItemUnlockData { name = name, unlockLevel = level };

    // ---- the boot scene ----

    static void BuildSplashScreen()
    {
        // Tagged after Build so code that looks up the main camera by tag finds this one.
        UnityHost.Build("Main Camera", typeof(Camera)).tag = "MainCamera";
        UnityHost.Build("AspectRatio", typeof(AcpectRatioManager));

        // All managers sit on one object tagged "GameManager", so code that gets one manager from
        // that object also reaches the others.
        GameObject manager = UnityHost.Build("GameManager", typeof(GameManager), typeof(ResourceManager), typeof(LockManager),
            typeof(CameraManager), typeof(MissionManager), typeof(WindowManager), typeof(InternetManager), typeof(InternetTaskExecuter),
            typeof(GameSoundController), typeof(BlockClickManager), typeof(CostManager), typeof(TutorialManager), typeof(DailyBonusManager), typeof(DailyBonusTimeManager));
        manager.tag = "GameManager";
        FillResources(manager.GetComponent<ResourceManager>());
        FillPrices(manager.GetComponent<CostManager>());
        FillLocks(manager.GetComponent<LockManager>());
        // Links the two daily bonus components on the same object.
        manager.GetComponent<DailyBonusManager>().timeManager = manager.GetComponent<DailyBonusTimeManager>();
        // Eleven views, names spelled as they stand, all with the same field of view (40) and
        // position (200, 10, 6).
        manager.GetComponent<CameraManager>().cameraViews = Array.ConvertAll(new[] { "MainMenu", "CustomizeMenu", "CustomizeDefault",
            "CustomizeDecal", "CustomizeRim", "CustomizeSpoiler", "CustomizeWindow", "CustomizeSuspenstion", "CustomizePlate",
            "CustomizeIntrior", "CustomizeBeforeIntrior" }, n => new CameraManager.CameraView { viewName = n, fieldOfView = 40, cameraPosition = new Vector3(200, 10, 6) });
        // Two packs, each a prefab holding three missions (see MissionPack).
        manager.GetComponent<MissionManager>().missionList = new List<AssetLoader> { Asset("Pack1", MissionPack("Pack1")), Asset("Pack2", MissionPack("Pack2")) };
        GameObject missionWindow = UnityHost.Prefab("MissionCompletedWindow", typeof(MissionCompleteWindow));
        missionWindow.GetComponent<MissionCompleteWindow>().showTime = 2;
        manager.GetComponent<WindowManager>().missionCompletedWindow = missionWindow;

        GameObject splash = UnityHost.Build("SplashScreen", typeof(SplashScreen));
        // Hidden when built; Program waits until the splash screen turns it on.
        splash.GetComponent<SplashScreen>().messageBox.SetActive(false);
        UnityHost.Build("CloudSave", typeof(CloudSave));
    }

    static void FillResources(ResourceManager rm)
    {
        rm.companyLogos = new List<AssetLoader> { Asset(Company, new Sprite()) };
        // "none" comes first, so the four numbered pictures sit at indices 1 to 4; each of those
        // sprites carries the same name as its asset.
        rm.profilePictures = new List<AssetLoader> { Asset("none", new Sprite()) };
        for (int i = 1; i <= 4; i++) rm.profilePictures.Add(Asset("PROFILE PICS_" + i, new Sprite { name = "PROFILE PICS_" + i }));
        // The single decal's name matches the priced "Stripes" entry in FillPrices.
        rm.decals = new List<AssetLoader> { Asset("Stripes", new Texture2D()) };
        // The windows the server's replies and the play count open (their panels off until chosen).
        rm.notificationWindow = UnityHost.Prefab("NotificationWindow", typeof(NotificationWindow));
        NotificationWindow note = rm.notificationWindow.GetComponent<NotificationWindow>();
        // All three notification panels start off.
        foreach (GameObject panel in new[] { note.notificationWithoutUrl, note.notificationWithUrl, note.notificationWithUrlForce }) panel.SetActive(false);
        rm.prizeWindow = UnityHost.Prefab("PrizeWindow", typeof(PrizeWindow));
        rm.blockWindow = UnityHost.Prefab("BlockWindow", typeof(BlockWindow));
        rm.blockWindow.tag = "BlockWindow";
        rm.appReviewWindow = UnityHost.Prefab("AppReviewWindow", typeof(AppReviewWindow));
        rm.continueGameAfterTimeUp = UnityHost.Prefab("ContinueGameAfterTimeUp", typeof(ContinueGameAfterTimeUp)); // a career race's time up
        rm.continueGameAfterCrash = UnityHost.Prefab("ContinueGameAfterCrash", typeof(ContinueGameAfterCrash)); // an endless race's crash
        rm.continueGameAfterCrash.GetComponent<ContinueGameAfterCrash>().txtDescription.persianText = "X"; // X: where the price goes
        // Each car adds one body, two tires (tagged "Rim") and two spoilers, so six cars give 30
        // assets. For example, "Sedan" with n = 2 yields "Alpha Sedan Tire2" and "Alpha Sedan
        // Spoiler2".
        foreach (string car in CarNames)
        {
            string full = Company + " " + car;
            rm.carBodies.Add(Asset(full + " Body", CarBody(full)));
            for (int n = 1; n <= 2; n++)
            {
                rm.tires.Add(Asset(full + " Tire" + n, Part(full + " Tire" + n, "Rim")));
                rm.spoilers.Add(Asset(full + " Spoiler" + n, Part(full + " Spoiler" + n, "Spoiler")));
            }
        }
    }

    static void FillPrices(CostManager costs)
    {
        // Zero silver and zero gold make a car free, as with Coupe and Turbo here. Sport costs
        // only gold (50), and the other three cost only silver.
        costs.carCost = new[] { Price("Alpha Coupe", 0, 0), Price("Alpha Sedan", 3000, 0), Price("Alpha Sport", 0, 50), Price("Alpha Racer", 4000, 0), Price("Alpha Turbo", 0, 0), Price("Alpha Rally", 3500, 0) };
        // Item names are the suffixes of the part asset names, so "Tire2" prices "Alpha Coupe
        // Tire2" as well as every other car's second tire.
        costs.rimCost = new[] { ClassPrices(Price("Tire1", 0, 0), Price("Tire2", 800, 8)) };
        costs.spoilerCost = new[] { ClassPrices(Price("Spoiler1", 0, 0), Price("Spoiler2", 600, 6)) };
        costs.decalCost = new[] { ClassPrices(Price("none", 0, 0), Price("Stripes", 500, 5)) };
        costs.IntriorCost = new[] { ClassPrices(Price("IntriorColorCost", 300, 0)) };
        costs.suspentionCost = new[] { ClassPrices(Price("SuspentionCost", 400, 4)) };
        // Plates cost gold only (3), while interior colour costs silver only (300).
        costs.plateCost = new[] { ClassPrices(Price("PlateCost", 0, 3)) };
    }

    static void FillLocks(LockManager locks)
    {
        locks.carLockText = "X";
        locks.gameModeLockText = "X";
        locks.mapLockText = "X";
        // Only Alpha Racer is locked, until level 2; cars missing from this list get no unlock
        // entry.
        locks.carsUnlockData = new List<LockManager.ItemUnlockData> { Unlock("Alpha Racer", 2) };
        // Both career directions open at level 0. The other modes open between levels 1 and 4, and
        // dailyBonus opens at 1.
        locks.gameModesUnlockData = new List<LockManager.ItemUnlockData>
        {
            Unlock("career oneWay", 0), Unlock("career twoWay", 0), Unlock("endless oneWay", 1), Unlock("endless twoWay", 2),
            Unlock("timeTrail oneWay", 1), Unlock("timeTrail twoWay", 3), Unlock("freeRide oneWay", 1), Unlock("freeRide twoWay", 4), Unlock("dailyBonus", 1)
        };
        // Each map and light pair opens one level later than the one before, from map1 day at 0 to
        // map3 night at 5.
        locks.mapsUnlockData = new List<LockManager.ItemUnlockData>
        {
            Unlock("map1 day", 0), Unlock("map1 night", 1), Unlock("map2 day", 2), Unlock("map2 night", 3), Unlock("map3 day", 4), Unlock("map3 night", 5)
        };
    }

    /// <summary>A mission pack: an object tagged "Mission" holding its three missions.</summary>
    static GameObject MissionPack(string name)
    {
        // One prefab carries all three missions, so the pack's missions are its components.
        GameObject pack = UnityHost.Prefab(name, typeof(MissionDistance_PartialSave), typeof(MissionNearMiss), typeof(MissionScore));
        pack.tag = "Mission";
        pack.GetComponent<MissionDistance_PartialSave>().neededDistance = 0.5f;
        pack.GetComponent<MissionNearMiss>().neededNearMiss = 3;
        pack.GetComponent<MissionScore>().neededScore = 1500;
        // Every component found as MissionBase (the three above, if they derive from it) costs 5
        // to skip.
        foreach (MissionBase m in pack.GetComponents<MissionBase>()) m.skipPrice = 5;
        // Only the score mission skips with gold coins; the other two keep their default skip
        // type.
        pack.GetComponent<MissionScore>().skipType = MissionBase.SkipType.GoldCoin;
        return pack;
    }

    /// <summary>
    /// A car body: its model (body paint, window, plate), the wheels (the anchors that
    /// Car.MakeCarPrefab fills) and spoiler anchor, the car's fixed specifications, its collision
    /// boxes, and the parts the race car takes from it.
    /// </summary>
    public static GameObject CarBody(string name)
    {
        // The prefab's name adds " Body" to the name given, so CarBody("Alpha Coupe") gives "Alpha
        // Coupe Body", the same as its asset key.
        GameObject body = UnityHost.Prefab(name + " Body", typeof(CarStatic), typeof(CarViewController), typeof(CarDashboard));
        // The model's Animator is the one CarDynamic drives below.
        GameObject model = Child(body, "Model", "CarModel", typeof(Animator));
        Child(model, "Body", "CarBody", typeof(MeshRenderer));
        GameObject window = Child(model, "Window", "Window", typeof(MeshRenderer));
        Child(model, "Plate", "Plate", typeof(TextMesh));
        var wheels = new List<EVP.Wheel>();
        foreach (string wheel in new[] { "LF", "LR", "RF", "RR" })
        {
            GameObject w = Child(body, wheel, wheel, typeof(WheelCollider));
            // The second letter decides the role: "LF" and "RF" steer but are not driven, "LR" and
            // "RR" are driven but do not steer, and all four brake.
            wheels.Add(new EVP.Wheel { wheelCollider = w.GetComponent<WheelCollider>(), wheelTransform = w.transform, steer = wheel[1] == 'F', drive = wheel[1] == 'R', brake = true });
        }
        Child(body, "SpoilerPosition", "SpoilerPosition");
        Child(body, "Wheels", "Wheels");
        CarViewController view = body.GetComponent<CarViewController>();
        view.carDashboardController = body.GetComponent<CarDashboard>();
        view.carScoreController = Child(body, "Score", "Untagged", typeof(CarScoreController)).GetComponent<CarScoreController>();
        // The score popups over the car: left, right and double near miss, for each view.
        Func<string, UnityEngine.UI.Text> popup = n => Child(view.carScoreController.gameObject, n, "Untagged", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>();
        view.carScoreController.txtTPLeftScore = popup("TPLeft");
        view.carScoreController.txtTPRightScore = popup("TPRight");
        view.carScoreController.txtTPDualScore = popup("TPDual");
        view.carScoreController.txtFPLeftScore = popup("FPLeft");
        view.carScoreController.txtFPRightScore = popup("FPRight");
        view.carScoreController.txtFPDualScore = popup("FPDual");
        // One window object serves as both the exterior and the interior window.
        view.extriorWindow = window;
        view.intriorWindow = window;
        view.collider3rd = Child(body, "Collider3rd", "Untagged", typeof(BoxCollider));
        view.collider1st = Child(body, "Collider1st", "Untagged", typeof(BoxCollider));
        // A chained assignment gives both boxes the same 1.8 × 1.4 × 4.4 size, the size RaceScenes
        // gives the opponent car's box.
        view.collider3rd.GetComponent<BoxCollider>().size = view.collider1st.GetComponent<BoxCollider>().size = new Vector3(1.8f, 1.4f, 4.4f);

        // The parts the race car takes from its body (Car.AddNeededComponents moves them to the car's
        // root and turns them on); off on the body, so the garage car does not drive.
        CarDashboard dashboard = body.GetComponent<CarDashboard>();
        dashboard.maxSpeed = 90;
        // The speed and RPM dials share the same -260 sweep angle.
        dashboard.maxSpeedAngle = dashboard.maxRPMAngle = -260;
        CarDriveTrain driveTrain = body.AddComponent<CarDriveTrain>();
        driveTrain.wheels = wheels.ToArray();
        DashboardHandController hand = body.AddComponent<DashboardHandController>();
        // The car shifts at 4000 RPM within a range of 1000 to 7000. The five gear ratios step
        // evenly from 0.2 to 1.
        hand.minRPM = 1000; hand.shiftRPM = 4000; hand.maxRPM = 7000; hand.reduceSpeedBeforeShifting = 2;
        hand.gearSpeedRatio = new[] { 0.2f, 0.4f, 0.6f, 0.8f, 1f };
        CarDynamic dynamic = body.AddComponent<CarDynamic>();
        dynamic.animator = model.GetComponent<Animator>();
        dynamic.changeGearDelay = 0.5f;
        body.AddComponent<CarSound>();
        // CarDashboard is not in this list, so it stays enabled on the body.
        foreach (Behaviour b in new Behaviour[] { driveTrain, hand, dynamic, body.GetComponent<CarSound>() }) b.enabled = false;
        return body;
    }

    static GameObject Part(string name, string tag)
    {
        GameObject part = UnityHost.Prefab(name, typeof(MeshRenderer));
        part.tag = tag;
        return part;
    }

    // ---- the garage ----

    static void BuildCarGarage()
    {
        // An empty object that exists only so it can be found by its name.
        UnityHost.Build("CarCenter");
        GameObject camera = UnityHost.Build("Garage Camera", typeof(Camera), typeof(CameraRotate));
        camera.tag = "MainCamera";
        GameObject graffiti = UnityHost.Build("Graffiti", typeof(GraffitiMenu));
        // The menu gets direct references to the garage camera, its rotator and the graffiti menu
        // built just above.
        GameObject garage = UnityHost.Build("CarGarageMenu", typeof(CarGarageMenu));
        CarGarageMenu menu = garage.GetComponent<CarGarageMenu>();
        menu.camera = camera.GetComponent<Camera>();
        menu.cameraRotate = camera.GetComponent<CameraRotate>();
        menu.graffitiMenu = graffiti.GetComponent<GraffitiMenu>();
    }

    /// <summary>The garage's main menu: the car's stats, the upgrade-complete window, the screenshot, the exit and no-coins windows.</summary>
    public static MainMenu BuildMainMenu()
    {
        // The stat panel, the upgrade manager and the screenshot live on the menu's own object and
        // are wired to it below.
        GameObject go = UnityHost.Build("MainMenu", typeof(MainMenu), typeof(UpgradeMenuPanel), typeof(UpgradeCompleteManager), typeof(ScreenShot));
        MainMenu menu = go.GetComponent<MainMenu>();
        menu.carStatPanel = go.GetComponent<UpgradeMenuPanel>();
        // Stat bars are at most 400 wide.
        menu.carStatPanel.maxBarWidth = 400;
        menu.upgradeManager = go.GetComponent<UpgradeCompleteManager>();
        GameObject done = UnityHost.Prefab("UpgradeCompletedWindow", typeof(UpgradeCompletedWindow));
        done.tag = "UpgradeCompleteWindow";
        done.GetComponent<UpgradeCompletedWindow>().description.persianText = "ارتقا X انجام شد";
        menu.upgradeManager.upgradeCompletedWindow = done;
        menu.screenShot = go.GetComponent<ScreenShot>();
        menu.closeGameWindow = UnityHost.Prefab("CloseGameWindow", typeof(ExitGame));
        // Each call makes its own window, so this menu and the mission menu do not share one.
        menu.noCoinWindow = NoCoinWindow();
        menu.downMenuAnim.Play("Active");
        menu.freeCameraAnim.Play("MainMenu_FreeCamera_FadeOut");
        return menu;
    }

    /// <summary>The mission menu scene: three boxes with every field the menu draws, bars 20-300 px wide.</summary>
    public static void BuildMissionMenu()
    {
        MissionMenu menu = UnityHost.Build<MissionMenu>("MissionMenu");
        // Fourteen icons named Icon0 to Icon13.
        menu.missionIcons = Enumerable.Range(0, 14).Select(i => new Sprite { name = "Icon" + i }).ToArray();
        menu.maxBarWidth = 300;
        menu.minBarWidth = 20;
        menu.barHeight = 10;
        menu.noCoinWindow = NoCoinWindow();
        menu.items = Enumerable.Range(0, 3).Select(i =>
        {
            GameObject box = GameScenes.Child(menu.gameObject, "Mission" + i);
            var item = new MissionMenu.MissionBoxItem();
            // Reflection fills every public field of the box. A GameObject field gets a plain
            // child named after the field. Any other field gets a child carrying a component of
            // the field's type, and that component is stored, so every non-GameObject field must
            // be a component type.
            foreach (var f in typeof(MissionMenu.MissionBoxItem).GetFields())
                f.SetValue(item, f.FieldType == typeof(GameObject) ? GameScenes.Child(box, f.Name)
                    : (object)GameScenes.Child(box, f.Name, "Untagged", f.FieldType).GetComponent(f.FieldType));
            // itemAnim was filled by the loop above, so the animation plays on that field's child.
            item.itemAnim.Play("missionItemInit");
            return item;
        }).ToArray();
    }

    public static GameObject NoCoinWindow()
    {
        // A fresh prefab on each call, with its three texts set.
        GameObject window = UnityHost.Prefab("NoCoinWindow", typeof(NoCoins));
        NoCoins texts = window.GetComponent<NoCoins>();
        texts.txtHeader.persianText = "X کم است";
        texts.description.persianText = "X کافی نداری";
        texts.txtBtnText.persianText = "خرید X";
        return window;
    }

    /// <summary>A ProfilePictureManager on a scroll view with its snap, and its picture item prefab.</summary>
    public static ProfilePictureManager PictureScroller(GameObject scroller)
    {
        // The content is a child named "Content"; the cast requires that child's transform to be a
        // RectTransform.
        scroller.AddComponent<UnityEngine.UI.ScrollRect>().content = (RectTransform)Child(scroller, "Content").transform;
        scroller.AddComponent<HorizontalScrollSnap>();
        ProfilePictureManager ppm = scroller.AddComponent<ProfilePictureManager>();
        // The manager treats its own scroll object as the picture menu.
        ppm.profilePictureMenu = scroller;
        ppm.selectedColor = Color.yellow;
        // Each picture item is an Image holding an "itemPicture" child with its own Image.
        ppm.profilePictureItemPrefab = UnityHost.Prefab("ProfilePicture", typeof(UnityEngine.UI.Image), typeof(ProfilePictureItem));
        Child(ppm.profilePictureItemPrefab, "itemPicture", "Untagged", typeof(UnityEngine.UI.Image));
        return ppm;
    }

    /// <summary>The profile editor (the tutorial's and the profile menu's) with its picture scroller.</summary>
    public static GameObject EditProfileWindow()
    {
        GameObject window = UnityHost.Prefab("EditProfileWindow", typeof(EditProfile));
        // The editor's picture scroller is a child named "Pictures" inside the window.
        window.GetComponent<EditProfile>().ppm = PictureScroller(Child(window, "Pictures"));
        return window;
    }
}
