/*
 * Runs the garage main menu. It browses SharedMenuData.cars by replacing the displayed car model
 * with the model for the new index. For unowned cars it shows unlock or price panels, and for
 * owned cars it shows the bottom start, upgrade and customize buttons. It also toggles a
 * free-camera view and leaves for other menus by loading and unloading scenes additively. Menu
 * visibility is driven by coroutines whose handles sit in fields: each one waits on its opposite
 * handle before firing animator triggers and clears its own handle when done. isMenuClosed is the
 * shared flag that blocks browsing and picks the direction of the free-camera toggle.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenu : BaseMenu
{
    public enum BuyType
    {
        silver,
        gold,
        silver_gold
    }

    /// <summary>
    /// Set in Start, so it refers to the most recently started main menu.
    /// </summary>
    public static MainMenu instance;
    public GameObject closeGameWindow;
    public GameObject noCoinWindow;
    private CameraManager cameraManager;
    /// <summary>
    /// These handles are null while the matching coroutine is not running. The grow and fall
    /// routines wait on each other through them.
    /// </summary>
    private Coroutine groupUpRoutine;
    private Coroutine groupDownRoutine;
    private Coroutine showMenuRoutin;
    private Coroutine hideMenuRoutin;
    /// <summary>
    /// Set true as soon as HideMenu starts and false by ShowMenu. While true, car browsing is
    /// ignored, and MenuChanger shows the menu instead of hiding it.
    /// </summary>
    public bool isMenuClosed;
    public UpgradeCompleteManager upgradeManager;


    public GameObject coinStore;
    private LockManager lockManager;

    public GameObject changeCameraObject;

    private float lastCheckTime;
    /// <summary>
    /// Handle of the running MenuChanger. Each new MenuChanger receives the previous handle and
    /// waits for it, so toggles run one after another.
    /// </summary>
    private Coroutine changeMenuHandler;

    public bool isCarBought;

    /// <summary>
    /// False during the screenshot sequence in CaptureScreenHandler and true once it has finished.
    /// </summary>
    public bool captureScreenCompleted = false;

    private AsyncOperation missionSelectScene;


    public GameObject missionBox;

    private CameraRotate camRotate;
    private Animator cameraAnimator;

    /// <summary>
    /// Becomes true on the first start request and is not reset here, so StartRace is scheduled at
    /// most once per menu instance.
    /// </summary>
    private bool startingRace = false;

    [Header("Center Menu")]
    public GameObject previousCarBtn;
    public Animator previousCarAnim;
    public GameObject nextCarBtn;
    public Animator nextCarAnim;

    [Header("Down Menu")]
    public GameObject startBtn;
    public GameObject upgradeBtn;
    public GameObject customizeBtn;

    public Image carCompanyLogo;

    [Header("Animator")]
    public Animator carStatAnim;
    public Animator centerMenuAnim;
    public Animator downMenuAnim;
    public Animator carCompanyAnim;

    [Header("Free Camera Property")]
    public GameObject mainMenu;
    public GameObject freeCameraMenu;
    public GameObject freeCameraLogo;
    public ScreenShot screenShot;
    public Animator freeCameraAnim;

    [Space(10)]
    public GameObject onlySilver;
    public Text txtSilverBuyCost;
    public GameObject onlyGold;
    public Text txtGoldBuyCost;
    public GameObject silver_GoldPanel;
    public Text txtSG_silverBuyCost;
    public Text txtSG_goldBuyCost;

    public GameObject buyButton;

    public GameObject unlockButton;
    public PersianText unlockText;
    public Text txtUnlockKeyNumber;
    public Text txtCurrentKeyNumber;

    public UpgradeMenuPanel carStatPanel;


    // Use this for initialization
    IEnumerator Start()
    {
        instance = this;

        // Relies on GameManager.Init having filled the static managers. Otherwise this line and
        // the camera and lock lookups below would dereference null.
        GameManager.tutorialManager.enabled = true;


        SetMenuName("MainMenu", true);
        SharedMenuData.menuName = "MainMenu";
        cameraManager = GameManager.cameraManager;

        camRotate = cameraManager.cameraRotate;
        camRotate.SetMainMenuScript(this);

        lockManager = GameManager.lockManager;

        SetCenterMenu(BuyType.silver);

        // The handle is kept so that HideMenu and MenuChanger can wait for the show animation to
        // finish.
        showMenuRoutin = StartCoroutine(ShowMenu());

        carStatPanel.SetUpgradeAmount(SharedMenuData.GetSelectedCar(), true);


        cameraManager.SetCameraPosition("MainMenu", false);

        yield return new WaitForSeconds(0.3f);
        // Lifts click blocking after 0.3 seconds, once the entry animations have had time to
        // start.
        GameManager.blockClickManager.StopBlockClick();
    }

    public override void Update()
    {
        base.Update();

        lastCheckTime = Time.time;

        // The upgrade-complete manager runs only while this menu is the topmost one.
        if (SharedMenuData.topMenuName.Equals("MainMenu")) {
            upgradeManager.enabled = true;
        } else {
            upgradeManager.enabled = false;
        }
    }

    private void LateUpdate()
    {
        // Skips frames where the bottom-menu animator is mid-transition, so a trigger is not fired
        // again before the previous one has settled.
        if (!downMenuAnim.IsInTransition(0)) {

            // The bottom buttons should be up only when the selected car is owned, the menu is
            // open and free camera is off. This branch raises them if the animator rests in
            // Deactive, and the else branch lowers them if it rests in Active.
            if (SharedMenuData.cars[SharedMenuData.selectedCarIndex].owned && !isMenuClosed && !SharedMenuData.menuName.Equals("FreeCameraMenu")) {
                if (downMenuAnim.GetCurrentAnimatorStateInfo(0).IsName("Deactive")) {
                    if ((groupDownRoutine) != null) {
                        // Stops the opposite routine first, because the new routine would
                        // otherwise wait on it.
                        StopCoroutine(groupDownRoutine);
                    }

                    groupUpRoutine = StartCoroutine(BottomMenuBtnGrowUpAnim());
                }
            } else {
                if (downMenuAnim.GetCurrentAnimatorStateInfo(0).IsName("Active")) {
                    if ((groupUpRoutine) != null) {
                        StopCoroutine(groupUpRoutine);
                    }

                    groupDownRoutine = StartCoroutine(BottomMenuBtnFallDownAnim());
                }

            }
        }
    }

    /// <summary>
    /// Handles the back action. In the main view it asks to confirm quitting, in free camera it
    /// returns to the menu, and under any other menu name it does nothing.
    /// </summary>
    public override void CloseMenu()
    {
        if (SharedMenuData.menuName.Equals("MainMenu")) {
            GameManager.windowManager.ShowWindow(closeGameWindow);
        } else if (SharedMenuData.menuName.Equals("FreeCameraMenu")) {
            ChangeMenuToShowMenu();
        }
    }

    /// <summary>
    /// Redraws the centre area for the selected car. Owned cars hide every price panel and raise
    /// the bottom buttons. Unowned cars lower the buttons and then show either the unlock button or
    /// the one price panel that matches the car's cost type.
    /// </summary>
    void SetCenterMenu(BuyType buyType)
    {
        if (SharedMenuData.graffitiMenu != null) {
            SharedMenuData.graffitiMenu.SetMenu();
        }

        if (SharedMenuData.cars[SharedMenuData.selectedCarIndex].owned) {

            if ((groupDownRoutine) != null) {
                StopCoroutine(groupDownRoutine);
                groupDownRoutine = null;
            }
            if ((groupUpRoutine) == null) {
                groupUpRoutine = StartCoroutine(BottomMenuBtnGrowUpAnim());
            }

            onlySilver.SetActive(false);
            onlyGold.SetActive(false);
            silver_GoldPanel.SetActive(false);
        } else {

            unlockButton.SetActive(false);


            onlySilver.SetActive(false);
            onlyGold.SetActive(false);
            silver_GoldPanel.SetActive(false);

            if ((groupUpRoutine) != null) {
                StopCoroutine(groupUpRoutine);
                groupUpRoutine = null;
            }
            if ((groupDownRoutine) == null) {
                groupDownRoutine = StartCoroutine(BottomMenuBtnFallDownAnim());
            }

            // Falls back to GameManager when the field is still unset. If both are null, no unlock
            // or price panel is shown.
            if (lockManager == null) {
                lockManager = GameManager.lockManager;
            }

            if (lockManager != null) {
                int unlockLvel = lockManager.GetUnlockLevel(LockManager.LockType.car, SharedMenuData.cars[SharedMenuData.selectedCarIndex].GetCarName());
                // The unlock button appears only while the car is not unlocked and the career
                // number is below the unlock level. For example, with level 5 and career 3 the
                // unlock button shows; with career 5, or after an unlock, the price panel shows
                // instead.
                if (!SharedMenuData.cars[SharedMenuData.selectedCarIndex].unlocked && StaticValues.careerNumber < unlockLvel) {
                    // Puts the level into the lock text in place of "X", for example level 5 gives
                    // "...5...".
                    string completeString = lockManager.GetLockText(LockManager.LockType.car).Replace("X", unlockLvel.ToString());
                    unlockButton.SetActive(true);
                    unlockText.SetPersianText(completeString);
                    txtUnlockKeyNumber.text = "×" + SharedMenuData.cars[SharedMenuData.selectedCarIndex].GetUnlockKeyNumber().ToString();
                    txtCurrentKeyNumber.text = StaticValues.keyNumber.ToString();
                } else {

                    Car selectedCar = SharedMenuData.cars [SharedMenuData.selectedCarIndex];
                    if (selectedCar.cost.costType == CostManager.CostType.silver) {
                        onlySilver.SetActive (true);
						onlyGold.SetActive (false);
						silver_GoldPanel.SetActive (false);
						// "N0" adds group separators and no decimals, so 125000 becomes "125,000"
						// under an English culture. The separator depends on the current culture.
						txtSilverBuyCost.text = "×" + selectedCar.cost.silverCost.ToString("N0");
                    }
					else if(selectedCar.cost.costType == CostManager.CostType.gold) {
						onlySilver.SetActive (false);
						onlyGold.SetActive (true);
						silver_GoldPanel.SetActive (false);
						txtGoldBuyCost.text = "×" + selectedCar.cost.goldCost.ToString("N0");
					} 

					else if(selectedCar.cost.costType == CostManager.CostType.silver_gold) {
						onlySilver.SetActive (false);
						onlyGold.SetActive (false);
						silver_GoldPanel.SetActive (true);
						txtSG_silverBuyCost.text = "×" + selectedCar.cost.silverCost.ToString("N0");
						txtSG_goldBuyCost.text = "×" + selectedCar.cost.goldCost.ToString("N0");
					}
                }
            }
        }


        // Hides the previous arrow on the first car and the next arrow on the last.
        if (SharedMenuData.selectedCarIndex == 0) {
            // Avoids firing FadeOut again while the arrow is already faded out.
            if (!previousCarAnim.GetCurrentAnimatorStateInfo(0).IsName("btnChangeCarFadeOut")) {
                previousCarBtn.SetActive(false);
                previousCarAnim.SetTrigger("FadeOut");
            }
        }

        // Index plus one equal to the count means this is the last car, for example index 4 of 5
        // cars.
        if (SharedMenuData.selectedCarIndex + 1 == SharedMenuData.cars.Count) {
            if (!nextCarAnim.GetCurrentAnimatorStateInfo(0).IsName("btnChangeCarFadeOut")) {
                nextCarBtn.SetActive(false);
                nextCarAnim.SetTrigger("FadeOut");
            }
        }

    }



    #region Free Camera
    /// <summary>
    /// Toggles between the main view and free camera, but only for owned cars. isForce lets the
    /// toggle run while the menu is closed, which is the state free camera is in. The menu name is
    /// set to FreeCameraMenu in both directions, so ChangeMenuToShowMenu resets it afterwards.
    /// </summary>
    public void ChangeMenuState(bool isForce = false)
    {
        if (SharedMenuData.GetSelectedCar().owned) {
            if (!isMenuClosed || isForce) {
                SharedMenuData.menuName = "FreeCameraMenu";

                SharedMenuData.gameSoundController.PlayClick1();
                changeCameraObject.SetActive(false);

                GameManager.blockClickManager.StartBlockClick_WithTime(1);
                // Passes the previous handle so the new MenuChanger waits for it, then overwrites
                // the field with the new routine.
                changeMenuHandler = StartCoroutine(MenuChanger(changeMenuHandler));
            }
        }
    }

    public void ChangeMenuToShowMenu()
    {
        SharedMenuData.gameSoundController.PlayClick1();
        mainMenu.SetActive(true);
        // Forces the toggle because the menu is closed in free camera, which would otherwise block
        // ChangeMenuState.
        ChangeMenuState(true);
        SharedMenuData.menuName = "MainMenu";
        changeCameraObject.SetActive(true);
    }

    /// <summary>
    /// The parameter is the previously running changer, which is waited on here. The field of the
    /// same name is reached through this. If the menu is closed, it shows the menu and locks the
    /// camera. Otherwise it hides the menu and frees the camera around the car body.
    /// </summary>
    IEnumerator MenuChanger(Coroutine changeMenuHandler)
    {
        if (changeMenuHandler != null) {
            // Yielding a Coroutine suspends this routine until that coroutine has finished.
            yield return changeMenuHandler;
        }

        if (isMenuClosed) {
            if (hideMenuRoutin != null) {
                yield return hideMenuRoutin;
            }

            if ((showMenuRoutin) == null) {
                showMenuRoutin = StartCoroutine(ShowMenu(true));
            }

            camRotate.touchEnabled = false;
            camRotate.cameraState = CameraRotate.CameraState.Locked;

            cameraManager.SetCameraPosition("MainMenu", false);
        } else {

            if (SharedMenuData.GetSelectedCar().owned) {

                if ((showMenuRoutin) != null) {
                    yield return showMenuRoutin;
                }
                if ((hideMenuRoutin) == null) {
                    hideMenuRoutin = StartCoroutine(HideMenu(true, false, true));
                }
                camRotate.touchEnabled = true;
                camRotate.cameraState = CameraRotate.CameraState.Free;
                // Uses the object tagged "CarBody" as the orbit centre for the free camera.
                Vector3 centerPosition = GameObject.FindGameObjectWithTag("CarBody").transform.position;
                SharedMenuData.cameraManager.SetCameraPosition("CustomizeMenu", centerPosition, false);
            }
        }

        this.changeMenuHandler = null;
    }

    /// <summary>
    /// Reopens every menu part. When called from free camera, it first fades the free-camera panel
    /// out, but only if that panel is fully faded in, and waits 0.2 seconds.
    /// </summary>
    IEnumerator ShowMenu(bool hideFreeCamera = false)
    {
        isMenuClosed = false;

        if (hideFreeCamera) {
            if (freeCameraAnim.GetCurrentAnimatorStateInfo(0).IsName("MainMenu_FreeCamera_FadeIn")) {
                freeCameraAnim.SetTrigger("FadeOut");
                yield return new WaitForSeconds(0.2f);
            }
        }

        isMenuClosed = false;
        // Waits for any running hide. When the handle is null, this yields for a single frame.
        yield return hideMenuRoutin;

        if (SharedMenuData.graffitiMenu != null) {
            SharedMenuData.graffitiMenu.ShowMenu();
        }


        if (SharedMenuData.topMenu != null) {
            SharedMenuData.topMenu.ShowMenu();
        }

        if (SharedMenuData.topMenu_Buttons != null) {
            SharedMenuData.topMenu_Buttons.ShowMenu();
        }

        // Fades in each arrow only when a car exists in that direction: index above 0 for
        // previous, index below Count minus 1 for next.
        if (SharedMenuData.selectedCarIndex > 0) {
            previousCarAnim.SetTrigger("FadeIn");
        }

        if (SharedMenuData.selectedCarIndex < SharedMenuData.cars.Count - 1) {
            nextCarAnim.SetTrigger("FadeIn");
        }

        if (SharedMenuData.GetSelectedCar().owned) {
            downMenuAnim.SetTrigger("active");
        }

        carStatAnim.SetTrigger("active");

        centerMenuAnim.SetTrigger("active");

        camRotate.cameraState = CameraRotate.CameraState.Locked;

        SetMenu();

        yield return new WaitForSeconds(0.5f);

        // Clears the handle after 0.5 seconds, so routines waiting on it resume once the
        // animations have played.
        showMenuRoutin = null;
    }


    public void btnSilver_Click()
    {
        GameManager.soundManager.PlayPerfectShift();
        // Adds 125,000 silver coins directly and then refreshes the coin display in the top menu.
        StaticValues.SetSilverCoinNumber(StaticValues.silverCoinNo + 125000, true);

        if (SharedMenuData.topMenu != null) {
            SharedMenuData.topMenu.SetMenu();
        }
    }

    public void btnGold_Click()
    {
        GameManager.soundManager.PlayPerfectShift();
        StaticValues.SetGoldCoinNumber(StaticValues.goldCoinNo + 150, true);

        if (SharedMenuData.topMenu != null) {
            SharedMenuData.topMenu.SetMenu();
        }
    }

    public void btnKey_Click()
    {
        GameManager.soundManager.PlayPerfectShift();
        StaticValues.SetKeyNumber((int)StaticValues.keyNumber + 5, true);
        // Redraws the centre menu so the current key count on the unlock button updates.
        SetCenterMenu(BuyType.gold);
    }

    public void testClick()
    {
        GameManager.soundManager.PlayPerfectShift();
        StaticValues.SetSilverCoinNumber(StaticValues.silverCoinNo + 125000, true);
        StaticValues.SetGoldCoinNumber(StaticValues.goldCoinNo + 150, true);

        if (SharedMenuData.topMenu != null) {
            SharedMenuData.topMenu.SetMenu();
        }
    }


    #endregion


    #region OnClick Ẹvents

    /// <summary>
    /// Sets isMenuClosed immediately so browsing stops, then waits for any running show. complete
    /// decides whether the top menu hides too. keepCameraLockAfterHideMenu leaves the camera
    /// locked. showFreeCamera fades in the free-camera panel, but only if it is fully faded out.
    /// </summary>
    IEnumerator HideMenu(bool complete = true, bool keepCameraLockAfterHideMenu = false, bool showFreeCamera = false)
    {
        isMenuClosed = true;

        yield return showMenuRoutin;

        if (SharedMenuData.topMenu != null && complete) {
            SharedMenuData.topMenu.HideMenu();
        }

        if (SharedMenuData.topMenu_Buttons != null) {
            SharedMenuData.topMenu_Buttons.HideMenu();
        }


        downMenuAnim.SetTrigger("deactive");
        centerMenuAnim.SetTrigger("deactive");
        carStatAnim.SetTrigger("diactive");

        if (!nextCarAnim.GetCurrentAnimatorStateInfo(0).IsName("btnChangeCarFadeOut")) {
            nextCarAnim.SetTrigger("FadeOut");
        }
        if (!previousCarAnim.GetCurrentAnimatorStateInfo(0).IsName("btnChangeCarFadeOut")) {
            previousCarAnim.SetTrigger("FadeOut");
        }

        if (!keepCameraLockAfterHideMenu) {
            camRotate.cameraState = CameraRotate.CameraState.Free;
        }

        yield return new WaitForSeconds(0.2f);

        if (showFreeCamera) {
            if (freeCameraAnim.GetCurrentAnimatorStateInfo(0).IsName("MainMenu_FreeCamera_FadeOut")) {
                freeCameraAnim.SetTrigger("FadeIn");
                yield return new WaitForSeconds(0.2f);
            }
        }

        hideMenuRoutin = null;
    }

    /// <summary>
    /// Waits for any fall-down routine before raising the buttons, then keeps its handle set for
    /// 0.5 seconds so LateUpdate and SetCenterMenu do not start another one.
    /// </summary>
    IEnumerator BottomMenuBtnGrowUpAnim()
    {

        yield return (groupDownRoutine);
        downMenuAnim.SetTrigger("active");

        yield return new WaitForSeconds(0.5f);
        groupUpRoutine = null;
    }

    /// <summary>
    /// Mirror of the grow routine: it waits for any raise to finish before lowering the buttons.
    /// </summary>
    IEnumerator BottomMenuBtnFallDownAnim()
    {
        yield return (groupUpRoutine);

        downMenuAnim.SetTrigger("deactive");

        yield return new WaitForSeconds(0.5f);
        groupDownRoutine = null;
    }


    public void btnStart_Click()
    {
        if (SharedMenuData.cars[SharedMenuData.selectedCarIndex].owned) {
            GameManager.blockClickManager.StartBlockClick();
            // Blocks clicks first, then defers the real start by 0.01 seconds through Invoke.
            Invoke("startGameHandler", 0.01f);
        }
    }

    private void startGameHandler()
    {
        if (startingRace)
            return;

        SharedMenuData.gameSoundController.PlayClick1();

        if (!startingRace) {
        	startingRace = true;
        	// Hides the menu with the top menu still shown and the camera still locked. The race
        	// scene swap follows 0.25 seconds later.
        	StartCoroutine(HideMenu(false, true));
        	Invoke ("StartRace", 0.25f);
        }

    }

    /// <summary>
    /// Works only while the menu is open and stops at the last car. It advances the shared index,
    /// replaces the displayed model with the new car's model, and redraws the menus for the new
    /// car.
    /// </summary>
    public void NextBtn_Clicked()
    {
        if (!isMenuClosed) {
            if (SharedMenuData.selectedCarIndex + 1 == SharedMenuData.cars.Count)
                return;

            previousCarBtn.SetActive(true);

            SharedMenuData.gameSoundController.PlayCarBrowsing();
            // The index must change before the car is read on the next line, because c is taken
            // from the new index.
            SharedMenuData.UpdateSelectedCarIndex(1);

            Car c = SharedMenuData.cars[SharedMenuData.selectedCarIndex];

            previousCarAnim.SetTrigger("FadeIn");
            onlySilver.SetActive(false);
            onlyGold.SetActive(false);
            silver_GoldPanel.SetActive(false);
            unlockButton.SetActive(false);

            // Destroy takes effect at the end of the frame, so the old and new models briefly
            // exist together.
            Destroy(SharedMenuData.selectedCar);
            GameObject carObj = c.InstanciateGarageCar(SharedMenuData.carCenter.position, SharedMenuData.carCenter.rotation, Car.CarQuality.high);
            carObj.transform.parent = SharedMenuData.carsParent.transform;

            SharedMenuData.SetSelectedCar(carObj);

            if (c.owned) {
                // EquipCar also calls SetCenterMenu, so both branches redraw the centre menu.
                EquipCar(c);

            } else {
                SetCenterMenu(BuyType.silver);
            }

            SharedMenuData.selectedCar.SetActive(true);
            c.RefreshColor(SharedMenuData.selectedCar, false);
            c.SetPlate(carObj, false);
            carStatPanel.SetUpgradeAmount(SharedMenuData.GetSelectedCar(), true);
        }
    }

    /// <summary>
    /// Mirror of NextBtn_Clicked: it stops at index 0 and moves the index by -1.
    /// </summary>
    public void PreviousBtn_Clicked()
    {

        if (!isMenuClosed) {
            if (SharedMenuData.selectedCarIndex == 0)
                return;

            nextCarBtn.SetActive(true);

            SharedMenuData.gameSoundController.PlayCarBrowsing();

            nextCarAnim.SetTrigger("FadeIn");
            onlySilver.SetActive(false);
            onlyGold.SetActive(false);
            silver_GoldPanel.SetActive(false);
            unlockButton.SetActive(false);

            SharedMenuData.UpdateSelectedCarIndex(-1);

            Car c = SharedMenuData.cars[SharedMenuData.selectedCarIndex];
            Debug.Log("Car Name: " + c.GetCarName() + " | Car Id: " + c.GetId());

            Destroy(SharedMenuData.selectedCar);
            GameObject carObj = c.InstanciateGarageCar(SharedMenuData.carCenter.position, SharedMenuData.carCenter.rotation, Car.CarQuality.high);
            carObj.transform.parent = SharedMenuData.carsParent.transform;
            SharedMenuData.SetSelectedCar(carObj);

            if (c.owned) {
                EquipCar(c);
            } else {
                SetCenterMenu(BuyType.silver);
            }

            SharedMenuData.selectedCar.SetActive(true);
            c.RefreshColor(SharedMenuData.selectedCar, false);
            c.SetPlate(carObj, false);

            carStatPanel.SetUpgradeAmount(SharedMenuData.GetSelectedCar(), true);
        }
    }


    public void btnSilverBuyCar_Click()
    {
        BuyCar(PurchaseManager.BuyType.silverCoin);
    }
    public void btnGoldBuyCar_Click()
    {
        BuyCar(PurchaseManager.BuyType.goldCoin);
    }

    /// <summary>
    /// Car.BuyCar reports whether the payment succeeded. On failure it opens the no-coin window
    /// with MainMenu as the previous menu. On success it marks the car owned, so the later
    /// SetCenterMenu call takes the owned branch and raises the bottom buttons.
    /// </summary>
    public void BuyCar(PurchaseManager.BuyType buyType)
    {

        bool isBuyed = SharedMenuData.cars[SharedMenuData.selectedCarIndex].BuyCar(buyType);

        if (!isBuyed) {
            Instantiate(noCoinWindow);
            SharedMenuData.previousMenuName = "MainMenu";
            return;
        }

        isCarBought = true;

        SharedMenuData.SetOwnedCar_ByIndex(SharedMenuData.selectedCarIndex);

        onlySilver.SetActive(false);
        onlyGold.SetActive(false);
        silver_GoldPanel.SetActive(false);

        SharedMenuData.gameSoundController.PlayPurchaseCar();
        SetMenu();
        SetCenterMenu(BuyType.silver_gold);
    }

    /// <summary>
    /// Redraws the centre menu, stores the equipped car id through ExecDbQuery, and then selects
    /// the same id in SharedMenuData.
    /// </summary>
    public void EquipCar(Car selectedCar)
    {
        SetCenterMenu(BuyType.silver_gold);
        SharedMenuData.gameSoundController.PlayClick2();
        ExecDbQuery.EquipCar(selectedCar.GetId());
        SharedMenuData.SetSelectedCar_ById(selectedCar.GetId());
    }

    /// <summary>
    /// Fixes the weather to normal and the light to day. It then loads the game-mode selection
    /// scenes and unloads this menu's scenes, which removes this object.
    /// </summary>
    void StartRace()
    {
        StaticValues.weather = SceneLoading.Weather.normal;
        StaticValues.light = SceneLoading.Light.day;
        SharedMenuData.previousMenuName = "MainMenu";
        SceneManagerPro.LoadSceneAsync("BackgroundMenu", LoadSceneMode.Additive);
        SceneManagerPro.LoadSceneAsync("SelectGameModeMenu", LoadSceneMode.Additive);
        SceneManagerPro.UnloadScene("TopMenu_Buttons");
        SceneManagerPro.UnloadScene("MainMenu");


    }

    public override void SetMenu()
    {
        base.SetMenu();
        SharedMenuData.topMenu.SetMenu();
    }

    public void btnUpgradeMenu_Click()
    {
        StartCoroutine(btnUpgradeMenuHanler());
    }

    IEnumerator btnUpgradeMenuHanler()
    {
        if (SharedMenuData.cars[SharedMenuData.selectedCarIndex].owned) {
            GameManager.blockClickManager.StartBlockClick();
            SharedMenuData.gameSoundController.PlayClick1();
            // Waits only for HideMenuHandler's 0.2 seconds before swapping scenes.
            yield return StartCoroutine(HideMenuHandler(false));

            SceneManagerPro.LoadSceneAsync("UpgradeMenu", LoadSceneMode.Additive);
            SceneManagerPro.UnloadScene("MainMenu");
            SceneManagerPro.UnloadScene("TopMenu_Buttons");

        }

    }

    public void btnCustomizeMenu_Click()
    {
        StartCoroutine(btnCustomizeMenuHanler());
    }

    IEnumerator btnCustomizeMenuHanler()
    {
        // Only owned cars open the customize menu. Camera touch and zoom dampening are set before
        // its scenes load.
        if (SharedMenuData.cars[SharedMenuData.selectedCarIndex].owned) {
            GameManager.blockClickManager.StartBlockClick();
            camRotate.touchEnabled = true;
            SharedMenuData.gameSoundController.PlayClick1();
            yield return StartCoroutine(HideMenuHandler(false));

            SharedMenuData.camRotate.maxZoomDampening = 1;
            SceneManagerPro.LoadSceneAsync("CustomizeMenu", LoadSceneMode.Additive);
            SceneManagerPro.LoadSceneAsync("CustomizeTopMenu", LoadSceneMode.Additive);
            SceneManagerPro.UnloadScene("MainMenu");
            SceneManagerPro.UnloadScene("TopMenu_Buttons");

        }
    }

    /// <summary>
    /// Hides the graffiti menu only when complete is true. It starts HideMenu without waiting for
    /// it and yields for 0.2 seconds, which matches HideMenu's own first delay.
    /// </summary>
    IEnumerator HideMenuHandler(bool complete)
    {
        if (SharedMenuData.graffitiMenu != null && complete) {
            SharedMenuData.graffitiMenu.HideMenu();
        }
        if (SharedMenuData.topMenu_Buttons != null) {
            SharedMenuData.topMenu_Buttons.HideMenu();
        }

        StartCoroutine(HideMenu(complete, true));

        yield return new WaitForSeconds(0.2f);
    }

    #region Free Camera

    public void btnCaptureScreen_Click()
    {
        StartCoroutine(CaptureScreenHandler());
    }

    /// <summary>
    /// Hides the free-camera controls and shows the logo during the capture. It waits 0.1 seconds
    /// on each side of ShareGarage so frames render with the logo shown instead of the controls.
    /// </summary>
    IEnumerator CaptureScreenHandler()
    {
        freeCameraMenu.SetActive(false);
        freeCameraLogo.SetActive(true);
        captureScreenCompleted = false;
        yield return new WaitForSeconds(0.1f);
        screenShot.ShareGarage();
        yield return new WaitForSeconds(0.1f);
        captureScreenCompleted = true;
        freeCameraLogo.SetActive(false);
        freeCameraMenu.SetActive(true);
    }

    #endregion


    #endregion

    #region
    public void btnUnlockNow_Click()
    {
        SharedMenuData.gameSoundController.PlayClick1();
        Car selectedCar = SharedMenuData.cars[SharedMenuData.selectedCarIndex];

        // UnlockCarNow reports whether the unlock was paid for. On success the car is stored and
        // marked unlocked, so SetCenterMenu then shows the price panel instead of the unlock
        // button.
        if (PurchaseManager.UnlockCarNow(selectedCar)) {
            ExecDbQuery.ApplyUnlockCarNow(selectedCar.GetId());
            selectedCar.unlocked = true;

            if (SharedMenuData.topMenu != null) {
                SharedMenuData.topMenu.SetMenu();
            }
            SetCenterMenu(BuyType.silver);
        } else {
            SharedMenuData.previousMenuName = "MainMenu";
            Instantiate(noCoinWindow);
        }
    }
	#endregion


	public void btnAccelaration_Click() {
		// Single mode replaces every loaded scene, unlike the additive loads elsewhere. Only
		// objects kept with DontDestroyOnLoad, such as GameManager, survive.
		SceneManagerPro.LoadSceneAsync("AccelerationScene", LoadSceneMode.Single);
	}

}
