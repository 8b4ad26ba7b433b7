/*
 * Runs the in-game store. Each time it is enabled it reloads the pack prices from the server into
 * the StoreItem list, shows the tab chosen from the last purchase type and counts down any
 * discount offer. A buy click goes through the Soomla StoreInventory. OnPurchaseComplete then
 * starts ValidatePurchase, which posts an encrypted request to the server and, on a "PURCHASED"
 * reply, credits silver coins, gold coins and keys through StaticValues. The goToPurchase flag
 * ties these steps together: while it is set, enabling or resuming skips the reload. popUpMenuName
 * records the open pop-up so that the back action closes that pop-up before the store.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Soomla.Store;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinStore : BaseMenu
{
    /// <summary>
    /// Assigned in Start to the store most recently started.
    /// </summary>
    public static CoinStore instance;

    public Animator menuAnim;
    public Animator topMenuAnim;

    [Header("Tab Property")]
    public Animator silverCoinStoreAnim;
    public Animator coinStoreAnim;
    public Animator keyStoreAnim;
    public Animator freePrizeAnim;

    public GameObject btnSilverCoinStore;
    public GameObject btnCoinStore;
    public GameObject btnKeyStore;
    public GameObject btnFreePrize;

    public GameObject silverCoinStorePanel;
    public GameObject CoinStorePanel;
    public GameObject KeyStorePanel;
    public GameObject freePrizePanel;

    [Header("UI Property")]
    public GameObject OfferTimePanel;
    public PersianText txtOfferTime;
    public Text txtCoinAmount;
    public Text txtKeyAmount;
    public Text txtPrimaryKeyAmount;

    public GameObject waitMenu;
    public GameObject purchaseOkMenu;
    public Text txtCurrentCoinNumber;
    public Text txtCurrentKeyNumber;
    public Text txtCurrentPrimaryKeyNumber;
    public GameObject purchaseNotOkMenu;

    public GameObject wait;
    public GameObject canNotConnectWindow;

    [HideInInspector]
    private StoreItem currentStoreItem;

    public List<StoreItem> StoreItems;

    /// <summary>
    /// Seconds left on the discount offer, read from the first '*' field of the pack reply and
    /// lowered by one each second by CountDown.
    /// </summary>
    private int timeToEndOff = 0;

    /// <summary>
    /// True from BuyBtn_Clicked until ValidatePurchase ends; OnEnable and OnApplicationPause skip
    /// Init while it is set, so prices and the timer are not reloaded mid-purchase.
    /// </summary>
    private bool goToPurchase = false;

    /// <summary>
    /// At most one CountDown is kept here; Init and GetPackInfos stop the old one before another
    /// can start.
    /// </summary>
    private Coroutine timer;
    /// <summary>
    /// Non-null while ValidatePurchase runs; OnPurchaseComplete starts no second validation in that
    /// time.
    /// </summary>
    private Coroutine validateRoutine;

    private StoreEventHandler handler;

    /// <summary>
    /// Holds "WaitMenu", "PurchaseOKWindow", "PurchaseNotOKWindow" or empty, and decides what
    /// CloseMenu does.
    /// </summary>
    private string popUpMenuName = string.Empty;

    /// <summary>
    /// A result pop-up is closed first, giving "StoreMenu" back as the top menu. While the
    /// validation wait is up nothing closes, and with no pop-up the whole store closes.
    /// </summary>
    public override void CloseMenu()
    {
        if (popUpMenuName.Equals("PurchaseOKWindow"))
        {
            purchaseOkMenu.SetActive(false);
            SharedMenuData.topMenuName = "StoreMenu";
            popUpMenuName = string.Empty;
        }
        else if (popUpMenuName.Equals("PurchaseNotOKWindow"))
        {
            purchaseNotOkMenu.SetActive(false);
            SharedMenuData.topMenuName = "StoreMenu";
            popUpMenuName = string.Empty;
        }
        else if (popUpMenuName.Equals("WaitMenu"))
            return;
        else
            CloseWindow();
        
    }


    void Start()
    {
        instance = this;
        SetMenuName("StoreMenu", false);

        menuAnim.speed = 1.5f;
        menuAnim.SetTrigger("open");

        OfferTimePanel.SetActive(false);

        handler = new StoreEventHandler();

        try
        {
            // Any exception here is swallowed, so the rest of Start still runs.
            SoomlaStore.Initialize(new StoreAssets());
        }
        catch (Exception e)
        {
        }

        // Picks the opening tab: key goes to KeyStore, goldCoin to CoinStore and any other type to
        // SilverCoinStore. Only the tab animation starts here; the panel is shown by GetPackInfos
        // once prices arrive.
        if (PurchaseManager.lastBuyType == PurchaseManager.BuyType.key)
        {
            selectedTab = "KeyStore";
            keyStoreAnim.SetTrigger("Pressed");
        }
        else if (PurchaseManager.lastBuyType == PurchaseManager.BuyType.goldCoin)
        {
            selectedTab = "CoinStore";
            coinStoreAnim.SetTrigger("Pressed");
        }
        else
        {
            selectedTab = "SilverCoinStore";
            silverCoinStoreAnim.SetTrigger("Pressed");
        }

        SetCoins();
      
        // OnEnable runs before Start, so the pack request is already out; GetPackInfos shows these
        // buttons again after a successful reply.
        btnSilverCoinStore.SetActive(false);
        btnCoinStore.SetActive(false);
        btnKeyStore.SetActive(false);
        btnFreePrize.SetActive(false);
    }


    /// <summary>
    /// The reply is "seconds*pack*pack…", each pack being
    /// "id,coin,key,primaryKey,cost,offAmount,offCost,free". For example
    /// "3600*p1,1000,0,0,5000,1.2,4000,0" starts an hour's countdown and gives StoreItem p1 1000
    /// coins and a 1.2 multiplier.
    /// </summary>
    private void GetPackInfos()
    {
        wait.SetActive(true);

        btnSilverCoinStore.SetActive(false);
        btnCoinStore.SetActive(false);
        btnKeyStore.SetActive(false);
        btnFreePrize.SetActive(false);

        GameManager.internetTaskExecuter.GetPackInfo<string>(response =>
        {
            if (response.Successful)
            {
                string packInfoResult = response.Body;
                if (packInfoResult != "FAIL" && packInfoResult != "NOMATCHFOUND" &&
                    packInfoResult != string.Empty && StaticValues.baseUrlSetted)
                    packInfoValid = true;

                string[] packResult = packInfoResult.Split('*');

                // The countdown panel appears only when more than 20 seconds remain; 15 leaves it
                // hidden and starts no timer.
                timeToEndOff = int.Parse(packResult[0]);
                if (timeToEndOff > 20)
                {
                    OfferTimePanel.SetActive(true);
                    if (timer != null)
                    {
                        StopCoroutine(timer);
                        timer = null;
                    }
                    timer = StartCoroutine(CountDown());
                }

                // Each segment is matched by its first field to a StoreItem id; the leading
                // seconds segment normally matches none. Only the first StoreItem with that id is
                // updated, and items absent from the reply keep their earlier values.
                foreach (string tmpPack in packResult)
                {
                    string[] packDetail = tmpPack.Split(',');
                    if (packDetail.Length > 0)
                    {
                        foreach (StoreItem package in StoreItems)
                        {
                            if (package.id == packDetail[0])
                            {
                                package.coinAmount = int.Parse(packDetail[1]);
                                package.keyAmount = int.Parse(packDetail[2]);
                                package.primaryKeyAmount = int.Parse(packDetail[3]);
                                package.cost = int.Parse(packDetail[4]);
                                package.offAmount = float.Parse(packDetail[5]);
                                package.offCost = float.Parse(packDetail[6]);
                                package.freeAmount = int.Parse(packDetail[7]);

                                package.SetPackage();
                                break;
                            }
                        }

                    }

                }
                btnSilverCoinStore.SetActive(true);
                btnCoinStore.SetActive(true);
                btnKeyStore.SetActive(true);
                btnFreePrize.SetActive(true);

                wait.SetActive(false);

                // The panel for the remembered tab is shown only after the prices are in place.
                ActivePanel(selectedTab);
            }
            else
            {
                // On a failed request the tab buttons stay hidden and only the cannot-connect
                // window is shown.
                wait.SetActive(false);
                canNotConnectWindow.SetActive(true);
            }
        });
    }

    /// <summary>
    /// Runs every frame, so any tab animator other than the selected one is pushed back to
    /// "Disabled" even after its own animation moves it away.
    /// </summary>
    private void LateUpdate()
    {
        DeselectAllTabs(selectedTab);
    }

    private string selectedTab = string.Empty;

    /// <summary>
    /// It also stores currentTab as selectedTab, which is how the tab clicks change the selection.
    /// The trigger fires only when the animator is not already in "Disabled", so it is not set
    /// again each frame.
    /// </summary>
    private void DeselectAllTabs(string currentTab)
    {
        selectedTab = currentTab;

        if (!selectedTab.Equals("SilverCoinStore"))
            if (!silverCoinStoreAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled"))
                silverCoinStoreAnim.SetTrigger("Disabled");

        if (!selectedTab.Equals("CoinStore"))
            if (!coinStoreAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled"))
                coinStoreAnim.SetTrigger("Disabled");

        if (!selectedTab.Equals("KeyStore"))
            if (!keyStoreAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled"))
                keyStoreAnim.SetTrigger("Disabled");

        if (!selectedTab.Equals("FreePrize"))
            if (!freePrizeAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled"))
                freePrizeAnim.SetTrigger("Disabled");

    }

    /// <summary>
    /// Shows only the panel whose name matches; an unknown or empty name hides all four.
    /// </summary>
    void ActivePanel(string tabName)
    {
        if (tabName.Equals("SilverCoinStore"))
            silverCoinStorePanel.SetActive(true);
        else
            silverCoinStorePanel.SetActive(false);

        if (tabName.Equals("CoinStore"))
            CoinStorePanel.SetActive(true);
        else
            CoinStorePanel.SetActive(false);

        if (tabName.Equals("KeyStore"))
            KeyStorePanel.SetActive(true);
        else
            KeyStorePanel.SetActive(false);

        if (tabName.Equals("FreePrize"))
            freePrizePanel.SetActive(true);
        else
            freePrizePanel.SetActive(false);

    }

    /// <summary>
    /// Stopping the old countdown first keeps two timers from lowering the same counter.
    /// </summary>
    void Init()
    {
        wait.SetActive(true);
        if (timer != null)
        {
            StopCoroutine(timer);
            timer = null;
        }
        GetPackInfos();
        
    }

    private bool packInfoValid = false;

    /// <summary>
    /// Balances are redrawn on every enable, but prices are reloaded only when no purchase is
    /// underway.
    /// </summary>
    void OnEnable()
    {
        
        SetCoins();

        if (!goToPurchase)
        {
           
            Init();
        }

    }

    /// <summary>
    /// The counter drops before it is shown: 90061 becomes 90060, which shows 1 day, 1 hour, 1
    /// minute and 0 seconds. When it falls below 1 second the panel hides and Init fetches fresh
    /// prices, ending this loop.
    /// </summary>
    IEnumerator CountDown()
    {
        while (true)

        {
            timeToEndOff--;
            TimeSpan t = TimeSpan.FromSeconds(timeToEndOff);
            if (t.TotalSeconds < 1)
            {
                OfferTimePanel.SetActive(false);
                Init();
                break;
            }
            else
            {
                string remainTime = string.Empty;
                if (t.Days > 0)
                    remainTime += t.Days.ToString() + " روز و ";
                // A larger unit forces the smaller ones to show even at zero, so 3605 shows 1
                // hour, 0 minutes and 5 seconds.
                if (t.Days > 0 || t.Hours > 0)
                    remainTime += t.Hours.ToString() + " ساعت و ";
                if (t.Days > 0 || t.Hours > 0 || t.Minutes > 0)
                    remainTime += t.Minutes.ToString() + " دقیقه و ";

                remainTime += t.Seconds.ToString() + " ثانیه مانده تا پایان تخفیف";
                txtOfferTime.SetPersianText(remainTime);
            }
            yield return new WaitForSeconds(1);
        }
    }

    #region Tabs Action

    public void btnSilverCoinStore_Clicked()
    {
        SharedMenuData.gameSoundController.PlayClick2();

        if (selectedTab.Equals("SilverCoinStore"))
            return;

        DeselectAllTabs("SilverCoinStore");
        ActivePanel("SilverCoinStore");
    }

    public void btnCoinStore_Clicked()
    {
        SharedMenuData.gameSoundController.PlayClick2();

        if (selectedTab.Equals("CoinStore"))
            return;
        DeselectAllTabs("CoinStore");
        ActivePanel("CoinStore");
    }

    public void btnKeyStore_Clicked()
    {
        SharedMenuData.gameSoundController.PlayClick2();

        if (selectedTab.Equals("KeyStore"))
            return;

        DeselectAllTabs("KeyStore");
        ActivePanel("KeyStore");
    }

    public void btnFreePrize_Clicked()
    {
        SharedMenuData.gameSoundController.PlayClick2();

        if (selectedTab.Equals("FreePrize"))
            return;

        DeselectAllTabs("FreePrize");
        ActivePanel("FreePrize");

        SetFreePrizePanel();
    }

    #endregion
    #region Purchase Actions

    /// <summary>
    /// goToPurchase is set before BuyItem so that focus changes during the purchase do not reload
    /// the store.
    /// </summary>
    public void BuyBtn_Clicked(StoreItem package)
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.3f);

        goToPurchase = true;

        currentStoreItem = package;

        StoreInventory.BuyItem(package.id);
    }

    /// <summary>
    /// When "purchaseToken" is missing, TryGetValue leaves the token null and it goes into the
    /// request as empty text. Setting popUpMenuName to "WaitMenu" makes CloseMenu ignore back until
    /// validation ends.
    /// </summary>
    public void OnPurchaseComplete(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
    {

        string purchaseToken = string.Empty;

        extra.TryGetValue("purchaseToken", out purchaseToken);
        Debug.Log("purchasetoken received:" + !string.IsNullOrEmpty(purchaseToken));
        waitMenu.SetActive(true);
        popUpMenuName = "WaitMenu";
        if (validateRoutine == null)
        {
            validateRoutine = StartCoroutine(ValidatePurchase(StaticValues.userId, pvi, payload, purchaseToken));

        }

    }

    /// <summary>
    /// Makes up to 10 attempts, each waiting for its reply before the next. A network error or any
    /// reply other than "PURCHASED" counts as a failed attempt. The posted field is the encrypted
    /// "ValidateInAppPurchase,id,token,userId,cost,storeName".
    /// </summary>
    IEnumerator ValidatePurchase(string userId, PurchasableVirtualItem pvi, string payload, string pToken)
    {
        int counter = 0;
        bool success = false;
        while (counter < 10)
        {
            // When no StoreItem matches the purchased id, currentStoreItem keeps its earlier
            // value.
            foreach (StoreItem pak in StoreItems)
            {
                if (pak.id == pvi.ItemId)
                {
                    currentStoreItem = pak;
                }
            }
            Debug.Log(currentStoreItem.id);
            string data = currentStoreItem.id + "," + pToken + "," + StaticValues.userId + "," + currentStoreItem.cost + "," + StaticValues.storeName;

            Debug.Log("start validating purchase...");

            WWWForm form = new WWWForm();

            form.AddField("data", Security.Encrypt("ValidateInAppPurchase," + data));


            WWW response = new WWW(StaticValues.baseUrl, form);

            while (!response.isDone)
                yield return null;

            string responseText = string.Empty;

            if (string.IsNullOrEmpty(response.error))
            {
                Debug.Log("result" + response.text);

                responseText = Security.Decrypt(response.text);
                Debug.Log("get validating purchase result! " + responseText);
                switch (responseText)
                {

                    case "PURCHASED":
                        Debug.Log("Purchase Ok!");

                        // Each amount is scaled by offAmount and cut to an int: 1000 coins at 1.2
                        // adds 1200, and 333 at 1.5 adds 499. keyAmount goes to gold coins and
                        // primaryKeyAmount to keys.
                        StaticValues.SetSilverCoinNumber(StaticValues.silverCoinNo + (int)(currentStoreItem.coinAmount * currentStoreItem.offAmount), true);
                        StaticValues.SetGoldCoinNumber(StaticValues.goldCoinNo + (int)(currentStoreItem.keyAmount * currentStoreItem.offAmount), true);
                        StaticValues.SetKeyNumber((int)StaticValues.keyNumber + (int)(currentStoreItem.primaryKeyAmount * currentStoreItem.offAmount), true);
                        waitMenu.SetActive(false);
                        purchaseOkMenu.SetActive(true);
                        SetPurchaseOKMenu();
                        success = true;

                        break;

                    default:
                        break;
                }
            }
            else
            {
                Debug.Log("error" + response.error);
            }
            if (success)
                break;

            counter++;
        }

        // Clearing the flag lets later enables and resumes reload prices again; validateRoutine is
        // cleared last so a new validation may start.
        goToPurchase = false;
        if (!success)
        {
            purchaseNotOkMenu.SetActive(true);
            popUpMenuName = "PurchaseNotOKWindow";
        }

        waitMenu.SetActive(false);
        if (popUpMenuName.Equals("WaitMenu"))
            popUpMenuName = string.Empty;
        SetCoins();
        validateRoutine = null;
    }

    /// <summary>
    /// "N0" adds group separators, so 12500 shows as 12,500 under an English culture.
    /// </summary>
    void SetPurchaseOKMenu()
    {
        popUpMenuName = "PurchaseOKWindow";
        txtCurrentCoinNumber.text = StaticValues.silverCoinNo.ToString("N0");
        txtCurrentKeyNumber.text = StaticValues.goldCoinNo.ToString("N0");
        txtCurrentPrimaryKeyNumber.text = StaticValues.keyNumber.ToString("N0");
    }

    /// <summary>
    /// Only the pop-up and the top menu name change; the balances were updated in ValidatePurchase.
    /// </summary>
    public void btnOK_PurchaseComplete()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        purchaseOkMenu.SetActive(false);
        SharedMenuData.topMenuName = "StoreMenu";
    }
    public void btnOK_PurchaseNotComplete()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        purchaseNotOkMenu.SetActive(false);
        SharedMenuData.topMenuName = "StoreMenu";
    }

    #endregion

    #region Free Prize Method

    /// <summary>
    /// The 2 gold coins and the saved flag "m13" are granted before the link opens. The Invoke uses
    /// the method's name as text, so renaming SetFreePrizePanel would stop the refresh.
    /// </summary>
    public void RegisterTelegram()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);

        GameManager.soundManager.PlayClick1();

        StaticValues.SetGoldCoinNumber(StaticValues.goldCoinNo + 2, true);
        StaticValues.telegramPrize = true;
        StaticValues.UpdateData("m13", "true");
        SetCoins();
        if (IsAppInstalled("org.telegram.messenger"))
        {
            Application.OpenURL("Telegram://example_channel");
        }
        else
        {
            Application.OpenURL("https://telegram.me/example_channel");
        }

        Invoke("SetFreePrizePanel", .1f);
    }
    /// <summary>
    /// Works like RegisterTelegram but saves the flag under "m14".
    /// </summary>
    public void RegisterInsta()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);

        GameManager.soundManager.PlayClick1();
        StaticValues.SetGoldCoinNumber(StaticValues.goldCoinNo + 2, true);
        StaticValues.instagramPrize = true;
        StaticValues.UpdateData("m14", "true");
        SetCoins();
        if (IsAppInstalled("com.instagram.android"))
        {
            Application.OpenURL("instagram://user?username=example.channel");
        }
        else
        {
            Application.OpenURL("https://i.instagram.com/example.channel/");
        }

        Invoke("SetFreePrizePanel", .1f);
    }
    /// <summary>
    /// The 2 gold coins are given only when the app is already installed. Otherwise the store page
    /// opens, in the store app if present, and the player must come back and press again.
    /// </summary>
    public void InstallSecondGear()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);

        GameManager.soundManager.PlayClick1();
        if (IsAppInstalled("ir.brasator.jalsanex.SecondGear"))
        {
            StaticValues.SetGoldCoinNumber(StaticValues.goldCoinNo + 2, true);
            StaticValues.secondGearPrize = true;
            StaticValues.UpdateData("m15", "true");
            SetCoins();
            SetFreePrizePanel();
        }
        else if (IsAppInstalled("com.farsitel.bazaar"))
        {
            Application.OpenURL("Bazaar://details?id=ir.brasator.jalsanex.SecondGear");
        }
        else
        {
            Application.OpenURL("https://cafebazaar.ir/app/ir.brasator.jalsanex.SecondGear/?l=fa");

        }
    }
    [Header("Free Gift Property")]
    public GameObject joinTelegramBtn;
    public GameObject joinTelegramPrizeGotten;

    public GameObject joinInstaBtn;
    public GameObject joinInstaPrizeGotten;

    public GameObject download2ndGearBtn;
    public GameObject download2ndGearPrizeGotton;
    /// <summary>
    /// Each of the three rows shows either its action button or its already-claimed marker, never
    /// both, going by the saved flag.
    /// </summary>
    void SetFreePrizePanel()
    {
        if (StaticValues.telegramPrize)
        {
            joinTelegramBtn.SetActive(false);
            joinTelegramPrizeGotten.SetActive(true);
        }
        else
        {
            joinTelegramBtn.SetActive(true);
            joinTelegramPrizeGotten.SetActive(false);
        }
        if (StaticValues.instagramPrize)
        {
            joinInstaBtn.SetActive(false);
            joinInstaPrizeGotten.SetActive(true);
        }
        else
        {
            joinInstaBtn.SetActive(true);
            joinInstaPrizeGotten.SetActive(false);
        }
        if (StaticValues.secondGearPrize)
        {
            download2ndGearBtn.SetActive(false);
            download2ndGearPrizeGotton.SetActive(true);
        }
        else
        {
            download2ndGearBtn.SetActive(true);
            download2ndGearPrizeGotton.SetActive(false);
        }
    }
    /// <summary>
    /// Works only on Android: it asks the PackageManager for the package's launch intent. A null
    /// intent, or an exception (logged), counts as not installed, and the Java references are
    /// disposed either way.
    /// </summary>
    public bool IsAppInstalled(string bundleID)
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
        Debug.Log(" ********LaunchOtherApp ");
        AndroidJavaObject launchIntent = null;
        try
        {
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
        }
        catch (Exception ex)
        {
            Debug.Log("exception" + ex.Message);
        }
        up.Dispose();
        ca.Dispose();
        packageManager.Dispose();
        if (launchIntent == null)
            return false;
        launchIntent.Dispose();
        return true;
    }
    private bool checkPackageAppIsPresent(string package)
    {
        return false;
    }

    #endregion

    /// <summary>
    /// Redraws the three balances and, when a top menu exists, refreshes it so both show the same
    /// values.
    /// </summary>
    void SetCoins()
    {
        txtCoinAmount.text = StaticValues.silverCoinNo.ToString("N0");
        txtKeyAmount.text = StaticValues.goldCoinNo.ToString("N0");
        txtPrimaryKeyAmount.text = StaticValues.keyNumber.ToString("N0");
        if (SharedMenuData.topMenu != null)
            SharedMenuData.topMenu.SetMenu();
    }

    #region General Methods

    public void CloseWindow()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.3f);
        GameManager.soundManager.PlayClick1();
        StartCoroutine(CloseMenuHandler());
    }

    /// <summary>
    /// The previous menu becomes the top menu before the close animation; the scene unloads after
    /// 0.15 × timeScale seconds, 0.15 at normal speed.
    /// </summary>
    IEnumerator CloseMenuHandler()
    {
        SharedMenuData.topMenuName = SharedMenuData.previousMenuName;

        menuAnim.SetTrigger("close");
        yield return new WaitForSeconds(0.15f * Time.timeScale);
        SceneManagerPro.UnloadScene("StoreMenu");
    }

    /// <summary>
    /// Runs with pause false when the app regains focus; prices reload then unless a purchase is
    /// underway.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause|| goToPurchase)
            return;
        Init();
        
    }

    #endregion
}
