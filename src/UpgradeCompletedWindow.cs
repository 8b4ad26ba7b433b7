/*
 * Announces one finished upgrade. Awake destroys the window when
 * SharedMenuData.rm.completedUpgrades is null or empty. Otherwise Start takes the last entry,
 * loads its upgrade to find the stat type and the car, fills in the texts, and removes that entry,
 * so each window uses up one upgrade. Closing always returns the top menu to MainMenu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BuildBundle;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UpgradeCompletedWindow : BaseMenu
{
    public Animator panelAnim;
    public Text txtCarName;
    public PersianText description;

    [HideInInspector]
    public UpgradeDelay upgradeDelay;

    void Awake()
    {
        if(SharedMenuData.rm.completedUpgrades == null || SharedMenuData.rm.completedUpgrades.Count == 0)
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        SetMenuName("UpgradeCompleteMenu");
        Upgrade upgrade = new Upgrade();
        // The list is used as a stack: the newest entry is read here and removed at the end of
        // Start.
        upgradeDelay = SharedMenuData.rm.completedUpgrades[SharedMenuData.rm.completedUpgrades.Count - 1];
        upgrade.LoadUpgradeById(upgradeDelay.upId);
        string upgradeType = string.Empty;
        // A type outside these four cases leaves the word empty, so X is replaced with nothing.
        switch (upgrade.type)
        {
            case Upgrade.UpgradeType.accelaration:
                upgradeType = "شتاب";
                break;
            case Upgrade.UpgradeType.maxBrake:
                upgradeType = "ترمز";
                break;
            case Upgrade.UpgradeType.maxSpeed:
                upgradeType = "سرعت";
                break;
            case Upgrade.UpgradeType.steering:
                upgradeType = "فرمان";
                break;
        }

        // The stored template is kept before SetPersianText overwrites the description.
        string tmpDescription = description.persianText;
        Car tmpCar = new Car(upgrade.carId);
        // The car is loaded only to get its display name.
        tmpCar.LoadCar(false);
        txtCarName.text = tmpCar.GetCarName();
        description.SetPersianText(tmpDescription.Replace("X", upgradeType));
        // The temporary Upgrade is destroyed once its type and car id have been read.
        Destroy(upgrade);

        // Removing the entry here keeps UpgradeCompleteManager from showing the same upgrade
        // again.
        SharedMenuData.rm.completedUpgrades.RemoveAt(SharedMenuData.rm.completedUpgrades.Count - 1);
    }

    public void CloseWindow()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        StartCoroutine(CloseWindowHandler());
    }

    public override void CloseMenu()
    {
        CloseWindow();
    }

    IEnumerator CloseWindowHandler()
    {
        // Unlike the windows that restore the previous menu, this one always returns to MainMenu.
        SharedMenuData.topMenuName = "MainMenu";
        SharedMenuData.gameSoundController.PlayClick1();
        panelAnim.SetTrigger("deactive");
        yield return new WaitForSeconds(ConstantData.MENUWINDOW_CLOSING_ANIMATION_TIME);
        Destroy(this.gameObject);
    }
}
