/*
 * Fills a profile screen with the player's name, picture and lifetime statistics read from shared
 * static values, then plays its open animation. All text is written once in Awake through SetMenu,
 * before Start fires the open trigger; SetMenu is public, so other code can call it again to
 * refresh the fields. Counts use N0 grouping, distances and speeds use two decimals with a unit,
 * and durations go through SecondsToTimeText. Back and CloseMenu go through the top menu buttons,
 * while CloseWindow plays the close animation, hands the top-menu name back to the main menu and
 * unloads the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ProfileMenu : BaseMenu
{
    /// <summary>
    /// Reassigned by each Awake, so it holds the most recently created profile menu.
    /// </summary>
    public static ProfileMenu instance;

    public Animator menuAnim;

    public GameObject editProfileWindow;

    public Image profilePicture;

    public Text txtUserName, txtUserId;

    [Header("Genral Info")]
    public Text txtTotalOwnedCar;
    public Text txtTotalSilverCoin, txtTotalGoldCoin, txtTotalKeys;

    [Header("Near Miss Info")]
    public Text txtTotalNearMiss, txtMaxNearMiss;
    public Text txtTotalConNearMiss, txtMaxConNearMiss;
    public Text txtTotalDoubleNearMiss;

    [Header("High Speed Info")]
    public Text txtTotalHSTime, txtMaxHSTime;
    public Text txtTotalHSDistance, txtMaxHSDistance;
    public Text txtMaxHSValue;

    [Header("Opposite Line Info")]
    public Text txtTotalOLTime, txtMaxOLTime;
    public Text txtTotalOLDistance, txtMaxOLDistance;
    public Text txtMaxSpeedInOL;

    [Header("One Way Info")]
    public Text txtTotalOWPlayNumber;
    public Text txtTotalOWScore, txtMaxOWScore;
    public Text txtTotalOWTime, txtMaxOWTime;
    public Text txtTotalOWDistance, txtMaxOWDistance;

    [Header("Two Way Info")]
    public Text txtTotalTWPlayNumber;
    public Text txtTotalTWScore, txtMaxTWScore;
    public Text txtTotalTWTime, txtMaxTWTime;
    public Text txtTotalTWDistance, txtMaxTWDistance;

    [Header("Time Trail_OneWay Info")]
    public Text txtTotalTT_OW_PlayNumber;
    public Text txtTotalTT_OW_Score, txtMaxTT_OW_Score;
    public Text txtTotalTT_OW_Time, txtMaxTT_OW_Time;
    public Text txtTotalTT_OW_Distance, txtMaxTT_OW_Distance;

    [Header("Time Trail_TwoWay Info")]
    public Text txtTotalTT_TW_PlayNumber;
    public Text txtTotalTT_TW_Score, txtMaxTT_TW_Score;
    public Text txtTotalTT_TW_Time, txtMaxTT_TW_Time;
    public Text txtTotalTT_TW_Distance, txtMaxTT_TW_Distance;

    void Awake()
    {
        instance = this;
        // Running SetMenu in Awake fills every field before the first frame and before Start
        // triggers the open animation.
        SetMenuName("ProfileMenu", false);

        SetMenu();
    }

    public void SetMenu()
    {
        // Logs the stored picture name, which the next line matches against the name of each
        // profile picture asset.
        Debug.Log("Profile: " + StaticValues.profilePictureName);
        // FirstOrDefault returns null when no picture matches the stored name; the picture is then
        // left empty.
        profilePicture.sprite = SharedMenuData.rm.profilePictures.Where(s => s.name == StaticValues.profilePictureName).FirstOrDefault()?.GetAsset<Sprite>();
        txtUserName.text = StaticValues.username;
        txtUserId.text = StaticValues.userStringId;

        // general info
        var owned_cars = SharedMenuData.cars;
        // The owned-car count comes from a database query, not from the shared car list.
        int ownedCarNo = ExecDbQuery.GetOwnedCarNumber();
        txtTotalOwnedCar.text = ownedCarNo.ToString();
        // Lifetime totals are the current balance plus the amount spent, each cast to int first;
        // for example 1,200 held and 300 spent shows 1,500, with the group separator taken from
        // the current culture.
        txtTotalSilverCoin.text = ((int)StaticValues.silverCoinNo + (int)StaticValues.totalSpendedSilverCoin).ToString("N0");
        txtTotalGoldCoin.text = ((int)StaticValues.goldCoinNo + (int)StaticValues.totalSpendedGoldCoin).ToString("N0");
        txtTotalKeys.text = ((int)StaticValues.keyNumber + (int)StaticValues.totalSpendedKey).ToString("N0");

        // near miss info
        txtTotalNearMiss.text = (StaticValues.totalNearMiss).ToString("N0");
        txtMaxNearMiss.text = StaticValues.maxNearMiss.ToString("N0");
        txtTotalConNearMiss.text = StaticValues.totalContinuousNearMiss.ToString("N0");
        txtMaxConNearMiss.text = StaticValues.maxContinuousNearMiss.ToString("N0");
        txtTotalDoubleNearMiss.text = StaticValues.totalDoubleNearMiss.ToString("N0");

        // high speed info
        txtTotalHSTime.text = SecondsToTimeText(StaticValues.totalHighSpeedTime);
        txtMaxHSTime.text = SecondsToTimeText(StaticValues.maxHighSpeedTime);
        // F2 always shows two decimals, so 3.456 becomes 3.46 KM, with the decimal separator taken
        // from the current culture.
        txtTotalHSDistance.text = StaticValues.totalHighSpeedDistance.ToString("F2") + " KM";
        txtMaxHSDistance.text = StaticValues.maxHighSpeedDistance.ToString("F2") + " KM";
        txtMaxHSValue.text = StaticValues.maxHighSpeedValue.ToString("F2") + " KM/H";

        // opposite speed info
        txtTotalOLTime.text = SecondsToTimeText(StaticValues.totalOppositeLineTime);
        txtMaxOLTime.text = SecondsToTimeText(StaticValues.maxOppositeLineTime);
        txtTotalOLDistance.text = StaticValues.totalOppositeLineDistance.ToString("F2") + " KM";
        txtMaxOLDistance.text = StaticValues.maxOppositeLineDistance.ToString("F2") + " KM";
        txtMaxSpeedInOL.text = StaticValues.maxHighSpeedInOppositeLine.ToString("F2") + " KM/H";

        // one way mode
        txtTotalOWPlayNumber.text = StaticValues.endlessScore.oneWay.totalPlay.ToString("N0");
        txtMaxOWScore.text = StaticValues.endlessScore.oneWay.maxScore.ToString("N0");
        txtTotalOWTime.text = SecondsToTimeText(StaticValues.endlessScore.oneWay.totalTime);
        txtMaxOWTime.text = SecondsToTimeText(StaticValues.endlessScore.oneWay.maxTime);
        txtTotalOWDistance.text = StaticValues.endlessScore.oneWay.totalDistance.ToString("F2") + " KM";
        txtMaxOWDistance.text = StaticValues.endlessScore.oneWay.maxDistance.ToString("F2") + " KM";

        // two way mode
        txtTotalTWPlayNumber.text = StaticValues.endlessScore.twoWay.totalPlay.ToString("N0");
        txtMaxTWScore.text = StaticValues.endlessScore.twoWay.maxScore.ToString("N0");
        txtTotalTWTime.text = SecondsToTimeText(StaticValues.endlessScore.twoWay.totalTime);
        txtMaxTWTime.text = SecondsToTimeText(StaticValues.endlessScore.twoWay.maxTime);
        txtTotalTWDistance.text = StaticValues.endlessScore.twoWay.totalDistance.ToString("F2") + " KM";
        txtMaxTWDistance.text = StaticValues.endlessScore.twoWay.maxDistance.ToString("F2") + " KM";

        //time trail one way mode
        txtTotalTT_OW_PlayNumber.text = StaticValues.timeTrailScore.oneWay.totalPlay.ToString("N0");
        txtMaxTT_OW_Score.text = StaticValues.timeTrailScore.oneWay.maxScore.ToString("N0");
        txtTotalTT_OW_Time.text = SecondsToTimeText(StaticValues.timeTrailScore.oneWay.totalTime);
        txtMaxTT_OW_Time.text = SecondsToTimeText(StaticValues.timeTrailScore.oneWay.maxTime);
        txtTotalTT_OW_Distance.text = StaticValues.timeTrailScore.oneWay.totalDistance.ToString("F2") + " KM";
        txtMaxTT_OW_Distance.text = StaticValues.timeTrailScore.oneWay.maxDistance.ToString("F2") + " KM";

        //time trail two way mode
        txtTotalTT_TW_PlayNumber.text = StaticValues.timeTrailScore.twoWay.totalPlay.ToString("N0");
        txtMaxTT_TW_Score.text = StaticValues.timeTrailScore.twoWay.maxScore.ToString("N0");
        txtTotalTT_TW_Time.text = SecondsToTimeText(StaticValues.timeTrailScore.twoWay.totalTime);
        txtMaxTT_TW_Time.text = SecondsToTimeText(StaticValues.timeTrailScore.twoWay.maxTime);
        txtTotalTT_TW_Distance.text = StaticValues.timeTrailScore.twoWay.totalDistance.ToString("F2") + " KM";
        txtMaxTT_TW_Distance.text = StaticValues.timeTrailScore.twoWay.maxDistance.ToString("F2") + " KM";
    }

    /// <summary>
    /// Formats seconds as hh:mm:ss; whole days count as hours, so 90,061 seconds (1 day 1 h 1 min
    /// 1 s) shows "25:01:01".
    /// </summary>
    string SecondsToTimeText(float secondValue)
    {
        TimeSpan t = TimeSpan.FromSeconds(secondValue);
        // Casting TotalHours truncates toward zero and the 00 format only pads, so 100 hours shows
        // all three digits.
        return ((int)t.TotalHours).ToString("00") + ":" + t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");
    }

    void Start()
    {
        menuAnim.SetTrigger("open");
    }

    public void btnEditProfile_Click()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.3f);
        GameManager.soundManager.PlayClick1();
        // Each click creates a fresh copy of the edit window prefab.
        Instantiate(editProfileWindow);
    }

    public override void CloseMenu()
    {
        // Closing is routed through the back button handler, so both paths behave the same.
        btnBack_Click();
    }

    public void CloseWindow()
    {
        StartCoroutine(CloseMenuHandler());
    }

    IEnumerator CloseMenuHandler()
    {
        // The top-menu name is handed back to the main menu before the animation wait, and the
        // scene is unloaded only after the 0.15 s close delay, which is measured in scaled time.
        SharedMenuData.topMenuName = "MainMenu";

        menuAnim.SetTrigger("close");
        yield return new WaitForSeconds(.15f);

        SceneManagerPro.UnloadScene("ProfileMenu");
    }

    public void btnBack_Click()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);

        // Without a top menu button bar nothing happens, and the menu stays open.
        if (SharedMenuData.topMenu_Buttons != null)
        {
            SharedMenuData.topMenu_Buttons.btnProfile_Click(false);
        }
    }
}
