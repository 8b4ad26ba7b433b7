/*
 * Drives the customize hub and its eight menus through the test host, checking what each change
 * stores and shows. OpenHub starts the game and edits the coupe body asset so the customize code
 * finds the objects it looks up. It then registers a builder for every customize scene and loads
 * the hub and top bar additively over the garage. Each test taps a hub handler to open a menu,
 * swipes scroll snaps with SetTarget, and reads back the stored car row (A, Parts), the coin
 * counters and the fitted model. Run plays the "Disabled" and "DragSelected" triggers by hand
 * after every frame. Across the tests the player starts with 5000 silver and 20 gold.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Arrow = CustomizeArrowPosCurrection.ArrowType;

/// <summary>
/// The customize screens (J13-J21): the hub, its top bar and the eight menus, as their scenes hold
/// them. Colour buttons and part tiles have animators whose controllers send the "Disabled" and
/// "DragSelected" triggers on to their states (Run); a swipe is the scroll snap's SetTarget.
/// </summary>
public class CustomizeTests : GameTest
{
    /// <summary>
    /// Read on each use, so it follows whichever car is selected at that moment.
    /// </summary>
    static Car car => SharedMenuData.GetSelectedCar();
    /// <summary>
    /// Looked up afresh on each use, so it finds the hub instance that exists after a scene reload.
    /// </summary>
    static CustomizeMenu Hub => UnityEngine.Object.FindObjectOfType<CustomizeMenu>();
    static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>Column of car 1's row in table A, decrypted unless it is a plain integer.</summary>
    static string A(int column)
    {
        // LoadCar(1) gives a list whose first element is the car's row of columns; a column holds
        // either an int or an encrypted string.
        object v = ((ArrayList)ExecDbQuery.LoadCar(1)[0])[column];
        return v is int i ? i.ToString() : Security.Decrypt((string)v);
    }

    /// <summary>Rows of car 1 in table D, E or F as "name colour owned equipped".</summary>
    static string[] Parts(ArrayList rows)
        => rows.Cast<ArrayList>().Select(r => Security.Decrypt((string)r[3]) + " " + r[2] + " " + Security.Decrypt((string)r[5]) + " " + Security.Decrypt((string)r[6])).ToArray();

    /// <summary>
    /// Counters are read live, so a check after a buy sees the new balance; for example, 5000
    /// silver less a 500 decal gives 4500.
    /// </summary>
    static int Silver => StaticValues.silverCoinNo;
    static int Gold => StaticValues.goldCoinNo;

    /// <summary>
    /// Channels are given on a 0–255 scale and divided into Unity's 0–1 range; alpha defaults to
    /// 255, so it is opaque. For example, Rgb(20, 20, 20, 110) is about (0.078, 0.078, 0.078,
    /// 0.431).
    /// </summary>
    static Color Rgb(float r, float g, float b, float a = 255) => new Color(r / 255, g / 255, b / 255, a / 255);
    /// <summary>
    /// Instantiate appends "(Clone)" to a copy's name, so this matches a part spawned under the
    /// selected car rather than an asset.
    /// </summary>
    static bool Fitted(string part) => SharedMenuData.selectedCar.GetComponentsInChildren<Transform>().Any(t => t.name == part + "(Clone)");
    /// <summary>
    /// Takes the first transform tagged CarModel; First throws if the car has none.
    /// </summary>
    static float CarHeight => SharedMenuData.selectedCar.GetComponentsInChildren<Transform>().First(t => t.tag == "CarModel").localPosition.y;
    static Material Paint(string tag) => car.GetMaterial(SharedMenuData.selectedCar, tag);
    /// <summary>
    /// Reads the shared material, so it sees the colour set on the part's material rather than on a
    /// per-renderer copy.
    /// </summary>
    static Color PartPaint(string tag) => SharedMenuData.selectedCar.GetComponentsInChildren<MeshRenderer>().First(r => r.tag == tag).sharedMaterial.GetColor("_DiffuseColor");

    /// <summary>Frames, with the button and tile animators following their triggers.</summary>
    static void Run(float seconds)
    {
        // Sixty frames per simulated second, truncated and never fewer than one: 0.2 s gives 12
        // frames, 0.01 s gives 1.
        for (int i = 0; i < Math.Max(1, (int)(seconds * 60)); i++)
        {
            UnityHost.Frame();
            // ConsumeTrigger clears the trigger it reports, so each request plays its state once.
            // Without this, the animators' own controllers would leave the triggers unhandled.
            foreach (Animator a in UnityEngine.Object.FindObjectsOfType<Animator>())
            {
                if (a.ConsumeTrigger("Disabled")) a.Play("Disabled");
                if (a.ConsumeTrigger("DragSelected")) a.Play("DragSelected");
            }
        }
    }

    /// <summary>A tap on a button: its handler, then frames.</summary>
    static void Tap(Action handler, float seconds = 0.2f)
    {
        // The handler runs synchronously first; the frames that follow let scene loads and
        // animations it starts finish.
        handler();
        Run(seconds);
    }

    /// <summary>A swipe to that screen of a scroller.</summary>
    static void Swipe(HorizontalScrollSnap snap, int screen)
    {
        // SetTarget is the swipe; the frames afterwards let the menus react to the new selected
        // index.
        snap.SetTarget(screen);
        Run(0.2f);
    }

    /// <summary>
    /// The garage, then the customize hub as MainMenu.btnCustomizeMenu_Click opens it. The car
    /// body carries what the customize screens look for (its interior colour manager, the arrow
    /// anchors, the interior camera point), and the interior camera views have their speeds.
    /// </summary>
    void OpenHub()
    {
        StartGame();
        UnityHost.RunFrames(1);
        // First throws if no body has this name. The edits below are made to the asset before
        // EnterGarage.
        GameObject body = Find<ResourceManager>().carBodies.First(b => b.name == "Alpha Coupe Body").GetAsset<GameObject>();
        GameObject model = body.transform.Find("Model").gameObject;
        // The interior test later reads the colour written to this single material.
        model.AddComponent<IntriorColorManager>().colorableMaterials = new[] { new Material((Shader)null) };
        // An anchors container tagged CustomizeArrowPos, with children named Plate, Intrior and
        // TopPoint.
        GameObject anchors = GameScenes.Child(body, "ArrowPositions", "CustomizeArrowPos");
        foreach (string point in new[] { "Plate", "Intrior", "TopPoint" }) GameScenes.Child(anchors, point);
        // Puts the interior camera point one unit above the body origin.
        GameScenes.Child(GameScenes.Child(body, "CameraPositions", "CameraPosition"), "IntriorCameraPosition").transform.localPosition = new Vector3(0, 1, 0);
        // Only views whose name contains "Intrior" get these speeds; the other views keep theirs.
        foreach (CameraManager.CameraView view in Find<CameraManager>().cameraViews.Where(v => v.viewName.Contains("Intrior")))
        {
            view.cameraPositionAnimSpeed = view.fieldOfViewAnimSpeed = Vector3.one;
            view.lookAtPositionAnimSpeed = new Vector3(0.2f, 0.2f, 0);
        }
        // Builders must be registered before the first customize scene is loaded, since loading a
        // scene runs its builder.
        RegisterScenes();
        EnterGarage();
        // Additive loads keep the garage scene and its car alive under the customize screens.
        SceneManagerPro.LoadSceneAsync("CustomizeMenu", LoadSceneMode.Additive);
        SceneManagerPro.LoadSceneAsync("CustomizeTopMenu", LoadSceneMode.Additive);
        // 1.2 s is 72 frames, enough for both additive loads before the hub is looked up.
        Run(1.2f);
        Assert.NotNull(Hub);
    }

    // ---- what the customize scenes hold ----

    static void RegisterScenes()
    {
        // The hub carries a plate arrow and an interior arrow as children; FindArrow picks them by
        // arrowType when a test taps them.
        UnityHost.RegisterScene("CustomizeMenu", () =>
        {
            GameObject hub = UnityHost.Build("CustomizeMenu", typeof(CustomizeMenu));
            foreach (Arrow type in new[] { Arrow.Plate, Arrow.Intrior })
            {
                GameObject arrow = UnityHost.Build(type + "Arrow", typeof(CustomizeArrowPosCurrection));
                arrow.GetComponent<CustomizeArrowPosCurrection>().arrowType = type;
                // Passing false keeps the arrow's local transform under its new parent.
                arrow.transform.SetParent(hub.transform, false);
            }
        });
        UnityHost.RegisterScene("CustomizeTopMenu", () => UnityHost.Build("CustomizeTopMenu", typeof(CustomizeTopMenu)));
        UnityHost.RegisterScene("CustomizeColorMenu", () =>
        {
            var m = Menu<CustomizeColorMenu>();
            // The out argument writes the content object straight into the menu's colorsPanel
            // field, so the menu places its buttons there.
            m.colorPanelSnapScroll = Colors(m, out m.colorsPanel);
            m.colorButtonPrefab = ColorButtonPrefab();
        });
        UnityHost.RegisterScene("CustomizeWindowMenu", () =>
        {
            var m = Menu<CustomizeWindowMenu>();
            m.colorButtonSnapScroll = Colors(m, out m.colorsPanel);
            m.windowColorButtonPrefab = ColorButtonPrefab();
        });
        UnityHost.RegisterScene("CustomizeRimMenu", () =>
        {
            var m = Menu<CustomizeRimMenu>();
            // The assignment sets the menu's field and returns the same manager for wiring below.
            RimManager manager = m.rimManager = PartScroll<RimManager>(m, "RimManager");
            manager.rims = Tiles<Rim>(manager, "Tire1", "Tire2");
            // Index comes from the tile's array position and the part name from the tile name, so
            // tile order fixes what each swipe screen selects.
            foreach (Rim r in manager.rims) { r.index = Array.IndexOf(manager.rims, r); r.rimName = r.name; r.rimAnim = r.GetComponent<Animator>(); }
            // The assignment expression yields the snap, whose GameObject becomes the manager's
            // colour panel; the rim test expects this panel to be off until a rim is owned.
            manager.colorPanel = (m.colorPanelSnapScroll = Colors(m, out m.colorsPanel)).gameObject;
            m.rimColorButtonPrefab = ColorButtonPrefab();
        });
        UnityHost.RegisterScene("CustomizeSpoilerMenu", () =>
        {
            var m = Menu<CustomizeSpoilerMenu>();
            SpoilerManager manager = m.spoilerManager = PartScroll<SpoilerManager>(m, "SpoilerManager");
            // Spoiler and decal managers also keep the part snap, which lives on the same object,
            // in hss; tests swipe through it.
            manager.hss = manager.GetComponent<HorizontalScrollSnap>();
            manager.spoilers = Tiles<Spoiler>(manager, "Spoiler1", "Spoiler2");
            foreach (Spoiler s in manager.spoilers) { s.index = Array.IndexOf(manager.spoilers, s); s.spoilerName = s.name; s.spoilerAnim = s.GetComponent<Animator>(); }
            // The spoiler menu uses differently named fields (colorPanelHSS, colorPanel) for the
            // same snap-and-content pair.
            manager.colorPanel = (m.colorPanelHSS = Colors(m, out m.colorPanel)).gameObject;
            m.spoilerColorButtonPrefab = ColorButtonPrefab();
        });
        UnityHost.RegisterScene("CustomizeDecalMenu", () =>
        {
            var m = Menu<CustomizeDecalMenu>();
            DecalManager manager = m.decalManager = PartScroll<DecalManager>(m, "DecalManager");
            manager.hss = manager.GetComponent<HorizontalScrollSnap>();
            manager.decals = Tiles<Decal>(manager, "none", "Stripes");
            foreach (Decal d in manager.decals) { d.index = Array.IndexOf(manager.decals, d); d.decalName = d.name; d.decalAnim = d.GetComponent<Animator>(); }
            manager.colorPanel = (m.colorPanelSnapScroll = Colors(m, out m.colorsPanel)).gameObject;
            m.colorButtonPrefab = ColorButtonPrefab();
        });
        UnityHost.RegisterScene("CustomizeSuspentionMenu", () =>
        {
            var m = Menu<CustomizeSuspentionMenu>();
            // Setting the slider's value fires this listener, which is how the suspension tests
            // preview a height without a tap.
            m.carHeight.onValueChanged.AddListener(v => m.OnSuspentionValueChanged());
        });
        UnityHost.RegisterScene("CustomizePlateMenu", () =>
        {
            // Built under the scene's name because the component type, ChangePlate, has a
            // different name.
            var m = Menu<ChangePlate>("CustomizePlateMenu");
            // The plate test appends one character at a time, so each keystroke reaches
            // Plate_ValueChanged; onEndEdit is invoked by hand.
            m.plateText.onValueChanged.AddListener(v => m.Plate_ValueChanged());
            m.plateText.onEndEdit.AddListener(v => m.Plate_ChangeFinished());
            // Both start hidden; the plate test checks that the menu itself shows the text field
            // and later the buy panel.
            m.plateText.gameObject.SetActive(false);
            m.buyPlate.SetActive(false);
            m.txtDescription.persianText = "X";
        });
        UnityHost.RegisterScene("CustomizeIntriorMenu", () =>
        {
            var m = Menu<CustomizeIntriorMenu>();
            m.colorPanelSnapScroll = Colors(m, out m.colorsPanel);
            m.colorButtonPrefab = ColorButtonPrefab();
        });
    }

    /// <summary>
    /// The GameObject is named after the component type unless a name is given.
    /// </summary>
    static T Menu<T>(string name = null) where T : Component => UnityHost.Build<T>(name ?? typeof(T).Name);

    /// <summary>A colour scroller under the menu: the snap and its content, where the menu puts the buttons.</summary>
    static HorizontalScrollSnap Colors(Component menu, out GameObject content)
    {
        // The scroller gets a HorizontalScrollSnap and an untagged "Content" child that receives
        // the buttons.
        GameObject scroll = GameScenes.Child(menu.gameObject, "colorScroll", "Untagged", typeof(HorizontalScrollSnap));
        content = GameScenes.Child(scroll, "Content");
        return scroll.GetComponent<HorizontalScrollSnap>();
    }

    /// <summary>A colour button: RectTransform, Animator, ColorButton and the interior lock icon.</summary>
    static GameObject ColorButtonPrefab()
    {
        // The interior test reads each button's lockIcon through IntriorColorLockManager, so every
        // colour menu's buttons carry it.
        GameObject button = UnityHost.Prefab("ColorButton", typeof(Animator), typeof(ColorButton), typeof(IntriorColorLockManager));
        ((RectTransform)button.transform).sizeDelta = new Vector2(100, 100);
        return button;
    }

    /// <summary>The parts scroller, "scrollMenu", holding its manager (tagged as Car looks it up).</summary>
    static T PartScroll<T>(Component menu, string tag) where T : Component
    {
        // Named "scrollMenu" and tagged with the manager's tag, as the class summary says Car
        // looks it up.
        GameObject scroll = UnityHost.Build("scrollMenu", typeof(T), typeof(HorizontalScrollSnap));
        scroll.tag = tag;
        scroll.transform.SetParent(menu.transform, false);
        return scroll.GetComponent<T>();
    }

    /// <summary>The part tiles of a scroller, named after their parts.</summary>
    static T[] Tiles<T>(Component scroll, params string[] names) where T : Component
        => names.Select(n => GameScenes.Child(scroll.gameObject, n, "Untagged", typeof(T), typeof(Animator)).GetComponent<T>()).ToArray();

    // ---- the jobs ----

    [Fact]
    public void PaintingTheBodyStoresTheColour()
    {
        // Opening the colour menu unloads the hub scene. The screen starts at 2, and the swipe
        // alone stores the colour in column 1 with no buy step.
        OpenHub();
        Tap(() => Hub.btnCustomizeColor_Click(null), 0.5f);
        Assert.False(Loaded("CustomizeMenu"));
        HorizontalScrollSnap colors = Find<CustomizeColorMenu>().colorPanelSnapScroll;
        Assert.Equal(2, colors.selectedIndex);
        Swipe(colors, 4);
        Assert.Equal("5", A(1));
        Assert.Equal(Rgb(240, 200, 30), Paint("CarBody").GetColor("_Color"));
        NoErrors();
    }

    /// <summary>
    /// In both colour tests the stored value is one more than the swiped screen: screen 4 gives "5"
    /// and screen 1 gives "2".
    /// </summary>
    [Fact]
    public void TintingTheWindowsStoresTheColour()
    {
        OpenHub();
        Tap(() => Hub.btnCustomizeWindow_Click(null), 0.5f);
        HorizontalScrollSnap colors = Find<CustomizeWindowMenu>().colorButtonSnapScroll;
        Assert.Equal(6, colors.selectedIndex);
        Swipe(colors, 1);
        Assert.Equal("2", A(2));
        Assert.Equal(Rgb(20, 20, 20, 110), Paint("Window").GetColor("_Color"));
        NoErrors();
    }

    [Fact]
    public void RimsArePreviewedBoughtEquippedAndColoured()
    {
        OpenHub();
        Tap(() => Hub.btnCustomizeRim_Click(null), 0.5f);
        RimManager rims = Find<RimManager>();
        HorizontalScrollSnap colors = Find<CustomizeRimMenu>().colorPanelSnapScroll;
        Assert.False(rims.colorPanel.activeSelf);

        // Swiping the part scroller previews the rim: it is fitted before any purchase and the
        // price panel shows.
        Swipe(rims.GetComponent<HorizontalScrollSnap>(), 1);
        Assert.True(Fitted("Alpha Coupe Tire2") && !Fitted("Alpha Coupe Tire1"));
        Assert.True(rims.silver_GoldPanel.activeSelf);
        Assert.Equal(("800", "8"), (rims.txtSG_silverUpCost.text, rims.txtSG_goldUpCost.text));

        // Paying 8 gold takes gold from 20 to 12 and leaves silver at 5000. The bought rim becomes
        // both owned and equipped, and only then does the colour panel appear.
        Tap(() => rims.BuyRimWithGoldCoin());
        Assert.Equal((5000, 12, 100), (Silver, Gold, (int)StaticValues.xp));
        Assert.Equal("Alpha Coupe Tire2", A(8));
        Assert.Equal(new[] { "Alpha Coupe Tire1 6 true false", "Alpha Coupe Tire2 6 true true" }, Parts(ExecDbQuery.LoadRims(1)));
        Assert.False(rims.rimPanel.activeSelf);

        Assert.True(rims.colorPanel.activeSelf);
        Assert.Equal(5, colors.selectedIndex);
        // Recolouring changes only the equipped rim's colour field in its row.
        Swipe(colors, 3);
        Assert.Equal(new[] { "Alpha Coupe Tire1 6 true false", "Alpha Coupe Tire2 4 true true" }, Parts(ExecDbQuery.LoadRims(1)));
        Assert.Equal(Rgb(30, 60, 200), PartPaint("Rim"));

        // Back on the first, already owned tile, equipping needs no coins and moves the equipped
        // flag between the two rows.
        Swipe(rims.GetComponent<HorizontalScrollSnap>(), 0);
        Assert.True(rims.owned.activeSelf);
        Tap(() => rims.EquipeRim());
        Assert.Equal("Alpha Coupe Tire1", A(8));
        Assert.Equal(new[] { "Alpha Coupe Tire1 6 true true", "Alpha Coupe Tire2 4 true false" }, Parts(ExecDbQuery.LoadRims(1)));
        NoErrors();
    }

    [Fact]
    public void SpoilersNeedTheirPriceAndTakeAColour()
    {
        OpenHub();
        Tap(() => Hub.btnCustomizeSpoiler_Click(null), 0.5f);
        SpoilerManager spoilers = Find<SpoilerManager>();
        Swipe(spoilers.hss, 1);
        Assert.True(Fitted("Alpha Coupe Spoiler2") && !Fitted("Alpha Coupe Spoiler1"));
        Assert.Equal(("600", "6"), (spoilers.txtSG_silverUpCost.text, spoilers.txtSG_goldUpCost.text));

        // With silver set to 100, the 600 silver price fails: the no-coin menu opens and nothing
        // is stored.
        StaticValues.UpdateData("b7", "100");
        Tap(() => spoilers.BuySpoilerWithSilverCoin(), 0.1f);
        Assert.NotNull(GameObject.Find("noCoinMenu(Clone)"));
        Assert.Equal((100, "Alpha Coupe Spoiler1"), (Silver, A(6)));
        Assert.Equal(new[] { "Alpha Coupe Spoiler1 1 true true", "Alpha Coupe Spoiler2 1 false false" }, Parts(ExecDbQuery.LoadSpoiler(1)));

        // The gold price of 6 succeeds, taking gold from 20 to 14, while silver stays 100.
        Tap(() => spoilers.BuySpoilerWithGoldCoin());
        Assert.Equal((100, 14, 100), (Silver, Gold, (int)StaticValues.xp));
        Assert.Equal("Alpha Coupe Spoiler2", A(6));
        Assert.Equal(new[] { "Alpha Coupe Spoiler1 1 true false", "Alpha Coupe Spoiler2 1 true true" }, Parts(ExecDbQuery.LoadSpoiler(1)));

        Swipe(Find<CustomizeSpoilerMenu>().colorPanelHSS, 2);
        Assert.Equal(new[] { "Alpha Coupe Spoiler1 1 true false", "Alpha Coupe Spoiler2 3 true true" }, Parts(ExecDbQuery.LoadSpoiler(1)));
        Assert.Equal(Rgb(200, 30, 30), PartPaint("Spoiler"));
        NoErrors();
    }

    [Fact]
    public void DecalsArePreviewedBoughtAndColoured()
    {
        OpenHub();
        Tap(() => Hub.btnCustomizeDecal_Click(null), 0.5f);
        DecalManager decals = Find<DecalManager>();
        Swipe(decals.hss, 1);
        // The preview swaps the body's diffuse texture before any purchase.
        Assert.Same(Find<ResourceManager>().decals[0].asset, Paint("CarBody").GetTexture("_DiffuseMap"));
        Assert.Equal(("500", "5"), (decals.txtSG_silverUpCost.text, decals.txtSG_goldUpCost.text));

        // 500 silver takes silver from 5000 to 4500 with gold untouched. The "none" row keeps
        // colour -1 while Stripes becomes owned and equipped.
        Tap(() => decals.BuyDecalWithSilverCoin());
        Assert.Equal((4500, 20, 100), (Silver, Gold, (int)StaticValues.xp));
        Assert.Equal("Stripes", A(7));
        Assert.Equal(new[] { "none -1 true false", "Stripes 1 true true" }, Parts(ExecDbQuery.LoadDecal()));

        Assert.True(decals.colorPanel.activeSelf);
        Swipe(Find<CustomizeDecalMenu>().colorPanelSnapScroll, 2);
        Assert.Equal(new[] { "none -1 true false", "Stripes 3 true true" }, Parts(ExecDbQuery.LoadDecal()));
        Assert.Equal(Rgb(200, 30, 30), Paint("CarBody").GetColor("_DiffuseColor"));
        NoErrors();
    }

    [Fact]
    public void SuspensionIsPreviewedOnTheSliderAndBought()
    {
        OpenHub();
        Tap(() => Hub.btnCustomizeSuspention_Click(null), 0.5f);
        CustomizeSuspentionMenu menu = Find<CustomizeSuspentionMenu>();
        Assert.Equal(("400", "4"), (menu.txtSG_silverUpCost.text, menu.txtSG_goldUpCost.text));
        // The value is set directly; the listener wired in the scene builder applies the preview
        // without a tap.
        menu.carHeight.value = 0.5f;
        Assert.Equal(-0.05f, CarHeight, 4);
        Assert.True(menu.buyPanel.activeSelf);

        // 400 silver leaves 4600. The stored value is positive 0.05 while the model sits 0.05
        // lower, and the buy panel closes.
        Tap(() => menu.BuySuspentionBySilver());
        Assert.Equal((4600, 0.05f.ToString()), (Silver, A(10)));
        Assert.False(menu.buyPanel.activeSelf);
        NoErrors();
    }

    [Fact]
    public void ATypedPlateIsFilteredPreviewedAndBoughtWithGold()
    {
        OpenHub();
        // 2.5 s is 150 frames for the hub to hand over to the plate menu.
        Tap(() => Hub.ChangePlateBtn_Clicked(FindArrow(Arrow.Plate)), 2.5f);
        ChangePlate plate = Find<ChangePlate>();
        Assert.True(plate.plateText.gameObject.activeSelf);
        plate.plateText.text = "";
        // Characters arrive one by one. The final é is filtered out of both the field and the
        // shown plate, while the letters, digits, '-', '/' and '@' are kept.
        foreach (char c in "GO-1/2@\u00e9") plate.plateText.text += c;
        TextMesh shown = SharedMenuData.selectedCar.GetComponentsInChildren<TextMesh>().First(t => t.tag == "Plate");
        Assert.Equal("GO-1/2@", shown.text);
        plate.plateText.onEndEdit.Invoke(plate.plateText.text);
        Assert.True(plate.buyPlate.activeSelf);
        Assert.Equal(("3", "\u00d73"), (plate.txtDescription.text, plate.txtChangeCost.text));

        // 3 gold leaves 17. Buying unloads the plate menu, reloads the hub and keeps the typed
        // plate on the car.
        Tap(() => plate.BuyPlateBtn_Clicked(), 0.5f);
        Assert.Equal((17, "GO-1/2@"), (Gold, A(9)));
        Assert.True(Loaded("CustomizeMenu") && !Loaded("CustomizePlateMenu"));
        Assert.Equal("GO-1/2@", shown.text);
        NoErrors();
    }

    /// <summary>
    /// First throws if no arrow of that type exists; both arrows come from the hub scene's builder.
    /// </summary>
    static CustomizeArrowPosCurrection FindArrow(Arrow type)
        => UnityEngine.Object.FindObjectsOfType<CustomizeArrowPosCurrection>().First(a => a.arrowType == type);

    [Fact]
    public void InteriorColoursAreBoughtAndEquipped()
    {
        OpenHub();
        Tap(() => Hub.btnIntrior_Click(FindArrow(Arrow.Intrior)));
        // The interior menu loads through its own path, so the test waits for its scene rather
        // than relying on the tap's frames.
        Assert.True(UnityHost.RunUntil(() => Loaded("CustomizeIntriorMenu"), 10));
        Run(0.5f);
        CustomizeIntriorMenu menu = Find<CustomizeIntriorMenu>();
        Assert.Equal((1, "300"), (menu.colorPanelSnapScroll.selectedIndex, menu.txtCoinNumber.text));

        Swipe(menu.colorPanelSnapScroll, 3);
        // Locks are collected in button order: index 1 is already open and index 3 is locked until
        // bought.
        GameObject[] locks = menu.colorsPanel.GetComponentsInChildren<IntriorColorLockManager>().Select(l => l.lockIcon).ToArray();
        Assert.Equal((false, true), (locks[1].activeSelf, locks[3].activeSelf));
        Assert.True(menu.onlyCoinObject.activeSelf);
        Assert.Equal(Rgb(30, 60, 200), car.intriorColorManager.colorableMaterials[0].GetColor("_Color"));
        // 300 silver leaves 4700. Buying unlocks index 3 and hides the coin-only panel; column 26
        // changes again on equipping index 1.
        Tap(() => menu.btnBuyIntriorColor_Click());
        Assert.Equal((4700, "4-2"), (Silver, A(26)));
        Assert.False(menu.onlyCoinObject.activeSelf || locks[3].activeSelf);

        Swipe(menu.colorPanelSnapScroll, 1);
        Assert.True(menu.ownedObject.activeSelf);
        Tap(() => menu.EquipeIntriorColor());
        Assert.Equal("2-4", A(26));
        NoErrors();
    }

    [Fact]
    public void BackUndoesUnpaidPreviewsThenLeavesForTheGarage()
    {
        OpenHub();
        // The views move at their speeds, and the hub's own view frees the camera after its move.
        foreach (CameraManager.CameraView view in Find<CameraManager>().cameraViews)
        {
            (view.fieldOfViewAnimSpeed, view.lookAtPositionAnimSpeed) = (Vector3.one, new Vector3(0.2f, 0.2f, 0));
            // Only the hub's default view releases the camera lock, so a Free camera state shows
            // the hub's view was reached after going back.
            view.keepCameraLockAfterSetPostion = view.viewName != "CustomizeDefault";
        }
        Tap(() => Hub.btnCustomizeRim_Click(null), 0.5f);
        Swipe(Find<RimManager>().GetComponent<HorizontalScrollSnap>(), 1);
        Assert.True(Fitted("Alpha Coupe Tire2"));

        CustomizeTopMenu top = Find<CustomizeTopMenu>();
        // Back from a menu removes the unpaid rim preview and restores the stored rim.
        Tap(() => top.btnBack_Click(), 0.5f);
        Assert.True(Loaded("CustomizeMenu") && !Loaded("CustomizeRimMenu"));
        Run(1); // the hub asks again for the view that back has reached
        Assert.Equal(CameraRotate.CameraState.Free, SharedMenuData.camRotate.cameraState);
        Assert.True(Fitted("Alpha Coupe Tire1") && !Fitted("Alpha Coupe Tire2"));

        Tap(() => Hub.btnCustomizeSuspention_Click(null), 0.5f);
        Find<CustomizeSuspentionMenu>().carHeight.value = 0.5f;
        Assert.Equal(-0.05f, CarHeight, 4);
        // Back from suspension returns the unpaid height to 0.
        Tap(() => top.btnBack_Click(), 0.5f);
        Assert.Equal(0, CarHeight, 4);

        // A third back, from the hub itself, unloads both customize scenes and returns to the main
        // menu and its top buttons.
        Tap(() => top.btnBack_Click(), 0.5f);
        Assert.True(Loaded("MainMenu") && Loaded("TopMenu_Buttons"));
        Assert.False(Loaded("CustomizeMenu") || Loaded("CustomizeTopMenu"));
        NoErrors();
    }
}
