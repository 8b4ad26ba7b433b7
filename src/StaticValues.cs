/*
 * Holds the game's global state as static members: player settings, currencies, level and XP, the
 * current match setup, and lifetime and per-day driving statistics. LoadData reads every stored
 * key/value row, decrypts both parts and routes each short key code to its field. The Set methods
 * and UpdatePlayerProfile change a field and write the same key code back through ExecDbQuery, so
 * the codes in LoadData's switch and in the writers must stay in sync. UpdatePlayerProfile reloads
 * from storage, folds one finished run into the totals and maxima, sends most changes as one batch
 * and then asks for a cloud save.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// All data members are static, so every scene and menu reads the same values, and fields keep
/// their initializers until LoadData has applied the stored rows.
/// </summary>
public class StaticValues {
	/// <summary>
	/// The three sound toggles start at the enum's default value and are replaced by keys a2, a3
	/// and a4 on load.
	/// </summary>
	public static Setting.onOrOff musicOn;
	public static Setting.onOrOff carSound;
	public static Setting.onOrOff enviromentSound;
	/// <summary>
	/// Initial values; LoadData replaces them when key a1 (graphics) or m3 (control type) is
	/// stored.
	/// </summary>
	public static Setting.GraphicLevel graphicLevel = Setting.GraphicLevel.high;
	public static Setting.ControlType controlType = Setting.ControlType.touch;
	/// <summary>
	/// Currency balances have private setters, so code outside this class can change them only
	/// through SetSilverCoinNumber, SetGoldCoinNumber and SetKeyNumber, which also persist keys b7,
	/// b12 and b10 and track spending. ObscuredInt converts implicitly to and from int, as the
	/// assignments in LoadData show.
	/// </summary>
	public static ObscuredInt silverCoinNo { get; private set; }
	public static ObscuredInt goldCoinNo { get; private set; }
	public static ObscuredInt keyNumber {get; private set;}
	/// <summary>
	/// Indexed by GetGameModeName with (int)mode - 1, so entry 0 pairs with career and the six
	/// entries line up with career through tutorial in GameMode order; reordering either the array
	/// or the enum changes which label a mode gets.
	/// </summary>
	public static string[] persianGameModeName = { "مرحله ای", "بی پایان", "زمان دار", "تفریحی", "روزانه", "آموزشی" };
	/// <summary>
	/// Indexed directly by GameModeDirection: entry 0 for oneWay, entry 1 for twoWay.
	/// </summary>
	public static string[] persianGameModeDirectionName = { "یک طرفه", "دو طرفه" };
	/// <summary>
	/// Current scene selection; GetSceneName joins the names of these three enum values with
	/// hyphens.
	/// </summary>
	public static SceneLoading.Map mapName;
	public static SceneLoading.Light light;
	public static SceneLoading.Weather weather;
	/// <summary>
	/// Current match setup; UpdatePlayerProfile and GetLastMaxRecord read these two to choose which
	/// score bucket to update or report.
	/// </summary>
	public static GameModeDirection gameModeDirection;
	public static GameMode gameMode = GameMode.endless;
	public static bool isGameRunning = false;
	/// <summary>
	/// Set true at the end of LoadData, after the daily reset has run; a parse exception during
	/// loading leaves it unchanged.
	/// </summary>
	public static bool inited = false;
	/// <summary>
	/// Min and max pairs bound acceleration, steering and braking; maxSpeed has no matching
	/// minimum.
	/// </summary>
	public const float maxSpeed = 111.11f;
	public const int maxAcceleration = 20;
	public const int minAcceleration = 2;
	/// <summary>
	/// Besides steering, this constant (1000) is the XP-per-level factor in IncreaseXpNumber, so
	/// changing it also changes how much XP each level needs.
	/// </summary>
	public const int maxSteering = 1000;
	public const int minSteering = 150;
	public const int maxBrake = 60;
	public const int minBrake = 20;
    
    /// <summary>
    /// Progress counters loaded from keys l and m5; unlike the balances they have public setters.
    /// </summary>
    public static ObscuredInt missionNumber = 1;
	public static ObscuredInt careerNumber = 0;
	/// <summary>
	/// Loaded from key m4 with DateTime.Parse; serverGetGiftTime comes from m1.
	/// </summary>
	public static DateTime giftTime;
	public static bool serverGetGiftTime = true;

	/// <summary>
	/// Last-seen markers loaded from keys m6 to m9 and m18; no method in this class writes them
	/// back.
	/// </summary>
	public static int lastCarUnlockNotif;
	public static int lastGameModeUnlockNotif;
	public static int lastMapUnlockNotif;
	public static int lastTileSnapping;
	public static int lastCompletedTutorialPack;
	public static int playerCarGrade = 0;

	public static string aspectRatio;
	public static string baseUrl = "http://game-server.example/traffic/main.php";
	public static bool baseUrlSetted = true;
	public static string storeName = "CafeBazaar";
	public static bool newPrizeArrived = false;
	public static bool storeOffed = false;
	public static string assetBundleHash;
	public static ObscuredInt coinPrize = 0;
	public static ObscuredInt keyPrize = 0;
	public static ObscuredInt primaryKeyPrize = 0;
	public static int currentVersion = 1;
	public static int onlineVersion = 1;
	public static string currentBuildVersion = "1.1.6";
	public static int notificationVersion = 1;
	public static string platform = "android";
	public static int bestRecordSeasonId = 0;
	public static bool IOcompleted = false;
	public static int showHappy = 0;
	public static int lastGoogleSync = 0;
	public static string playerDetails;
	public static bool notificationRecieved = false;
	public static string notificationString = string.Empty;
	public static string splashScreenName = "none";
	public static string defaultActiveMenu = "mainMenu";
	public static bool appReviewed = false;
	public static int lastReviewCheck = 0;
	public static bool telegramPrize = false;
	public static bool instagramPrize = false;
	public static bool secondGearPrize = false;
	public static bool tutorialCompleted = false;

    public static bool isVideoAvailable = false;

    /// <summary>
    /// Starts at a fixed old date so that, when key n1 has never been stored, the first
    /// SetTodayParams sees a different calendar day and zeroes the daily maxima.
    /// UpdatePlayerProfile sets it to the current unbiased time and stores it as n1.
    /// </summary>
    public static DateTime lastTodayAnalyticDate = Convert.ToDateTime("2000-01-01 00:00:00");
    public static string username = string.Empty;
    public static string password;
    public static string userId;
    public static string userStringId;
    public static string profilePictureName = "none";
    /// <summary>
    /// Loaded from b4; level and xp come from b5 and b6 and are rewritten by SetLevelNumber and
    /// IncreaseXpNumber.
    /// </summary>
    public static ObscuredBool blocked = false;
    public static ObscuredInt level = 1;
    public static ObscuredInt xp = 0;
    /// <summary>
    /// Running sums of currency spent: the coin and key setters add the drop in balance whenever a
    /// balance is lowered with tracking on, and store these as b8, b13 and b11.
    /// </summary>
    public static ObscuredInt totalSpendedSilverCoin;
    public static ObscuredInt totalSpendedGoldCoin;
    public static ObscuredInt totalSpendedKey;

    public static int maxDailyBonusCoin = 0;
    public static int totalDailyBonusPlay = 0;
    public static int totalDailyBonusCoin = 0;
    public static int selectedDailyBonusIndex = 0;

    /// <summary>
    /// Lifetime statistics come in total/max pairs: UpdatePlayerProfile adds each run's amount to
    /// the total and replaces the max when the run's value is larger. Each pair maps to a pair of
    /// key codes in LoadData, here f1 and f2.
    /// </summary>
    public static int totalNearMiss = 0;
    public static int maxNearMiss = 0;

    public static int totalContinuousNearMiss = 0;
    public static int maxContinuousNearMiss = 0;

    public static int totalDoubleNearMiss = 0;
    public static int maxDoubleNearMiss = 0;

    public static float totalHighSpeedTime = 0f;
    public static float maxHighSpeedTime = 0f;

    public static float totalHighSpeedDistance = 0f;
    public static float maxHighSpeedDistance = 0f;

    public static float maxHighSpeedValue = 0f;

    public static float totalOppositeLineTime = 0f;
    public static float maxOppositeLineTime = 0f;

    public static float totalOppositeLineDistance = 0f;
    public static float maxOppositeLineDistance = 0f;

    public static float maxHighSpeedInOppositeLine = 0f;

    public static int totalBrakeNumber = 0;
    public static int maxBrakeNumber = 0;

    public static float totalBrakeTime = 0f;
    public static float maxBrakeTime = 0f;

    public static float totalBrakeDistance = 0f;
    public static float maxBrakeDistance = 0f;

    public static int totalNitroNumber = 0;
    public static int maxNitroNumber = 0;

    public static float totalNitroTime = 0f;
    public static float maxNitroTime = 0f;

    public static float totalNitroDistance = 0f;
    public static float maxNitroDistance = 0f;

    public static int totalHornNumber = 0;
    public static int maxHornNumber = 0;

    public static float totalHornTime = 0f;
    public static float maxHornTime = 0f;

    public static float totalHornDistance = 0f;
    public static float maxHornDistance = 0f;

    /// <summary>
    /// Daily maxima, zeroed by SetTodayParams when the day changes and raised by
    /// UpdatePlayerProfile; maxTodayDistance is also the starting value in GetMaxDistance.
    /// </summary>
    public static float maxTodayDistance = 0f;
    public static int maxTodayNearMiss = 0;

    /// <summary>
    /// Spending breakdowns with private setters; apart from LoadData they change only through their
    /// Set methods, which persist keys m10, m16, m11, m12 and m17.
    /// </summary>
    public static int totalSilverCoinForBuyCar { get; private set; }
    public static int totalGoldCoinForBuyCar { get; private set; }
    public static int totalCoinForUpgradeCar { get; private set; }
    public static int totalSilverCoinForCustomizeCar { get; private set; }
    public static int totalGoldCoinForCustomizeCar { get; private set; }
    /// <summary>
    /// Career runs keep no per-direction bucket; their play time accumulates here as key n8 and is
    /// added in GetTotalGamingTime.
    /// </summary>
    public static float totalCareerPlayTime = 0f;

    /// <summary>
    /// Statistics for one game mode in one direction. Totals are sums over runs, max fields hold
    /// the best single run, and maxTodayScore holds the best score since the last daily reset; it
    /// has no initializer and so starts at 0.
    /// </summary>
    public class GameModeDirectionScore
    {
        public int totalPlay = 0;
        public int totalScore = 0;
        public int maxScore = 0;

        public float totalTime = 0f;
        public float maxTime = 0f;

        public float totalDistance = 0f;
        public float maxDistance = 0;

        public int maxTodayScore;
    }

    /// <summary>
    /// Pairs the one-way and two-way statistics of a mode and combines them: play counts and times
    /// are summed, while distance takes the larger of the two maxima.
    /// </summary>
    public class GameModeScore
    {
        public GameModeDirectionScore oneWay = new GameModeDirectionScore();
        public GameModeDirectionScore twoWay = new GameModeDirectionScore();

        public int GetTotalPlayNumber()
        {
            return oneWay.totalPlay + twoWay.totalPlay;
        }

        public float GetTotalPlayTime()
        {
            return oneWay.totalTime + twoWay.totalTime;
        }

        /// <summary>
        /// Returns the larger direction maximum; when both are equal the twoWay value is returned,
        /// which is the same number.
        /// </summary>
        public float GetMaxDistance()
        {
            if (oneWay.maxDistance > twoWay.maxDistance)
                return oneWay.maxDistance;
            else
            return twoWay.maxDistance;
        }
    }

    /// <summary>
    /// One bucket per scored mode. Career, free ride, tutorial and random have none, so
    /// UpdatePlayerProfile records only the shared statistics for them, plus play time for career.
    /// </summary>
    public static GameModeScore endlessScore = new GameModeScore();
    public static GameModeScore timeTrailScore = new GameModeScore();
    public static GameModeScore dailyBonusScore = new GameModeScore();

    /// <summary>
    /// The numeric values index persianGameModeDirectionName, so their order matters.
    /// </summary>
    public enum GameModeDirection
    {
        oneWay,
        twoWay
    }

    /// <summary>
    /// Numeric order matters: GetRandomGameMode draws from the middle of this range and
    /// GetGameModeName subtracts one to index its label array, so inserting or moving a value
    /// changes both.
    /// </summary>
    public enum GameMode
    {
        random,
        career,
        endless,
        timeTrail,
        freeRide,
        dailyBonus,
        tutorial
    }

    /// <summary>
    /// Joins the three enum names with hyphens, e.g. values named A, B and C give "A-B-C", so
    /// renaming an enum value changes the produced name.
    /// </summary>
    public static string GetSceneName()
    {
        return mapName.ToString() + "-" + light.ToString() + "-" + weather.ToString();
    }  

    /// <summary>
    /// Sums plays of the three bucketed modes; career runs are not counted because they keep no
    /// play count.
    /// </summary>
    public static int GetTotalPlayNumber()
    {
        return endlessScore.GetTotalPlayNumber() + timeTrailScore.GetTotalPlayNumber() + dailyBonusScore.GetTotalPlayNumber();
    }

    /// <summary>
    /// Unlike GetTotalPlayNumber this includes career, through totalCareerPlayTime.
    /// </summary>
    public static float GetTotalGamingTime()
    {
        return endlessScore.GetTotalPlayTime() + timeTrailScore.GetTotalPlayTime() + dailyBonusScore.GetTotalPlayTime() + totalCareerPlayTime;
    }

    /// <summary>
    /// Starts from today's best and keeps the larger of it and the endless and time-trail maxima;
    /// daily-bonus distances are not compared. The result is scaled by 1000: today 0.8, endless max
    /// 3.1 and time-trail max 1.2 give 3100.
    /// </summary>
    public static float GetMaxDistance()
    {
        float maxDistance = maxTodayDistance;
        if (endlessScore.GetMaxDistance() > maxDistance) maxDistance = endlessScore.GetMaxDistance();
        if (timeTrailScore.GetMaxDistance() > maxDistance) maxDistance = timeTrailScore.GetMaxDistance();

        maxDistance = maxDistance * 1000;   

        return maxDistance;
    }

    /// <summary>
    /// Same scaling by 1000 as GetMaxDistance, applied to today's best alone.
    /// </summary>
    public static float GetMaxTodayDistance()
    {
        return maxTodayDistance * 1000; 
    }

    static Dictionary<string, int> abd;

    /// <summary>
    /// Reads every stored option row and assigns it to its field. Each row holds an encrypted key
    /// at index 0 and an encrypted value at index 1; both are decrypted before the key selects a
    /// case. Unknown keys fall to the default case and are skipped, and a key seen twice keeps its
    /// last value. The Parse calls throw on text they cannot read, which stops the loop with
    /// earlier rows already applied and inited not set. Other methods here call it to refresh
    /// memory from storage before changing values.
    /// </summary>
    public static void LoadData()
    {
        // The foreach casts each element of the result to an ArrayList row.
        ArrayList gameOptions = ExecDbQuery.LoadStaticValuesData();
        foreach (ArrayList gameOption in gameOptions)
        {
            string key = Security.Decrypt(gameOption[0].ToString());

            string value = Security.Decrypt(gameOption[1].ToString());

            // Key codes are grouped by letter: a for settings and app state, b for account and
            // currency, c and d for endless one-way and two-way, e for time trail (e1 to e16) and
            // daily bonus (e20 to e36), f near misses, g high speed, h opposite lane, i brake, j
            // nitro, k horn, l mission, m progress and spending, n daily values and career time, o
            // player details.
            switch (key)
            {
                case "a1":
                    // Enum.Parse accepts an enum name, matched case-sensitively, or a numeric
                    // value.
                    graphicLevel = (Setting.GraphicLevel)Enum.Parse(typeof(Setting.GraphicLevel), value);
                    break;
                case "a2":
                    musicOn = (Setting.onOrOff)Enum.Parse(typeof(Setting.onOrOff), value);
                    break;
                case "a3":
                    carSound = (Setting.onOrOff)Enum.Parse(typeof(Setting.onOrOff), value);
                    break;
                case "a4":
                    enviromentSound = (Setting.onOrOff)Enum.Parse(typeof(Setting.onOrOff), value);
                    break;
                case "a5":
                    appReviewed = Boolean.Parse(value);
                    break;
                case "a6":
                    lastGoogleSync = int.Parse(value);
                    break;
                case "a8":
                    splashScreenName = value;
                    break;
                case "b1":
                    username = value;
                    break;
                case "b2":
                    userId = value;
                    break;
                case "b3":
                    profilePictureName = value;
                    break;
                case "b4":
                    blocked = Boolean.Parse(value);
                    break;
                case "b5":
                    level = int.Parse(value);
                    break;
                case "b6":
                    xp = int.Parse(value);
                    break;
                case "b7":
                    // Assigned through the private setter; loading records no spending, unlike
                    // SetSilverCoinNumber.
                    silverCoinNo = int.Parse(value);
                    break;
                case "b8":
                    totalSpendedSilverCoin = int.Parse(value);
                    break;
                case "b9":
                    userStringId = value;
                    break;
                case "b10":
                    keyNumber = int.Parse(value);
                    break;
                case "b11":
                    totalSpendedKey = int.Parse(value);
                    break;
                case "b12":
                    goldCoinNo = int.Parse(value);
                    break;
                case "b13":
                    totalSpendedGoldCoin = int.Parse(value);
                    break;

                // Seven codes per bucket in a fixed order: plays, total score, max score, total
                // time, max time, total distance, max distance. The time-trail and daily-bonus
                // buckets continue in the e range, starting at e1, e10, e20 and e30.
                case "c1":
                    endlessScore.oneWay.totalPlay = int.Parse(value);
                    break;
                case "c2":
                    endlessScore.oneWay.totalScore = int.Parse(value);
                    break;
                case "c3":
                    endlessScore.oneWay.maxScore = int.Parse(value);
                    break;
                case "c4":
                    endlessScore.oneWay.totalTime = float.Parse(value);
                    break;
                case "c5":
                    endlessScore.oneWay.maxTime = float.Parse(value);
                    break;
                case "c6":
                    endlessScore.oneWay.totalDistance = float.Parse(value);
                    break;
                case "c7":
                    endlessScore.oneWay.maxDistance = float.Parse(value);
                    break;

                case "d1":
                    endlessScore.twoWay.totalPlay = int.Parse(value);
                    break;
                case "d2":
                    endlessScore.twoWay.totalScore = int.Parse(value);
                    break;
                case "d3":
                    endlessScore.twoWay.maxScore = int.Parse(value);
                    break;
                case "d4":
                    endlessScore.twoWay.totalTime = float.Parse(value);
                    break;
                case "d5":
                    endlessScore.twoWay.maxTime = float.Parse(value);
                    break;
                case "d6":
                    endlessScore.twoWay.totalDistance = float.Parse(value);
                    break;
                case "d7":
                    endlessScore.twoWay.maxDistance = float.Parse(value);
                    break;

                case "e1":
                    timeTrailScore.oneWay.totalPlay = int.Parse(value);
                    break;
                case "e2":
                    timeTrailScore.oneWay.totalScore = int.Parse(value);
                    break;
                case "e3":
                    timeTrailScore.oneWay.maxScore = int.Parse(value);
                    break;
                case "e4":
                    timeTrailScore.oneWay.totalTime = float.Parse(value);
                    break;
                case "e5":
                    timeTrailScore.oneWay.maxTime =float.Parse(value);
                    break;
                case "e6":
                    timeTrailScore.oneWay.totalDistance = float.Parse(value);
                    break;
                case "e7":
                    timeTrailScore.oneWay.maxDistance = float.Parse(value);
                    break;

                case "e10":
                    timeTrailScore.twoWay.totalPlay = int.Parse(value);
                    break;
                case "e11":
                    timeTrailScore.twoWay.totalScore = int.Parse(value);
                    break;
                case "e12":
                    timeTrailScore.twoWay.maxScore = int.Parse(value);
                    break;
                case "e13":
                    timeTrailScore.twoWay.totalTime = float.Parse(value);
                    break;
                case "e14":
                    timeTrailScore.twoWay.maxTime = float.Parse(value);
                    break;
                case "e15":
                    timeTrailScore.twoWay.totalDistance = float.Parse(value);
                    break;
                case "e16":
                    timeTrailScore.twoWay.maxDistance = float.Parse(value);
                    break;

                case "e20":
                    dailyBonusScore.oneWay.totalPlay = int.Parse(value);
                    break;
                case "e21":
                    dailyBonusScore.oneWay.totalScore = int.Parse(value);
                    break;
                case "e22":
                    dailyBonusScore.oneWay.maxScore = int.Parse(value);
                    break;
                case "e23":
                    dailyBonusScore.oneWay.totalTime = float.Parse(value);
                    break;
                case "e24":
                    dailyBonusScore.oneWay.maxTime = float.Parse(value);
                    break;
                case "e25":
                    dailyBonusScore.oneWay.totalDistance = float.Parse(value);
                    break;
                case "e26":
                    dailyBonusScore.oneWay.maxDistance = float.Parse(value);
                    break;

                case "e30":
                    dailyBonusScore.twoWay.totalPlay = int.Parse(value);
                    break;
                case "e31":
                    dailyBonusScore.twoWay.totalScore = int.Parse(value);
                    break;
                case "e32":
                    dailyBonusScore.twoWay.maxScore = int.Parse(value);
                    break;
                case "e33":
                    dailyBonusScore.twoWay.totalTime = float.Parse(value);
                    break;
                case "e34":
                    dailyBonusScore.twoWay.maxTime = float.Parse(value);
                    break;
                case "e35":
                    dailyBonusScore.twoWay.totalDistance = float.Parse(value);
                    break;
                case "e36":
                    dailyBonusScore.twoWay.maxDistance = float.Parse(value);
                    break;

                case "f1":
                    totalNearMiss = int.Parse(value);
                    break;
                case "f2":
                    maxNearMiss = int.Parse(value);
                    break;

                case "f3":
                    totalContinuousNearMiss = int.Parse(value);
                    break;
                case "f4":
                    maxContinuousNearMiss = int.Parse(value);
                    break;

                case "f5":
                    totalDoubleNearMiss = int.Parse(value);
                    break;
                case "f6":
                    maxDoubleNearMiss = int.Parse(value);
                    break;

                case "g1":
                    totalHighSpeedTime = float.Parse(value);
                    break;
                case "g2":
                    maxHighSpeedTime = float.Parse(value);
                    break;
                case "g3":
                    totalHighSpeedDistance = float.Parse(value);
                    break;
                case "g4":
                    maxHighSpeedDistance = float.Parse(value);
                    break;
                case "g5":
                    maxHighSpeedValue = float.Parse(value);
                    break;

                case "h1":
                    totalOppositeLineTime = float.Parse(value);
                    break;
                case "h2":
                    maxOppositeLineTime = float.Parse(value);
                    break;
                case "h3":
                    totalOppositeLineDistance = float.Parse(value);
                    break;
                case "h4":
                    maxOppositeLineDistance = float.Parse(value);
                    break;
                case "h5":
                    maxHighSpeedInOppositeLine = float.Parse(value);
                    break;

                case "i1":
                    totalBrakeNumber = int.Parse(value);
                    break;
                case "i2":
                    maxBrakeNumber = int.Parse(value);
                    break;
                case "i3":
                    totalBrakeTime = float.Parse(value);
                    break;
                case "i4":
                    maxBrakeTime = float.Parse(value);
                    break;
                case "i5":
                    totalBrakeDistance = float.Parse(value);
                    break;
                case "i6":
                    maxBrakeDistance = float.Parse(value);
                    break;

                case "j1":
                    totalNitroNumber = int.Parse(value);
                    break;
                case "j2":
                    maxNitroNumber = int.Parse(value);
                    break;
                case "j3":
                    totalNitroTime = float.Parse(value);
                    break;
                case "j4":
                    maxNitroTime = float.Parse(value);
                    break;
                case "j5":
                    totalNitroDistance = float.Parse(value);
                    break;
                case "j6":
                    maxNitroDistance = float.Parse(value);
                    break;

                case "k1":
                    totalHornNumber = int.Parse(value);
                    break;
                case "k2":
                    maxHornNumber = int.Parse(value);
                    break;
                case "k3":
                    totalHornTime = float.Parse(value);
                    break;
                case "k4":
                    maxHornTime = float.Parse(value);
                    break;
                case "k5":
                    totalHornDistance = float.Parse(value);
                    break;
                case "k6":
                    maxHornDistance = float.Parse(value);
                    break;

                case "l":
                    missionNumber = int.Parse(value);
                    break;
                case "m1":
                    serverGetGiftTime = Boolean.Parse(value);
                    break;              
                case "m2":
                    tutorialCompleted = Boolean.Parse(value.ToLower());
                    break;
                case "m3":
                    controlType = (Setting.ControlType)Enum.Parse(typeof(Setting.ControlType), value);
                    break;
                case "m4":
                    giftTime = DateTime.Parse(value);
                    break;
                case "m5":
                    careerNumber = int.Parse(value);
                    break;
                case "m6":
                    lastCarUnlockNotif = int.Parse(value);
                    break;
                case "m7":
                    lastGameModeUnlockNotif = int.Parse(value);
                    break;
                case "m8":
                    lastMapUnlockNotif = int.Parse(value);
                    break;
                case "m9":
                    lastTileSnapping = int.Parse(value);
                    break;
                case "m10":
                    totalSilverCoinForBuyCar = int.Parse(value);
                    break;
                case "m11":
                    totalCoinForUpgradeCar = int.Parse(value);
                    break;
                case "m12":
                    totalSilverCoinForCustomizeCar = int.Parse(value);
                    break;                
                case "m13":
                    telegramPrize = Boolean.Parse(value);
                    break;
                case "m14":
                    instagramPrize = Boolean.Parse(value);
                    break;
                case "m15":
                    secondGearPrize = Boolean.Parse(value);
                    break;
                case "m16":
                    totalGoldCoinForBuyCar = int.Parse(value);
                    break;
                case "m17":
                    totalGoldCoinForCustomizeCar = int.Parse(value);
                    break;
                case "m18":
                    lastCompletedTutorialPack = int.Parse(value);
                    break;
                case "m19":
                    assetBundleHash = value;
                    break;
                case "n1":
                    // DateTime.Parse uses the current culture, matching the culture of the
                    // ToString() that UpdatePlayerProfile uses to write this date.
                    lastTodayAnalyticDate = DateTime.Parse(value);
                    break;
                case "n2":
                    endlessScore.oneWay.maxTodayScore = int.Parse(value);
                    break;
                case "n3":
                    endlessScore.twoWay.maxTodayScore = int.Parse(value);
                    break;
                case "n4":
                    timeTrailScore.oneWay.maxTodayScore = int.Parse(value);
                    break;
                case "n5":
                    timeTrailScore.twoWay.maxTodayScore = int.Parse(value);
                    break;
                case "n6":
                    maxTodayDistance = float.Parse(value);
                    break;
                case "n7":
                    maxTodayNearMiss = int.Parse(value);
                    break;
                case "n8":
                    totalCareerPlayTime = float.Parse(value);
                    break;

                case "o":
                    playerDetails = value;
                    break;
                default:
                    break;
            }
        }       
        // Runs after all rows are applied, because it compares the loaded n1 date with today and
        // would otherwise test the default date.
        SetTodayParams();
        // Set only after the daily reset, so code that checks it sees today's maxima already
        // cleared.
        inited = true;
    }

    /// <summary>
    /// Zeroes the six per-day maxima in memory and storage when the stored date falls on another
    /// calendar day than UnbiasedTime's current time. It does not change lastTodayAnalyticDate, so
    /// on a new day every load repeats the reset until UpdatePlayerProfile stores today's date;
    /// before any run those repeats only rewrite zeros.
    /// </summary>
    private static void SetTodayParams()
    {
        // Compares dates only, so a run at 23:59 and a load at 00:01 count as different days.
        if (lastTodayAnalyticDate.Date != UnbiasedTime.Instance.Now().Date)
        {            
            endlessScore.oneWay.maxTodayScore = 0;
            // Each zero is written immediately with UpdateData rather than batched.
            UpdateData("n2", "0");
            
            endlessScore.twoWay.maxTodayScore = 0;
            UpdateData("n3", "0");
            
            timeTrailScore.oneWay.maxTodayScore = 0;
            UpdateData("n4", "0");
            
            timeTrailScore.twoWay.maxTodayScore = 0;
            UpdateData("n5", "0");

            maxTodayDistance = 0;
            UpdateData("n6", "0");

            maxTodayNearMiss = 0;
            UpdateData("n7", "0");
        }
    }

    /// <summary>
    /// Same as LoadData; IncreaseXpNumber calls it through this name.
    /// </summary>
    public static void LoadEssensialData()
    {        
        LoadData();
    }

    /// <summary>
    /// Alias of GetTotalGamingTime, so it includes career play time.
    /// </summary>
    public static float GetTotalPlayTime()
    {
        return GetTotalGamingTime();
    }

    /// <summary>
    /// Folds one finished run into the statistics. It reloads all values from storage, stamps
    /// today's date as n1, then updates the bucket for the current gameMode and gameModeDirection
    /// followed by the shared statistics. Totals and lifetime maxima are queued as requests and
    /// sent as one batch at the end; daily values and career time are written immediately with
    /// UpdateData. A cloud save follows the batch.
    /// </summary>
    public static void UpdatePlayerProfile(PlayerScore playerScore)
    {
        // Reloading means the increments below start from stored values, and on a new day the
        // daily maxima are cleared before this run can raise them.
        LoadData();
        // Written before any daily max is raised, so later loads today treat those maxima as
        // current and do not reset them.
        lastTodayAnalyticDate = UnbiasedTime.Instance.Now();
        UpdateData("n1", lastTodayAnalyticDate.ToString());

        // Collects update requests so the lifetime statistics reach storage in one BatchUpdateData
        // call.
        ArrayList requests = new ArrayList();
        
        if(gameMode == GameMode.endless)
        {
            if(gameModeDirection == GameModeDirection.oneWay)
            {
                endlessScore.oneWay.totalPlay += 1;
                requests.Add(ExecDbQuery.CreateUpdateRequest("c1", endlessScore.oneWay.totalPlay.ToString()));
                // The score is truncated to int before summing, e.g. 1234.7 adds 1234.
                endlessScore.oneWay.totalScore += (int)playerScore.score;
                requests.Add(ExecDbQuery.CreateUpdateRequest("c2", endlessScore.oneWay.totalScore.ToString()));
                // The comparisons use the untruncated score, so a run scoring 1234.7 against a
                // stored 1234 still passes and stores 1234 again.
                if (playerScore.score > endlessScore.oneWay.maxTodayScore)
                {
                    endlessScore.oneWay.maxTodayScore = (int)playerScore.score;
                    UpdateData("n2", endlessScore.oneWay.maxTodayScore.ToString());
                }
                if (playerScore.score > endlessScore.oneWay.maxScore)
                {
                    endlessScore.oneWay.maxScore = (int)playerScore.score;
                    requests.Add(ExecDbQuery.CreateUpdateRequest("c3", endlessScore.oneWay.maxScore.ToString()));
                }
                // Total time is sent on every run; max time only when this run lasted longer, e.g.
                // a stored max of 95 and a run of 120 store 120 as c5.
                endlessScore.oneWay.totalTime += playerScore.totalPlayTime;
                requests.Add(ExecDbQuery.CreateUpdateRequest("c4", endlessScore.oneWay.totalTime.ToString()));
                if (playerScore.totalPlayTime > endlessScore.oneWay.maxTime)
                {
                    endlessScore.oneWay.maxTime = playerScore.totalPlayTime;
                    requests.Add(ExecDbQuery.CreateUpdateRequest("c5", endlessScore.oneWay.maxTime.ToString()));
                }
                // Distance is cast to float before it is added and compared.
                endlessScore.oneWay.totalDistance += (float)playerScore.totalDistance;
                requests.Add(ExecDbQuery.CreateUpdateRequest("c6", endlessScore.oneWay.totalDistance.ToString()));
                if (playerScore.totalDistance > endlessScore.oneWay.maxDistance)
                {
                    endlessScore.oneWay.maxDistance = (float)playerScore.totalDistance;
                    requests.Add(ExecDbQuery.CreateUpdateRequest("c7", endlessScore.oneWay.maxDistance.ToString()));
                }
            }
            else if(gameModeDirection == GameModeDirection.twoWay)
            {
                // Same steps as the one-way branch, with codes d1 to d7 and n3 for today's best.
                endlessScore.twoWay.totalPlay += 1;
                requests.Add(ExecDbQuery.CreateUpdateRequest("d1", endlessScore.twoWay.totalPlay.ToString()));
                endlessScore.twoWay.totalScore += (int)playerScore.score;
                requests.Add(ExecDbQuery.CreateUpdateRequest("d2", endlessScore.twoWay.totalScore.ToString()));
                if (playerScore.score > endlessScore.twoWay.maxTodayScore)
                {
                    endlessScore.twoWay.maxTodayScore = (int)playerScore.score;
                    UpdateData("n3", endlessScore.twoWay.maxTodayScore.ToString());
                }
                if (playerScore.score > endlessScore.twoWay.maxScore)
                {
                    endlessScore.twoWay.maxScore = (int)playerScore.score;
                    requests.Add(ExecDbQuery.CreateUpdateRequest("d3", endlessScore.twoWay.maxScore.ToString()));
                }
                endlessScore.twoWay.totalTime += playerScore.totalPlayTime;
                requests.Add(ExecDbQuery.CreateUpdateRequest("d4", endlessScore.twoWay.totalTime.ToString()));
                if (playerScore.totalPlayTime > endlessScore.twoWay.maxTime)
                {
                    endlessScore.twoWay.maxTime = playerScore.totalPlayTime;
                    requests.Add(ExecDbQuery.CreateUpdateRequest("d5", endlessScore.twoWay.maxTime.ToString()));
                }
                endlessScore.twoWay.totalDistance += (float)playerScore.totalDistance;
                requests.Add(ExecDbQuery.CreateUpdateRequest("d6", endlessScore.twoWay.totalDistance.ToString()));
                if (playerScore.totalDistance > endlessScore.twoWay.maxDistance)
                {
                    endlessScore.twoWay.maxDistance = (float)playerScore.totalDistance;
                    requests.Add(ExecDbQuery.CreateUpdateRequest("d7", endlessScore.twoWay.maxDistance.ToString()));
                }
            }
        }
        else if(gameMode == GameMode.timeTrail)
        {
            // Time-trail buckets use e1 to e7 one-way and e10 to e16 two-way, with n4 and n5 for
            // today's best.
            if (gameModeDirection == GameModeDirection.oneWay)
            {
                timeTrailScore.oneWay.totalPlay += 1;
                requests.Add(ExecDbQuery.CreateUpdateRequest("e1", timeTrailScore.oneWay.totalPlay.ToString()));
                timeTrailScore.oneWay.totalScore += (int)playerScore.score;
                requests.Add(ExecDbQuery.CreateUpdateRequest("e2", timeTrailScore.oneWay.totalScore.ToString()));
                if (playerScore.score > timeTrailScore.oneWay.maxTodayScore)
                {
                    timeTrailScore.oneWay.maxTodayScore = (int)playerScore.score;
                    UpdateData("n4", timeTrailScore.oneWay.maxTodayScore.ToString());
                }
                if (playerScore.score > timeTrailScore.oneWay.maxScore)
                {
                    timeTrailScore.oneWay.maxScore = (int)playerScore.score;
                    requests.Add(ExecDbQuery.CreateUpdateRequest("e3", timeTrailScore.oneWay.maxScore.ToString()));
                }
                timeTrailScore.oneWay.totalTime += playerScore.totalPlayTime;
                requests.Add(ExecDbQuery.CreateUpdateRequest("e4", timeTrailScore.oneWay.totalTime.ToString()));
                if (playerScore.totalPlayTime > timeTrailScore.oneWay.maxTime)
                {
                    timeTrailScore.oneWay.maxTime = playerScore.totalPlayTime;
                    requests.Add(ExecDbQuery.CreateUpdateRequest("e5", timeTrailScore.oneWay.maxTime.ToString()));
                }
                timeTrailScore.oneWay.totalDistance += (float)playerScore.totalDistance;
                requests.Add(ExecDbQuery.CreateUpdateRequest("e6", timeTrailScore.oneWay.totalDistance.ToString()));
                if (playerScore.totalDistance > timeTrailScore.oneWay.maxDistance)
                {
                    timeTrailScore.oneWay.maxDistance = (float)playerScore.totalDistance;
                    requests.Add(ExecDbQuery.CreateUpdateRequest("e7", timeTrailScore.oneWay.maxDistance.ToString()));
                }
            }
            else if (gameModeDirection == GameModeDirection.twoWay)
            {
                timeTrailScore.twoWay.totalPlay += 1;
                requests.Add(ExecDbQuery.CreateUpdateRequest("e10", timeTrailScore.twoWay.totalPlay.ToString()));
                timeTrailScore.twoWay.totalScore += (int)playerScore.score;
                requests.Add(ExecDbQuery.CreateUpdateRequest("e11", timeTrailScore.twoWay.totalScore.ToString()));
                if (playerScore.score > timeTrailScore.twoWay.maxTodayScore)
                {
                    timeTrailScore.twoWay.maxTodayScore = (int)playerScore.score;
                    UpdateData("n5", timeTrailScore.twoWay.maxTodayScore.ToString());
                }
                if (playerScore.score > timeTrailScore.twoWay.maxScore)
                {
                    timeTrailScore.twoWay.maxScore = (int)playerScore.score;
                    requests.Add(ExecDbQuery.CreateUpdateRequest("e12", timeTrailScore.twoWay.maxScore.ToString()));
                }
                timeTrailScore.twoWay.totalTime += playerScore.totalPlayTime;
                requests.Add(ExecDbQuery.CreateUpdateRequest("e13", timeTrailScore.twoWay.totalTime.ToString()));
                if (playerScore.totalPlayTime > timeTrailScore.twoWay.maxTime)
                {
                    timeTrailScore.twoWay.maxTime = playerScore.totalPlayTime;
                    requests.Add(ExecDbQuery.CreateUpdateRequest("e14", timeTrailScore.twoWay.maxTime.ToString()));
                }
                timeTrailScore.twoWay.totalDistance += (float)playerScore.totalDistance;
                requests.Add(ExecDbQuery.CreateUpdateRequest("e15", timeTrailScore.twoWay.totalDistance.ToString()));
                if (playerScore.totalDistance > timeTrailScore.twoWay.maxDistance)
                {
                    timeTrailScore.twoWay.maxDistance = (float)playerScore.totalDistance;
                    requests.Add(ExecDbQuery.CreateUpdateRequest("e16", timeTrailScore.twoWay.maxDistance.ToString()));
                }
            }
        }
        else if (gameMode == GameMode.dailyBonus)
        {
            // Daily-bonus buckets use e20 to e26 and e30 to e36; these branches do not raise a
            // today score.
            if (gameModeDirection == GameModeDirection.oneWay)
            {
                dailyBonusScore.oneWay.totalPlay += 1;
                requests.Add(ExecDbQuery.CreateUpdateRequest("e20", dailyBonusScore.oneWay.totalPlay.ToString()));
                dailyBonusScore.oneWay.totalScore += (int)playerScore.score;
                requests.Add(ExecDbQuery.CreateUpdateRequest("e21", dailyBonusScore.oneWay.totalScore.ToString()));
                if (playerScore.score > dailyBonusScore.oneWay.maxScore)
                {
                    dailyBonusScore.oneWay.maxScore = (int)playerScore.score;
                    requests.Add(ExecDbQuery.CreateUpdateRequest("e22", dailyBonusScore.oneWay.maxScore.ToString()));
                }
                dailyBonusScore.oneWay.totalTime += playerScore.totalPlayTime;
                requests.Add(ExecDbQuery.CreateUpdateRequest("e23", dailyBonusScore.oneWay.totalTime.ToString()));
                if (playerScore.totalPlayTime > dailyBonusScore.oneWay.maxTime)
                {
                    dailyBonusScore.oneWay.maxTime = playerScore.totalPlayTime;
                    requests.Add(ExecDbQuery.CreateUpdateRequest("e24", dailyBonusScore.oneWay.maxTime.ToString()));
                }
                dailyBonusScore.oneWay.totalDistance += (float)playerScore.totalDistance;
                requests.Add(ExecDbQuery.CreateUpdateRequest("e25", dailyBonusScore.oneWay.totalDistance.ToString()));
                if (playerScore.totalDistance > dailyBonusScore.oneWay.maxDistance)
                {
                    dailyBonusScore.oneWay.maxDistance = (float)playerScore.totalDistance;
                    requests.Add(ExecDbQuery.CreateUpdateRequest("e26", dailyBonusScore.oneWay.maxDistance.ToString()));
                }
            }
            else if (gameModeDirection == GameModeDirection.twoWay)
            {
                dailyBonusScore.twoWay.totalPlay += 1;
                requests.Add(ExecDbQuery.CreateUpdateRequest("e30", dailyBonusScore.twoWay.totalPlay.ToString()));
                dailyBonusScore.twoWay.totalScore += (int)playerScore.score;
                requests.Add(ExecDbQuery.CreateUpdateRequest("e31", dailyBonusScore.twoWay.totalScore.ToString()));
                if (playerScore.score > dailyBonusScore.twoWay.maxScore)
                {
                    dailyBonusScore.twoWay.maxScore = (int)playerScore.score;
                    requests.Add(ExecDbQuery.CreateUpdateRequest("e32", dailyBonusScore.twoWay.maxScore.ToString()));
                }
                dailyBonusScore.twoWay.totalTime += playerScore.totalPlayTime;
                requests.Add(ExecDbQuery.CreateUpdateRequest("e33", dailyBonusScore.twoWay.totalTime.ToString()));
                if (playerScore.totalPlayTime > dailyBonusScore.twoWay.maxTime)
                {
                    dailyBonusScore.twoWay.maxTime = playerScore.totalPlayTime;
                    requests.Add(ExecDbQuery.CreateUpdateRequest("e34", dailyBonusScore.twoWay.maxTime.ToString()));
                }
                dailyBonusScore.twoWay.totalDistance += (float)playerScore.totalDistance;
                requests.Add(ExecDbQuery.CreateUpdateRequest("e35", dailyBonusScore.twoWay.totalDistance.ToString()));
                if (playerScore.totalDistance > dailyBonusScore.twoWay.maxDistance)
                {
                    dailyBonusScore.twoWay.maxDistance = (float)playerScore.totalDistance;
                    requests.Add(ExecDbQuery.CreateUpdateRequest("e36", dailyBonusScore.twoWay.maxDistance.ToString()));
                }
            }
        }
        else if(gameMode == GameMode.career)
        {
            // Career only adds play time, written at once as n8; it has no score, play count or
            // distance bucket.
            totalCareerPlayTime += playerScore.totalPlayTime;
            UpdateData("n8", totalCareerPlayTime.ToString());
        }

        // The shared statistics below run for every mode, including free ride and tutorial. A
        // total changes only when the run's amount is positive.
        if ((int)playerScore.nearMissCount > 0)
        {
            totalNearMiss += (int)playerScore.nearMissCount;
            requests.Add(ExecDbQuery.CreateUpdateRequest("f1", totalNearMiss.ToString()));
            if ((int)playerScore.nearMissCount > maxNearMiss)
            {
                maxNearMiss = (int)playerScore.nearMissCount;
                requests.Add(ExecDbQuery.CreateUpdateRequest("f2", maxNearMiss.ToString()));
            }
        }

        // The run's continuous near-miss best updates both today's best (n7) and the lifetime best
        // (f4), and only when the run's total continuous count is positive.
        if (playerScore.totalContinuousNearMissCount > 0)
        {
            totalContinuousNearMiss += playerScore.totalContinuousNearMissCount;
            requests.Add(ExecDbQuery.CreateUpdateRequest("f3", totalContinuousNearMiss.ToString()));
            if (playerScore.maxContinuousNearMissCount > maxTodayNearMiss)
            {
                maxTodayNearMiss = playerScore.maxContinuousNearMissCount;
                UpdateData("n7", maxTodayNearMiss.ToString());
            }
            if (playerScore.maxContinuousNearMissCount > maxContinuousNearMiss)
            {
                maxContinuousNearMiss = playerScore.maxContinuousNearMissCount;
                requests.Add(ExecDbQuery.CreateUpdateRequest("f4", maxContinuousNearMiss.ToString()));
            }
        }

        if (playerScore.doubleNearMissCount > 0)
        {
            totalDoubleNearMiss += playerScore.doubleNearMissCount;
            requests.Add(ExecDbQuery.CreateUpdateRequest("f5", totalDoubleNearMiss.ToString()));
            if (playerScore.doubleNearMissCount > maxDoubleNearMiss)
            {
                maxDoubleNearMiss = playerScore.doubleNearMissCount;
                requests.Add(ExecDbQuery.CreateUpdateRequest("f6", maxDoubleNearMiss.ToString()));
            }
        }

        // Here the max checks are separate from the total checks, so a run's max is compared even
        // when its total is zero.
        if (playerScore.totalHighSpeedTime > 0)
        {
            totalHighSpeedTime += playerScore.totalHighSpeedTime;
            requests.Add(ExecDbQuery.CreateUpdateRequest("g1", totalHighSpeedTime.ToString()));
        }
        if (playerScore.maxHighSpeedTime > maxHighSpeedTime)
        {
            maxHighSpeedTime = playerScore.maxHighSpeedTime;
            requests.Add(ExecDbQuery.CreateUpdateRequest("g2", maxHighSpeedTime.ToString()));
        }

        if (playerScore.totalHighSpeedDistance > 0)
        {
            totalHighSpeedDistance += playerScore.totalHighSpeedDistance;
            requests.Add(ExecDbQuery.CreateUpdateRequest("g3", totalHighSpeedDistance.ToString()));
        }
        if (playerScore.maxHighSpeedDistance > maxHighSpeedDistance)
        {
            maxHighSpeedDistance = playerScore.maxHighSpeedDistance;
            requests.Add(ExecDbQuery.CreateUpdateRequest("g4", maxHighSpeedDistance.ToString()));
        }

        if (playerScore.maxHighSpeedValue > maxHighSpeedValue)
        {
            maxHighSpeedValue = playerScore.maxHighSpeedValue;
            requests.Add(ExecDbQuery.CreateUpdateRequest("g5", maxHighSpeedValue.ToString()));
        }

        if(playerScore.totalOppositeLineTime > 0)
        {
            totalOppositeLineTime += playerScore.totalOppositeLineTime;
            requests.Add(ExecDbQuery.CreateUpdateRequest("h1", totalOppositeLineTime.ToString()));
        }
        if(playerScore.maxOppositeLineTime > maxOppositeLineTime)
        {
            maxOppositeLineTime = playerScore.maxOppositeLineTime;
            requests.Add(ExecDbQuery.CreateUpdateRequest("h2", maxOppositeLineTime.ToString()));
        }

        if (playerScore.totalOppositeLineDistance > 0)
        {
            totalOppositeLineDistance += playerScore.totalOppositeLineDistance;
            requests.Add(ExecDbQuery.CreateUpdateRequest("h3", totalOppositeLineDistance.ToString()));
        }
        if (playerScore.maxOppositeLineDistance > maxOppositeLineDistance)
        {
            maxOppositeLineDistance = playerScore.maxOppositeLineDistance;
            requests.Add(ExecDbQuery.CreateUpdateRequest("h4", maxOppositeLineDistance.ToString()));
        }

        if(playerScore.maxHighSpeedInOppositeLine > maxHighSpeedInOppositeLine)
        {
            maxHighSpeedInOppositeLine = playerScore.maxHighSpeedInOppositeLine;
            requests.Add(ExecDbQuery.CreateUpdateRequest("h5", maxHighSpeedInOppositeLine.ToString()));
        }

        // For brakes, nitro and horn the per-run count serves both as the amount added to the
        // total and as the candidate for the max, e.g. 7 brakes add 7 to i1 and replace i2 if it
        // was below 7.
        if (playerScore.brakeNumber > 0)
        {
            totalBrakeNumber += playerScore.brakeNumber;
            requests.Add(ExecDbQuery.CreateUpdateRequest("i1", totalBrakeNumber.ToString()));
        }
        if(playerScore.brakeNumber > maxBrakeNumber)
        {
            maxBrakeNumber = playerScore.brakeNumber;
            requests.Add(ExecDbQuery.CreateUpdateRequest("i2", maxBrakeNumber.ToString()));
        }

        if(playerScore.totalBrakeTime > 0)
        {
            totalBrakeTime += playerScore.totalBrakeTime;
            requests.Add(ExecDbQuery.CreateUpdateRequest("i3", totalBrakeTime.ToString()));
        }
        if(playerScore.maxBrakeTime > maxBrakeTime)
        {
            maxBrakeTime = playerScore.maxBrakeTime;
            requests.Add(ExecDbQuery.CreateUpdateRequest("i4", maxBrakeTime.ToString()));
        }

        if(playerScore.totalBrakeDistance > 0)
        {
            totalBrakeDistance += playerScore.totalBrakeDistance;
            requests.Add(ExecDbQuery.CreateUpdateRequest("i5", totalBrakeDistance.ToString()));
        }
        if(playerScore.maxBrakeDistance > maxBrakeDistance)
        {
            maxBrakeDistance = playerScore.maxBrakeDistance;
            requests.Add(ExecDbQuery.CreateUpdateRequest("i6", maxBrakeDistance.ToString()));
        }

        if(playerScore.nitroNumber > 0)
        {
            totalNitroNumber += playerScore.nitroNumber;
            requests.Add(ExecDbQuery.CreateUpdateRequest("j1", totalNitroNumber.ToString()));
        }
        if(playerScore.nitroNumber > maxNitroNumber)
        {
            maxNitroNumber = playerScore.nitroNumber;
            requests.Add(ExecDbQuery.CreateUpdateRequest("j2", maxNitroNumber.ToString()));
        }

        if(playerScore.totalNitroTime > 0)
        {
            totalNitroTime += playerScore.totalNitroTime;
            requests.Add(ExecDbQuery.CreateUpdateRequest("j3", totalNitroTime.ToString()));
        }
        if(playerScore.maxNitroTime > maxNitroTime)
        {
            maxNitroTime = playerScore.maxNitroTime;
            requests.Add(ExecDbQuery.CreateUpdateRequest("j4", maxNitroTime.ToString()));
        }

        if(playerScore.totalNitroDistance > 0)
        {
            totalNitroDistance += playerScore.totalNitroDistance;
            requests.Add(ExecDbQuery.CreateUpdateRequest("j5", totalNitroDistance.ToString()));
        }
        if(playerScore.maxNitroDistance > maxNitroDistance)
        {
            maxNitroDistance = playerScore.maxNitroDistance;
            requests.Add(ExecDbQuery.CreateUpdateRequest("j6", maxNitroDistance.ToString()));
        }

        if(playerScore.hornNumber > 0)
        {
            totalHornNumber += playerScore.hornNumber;
            requests.Add(ExecDbQuery.CreateUpdateRequest("k1", totalHornNumber.ToString()));
        }
        if(playerScore.hornNumber > maxHornNumber)
        {
            maxHornNumber = playerScore.hornNumber;
            requests.Add(ExecDbQuery.CreateUpdateRequest("k2", maxHornNumber.ToString()));
        }

        if(playerScore.totalHornTime > 0)
        {
            totalHornTime += playerScore.totalHornTime;
            requests.Add(ExecDbQuery.CreateUpdateRequest("k3", totalHornTime.ToString()));
        }
        if(playerScore.maxHornTime > maxHornTime)
        {
            maxHornTime = playerScore.maxHornTime;
            requests.Add(ExecDbQuery.CreateUpdateRequest("k4", maxHornTime.ToString()));
        }

        if(playerScore.totalHornDistance > 0)
        {
            totalHornDistance += playerScore.totalHornDistance;
            requests.Add(ExecDbQuery.CreateUpdateRequest("k5", totalHornDistance.ToString()));
        }
        if(playerScore.maxHornDistance > maxHornDistance)
        {
            maxHornDistance = playerScore.maxHornDistance;
            requests.Add(ExecDbQuery.CreateUpdateRequest("k6", maxHornDistance.ToString()));
        }

        // Today's best distance comes from the run's total distance in any mode and is written at
        // once as n6.
        if(playerScore.totalDistance > maxTodayDistance)
        {
            maxTodayDistance = (float)playerScore.totalDistance;
            UpdateData("n6", maxTodayDistance.ToString());
        }

        // For modes without a bucket the list can be empty when no shared statistic changed.
        ExecDbQuery.BatchUpdateData(requests);
        // Requested after the batch has been handed to ExecDbQuery.
        CloudSave.instance.Save();
    }

    /// <summary>
    /// Passes the distance straight to ExecDbQuery; no field in this class keeps it.
    /// </summary>
    public static void UpdateCarODO(float totalDistance)
    {
        ExecDbQuery.UpdateCarODO(totalDistance);
    }

    /// <summary>
    /// Writes one key immediately, in contrast to the batched requests in UpdatePlayerProfile. The
    /// key must be a code LoadData recognizes, or the value is stored but skipped on the next load.
    /// </summary>
    public static void UpdateData(string key, string value)
    {
        ExecDbQuery.UpdateData2(key,value);
    }

    /// <summary>
    /// The version is read and written through ExecDbQuery, not through the currentVersion field.
    /// </summary>
    public static int GetVersion()
    {
        return ExecDbQuery.GetVersion();
    }

    public static void SetVersion(int version)
    {
        ExecDbQuery.SetVersion(version);
    }

    /// <summary>
    /// Reads a string from the "G" group with a fallback default; the key is passed unchanged.
    /// </summary>
    public static string GetString(string key, string defaultValue)
    {
        return ExecDbQuery.GetString("G", key, defaultValue);
    }

    /// <summary>
    /// Sets the silver balance and stores it as b7. With tracking on and a lower new amount, the
    /// drop is added to the spent total first: going from 500 to 350 adds 150 to b8. Raising the
    /// balance, or passing setTotalCoin false, leaves the spent total alone.
    /// </summary>
    internal static void SetSilverCoinNumber(int coinAmount, bool setTotalCoin = true)
    {        
        if(setTotalCoin && silverCoinNo > coinAmount)
        {
            SetTotalSpendedSilverCoinNumber(totalSpendedSilverCoin + (silverCoinNo - coinAmount));
        }
        silverCoinNo = coinAmount;
        UpdateData("b7", silverCoinNo.ToString());
    }

    /// <summary>
    /// Overwrites the total rather than adding to it; callers pass the new sum.
    /// </summary>
    public static void SetTotalSpendedSilverCoinNumber(int totalSpendedCoinAmount)
    {        
        totalSpendedSilverCoin = totalSpendedCoinAmount;
        UpdateData("b8", totalSpendedSilverCoin.ToString());
    }

    /// <summary>
    /// Gold follows the same rule as silver, with keys b12 for the balance and b13 for the spent
    /// total.
    /// </summary>
    internal static void SetGoldCoinNumber(int coinAmount, bool setTotalCoin = true)
    {
        if (setTotalCoin && goldCoinNo > coinAmount)
        {
            SetTotalSpendedGoldCoinNumber(totalSpendedGoldCoin + (goldCoinNo - coinAmount));
        }        
        goldCoinNo = coinAmount;
        UpdateData("b12", goldCoinNo.ToString());
    }

    public static void SetTotalSpendedGoldCoinNumber(int totalSpendedCoinAmount)
    {        
        totalSpendedGoldCoin = totalSpendedCoinAmount;
        UpdateData("b13", totalSpendedGoldCoin.ToString());
    }

    /// <summary>
    /// These setters overwrite the stored total with the given value; callers compute the new sum.
    /// </summary>
    public static void SetTotalSilverCoinForBuyCar(int totalCoin)
    {
        totalSilverCoinForBuyCar = totalCoin;
        UpdateData("m10", totalSilverCoinForBuyCar.ToString());
    }

    public static void SetTotalGoldCoinForBuyCar(int totalCoin)
    {
        totalGoldCoinForBuyCar = totalCoin;
        UpdateData("m16", totalGoldCoinForBuyCar.ToString());
    }

    public static void SetTotalCoinForUpgradeCar(int totalCoin)
    {
        totalCoinForUpgradeCar = totalCoin;
        UpdateData("m11", totalCoinForUpgradeCar.ToString());
    }

    public static void SetTotalSilverCoinForCustomizeCar(int totalCoin)
    {
        totalSilverCoinForCustomizeCar = totalCoin;
        UpdateData("m12", totalSilverCoinForCustomizeCar.ToString());
    }

    public static void SetTotalGoldCoinForCustomizeCar(int totalCoin)
    {
        totalGoldCoinForCustomizeCar = totalCoin;
        UpdateData("m17", totalGoldCoinForCustomizeCar.ToString());
    }

    /// <summary>
    /// Same spending rule as the coins: dropping from 5 keys to 3 adds 2 to totalSpendedKey (b11)
    /// before b10 is written.
    /// </summary>
    internal static void SetKeyNumber(int keyAmount, bool setTotalKey = true)
    {        
        if (setTotalKey && keyNumber > keyAmount)
        {
            SetTotalSpendedKeyNumber(totalSpendedKey + (keyNumber - keyAmount));            
        }
        keyNumber = keyAmount;
        UpdateData("b10",keyNumber.ToString());
    }

    public static void SetTotalSpendedKeyNumber(int totalSpendedKeyAmount)
    {       
        totalSpendedKey = totalSpendedKeyAmount;
        UpdateData("b11", totalSpendedKey.ToString());
    }

    /// <summary>
    /// Adds XP and reports whether the player levelled up. It reloads storage first so the addition
    /// starts from the stored xp and level. The threshold is level × maxSteering: at level 3 with
    /// xp 2900, adding 250 gives 3150 &gt; 3000, so xp becomes 150, level becomes 4 and it returns
    /// true. The check is strict, so exactly 3000 stays at level 3, and at most one level is gained
    /// per call.
    /// </summary>
    internal static bool IncreaseXpNumber(int changeXpVal)
    {
        LoadEssensialData();
        xp = xp + changeXpVal;
        if (xp > level * StaticValues.maxSteering)
        {
            xp = xp - (level * StaticValues.maxSteering);
            UpdateData("b6", xp.ToString());
            // xp is stored before the level; both are written immediately.
            SetLevelNumber(level + 1);            
            return true;
        }
        else
        {
            UpdateData("b6", xp.ToString());
            return false;
        }
    }

    /// <summary>
    /// Overwrites and stores the level as b5 without touching xp.
    /// </summary>
    internal static void SetLevelNumber(int levelVal)
    {        
        level = levelVal;
        UpdateData("b5", level.ToString());
    }    

    /// <summary>
    /// This returns the stored best score for the current mode and direction. For career mode it
    /// depends on the active career's states: highScore when lastCareerState is above failed, 0
    /// when only careerState is above failed, and positive infinity otherwise. Free ride,
    /// tutorial, random, or career with no active career return 0.
    /// </summary>
    public static float GetLastMaxRecord()
    { 
        if(gameMode == GameMode.endless)
        {
            if (gameModeDirection == GameModeDirection.oneWay)
            {
                return endlessScore.oneWay.maxScore;
            }
            else if (gameModeDirection == GameModeDirection.twoWay)
            {
                return endlessScore.twoWay.maxScore;
            }
        }
        else if(gameMode == GameMode.timeTrail)
        {
            if (gameModeDirection == GameModeDirection.oneWay)
            {
                return timeTrailScore.oneWay.maxScore;
            }
            else if (gameModeDirection == GameModeDirection.twoWay)
            {
                return timeTrailScore.twoWay.maxScore;
            }
        }
        else if (gameMode == GameMode.dailyBonus)
        {
            if (gameModeDirection == GameModeDirection.oneWay)
            {
                return dailyBonusScore.oneWay.maxScore;
            }
            else if (gameModeDirection == GameModeDirection.twoWay)
            {
                return dailyBonusScore.twoWay.maxScore;
            }
        }
        else if (gameMode == GameMode.career && SharedMenuData.activeCareer != null)
        {
            // CareerState values are compared by numeric order, so only states declared after
            // failed pass these checks.
            if(SharedMenuData.activeCareer.lastCareerState > CareerBase.CareerState.failed)
            {
                return SharedMenuData.activeCareer.highScore;
            }
            else if(SharedMenuData.activeCareer.careerState > CareerBase.CareerState.failed)
            {
                return 0;
            }
            else
            {
                // Any finite score compares below this value.
                return float.PositiveInfinity;
            }
        }

        // Also reached when gameModeDirection matches neither branch in a bucketed mode.
        return 0;
    }
    
    public static GameMode GetRandomGameMode()
    {
        // Random.Range with int arguments excludes the upper bound: with seven names it draws 1 to
        // 5, i.e. career, endless, timeTrail, freeRide or dailyBonus, never random (0) or tutorial
        // (6).
        return (GameMode)UnityEngine.Random.Range(1, (Enum.GetNames(typeof(GameMode))).Length - 1);
    }

    public static string GetGameModeName(GameMode gameMode)
    {
        // Maps career (1) to entry 0 through tutorial (6) to entry 5.
        return persianGameModeName[(int)gameMode - 1];
    }

    public static string GetGameModeDirectionName(GameModeDirection direction)
    {
        // Uses the direction's numeric value as the index.
        return persianGameModeDirectionName[(int)direction];
    }
}
