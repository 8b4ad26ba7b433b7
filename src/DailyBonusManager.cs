/*
 * Builds and prizes the daily bonus. GetActiveDailyBonusMission picks one configured mission,
 * keeps its index in PlayerPrefs until RealeseDailyBonusMissionData clears it, and creates a
 * randomly styled car plus a hidden copy of the mission prefab. That career is also published to
 * SharedMenuData. GetDailyBonusPrize works out the prize for any day relative to today, using the
 * day counter and base amounts from DailyBonusTimeManager. Start registers this instance on
 * GameManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyBonusManager : MonoBehaviour {
    public enum PrizeType { Coin, Key }


    [System.Serializable]
    public class DailyBonusCar {
        public string carName;
        public int carId;
        public List<int> colors;
        public List<int> windows;
        public List<string> spoilers;
        public List<string> decals;
        public List<int> intriorColors;

        /// <summary>
        /// Color, window and interior are drawn at random from their lists. The spoilers and decals
        /// lists are not read, so spoilerName and decalName stay null.
        /// </summary>
        public DailyBonusCarData GetCarData() {
            return new DailyBonusCarData() {
                carId = this.carId,
                colorId = colors[Random.Range(0, colors.Count)],
                windowColorId = windows[Random.Range(0, windows.Count)],
                intriorColorId = intriorColors[Random.Range(0, intriorColors.Count)]
            };
        }
    }

    [System.Serializable]
    public class DailyBonusMissionDef {
        public string missionName;
        public AssetLoader mission;
        public DailyBonusCar car;
    }

    /// <summary>
    /// The live copy of a mission definition: the spawned career object, its CareerBase component
    /// and the built car.
    /// </summary>
    public class DailyBonusMission {
        public GameObject careerObject;
        public CareerBase career;
        public Car car;
    }

    public class DailyBonusCarData {
        public int carId;
        public int colorId;
        public int windowColorId;
        public string spoilerName;
        public string decalName;
        public int intriorColorId;
    }

    public class DailyBonusPrize {
        public PrizeType prizeType;
        /// <summary>
        /// The prize amount is kept in an ObscuredInt rather than a plain int.
        /// </summary>
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt prize;
    }

    public DailyBonusTimeManager timeManager;


    [Space(10)]
    public List<DailyBonusMissionDef> dailyBonusMissions;

    public DailyBonusMission activeMission;

    void Start() {
        GameManager.dailyBonusManager = this;
    }

    /// <summary>
    /// این تابع میشن روزانه را بر می گرداند ، اگر این میشن قبلا ساخته شده بود با توجه به ایندکسی که ذخیره شده بود
    /// این میشن را می سازد و بر می گرداند و آن را در یک نمونه از کلاس ذخیره می کند
    /// </summary>
    public DailyBonusMission GetActiveDailyBonusMission() {
        if (activeMission == null) {
            //IF IS THE FIRST TIME
            //INSTATICATE ACTIVE MISSION CLASS
            activeMission = new DailyBonusMission();

            // Only the mission index is persisted, with -1 meaning none. The same mission returns
            // in a later session, but its car is rebuilt with fresh random colors each time.
            int noOfMissin = PlayerPrefs.GetInt("ActiveDailyBonusMissionNo", -1);
            if (noOfMissin == -1) {
                //TAKE A RANDOM VALUE
                noOfMissin = Random.Range(0, dailyBonusMissions.Count);
                //SAVE THAT
                PlayerPrefs.SetInt("ActiveDailyBonusMissionNo", noOfMissin);
            }


            DailyBonusCarData data = dailyBonusMissions[noOfMissin].car.GetCarData();
            //CREATE THAT CAR 
            Car c = new Car(data.carId);
            c.LoadDailyBunosCar(data);

            // The mission prefab is spawned as a child of this object and deactivated at once, so
            // it stays hidden until something else enables it.
            GameObject g = Instantiate<GameObject>(dailyBonusMissions[noOfMissin].mission.GetAsset<GameObject>(), transform);
            activeMission.car = c;
            activeMission.careerObject = g;
            activeMission.career = g.GetComponent<CareerBase>();

            SharedMenuData.activeCareer = activeMission.career;
            activeMission.careerObject.SetActive(false);
        }
        return activeMission;
    }

    public void RealeseDailyBonusMissionData() {
        // Resetting the stored index lets the next GetActiveDailyBonusMission call draw a new
        // mission.
        PlayerPrefs.SetInt("ActiveDailyBonusMissionNo", -1);
        Destroy(activeMission.careerObject);
        activeMission = null;
    }

    public DailyBonusPrize GetDailyBonusPrize(int indexFromToday) {

        DailyBonusPrize prize = new DailyBonusPrize();

        DailyBonusTimeManager.GiftData data = timeManager.giftData;
        int[] prizes = new int[] { data.keyBasePrize, data.coinBase1, data.coinBase2 };

        // The prize type cycles every three days: a sum divisible by 3 gives a key, any other
        // gives coins from coinBase1 or coinBase2. Past day 15, dayNumber is folded into 13 to 15
        // with the same remainder, so the type keeps cycling while the multiplier stops growing.
        // For example, day 17 becomes 15. Multiplier example: with dayNumber 5 and dailyMax 9, the
        // multiplier is (4 % 9) / 3 + 1 = 2, and index 5 % 3 = 2 gives coinBase2 × 2. Key prizes
        // get one extra key on top.
        int dailyIndex = GetDailyBonusIndex();
        //INDEX OF PRIZE FROM PRIZE LIST
        int index = (dailyIndex + indexFromToday) % 3;

        //THE INDEX FOR MULTIPLYING
        int dayNumber = dailyIndex + indexFromToday;

        //do not reset daily counter 
        if (dayNumber > 15) { dayNumber = 13 + (dayNumber % 3); }

        int multiplier = (((dayNumber - 1) % data.dailyMax) / 3) + 1;

        if (index == 0) { prize.prizeType = PrizeType.Key; } else { prize.prizeType = PrizeType.Coin; }

        prize.prize = prizes[index] * multiplier;
        if (prize.prizeType == PrizeType.Key) { prize.prize += 1; }

        return prize;
    }

    public int GetIndexFromToday(int dayNumber) {
        // The inverse of the offset used by GetDailyBonusPrize: absolute day 6 with dailyIndex 4
        // gives 2.
        int dailyIndex = GetDailyBonusIndex();
        return dayNumber - dailyIndex;
    }

    public int GetDailyBonusIndex() {
        return timeManager.giftData.dailyIndex;
    }

}
