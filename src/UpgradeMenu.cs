/*
 * Runs the car upgrade screen. On start it registers itself as the shared instance, locks the
 * garage camera and shows the selected car's logo, name and power. It remembers whether it was
 * opened from the career menu, hiding the garage's careers object in that case. On close it
 * returns there, or else to the main menu with its top buttons. Level-up and delay windows go
 * through the window manager queue, while the no-coin window is instantiated directly.
 * CheckCarForFullUpgrade records when all four upgrades reach their maximum.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UpgradeMenu : BaseMenu
{
    public static UpgradeMenu instance;

    [Header("Base Property")]
    public GameObject noCoinWindow;
    public GameObject levelUpWindow;
    public GameObject delayUpgradeWindow;

    [Header("Menu Property")]
    public Animator upgradeMenuAnim;
    public Image companyLogo;
    public Text txtCarName;
    public Text txtPower;

    public Upgrade maxSpeedUpgrade;
    public Upgrade accelarationUpgrade;
    public Upgrade steeringUpgrade;
    public Upgrade maxBrakeUpgrade;

    public UpgradeMenuPanel upgradePanel;

    bool comeFromCareer;

    /// <summary>
    /// Holds -1 until CheckCarForFullUpgrade stores the Time.time at which all four upgrades were
    /// found at max level. Each later full check overwrites it.
    /// </summary>
    public float fullUpgradeTime = -1;

    private void Start()
    {
        instance = this;

        // previousMenuName must still hold the calling scene's name here. ShowLevelUpWindow and
        // ShowNoCoinWindow later overwrite it with "UpgradeMenu".
        if (SharedMenuData.previousMenuName.Equals("CareerMenu"))
        {
            comeFromCareer = true;

            CarGarageMenu.instance.careers.SetActive(false);
        }

        SetMenuName("UpgradeMenu");

        SharedMenuData.camRotate.cameraState = CameraRotate.CameraState.Locked;

        Sprite s = SharedMenuData.rm.companyLogos
            .Where(sprite => sprite.name == SharedMenuData.GetSelectedCar().GetCompanyName())
            .FirstOrDefault().GetAsset<Sprite>();

        companyLogo.sprite = s;

        txtCarName.text = SharedMenuData.GetSelectedCar().GetCarName();
        txtPower.text = SharedMenuData.GetSelectedCar().GetCarPower().ToString("F0");

        upgradeMenuAnim.SetTrigger("enable");
    }

    public void CheckCarForFullUpgrade() {
        bool isFullUpgrade = true;

        if (maxSpeedUpgrade.upgradeLevel < maxSpeedUpgrade.maxLevel)
            isFullUpgrade = false;

        if (accelarationUpgrade.upgradeLevel < accelarationUpgrade.maxLevel)
            isFullUpgrade = false;

        if (steeringUpgrade.upgradeLevel < steeringUpgrade.maxLevel)
            isFullUpgrade = false;

        if (maxBrakeUpgrade.upgradeLevel < maxBrakeUpgrade.maxLevel)
            isFullUpgrade = false;

        if (isFullUpgrade)
            fullUpgradeTime = Time.time;
    }

    public override void CloseMenu()
    {
        StartCoroutine(btnBackHandler());    
    }

    public void btnBack_Click()
    {
        CloseMenu();
    }

    /// <summary>
    /// Blocks clicks outright and plays the disable animation for 0.2 s. It then loads the return
    /// scenes additively, and only afterwards unloads this one.
    /// </summary>
    IEnumerator btnBackHandler()
    {
        GameManager.blockClickManager.ForceBlockClick();
        GameManager.soundManager.PlayClick1();

        upgradeMenuAnim.SetTrigger("disable");

        yield return new WaitForSeconds(0.2f);

        if (!comeFromCareer)
        {
            SceneManagerPro.LoadSceneAsync("TopMenu_Buttons", LoadSceneMode.Additive);

            SceneManagerPro.LoadSceneAsync("MainMenu", LoadSceneMode.Additive);
        }
        else
        {
            SceneManagerPro.LoadSceneAsync("CareerMenu", LoadSceneMode.Additive);
        }

        SceneManagerPro.UnloadScene("UpgradeMenu");
    }

    public void ShowLevelUpWindow() {
        GameManager.windowManager.ShowWindow(levelUpWindow);
        SharedMenuData.previousMenuName = "UpgradeMenu";
    }
    
    public void ShowNoCoinWindow(bool isPopUpOpen = false)
    {
        Instantiate(noCoinWindow);

        SharedMenuData.previousMenuName = "UpgradeMenu";
    }

    public void ShowDelayUpgradeWindow()
    {
        GameManager.windowManager.ShowWindow(delayUpgradeWindow);
    }

    /// <summary>
    /// Refreshes the power text from the selected car.
    /// </summary>
    public void btnClick() {
        txtPower.text = SharedMenuData.GetSelectedCar().GetCarPower().ToString("F0");
    }
}
