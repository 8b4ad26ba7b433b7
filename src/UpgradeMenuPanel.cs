/*
 * Fills the upgrade stats panel. SetUpgradeAmount writes the selected car's four stats as text and
 * scales their bars. With loadUpgrades set, it also reads the car's upgrade rows from the database
 * and draws a second bar per stat, showing its value after all remaining levels. SetUpgradePanel
 * shows the state panel for one upgrade: complete, delayed with a multiplier, or the silver
 * purchase offer. Bar lengths come from a linear map between minBarWidth and maxBarWidth.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeMenuPanel : MonoBehaviour
{
    /// <summary>
    /// Set in Start to the most recently started panel.
    /// </summary>
    public static UpgradeMenuPanel instance;

    public bool isSelectGameMode;

    public Text speedAmount;
    public RectTransform speedAmountBar;

    public Text speedIncrease;
    public RectTransform maxSpeedBar;

    public GameObject speedIncreaseSign;

    [Space(10)]
    public Text accelarationAmount;
    public RectTransform accelarationAmountBar;

    public Text accelarationIncrease;
    public RectTransform maxAccelerationBar;
    public GameObject accelarationIncreaseSign;

    [Space(10)]
    public Text steeringAmount;
    public RectTransform steeringAmountBar;

    public Text steeringIncrease;
    public RectTransform maxSteeringBar;

    public GameObject steeringIncreaseSign;

    [Space(10)]
    public Text brakeAmount;
    public RectTransform brakeAmountBar;
    public Text brakeIncrease;
    public RectTransform maxBrakeBar;

    public GameObject brakeIncreaseSign;

    [Space(10)]
    public Transform complete;
    public Transform onlySilver;
    public Transform silverAndGold;
    public Transform onlyGold;
    public Transform delayed;

    [Space(10)]
    public float maxBarWidth;
    public float minBarWidth;
    public float barHeight;

    public Text txtSilverGoldUpSilverCost;
    public Text txtSilverGoldUpGoldCost;
    public Text txtSilverUpCost;
    public Text txtGoldUpCost;
    public Text txtupgradeNow;

    public PersianText txtSilverGoldDesc;
    public PersianText txtSilverGoldLevel;

    public PersianText txtSilverDesc;
    public PersianText txtSilverLevel;
    
    public PersianText txtGoldDesc;
    public PersianText txtGoldLevel;

    
    public Text carPower;

    void Start()
    {
        instance = this;
    }

    public void SetMenu() {
    }

    public void UpgradeBtn_Clicked(Upgrade upgrade)
    {
        SharedMenuData.gameSoundController.PlayClick1();
        
        ApplyUprade(upgrade); 
    }

   public void ApplyUprade(Upgrade upgrade)
    {
    }

    /// <summary>
    /// Hides all five state panels first, so exactly one of complete, delayed and onlySilver ends
    /// up shown.
    /// </summary>
    public void SetUpgradePanel(Upgrade upgrade) {

        complete.gameObject.SetActive(false);
        delayed.gameObject.SetActive(false);
        onlySilver.gameObject.SetActive(false);
        onlyGold.gameObject.SetActive(false);
        silverAndGold.gameObject.SetActive(false);

        // Reaching max level takes precedence over the isUpgraded flag.
        if (upgrade.upgradeLevel >= upgrade.maxLevel)
        {
            complete.gameObject.SetActive(true);
        }

        else if (!upgrade.isUpgraded)
        {
            delayed.gameObject.SetActive(true);
            Car selectedCar = SharedMenuData.GetSelectedCar();

            // Classes A and S double the multiplier; C, B and any other class keep 1.
            int upgradeAmount = 1;
            switch (selectedCar.carClass)
            {
                case "C":
                    upgradeAmount = 1;
                    break;
                case "B":
                    upgradeAmount = 1;
                    break;
                case "A":
                    upgradeAmount = 2;
                    break;
                case "S":
                    upgradeAmount = 2;
                    break;
                default:
                    break;
            }

            // Multiplier is (level - 1) * class amount * 3. A class A car at level 3 shows (3 - 1)
            // * 2 * 3 = "12x", and any car at level 1 shows "0x".
            txtupgradeNow.text = ((upgrade.upgradeLevel) - 1) * upgradeAmount * 3 + "x";
        }

        else if (upgrade.isUpgraded)
        {
            onlySilver.gameObject.SetActive(true);
            txtSilverUpCost.text = upgrade.silverCost.ToString();
            // Commas in the stored description become line breaks, and the level label shows the
            // next level, upgradeLevel + 1.
            txtSilverDesc.SetPersianText(upgrade.description.Replace(",","\n"));
            txtSilverLevel.SetPersianText("سطح " + (upgrade.upgradeLevel + 1));
        }
         
            
    }

    public void SetUpgradeAmount(Car car, bool loadUpgrades = true)
    {

        if(carPower != null)
            carPower.text = car.GetCarPower().ToString("F0");

        //km/h
        speedAmount.text = (car.maxSpeed * 3.6f).ToString("F0") + "  K m h";
        accelarationAmount.text = car.accelerationTime.ToString("F1") + "  S";
        steeringAmount.text = (car.steering / 1000f).ToString("F2") + "  G";
        brakeAmount.text = car.brakeDistance.ToString("F1") + "  M";
        
        // Each bar divides by a fixed scale: speed over 111.11 (400 km/h after the 3.6 factor), 20
        // minus acceleration time over 18, steering over 1000, and 60 minus brake distance over
        // 40. A 2 s acceleration time gives 18 / 18, a full bar, so shorter times draw longer
        // bars.
        speedAmountBar.sizeDelta = GetBarWidth(car.maxSpeed, 111.11f);
        float brakeAccelarationMaxValue = 18;
        accelarationAmountBar.sizeDelta = GetBarWidth(20f - car.accelerationTime, brakeAccelarationMaxValue);
        steeringAmountBar.sizeDelta = GetBarWidth(car.steering, 1000);
        float brakeMaxValue = 40;
        brakeAmountBar.sizeDelta = GetBarWidth(60f - car.brakeDistance, brakeMaxValue);

        if (loadUpgrades)
        {
            // One temporary Upgrade component is reused for every database row. Each LoadUpgrade
            // replaces its fields before that row's max bar is drawn, and the component is
            // destroyed afterwards.
            Upgrade upgrade = gameObject.AddComponent<Upgrade>();

            ArrayList upgradeList = ExecDbQuery.GetCarUpgrades(car.GetId());

            foreach (ArrayList upgradeItem in upgradeList)
            {
                upgrade.LoadUpgrade(upgradeItem);

                SetMaxUpgradeValue(upgrade);
            }

            Destroy(upgrade);
        }
    }

    /// <summary>
    /// Linear map without clamping. With minBarWidth 10 and maxBarWidth 310, half the scale gives
    /// 160; values above the scale or below zero overshoot the range.
    /// </summary>
    Vector2 GetBarWidth(float value, float maxValue)
    {
        return new Vector2((value / maxValue) * (maxBarWidth - minBarWidth) + minBarWidth, barHeight);
    }

    /// <summary>
    /// Same mapping as GetBarWidth, but 7 units shorter and with a fixed height of 28 instead of
    /// barHeight.
    /// </summary>
    Vector2 GetMaxBarWidth(float value,float maxValue)
    {
        return new Vector2((value / maxValue) * (maxBarWidth - minBarWidth) + minBarWidth - 7, 28);
    }

    /// <summary>
    /// Projects the stat after all remaining levels, maxLevel minus upgradeLevel, and sizes that
    /// stat's max bar with the same scales as SetUpgradeAmount.
    /// </summary>
    public void SetMaxUpgradeValue(Upgrade upgrade)
    {
        Car car = SharedMenuData.GetSelectedCar();

        int level = (upgrade.maxLevel - upgrade.upgradeLevel);

        switch (upgrade.type)
        {
            case Upgrade.UpgradeType.maxSpeed:
                // upgradeAmount is divided by 3.6 to match maxSpeed's units; 3 remaining levels of
                // 10 add 30 / 3.6 ≈ 8.33.
                float speedAmount = (level * (float)upgrade.upgradeAmount) / 3.6f;
                maxSpeedBar.sizeDelta = GetMaxBarWidth(car.maxSpeed + speedAmount, 111.11f);
                break;
            case Upgrade.UpgradeType.accelaration:
                // The amount is added to the time before the 20 - t inversion, so a negative
                // displayUpgradeAmount lengthens the bar.
                float accelarationAmount = (level * upgrade.displayUpgradeAmount);
                float brakeAccelarationMaxValue = 18;
                maxAccelerationBar.sizeDelta = GetMaxBarWidth(20f - (car.accelerationTime + accelarationAmount), brakeAccelarationMaxValue);
                break;
            case Upgrade.UpgradeType.steering:
                float steeringAmount = (level * (float)upgrade.upgradeAmount);
                maxSteeringBar.sizeDelta = GetMaxBarWidth(car.steering + steeringAmount, 1000);
                break;
            case Upgrade.UpgradeType.maxBrake:
                // Reuses the acceleration locals for the brake stat, applying the amount inside 60
                // - distance with a scale of 40.
                accelarationAmount = (level * upgrade.displayUpgradeAmount);
                brakeAccelarationMaxValue = 40;
                maxBrakeBar.sizeDelta = GetMaxBarWidth(60f - (car.brakeDistance + accelarationAmount), brakeAccelarationMaxValue);
                break;
            default:
                break;
        }
    }
}
