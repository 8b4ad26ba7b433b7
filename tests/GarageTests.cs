/*
 * Drives the garage through the handlers its buttons are wired to, then checks what the screen
 * shows and what the game stored. Each test goes through StartInGarage, which starts a fresh game,
 * registers builders for the menu scenes the garage opens, confirms the splash message box and
 * waits for the main menu and its top buttons. Assertions read table G through Stored and reload
 * cars from storage with StoredCar, so they check saved state rather than the objects in memory.
 * Every test ends with NoErrors, so any exception the host records during the run fails it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// J06-J12, the garage. The start registers the garage and its top bar; these tests register the
/// other menus the garage opens (TopMenu_Buttons, MainMenu, the top panels, the store), with the
/// inspector fields their code reads, and tap the handlers their buttons are wired to.
/// </summary>
public class GarageTests : GameTest
{
    /// <summary>
    /// Read anew on each use, so after a second start it returns the new menu and not one captured
    /// before the restart.
    /// </summary>
    MainMenu Menu => MainMenu.instance;
    static GameObject Blocker => GameManager.blockClickManager.clickBlocker;

    /// <summary>
    /// A new Car loaded from storage, so its owned, selected and unlocked flags are the saved ones,
    /// not those of the car objects in the scene.
    /// </summary>
    static Car StoredCar(int id)
    {
        Car car = new Car(id);
        car.LoadCar(false);
        return car;
    }

    /// <summary>
    /// Screenshots go under this test's dataPath, the directory Dispose deletes, so each test
    /// starts with an empty album.
    /// </summary>
    void BuildMainMenu() => GameScenes.BuildMainMenu().screenShot.androidStoragePath = Path.Combine(dataPath, "Pictures");

    /// <summary>The scenes the garage and its buttons open.</summary>
    void RegisterScenes()
    {
        // Each builder makes the scene of that name when the game loads it; the acceleration scene
        // is built empty, so tests only check that it loads.
        UnityHost.RegisterScene("MainMenu", BuildMainMenu);
        UnityHost.RegisterScene("SettingMenu", () => UnityHost.Build("SettingMenu", typeof(SettingMenu)));
        UnityHost.RegisterScene("ProfileMenu", () => UnityHost.Build("ProfileMenu", typeof(ProfileMenu)));
        UnityHost.RegisterScene("LeaderBoardMenu", BuildLeaderBoardMenu);
        UnityHost.RegisterScene("StoreMenu", () => UnityHost.Build("StoreMenu", typeof(CoinStore)));
        UnityHost.RegisterScene("AccelerationScene", () => UnityHost.Build("AccelerationScene"));
    }

    /// <summary>
    /// beforeOk runs while the message box is up and before OK, so storage it changes (such as the
    /// equipped car) is in place when the garage loads.
    /// </summary>
    void StartInGarage(Action beforeOk = null)
    {
        StartGame();
        RegisterScenes();
        Assert.True(UnityHost.RunUntil(() => Splash != null && Splash.messageBox.activeSelf, 60));
        beforeOk?.Invoke();
        EnterGarage();
        Assert.True(UnityHost.RunUntil(() => Menu != null && SharedMenuData.topMenu_Buttons != null, 5));
        // The extra half second lets the garage's first frames run before a test taps anything.
        UnityHost.RunSeconds(0.5f);
    }

    [Fact]
    public void TheGarageShowsItsCarsTheSelectedCarTheTopBarAndTheCarsStats()
    {
        // The first start creates the stored data; b6 is then set and the second start, a new
        // process on the same device, reads it at startup.
        StartInGarage();
        StaticValues.UpdateData("b6", "500");
        StartInGarage();

        Assert.Equal(new[] { "Alpha Coupe", "Alpha Sedan", "Alpha Sport", "Alpha Racer", "Alpha Rally" }, SharedMenuData.cars.Select(c => c.GetCarName()));
        Assert.Equal("Alpha Coupe", SharedMenuData.selectedCar.name);
        Assert.Same(GameObject.Find("CarsParent").transform, SharedMenuData.selectedCar.transform.parent);
        Assert.Equal("Alpha Coupe", SharedMenuData.graffitiMenu.carName.text);

        TopMenu top = SharedMenuData.topMenu;
        // A new player's 5000 silver and 20 gold; N0 formats with the current culture's group
        // separator.
        Assert.Equal(5000.ToString("N0"), top.txtSilverCoinNumber.text);
        Assert.Equal("20", top.txtGoldCoinNumber.text);
        Assert.Equal("1  ﺢﻄﺳ", top.txtLevelNumber.text);
        // b6 at 500 is half of the 1000 that the race tests call one xp short of a level, so the
        // bar fills 35 plus half of the background width past 35.
        Assert.Equal(35 + 0.5f * (top.levelBarBG.sizeDelta.x - 35), top.levelBar.sizeDelta.x, 3);

        // Table A gives 180 km/h; table B's speed upgrade has 5 levels of 10 km/h left.
        UpgradeMenuPanel stats = Menu.carStatPanel;
        Assert.Equal("180  K m h", stats.speedAmount.text);
        // 180 km/h is 50 m/s; 50 / 111.11 × 400 gives a 180-wide bar.
        Assert.Equal(180 / 3.6f / 111.11f * 400, stats.speedAmountBar.sizeDelta.x, 1);
        // The top of the bar is 180 + 5 × 10 = 230 km/h: 230 / 3.6 / 111.11 × 400 is 230, less 7
        // gives about 223.
        Assert.Equal(230 / 3.6f / 111.11f * 400 - 7, stats.maxSpeedBar.sizeDelta.x, 1);
        // An inactive blocker means taps reach the garage's buttons.
        Assert.False(Blocker.activeSelf);

        // The player details (key o) list each owned car once, however often they are gathered.
        UnityHost.Build<GameDetailsManager>().gameObject.SetActive(true);
        UnityHost.RunFrames(1);
        GameDetailsManager.instance.StartGatheringData();
        // Gathering twice checks that key o, an @-separated list, gets no duplicate entries.
        GameDetailsManager.instance.StartGatheringData();
        Assert.Equal(ExecDbQuery.GetOwnedCarNumber(), Stored("o").Split('@').Length);
        NoErrors();
    }

    [Fact]
    public void BrowsingEquipsOwnedCarsAndShowsThePriceOrUnlockPanelOfOthers()
    {
        // The Sedan is equipped before OK, so the garage opens on it.
        StartInGarage(() => ExecDbQuery.EquipCar(2)); // the player drives the Sedan already
        Assert.Equal("Alpha Sedan", SharedMenuData.selectedCar.name);

        Menu.PreviousBtn_Clicked();
        UnityHost.RunFrames(1);
        Assert.Equal("Alpha Coupe", SharedMenuData.selectedCar.name);
        // Only the shown car is under CarsParent; browsing swaps the model rather than adding one.
        Assert.Equal(1, GameObject.Find("CarsParent").transform.childCount);
        // Landing on an owned car equips it in storage and takes the selection from the car
        // equipped before.
        Assert.True(StoredCar(1).selected);
        Assert.False(StoredCar(2).selected);
        Assert.False(Menu.previousCarBtn.activeSelf);
        Assert.True(Menu.previousCarAnim.IsTriggerSet("FadeOut"));
        // Playing the fade-out state leaves the arrow mid-animation for the quick taps that
        // follow.
        Menu.previousCarAnim.Play("btnChangeCarFadeOut");

        // Quick taps: the previous arrow is still fading out when the last car comes.
        Menu.NextBtn_Clicked();
        Menu.NextBtn_Clicked();
        UnityHost.RunFrames(1);
        // Coupe, then Sedan, then Sport: the Sedan passed on the way is owned and stays equipped,
        // since the Sport is not owned.
        Assert.Equal("Alpha Sport", SharedMenuData.selectedCar.name);
        Assert.True(StoredCar(2).selected);
        Assert.False(StoredCar(3).owned || StoredCar(3).selected);
        Assert.True(Menu.onlyGold.activeSelf);
        Assert.False(Menu.onlySilver.activeSelf || Menu.unlockButton.activeSelf);
        Assert.Equal("×50", Menu.txtGoldBuyCost.text);
        Assert.True(Menu.downMenuAnim.IsTriggerSet("deactive"));

        Menu.NextBtn_Clicked();
        Assert.True(Menu.unlockButton.activeSelf);
        Assert.False(Menu.onlySilver.activeSelf || Menu.onlyGold.activeSelf);
        // The Racer is locked: it needs 2 and 3 keys, and the player holds 5.
        Assert.Equal("2", Menu.unlockText.text);
        Assert.Equal("×3", Menu.txtUnlockKeyNumber.text);
        Assert.Equal("5", Menu.txtCurrentKeyNumber.text);

        Menu.NextBtn_Clicked();
        Assert.True(Menu.onlySilver.activeSelf);
        Assert.Equal("×" + 3500.ToString("N0"), Menu.txtSilverBuyCost.text);
        // The Rally is the last car, so the next arrow hides, and a further tap keeps the Rally on
        // screen without equipping it.
        Assert.False(Menu.nextCarBtn.activeSelf);
        Menu.NextBtn_Clicked();
        UnityHost.RunFrames(1);
        Assert.Equal("Alpha Rally", SharedMenuData.selectedCar.name);
        Assert.True(StoredCar(2).selected);
        NoErrors();
    }

    [Fact]
    public void BuyingACarSpendsCoinsAndOwnsItUnlessCoinsAreShortOrTheCarIsLocked()
    {
        StartInGarage();
        Menu.NextBtn_Clicked();
        Menu.btnSilverBuyCar_Click();
        // 5000 silver less the Sedan's 3000 leaves 2000 in b7; b8 and m10 are expected to hold
        // 3000 after this purchase.
        Assert.Equal(2000.ToString("N0"), SharedMenuData.topMenu.txtSilverCoinNumber.text);
        Assert.Equal(new[] { "2000", "3000", "3000" }, new[] { Stored("b7"), Stored("b8"), Stored("m10") });
        Assert.True(StoredCar(2).owned && StoredCar(2).selected);
        Assert.False(StoredCar(1).selected);
        Assert.False(Menu.onlySilver.activeSelf);

        Menu.NextBtn_Clicked(); // Sport, 50 gold: 20 is not enough
        Menu.btnGoldBuyCar_Click();
        UnityHost.RunFrames(2);
        NoCoins window = UnityEngine.Object.FindObjectOfType<NoCoins>();
        Assert.Equal("NoCoinWindow(Clone)", window.name);
        Assert.Equal("NoCoinMenu", SharedMenuData.topMenuName);
        // The failed gold purchase leaves b12 at 20 and b13 at 0 and opens the NoCoin window
        // instead.
        Assert.Equal(new[] { "20", "0" }, new[] { Stored("b12"), Stored("b13") });
        Assert.False(StoredCar(3).owned);
        window.CloseWindow();
        // Half a second lets the window's closing finish and destroy it.
        UnityHost.RunSeconds(0.5f);
        Assert.True(window == null);
        Assert.Equal("MainMenu", SharedMenuData.topMenuName);

        Menu.btnGold_Click();
        Menu.btnGoldBuyCar_Click();
        // The gold button adds 150 (20 to 170); the Sport's 50 leaves 120, and b13 and m16 hold
        // the 50 spent.
        Assert.Equal(new[] { "120", "50", "50" }, new[] { Stored("b12"), Stored("b13"), Stored("m16") });
        Assert.Equal("120", SharedMenuData.topMenu.txtGoldCoinNumber.text);
        Assert.True(StoredCar(3).owned && StoredCar(3).selected);

        Menu.NextBtn_Clicked(); // Racer: career level 2 unlocks it, the player has 0
        Menu.btnSilverBuyCar_Click();
        UnityHost.RunFrames(2);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<NoCoins>());
        // The refused purchase leaves silver at 2000.
        Assert.Equal("2000", Stored("b7"));
        Assert.False(StoredCar(4).owned);
        NoErrors();
    }

    [Fact]
    public void KeysUnlockALockedCarForSale()
    {
        StartInGarage();
        // Three taps from the Coupe reach the Racer, the locked car.
        for (int i = 0; i < 3; i++) Menu.NextBtn_Clicked();
        Assert.True(Menu.unlockButton.activeSelf);

        Menu.btnUnlockNow_Click();
        // Unlocking spends 3 of the 5 keys, leaving 2 in b10; b11 holds the 3 spent.
        Assert.Equal(new[] { "2", "3" }, new[] { Stored("b10"), Stored("b11") });
        Assert.True(StoredCar(4).unlocked);
        Assert.False(Menu.unlockButton.activeSelf);
        Assert.True(Menu.onlySilver.activeSelf);
        Assert.Equal("×" + 4000.ToString("N0"), Menu.txtSilverBuyCost.text);

        Menu.btnSilverBuyCar_Click();
        Assert.True(StoredCar(4).owned);
        // The Racer's 4000 leaves 1000 of the 5000 silver.
        Assert.Equal("1000", Stored("b7"));
        NoErrors();
    }

    [Fact]
    public void TheTopButtonsOpenAndCloseTheirPanelsAndTheStoreOpens()
    {
        StartInGarage();
        TopMenu_Buttons buttons = SharedMenuData.topMenu_Buttons;
        // Each entry pairs a top button's handler with its animator and the name the game sets in
        // topMenuName while its panel is open.
        var panels = new (Action<bool> click, Animator anim, string scene)[]
        {
            (buttons.btnMission_Click, buttons.missionAnim, "MissionMenu"),
            (buttons.btnSetting_Click, buttons.settingAnim, "SettingMenu"),
            (buttons.btnProfile_Click, buttons.profileAnim, "ProfileMenu"),
            (buttons.btnLeaderBoard_Click, buttons.leaderBoardAnim, "LeaderBoardMenu"),
        };
        // All buttons start in their resting state, as the scene's animators would be before any
        // tap.
        foreach (var p in panels) p.anim.Play("Normal");
        foreach (var p in panels)
        {
            p.click(false);
            Assert.True(UnityHost.RunUntil(() => SharedMenuData.topMenuName == p.scene, 2), p.scene + " opens");
            Assert.True(SceneManager.GetSceneByName(p.scene).isLoaded);
            // ConsumeTrigger clears the Pressed trigger, so what is checked later comes from later
            // taps.
            Assert.True(p.anim.ConsumeTrigger("Pressed"));
            p.anim.Play("Pressed");
            UnityHost.RunSeconds(0.4f);
            Assert.False(Blocker.activeSelf);

            // A second tap on the same button closes its panel and unloads its scene.
            p.click(false);
            Assert.True(UnityHost.RunUntil(() => !SceneManager.GetSceneByName(p.scene).isLoaded, 2), p.scene + " closes");
            Assert.Equal("MainMenu", SharedMenuData.topMenuName);
            p.anim.Play("Normal");
            // The blocker stays up through the closing animation and is down after 1.1 seconds.
            UnityHost.RunSeconds(1.1f);
            Assert.False(Blocker.activeSelf);
        }

        SharedMenuData.topMenu.btnStore_Click();
        Assert.True(UnityHost.RunUntil(() => CoinStore.instance != null, 2));
        Assert.Equal("StoreMenu", SharedMenuData.topMenuName);
        UnityHost.RunSeconds(0.3f);
        Assert.False(Blocker.activeSelf);

        // The bench button of the garage swaps every scene for the acceleration scene.
        Menu.btnAccelaration_Click();
        // The bench replaces the garage and the main menu instead of loading on top of them.
        Assert.True(UnityHost.RunUntil(() => SceneManager.GetSceneByName("AccelerationScene").isLoaded, 2));
        Assert.False(SceneManager.GetSceneByName("CarGarage").isLoaded || SceneManager.GetSceneByName("MainMenu").isLoaded);
        NoErrors();
    }

    [Fact]
    public void FreeCameraScreenshotCoinButtonsAndTheExitQuestion()
    {
        StartInGarage();
        Menu.btnSilver_Click();
        Menu.btnGold_Click();
        Menu.btnKey_Click();
        // The coin buttons add 125000 silver (5000 to 130000), 150 gold (20 to 170) and 5 keys (5
        // to 10).
        Assert.Equal(130000.ToString("N0"), SharedMenuData.topMenu.txtSilverCoinNumber.text);
        Assert.Equal("170", SharedMenuData.topMenu.txtGoldCoinNumber.text);
        Assert.Equal(new[] { "130000", "170", "10" }, new[] { Stored("b7"), Stored("b12"), Stored("b10") });

        Menu.ChangeMenuState();
        Assert.Equal("FreeCameraMenu", SharedMenuData.menuName);
        Assert.False(Menu.changeCameraObject.activeSelf);
        UnityHost.RunSeconds(0.5f);
        // The switch to the free camera raises the blocker for a while.
        Assert.True(Blocker.activeSelf);
        Assert.Equal(CameraRotate.CameraState.Free, SharedMenuData.camRotate.cameraState);
        Assert.True(Menu.freeCameraAnim.ConsumeTrigger("FadeIn"));
        Menu.freeCameraAnim.Play("MainMenu_FreeCamera_FadeIn");
        // While the blocker is up, Escape leaves the menu state unchanged.
        Input.SetKey(KeyCode.Escape, true); // refused while clicks are blocked
        UnityHost.RunFrames(2);
        Input.SetKey(KeyCode.Escape, false);
        Assert.Equal("FreeCameraMenu", SharedMenuData.menuName);
        UnityHost.RunSeconds(0.6f);
        // After another 0.6 seconds the blocker is down and Escape works again.
        Assert.False(Blocker.activeSelf);

        string pictures = Menu.screenShot.androidStoragePath;
        Menu.btnCaptureScreen_Click();
        UnityHost.RunFrames(1);
        // For the shot the menu hides and the logo shows; both come back once the picture is
        // written.
        Assert.True(Menu.freeCameraLogo.activeSelf && !Menu.freeCameraMenu.activeSelf);
        // Exactly one png in the Pictures directory set by BuildMainMenu.
        Assert.True(UnityHost.RunUntil(() => Directory.Exists(pictures) && Directory.GetFiles(pictures, "*.png").Length == 1, 3), "the shot is in the album");
        Assert.True(Menu.freeCameraMenu.activeSelf && !Menu.freeCameraLogo.activeSelf);

        // Escape in the free camera goes back to the main menu and locks the camera again.
        Input.SetKey(KeyCode.Escape, true);
        UnityHost.RunFrames(1);
        Input.SetKey(KeyCode.Escape, false);
        UnityHost.RunSeconds(1.2f);
        Assert.Equal("MainMenu", SharedMenuData.menuName);
        Assert.True(Menu.changeCameraObject.activeSelf);
        Assert.True(Menu.freeCameraAnim.IsTriggerSet("FadeOut"));
        Assert.Equal(CameraRotate.CameraState.Locked, SharedMenuData.camRotate.cameraState);

        // Escape on the main menu opens the exit window; the frame run after it appears lets it
        // set itself up before it is read.
        ExitGame AskToExit()
        {
            Input.SetKey(KeyCode.Escape, true);
            UnityHost.RunFrames(1);
            Input.SetKey(KeyCode.Escape, false);
            Assert.True(UnityHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<ExitGame>() != null, 1));
            UnityHost.RunFrames(1);
            ExitGame exit = UnityEngine.Object.FindObjectOfType<ExitGame>();
            Assert.Equal("CloseGameWindow(Clone)", exit.name);
            Assert.Equal("ExitGameMenu", SharedMenuData.topMenuName);
            return exit;
        }
        ExitGame window = AskToExit();
        window.btnNo_Click();
        UnityHost.RunSeconds(0.4f);
        // No closes the window, returns topMenuName to MainMenu and requests no quit.
        Assert.True(window == null);
        Assert.Equal("MainMenu", SharedMenuData.topMenuName);
        Assert.False(UnityHost.quitRequested);
        // A second question, answered with Exit, sets the host's quitRequested flag.
        AskToExit().Exit();
        Assert.True(UnityHost.quitRequested);
        NoErrors();
    }

    [Fact]
    public void TheSettingsOpenShowTheScrollingCreditsAndClose()
    {
        StartInGarage();
        TopMenu_Buttons buttons = SharedMenuData.topMenu_Buttons;
        buttons.settingAnim.Play("Normal");
        buttons.btnSetting_Click();
        Assert.True(UnityHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<SettingMenu>() != null, 2));
        SettingMenu settings = UnityEngine.Object.FindObjectOfType<SettingMenu>();
        UnityHost.RunFrames(1);
        // The settings scene plays its open trigger on its first frame.
        Assert.True(settings.menuAnim.IsTriggerSet("open"));
        Assert.Equal("SettingMenu", SharedMenuData.topMenuName);
        buttons.settingAnim.Play("Pressed");

        Credit page = UnityHost.Prefab("Credit", typeof(Credit)).GetComponent<Credit>();
        // A fast scroll speed and a small end value make the credits wrap within the test's time
        // limits.
        page.scrollSpeed = 2;
        page.endScroll = 0.1f;
        Credit credit = UnityEngine.Object.Instantiate(page); // the credits button shows the page
        UnityHost.RunSeconds(0.5f);
        Assert.Equal("CreditMenu", SharedMenuData.topMenuName);
        // The credits start at 0.75 rather than at the top.
        Assert.Equal(0.75f, credit.scrollRect.verticalNormalizedPosition, 3);
        Assert.True(UnityHost.RunUntil(() => credit.scrollRect.verticalNormalizedPosition < 0.5f, 5), "the credits scroll");
        // Past the end the position jumps back to 1, the top, and scrolls on from there.
        Assert.True(UnityHost.RunUntil(() => credit.scrollRect.verticalNormalizedPosition == 1, 10), "and start again at the top");
        Input.SetKey(KeyCode.Mouse0, true); // a touch holds them inside their range
        UnityHost.RunFrames(2);
        Input.SetKey(KeyCode.Mouse0, false);
        // After the touch the position reads 0.75 again, the value the credits started at.
        Assert.Equal(0.75f, credit.scrollRect.verticalNormalizedPosition, 3);
        credit.CloseWindow();
        UnityHost.RunFrames(1);
        Assert.True(credit == null);
        // Closing the credits returns topMenuName to the settings that lie under them.
        Assert.Equal("SettingMenu", SharedMenuData.topMenuName);

        settings.btnBack_Click();
        Assert.True(UnityHost.RunUntil(() => !SceneManager.GetSceneByName("SettingMenu").isLoaded, 2));
        // Back plays the close trigger and unloads the settings scene.
        Assert.True(settings.menuAnim.IsTriggerSet("close"));
        Assert.Equal("MainMenu", SharedMenuData.topMenuName);
        UnityHost.RunSeconds(1.1f);
        // As with the top panels, the blocker is down 1.1 seconds after closing.
        Assert.False(Blocker.activeSelf);
        NoErrors();
    }
}
