/*
 * Daily bonus race screen. Start fills a strip of day cards around today, the right panel with the
 * race setup, car and prize, and the mission text. Update polls the shared DailyBonusTimeManager
 * once a second to switch between the start button and a countdown. lockClick lets only the first
 * back or start click act: back animates closed and swaps scenes, and start loads the loading
 * scene after a delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using MaterialUI;
using Fellowship.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using System;

public class DailyBonusMenu : BaseMenu
{
    /// <summary>
    /// Serialized for inspector editing; itemsProperty is indexed by day number minus one.
    /// </summary>
    [System.Serializable]
    public class DailyBonusItemProperty
    {
        public Vector2 iconSize;
        public Sprite icon;
    }

    public Animator panelAnim;
    public List<DailyBonusItem> dailyBonusItems;
    public Text txtLeftTimer;
    public PersianText txtMissionDetail;

    [Header("Right Panel Property")]
    public Image carLogo;
    public Text carName;
    public Text txtCarPower;

    [Space(5)]
    public GameObject gameModeDirectionObject;
    public GameObject imgOneWayDirection;
    public GameObject imgTwoWayDirection;
    public PersianText txtGameModeDirection;

    [Space(10)]
    public GameObject map_light_parent;

    [Space(5)]
    public GameObject map1Icon;
    public GameObject map2Icon;
    public GameObject map3Icon;
    public PersianText txtMapName;

    [Space(10)]
    public GameObject dayIcon;
    public GameObject nightIcon;
    public PersianText txtLightName;
    public GameObject silverCoinPrizeObject;
    public Text txtDailyBonusPrize_silver;
    public GameObject goldCoinPrizeObject;
    public Text txtDailyBonusPrize_gold;

    [Header("DailyBonus Items Property")]
    public List<DailyBonusItemProperty> itemsProperty;

    public GameObject dailyBonusGlow;
    public GameObject btnStartRace;
    public GameObject btnCannotStart;

    /// <summary>
    /// Starts at 0, so the first refresh comes once more than a second has passed.
    /// </summary>
    private float lastCheckTime;
    /// <summary>
    /// Set in Awake, so it is ready before the first Update.
    /// </summary>
    private DailyBonusTimeManager timeManager;
    private TimeSpan ts;

    /// <summary>
    /// Set by the first back or start click and never cleared in this class.
    /// </summary>
    private bool lockClick;

    private void Awake()
    {
        timeManager = GameManager.dailyBonusManager.timeManager;
    }

    // Use this for initialization
    void Start()
    {
        SetDailyBonusItemsData();
        SetRightMenuData();
        txtMissionDetail.SetPersianText(GameManager.dailyBonusManager.activeMission.career.careerDescription);
    }

    private void SetRightMenuData()
    {
        SetGameModeDirection(StaticValues.gameModeDirection);
        SetMapProperty(StaticValues.mapName);
        SetLightProperty(StaticValues.light);

        SetCarData(GameManager.dailyBonusManager.activeMission.car);
        SetDailyBonusPrize();
    }

    public override void Update()
    {
        base.Update();

        // Throttles the poll to at most once per second.
        if (Time.time - lastCheckTime > 1f) 
        {
            if (timeManager.giftState == DailyBonusTimeManager.GiftState.GiftAvailable)
            {
                btnStartRace.SetActive(true);
                btnCannotStart.SetActive(false);

                dailyBonusGlow.SetActive(true);
                txtLeftTimer.text = string.Empty;
                txtLeftTimer.enabled = false;
            }
            else
            {
                btnStartRace.SetActive(false);
                btnCannotStart.SetActive(true);
                txtLeftTimer.enabled = true;

                dailyBonusGlow.SetActive(false);
                if (timeManager.giftState == DailyBonusTimeManager.GiftState.TimerOn)
                {
                    ts = timeManager.giftData.remainTime;
                    // ts.Hours excludes whole days, so 1 day 2 hours shows as 02.
                    txtLeftTimer.text = ts.Hours.ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
                }
                else
                {
                    // Shown in the SendGiftReceived and GetGiftData states, while the time
                    // manager's requests run.
                    txtLeftTimer.text = "!رﻭﺮﺳ ﺎﺑ طﺎﺒﺗرﺍ لﺎﺣ رد";
                }
            }

            lastCheckTime = Time.time;
        }
    }

    /// <summary>
    /// Shows up to two days either side of today. Once today is 3 or more, maxIndex minus minIndex
    /// is 4 and removedItem is 0. For todayIndex 1, minIndex clamps to 1 and maxIndex is 3, so
    /// removedItem is 2: the first two cards are hidden and the rest show days 1, 2, 3 onward.
    /// </summary>
    private void SetDailyBonusItemsData()
    {
        int todayIndex = GameManager.dailyBonusManager.GetDailyBonusIndex();
        int dayNumber = todayIndex;
        int maxIndex = todayIndex + 2;
        // Clamping against positive infinity works only as a lower bound of 1.
        int minIndex = (int)Mathf.Clamp(todayIndex - 2, 1, float.PositiveInfinity);
        int removedItem = 4 - (maxIndex - minIndex);

        int counter = 0;
        for (int i = 0; i < dailyBonusItems.Count; i++)
        {
            if (removedItem > 0)
            {
                dailyBonusItems[i].gameObject.SetActive(false);
                removedItem--;
            }
            else
            {
                DailyBonusItem.DailyBonusItemData itemData = new DailyBonusItem.DailyBonusItemData();
                // counter advances only for shown cards, so the first visible card gets minIndex.
                itemData.dayNumber = minIndex + counter;
                counter++;

                dayNumber = itemData.dayNumber;
                // Past day 15, icons cycle through entries 12 to 14: day 16 uses 13, day 17 uses
                // 14, and day 18 uses 12.
                if (itemData.dayNumber > 15)
                    dayNumber = 12 + itemData.dayNumber % 3;

                itemData.iconSize = itemsProperty[dayNumber - 1].iconSize;
                itemData.iconSprite = itemsProperty[dayNumber - 1].icon;

                // The prize is fetched by the index GetIndexFromToday returns, not by the day
                // number itself.
                int index = GameManager.dailyBonusManager.GetIndexFromToday(itemData.dayNumber);
                itemData.prize = GameManager.dailyBonusManager.GetDailyBonusPrize(index);

                dailyBonusItems[i].SetItemData(itemData);
            }
        }
    }

    public override void CloseMenu()
    {
        btnBack_Click();
    }

    public void btnBack_Click()
    {
        if (lockClick)
            return;
        lockClick = true;

        GameManager.soundManager.PlayClick1();
        StartCoroutine(BackHandler());
    }

    private IEnumerator BackHandler()
    {
        panelAnim.SetTrigger("closeMenu");
        // After the 0.25 second close animation, the mode menu is loaded additively before this
        // scene is unloaded.
        yield return new WaitForSeconds(0.25f);
        SceneManagerPro.LoadSceneAsync("SelectGameModeMenu", LoadSceneMode.Additive);
        SceneManagerPro.UnloadScene("DailyBonusMenu");
    }

    public void btnStart_Click()
    {
        if (lockClick)
            return;
        lockClick = true;

        GameManager.soundManager.PlayStartRace();
        // Name-based Invoke runs LoadLoading 0.3 seconds later, so renaming that method breaks
        // this call without a compile error.
        Invoke("LoadLoading", .3f);
    }

    private void LoadLoading()
    {
        SharedMenuData.gameSoundController.PlayInGame();
        SceneManagerPro.LoadScene("SceneLoading", LoadSceneMode.Single);
    }

    private void SetDailyBonusPrize()
    {
        // Index 0 is in the same index space as the card prizes. Coin prizes go to the silver
        // block and any other type to the gold block.
        DailyBonusManager.DailyBonusPrize dailyBonusGiftData = GameManager.dailyBonusManager.GetDailyBonusPrize(0);

        if(dailyBonusGiftData.prizeType == DailyBonusManager.PrizeType.Coin)
        {
            goldCoinPrizeObject.SetActive(false);
            silverCoinPrizeObject.SetActive(true);
            txtDailyBonusPrize_silver.text = "×" + dailyBonusGiftData.prize.ToString("N0");
        }
        else
        {
            goldCoinPrizeObject.SetActive(true);
            silverCoinPrizeObject.SetActive(false);
            txtDailyBonusPrize_gold.text = "×" + dailyBonusGiftData.prize.ToString("N0");
        }
    }

    private void SetCarData(Car car)
    {
        // Takes the first company logo whose asset name equals the car's company name.
        Sprite logo = GameManager.resourceManager.companyLogos.Where(sprite => sprite.name == car.GetCompanyName()).FirstOrDefault().GetAsset<Sprite>();
        carLogo.sprite = logo;
        carName.text = car.GetCarName();
        txtCarPower.text = car.GetCarPower().ToString("F0");
    }

    /// <summary>
    /// Any other value leaves both images and the text as they were; the map and light switches
    /// below behave the same way.
    /// </summary>
    private void SetGameModeDirection(StaticValues.GameModeDirection direction)
    {
        switch (direction)
        {
            case StaticValues.GameModeDirection.oneWay:
                imgOneWayDirection.SetActive(true);
                imgTwoWayDirection.SetActive(false);
                txtGameModeDirection.SetPersianText("یک طرفه");
                break;
            case StaticValues.GameModeDirection.twoWay:
                imgOneWayDirection.SetActive(false);
                imgTwoWayDirection.SetActive(true);
                txtGameModeDirection.SetPersianText("دو طرفه");
                break;
        }
    }

    private void SetMapProperty(SceneLoading.Map map)
    {
        switch (map)
        {
            case SceneLoading.Map.map1:
                txtMapName.SetPersianText("جنگلی");
                map1Icon.SetActive(true);
                map2Icon.SetActive(false);
                map3Icon.SetActive(false);
                break;
            case SceneLoading.Map.map2:
                txtMapName.SetPersianText("شهری");
                map1Icon.SetActive(false);
                map2Icon.SetActive(true);
                map3Icon.SetActive(false);
                break;
            case SceneLoading.Map.map3:
                txtMapName.SetPersianText("کوهستانی");
                map1Icon.SetActive(false);
                map2Icon.SetActive(false);
                map3Icon.SetActive(true);
                break;
        }
    }

    private void SetLightProperty(SceneLoading.Light light)
    {
        switch (light)
        {
            case SceneLoading.Light.day:
                txtLightName.SetPersianText("روز");
                dayIcon.SetActive(true);
                nightIcon.SetActive(false);
                break;
            case SceneLoading.Light.night:
                txtLightName.SetPersianText("شب");
                dayIcon.SetActive(false);
                nightIcon.SetActive(true);
                break;
        }
    }
}
