/*
 * Presents one upgrade of the selected car and handles buying it. The item takes one of three
 * states from its Upgrade: fully upgraded; upgraded, with the button enabled and the silver cost
 * shown; or delayed, with an upgrade-now cost. SetUpgradeItemData redraws the stars, bars and
 * before/after values at Start and after every purchase or applied upgrade. Purchases go through
 * PurchaseManager and then refresh the upgrade menu, the top menu and the pending-upgrade runner
 * in SharedMenuData.rm.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using System;

public class UpgradeItem : MonoBehaviour
{
    [Header("Main Property")]
    public UpgradeMenu upgradeMenuScript;
    public Upgrade upgradeScript;
    public Button itemButton;
    public Image[] stars;
    public Sprite filledStar;
    public Text txtUpgradeCost;
    public GameObject imgCoinIcon;

    //Level Bar
    [Header("LevelBar Property")]
    public Text txtCurrentValue;
    public Text txtUpgradedValue;
    public RectTransform currentAmountBar;
    public RectTransform increaseAmountBar;
    public RectTransform maxAmountBar;
    public float maxBarWidth;
    /// <summary>
    /// Fill bars are never narrower than 30 units at a value of zero, and they are 38 tall.
    /// </summary>
    private float minBarWidth = 30;
    private float barHeight = 38;

    //Panels
    [Header("Panels Property")]
    public GameObject delayPanel;
    public Text txtUpNowCost;
    public GameObject fullUpPanel;
    public GameObject upgradeAnimation;

    public TimeToUpgradeCalculate timeToUpgradeCalc;

    // Use this for initialization
    void Start()
    {
        // The upgrade data is loaded before the first redraw, and that redraw skips the upgrade
        // animation.
        upgradeScript.LoadUpgrade();
        StartCoroutine(SetUpgradeItemData(false));
    }

    // Set Upgrade Item ==========================================================

    IEnumerator SetUpgradeItemData(bool showAnimation = true)
    {
        Car car = SharedMenuData.GetSelectedCar();
        car.LoadCar(true);
        imgCoinIcon.SetActive(true);
        // The full-upgrade case is checked first, so a maxed upgrade shows as full whatever
        // isUpgraded says.
        if ((int)upgradeScript.upgradeLevel >= upgradeScript.maxLevel)
        {
            //Full Upgraded
            itemButton.enabled = false;
            delayPanel.SetActive(false);

            if (showAnimation)
            {
                yield return StartCoroutine(ShowUpgradeAnimation());
            }

            txtUpgradeCost.gameObject.SetActive(false);
            fullUpPanel.SetActive(true);
            imgCoinIcon.SetActive(false);
        }
        else if (upgradeScript.isUpgraded)
        {
            //Upgraded            
            delayPanel.SetActive(false);
            // Level 0 never plays the animation, even when one is requested.
            if ((int)upgradeScript.upgradeLevel > 0 && showAnimation)
            {
                yield return StartCoroutine(ShowUpgradeAnimation());
            }
            itemButton.enabled = true;
            txtUpgradeCost.text = upgradeScript.silverCost.ToString();
        }
        else
        {
            //Delayed
            itemButton.enabled = false;
            delayPanel.SetActive(true);
            imgCoinIcon.SetActive(false);
            // The upgrade-now panel shows × and the cost from timeToUpgradeCalc. The cost label
            // shows fixed Persian text instead of a price.
            txtUpNowCost.text = "×" + GetUpgradeNowCost().ToString();
            txtUpgradeCost.text = "ﺎﻘﺗرﺍ مﺎﺠﻧﺍ لﺎﺣ رد";
        }

        // Set Level Bar
        SetUpgradeLevelBar((int)upgradeScript.upgradeLevel);

        // Set Bars
        SetUpgradeBars(upgradeScript);

        // Set Upgrade Values In Middle panel
        switch (upgradeScript.type)
        {
            case Upgrade.UpgradeType.maxSpeed:
                // maxSpeed is in m/s and is shown in km/h (× 3.6). upgradeAmount is added after
                // the conversion, so it is in km/h. The bar maximum of 111.11 m/s is 400 km/h, and
                // 50 m/s shows as 180 km/h.
                SetUpgradeCenterPanel((car.maxSpeed * 3.6f).ToString("F0") + " K m h", (car.maxSpeed * 3.6f + Mathf.Ceil(upgradeScript.upgradeAmount)).ToString("F0") + " K m h", car.maxSpeed, 111.11f);
                break;
            case Upgrade.UpgradeType.accelaration:
                float maxAccTime = 18f;
                // The acceleration and brake bars use 20 − time over 18 and 60 − distance over 40.
                // A shorter time or distance therefore gives a longer bar: 8 s fills 12/18 of the
                // span.
                SetUpgradeCenterPanel(car.accelerationTime.ToString("F2") + " S", (car.accelerationTime + upgradeScript.displayUpgradeAmount).ToString("F2") + " S", 20 - car.accelerationTime, maxAccTime);
                break;
            case Upgrade.UpgradeType.steering:
                SetUpgradeCenterPanel((car.steering / 1000f).ToString("F2") + " G", ((car.steering + Mathf.Ceil(upgradeScript.upgradeAmount)) / 1000f).ToString("F2") + " G", car.steering, 1000f);
                break;
            case Upgrade.UpgradeType.maxBrake:
                float maxBrakeDistance = 40f;
                SetUpgradeCenterPanel(car.brakeDistance.ToString("F1") + " M", (car.brakeDistance + upgradeScript.displayUpgradeAmount).ToString("F1") + " M", 60 - car.brakeDistance, maxBrakeDistance);
                break;

        }

    }

    /// <summary>
    /// The current bar uses the raw car value. At max level the increase bar is set to the current
    /// width, so no extra segment shows.
    /// </summary>
    private void SetUpgradeCenterPanel(string currentValue, string upgradedValue, float currentCarValue, float maxCarValue)
    {
        txtCurrentValue.text = currentValue;
        currentAmountBar.sizeDelta = GetBarWidth(currentCarValue, maxCarValue, barHeight);
        if ((int)upgradeScript.upgradeLevel >= upgradeScript.maxLevel)
        {
            txtUpgradedValue.text = "ﻪﺘﻓﺎﻳ ﺎﻘﺗرﺍ ﻞﻣﺎﻛ";
            increaseAmountBar.sizeDelta = new Vector2(currentAmountBar.sizeDelta.x, barHeight);
        }
        else
        {
            txtUpgradedValue.text = upgradedValue;
        }
    }

    public void SetUpgradeBars(Upgrade upgrade)
    {
        Car car = SharedMenuData.GetSelectedCar();
        // Remaining levels times the per-level amount give the highest reachable value. Level 3 of
        // 5 with 10 km/h per level adds 2 × 10 / 3.6 ≈ 5.56 m/s to the max bar.
        int remindUp = upgrade.maxLevel - (int)upgrade.upgradeLevel;
        switch (upgrade.type)
        {
            case Upgrade.UpgradeType.maxSpeed:
                float remainingUpgradeAmount = remindUp * ((float)upgrade.upgradeAmount / 3.6f);
                maxAmountBar.sizeDelta = GetMaxBarWidth(car.maxSpeed + remainingUpgradeAmount, 111.11f);
                // The increase bar shows one more level on top of the current value.
                increaseAmountBar.sizeDelta = GetBarWidth(car.maxSpeed + ((float)upgradeScript.upgradeAmount / 3.6f), 111.11f, barHeight);
                break;
            case Upgrade.UpgradeType.accelaration:
                remainingUpgradeAmount = remindUp * (upgrade.displayUpgradeAmount);
                float maxAccTime = 18f;
                maxAmountBar.sizeDelta = GetMaxBarWidth(20 - (car.accelerationTime + remainingUpgradeAmount), maxAccTime);
                increaseAmountBar.sizeDelta = GetBarWidth(20 - (car.accelerationTime + upgradeScript.displayUpgradeAmount), maxAccTime, barHeight);
                break;
            case Upgrade.UpgradeType.steering:
                remainingUpgradeAmount = remindUp * ((float)upgrade.upgradeAmount);
                maxAmountBar.sizeDelta = GetMaxBarWidth(car.steering + remainingUpgradeAmount, 1000);
                increaseAmountBar.sizeDelta = GetBarWidth(car.steering + (float)upgradeScript.upgradeAmount, 1000, barHeight);
                break;
            case Upgrade.UpgradeType.maxBrake:
                remainingUpgradeAmount = remindUp * (upgrade.displayUpgradeAmount);
                float maxBrakeDistance = 40f;
                maxAmountBar.sizeDelta = GetMaxBarWidth(60 - (car.brakeDistance + remainingUpgradeAmount), maxBrakeDistance);
                increaseAmountBar.sizeDelta = GetBarWidth(60 - (car.brakeDistance + upgradeScript.displayUpgradeAmount), maxBrakeDistance, barHeight);
                break;
        }
    }

    IEnumerator ShowUpgradeAnimation()
    {
        upgradeAnimation.SetActive(true);
        yield return new WaitForSeconds(0.34f);
        upgradeAnimation.SetActive(false);
    }

    /// <summary>
    /// Fills the first level stars, clamped to maxLevel, and never clears any star. The stars array
    /// needs at least maxLevel entries.
    /// </summary>
    private void SetUpgradeLevelBar(int level)
    {
        if (level > upgradeScript.maxLevel)
        {
            level = upgradeScript.maxLevel;
        }
        for (int i = 0; i < level; i++)
        {
            stars[i].sprite = filledStar;
        }
    }

    private Vector2 GetBarWidth(float value, float maxValue, float barHeight)
    {
        // Maps 0..maxValue linearly onto minBarWidth..maxBarWidth. With maxBarWidth 330, half the
        // maximum gives 0.5 × 300 + 30 = 180. Values outside the range are not clamped.
        return new Vector2(value / maxValue * (maxBarWidth - minBarWidth) + minBarWidth, barHeight);
    }

    private Vector2 GetMaxBarWidth(float value, float maxValue)
    {
        // Uses the same mapping, made 6 units narrower and 28 tall.
        return new Vector2(value / maxValue * (maxBarWidth - minBarWidth) + minBarWidth - 6, 28);
    }

    // Pay Button =========================================
    public void UpgradeWithSilverCoins()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.5f);
        UpgradeCar(PurchaseManager.BuyType.silverCoin);
    }

    private void UpgradeCar(PurchaseManager.BuyType buyType)
    {
        Upgrade up = upgradeScript;

        // After a successful charge the level is raised. If it applies at once, the car and the
        // power label update. Otherwise this item is stored in rm.selectedUpgradeItem and the
        // delay window opens.
        if (PurchaseManager.BuyUpgradeCar(up, buyType))
        {
            up.UpgradeCar();

            SharedMenuData.gameSoundController.PlayUpgrade();

            if (up.isUpgraded)
            {
                upgradeMenuScript.CheckCarForFullUpgrade();

                up.SetUpgradeOnCar(SharedMenuData.GetSelectedCar());

                var car = SharedMenuData.GetSelectedCar();

                UpgradeMenu.instance.txtPower.text = car.GetCarPower().ToString("F0");
            }
            else
            {
                SharedMenuData.rm.selectedUpgradeItem = this;
                upgradeMenuScript.ShowDelayUpgradeWindow();
            }

            // XP is added for every purchase, whether the level applies at once or is delayed.
            if (StaticValues.IncreaseXpNumber(up.xp))
            {
                upgradeMenuScript.ShowLevelUpWindow();
            }

            // Redraws with the upgrade animation, then restarts pending-upgrade processing and
            // refreshes the top bar's coins and XP.
            StartCoroutine(SetUpgradeItemData());

            SharedMenuData.rm.StartUnsettedUpgrades();

            SharedMenuData.topMenu.SetMenu();
        }
        else
        {
            // ShowNoCoinWindow gets false here and true from the upgrade-now button.
            upgradeMenuScript.ShowNoCoinWindow(false);
        }
    }

    /// <summary>
    /// Called after an upgrade-now purchase or a shortened timer. It registers this item, checks
    /// the car for full upgrade, redraws with the animation and refreshes the power label.
    /// </summary>
    public void ApplyUprade()
    {
        SharedMenuData.rm.selectedUpgradeItem = this;

        upgradeMenuScript.CheckCarForFullUpgrade();
        StartCoroutine(SetUpgradeItemData());

        var car = SharedMenuData.GetSelectedCar();

        UpgradeMenu.instance.txtPower.text = car.GetCarPower().ToString("F0");
    }

    public void UpgradeNowBtn_Cliced()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.5f);
        GameManager.soundManager.PlayClick1();
        Upgrade up = upgradeScript;
        // The upgrade-now cost is recomputed at the click, so it matches the time left at that
        // moment.
        if (PurchaseManager.ApplyUpgradeNow(GetUpgradeNowCost()))
        {
            up.ApplyUpgradeNow();
            ApplyUprade();

            if (SharedMenuData.topMenu != null)
            {
                SharedMenuData.topMenu.SetMenu();
            }
            SharedMenuData.gameSoundController.PlayPerfectShift();

            SharedMenuData.rm.StartUnsettedUpgrades();
        }
        else
        {
            upgradeMenuScript.ShowNoCoinWindow(true);
        }
    }

    public void ShorterTimeBtn_Clicked()
    {
        GameManager.soundManager.PlayClick1();
        GameManager.blockClickManager.StartBlockClick_WithTime(0.5f);
        SharedMenuData.gameSoundController.PlayClick2();

        GameManager.internetTaskExecuter.ShowNewVideo(
            (isSuccessfull) =>
            {
                if (isSuccessfull)
                {
                    var up = this.upgradeScript;
                    // upTime is parsed and written back in the current culture's format, so both
                    // steps must run under the same culture. Each successful video subtracts five
                    // minutes.
                    DateTime upgradeTime = DateTime.Parse(up.upTime);
                    upgradeTime = upgradeTime.AddMinutes(-5);
                    up.upTime = upgradeTime.ToString();
                    ExecDbQuery.UpdateUpgrade(up);
                    ApplyUprade();

                    SharedMenuData.rm.StartUnsettedUpgrades();
                }
            }
        );
        // Runs right after the video is requested, whatever the callback later reports.
        SharedMenuData.rm.StartUnsettedUpgrades();
    }

    public int GetUpgradeNowCost()
    {
        return timeToUpgradeCalc.CalculateUpgradeNowCost();
    }
}
