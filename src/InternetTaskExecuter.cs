/*
 * Builds comma-separated command strings for the game server, sends them through
 * GameManager.internetManager.ExecuteRequestAsync and applies the replies to StaticValues. Changed
 * values are persisted with UpdateData under short keys. Several commands come in pairs: a
 * non-generic method decides whether to send and handles the reply, and a generic one formats the
 * request and chooses its NetRequest settings. The class also keeps one rewarded Tapsell video
 * ready: Start initialises the SDK and starts a polling coroutine that requests an ad until one is
 * available, and ShowNewVideo consumes the ad and restarts the polling. The nested
 * InternetConnection checks whether the server can be reached, on a background thread.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Random = UnityEngine.Random;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Net;

/// <summary>
/// Class InternetTaskExecuter.
/// </summary>
public class InternetTaskExecuter : MonoBehaviour {

    /// <summary>
    /// The video id
    /// </summary>
    public static string videoId= String.Empty;

    /// <summary>
    /// Written by the ad request callbacks and by ShowNewVideo; ExecuteCheckVideoAvailability stops
    /// polling once it reads videoAvailable.
    /// </summary>
    public TapsellVideoState tapsellVideoState;
    public enum TapsellVideoState
    {
        noVideoAvailable,
        /// <summary>
        /// Marks a request that has been sent but not yet answered, so the poll does not send a
        /// second one.
        /// </summary>
        checkVideoAvailability,
        videoAvailable
    }

    /// <summary>
    /// The internet
    /// </summary>
    private InternetConnection internet = null;

    /// <summary>
    /// Starts this instance.
    /// </summary>
    private void Start()
    {
        internet = new InternetConnection();
        InitTapsell();
        
        // Reset before the poll starts, so its first tick sends an ad request.
        tapsellVideoState = TapsellVideoState.noVideoAvailable;
        StartCoroutine(ExecuteCheckVideoAvailability());
    }

    private IEnumerator ExecuteCheckVideoAvailability()
    {
        // A tick sends a request only when none is pending. Callbacks reporting no ad, an error or
        // no network set noVideoAvailable, so a later tick, at most 10 seconds on, asks again. The
        // coroutine ends once an ad is available; ShowNewVideo and the expiry callback restart it.
        while (tapsellVideoState != TapsellVideoState.videoAvailable)
        {
            if (tapsellVideoState != TapsellVideoState.checkVideoAvailability)
            {
                tapsellVideoState = TapsellVideoState.checkVideoAvailability;
                requestAd("YOUR_TAPSELL_ZONE_ID", true);
            }
            yield return new WaitForSeconds(10);
        }
    }

    private void requestAd(string zone, bool cached)
    {
        Tapsell.requestAd(zone, cached,
        result =>
        {   
            Debug.Log("Action: onAdAvailable");

            // The ad id goes into the static videoId that ShowNewVideo later passes to showAd;
            // every other callback clears it.
            tapsellVideoState = TapsellVideoState.videoAvailable;
            videoId = result.adId;
        },
        zoneId => {
            Debug.Log("No Ad Available");
            tapsellVideoState = TapsellVideoState.noVideoAvailable;
            videoId = String.Empty;
        },
        error => {
            Debug.Log(error.error);
            tapsellVideoState = TapsellVideoState.noVideoAvailable;
            videoId = String.Empty;
        },
        zoneId => {
            Debug.Log("No Network: " + zoneId);
            tapsellVideoState = TapsellVideoState.noVideoAvailable;
            videoId = String.Empty;
        },
        result => {
            Debug.Log("Expiring");
            tapsellVideoState = TapsellVideoState.noVideoAvailable;
            videoId = String.Empty;
            // An expired ad restarts polling, because the earlier poll ended when the ad became
            // available.
            StartCoroutine(ExecuteCheckVideoAvailability());
        });
    }
    
    private void InitTapsell()
    {
        Tapsell.initialize("YOUR_TAPSELL_KEY");
        Tapsell.setDebugMode(false);
        Tapsell.setAutoHandlePermissions(false);
        Tapsell.setMaxAllowedBandwidthUsagePercentage(50);
    }

    public void ShowNewVideo(Action<bool> callback)
    { 
        // Without a ready ad the callback gets false at once and nothing is shown.
        if(tapsellVideoState != TapsellVideoState.videoAvailable)
        { 
            callback(false);
            return;
        }
         
        // Marked as used before showing, so a second call during playback gets false, and the poll
        // restarted afterwards requests a new ad instead of ending at once.
        tapsellVideoState =  TapsellVideoState.noVideoAvailable;
        
        TapsellShowOptions showOptions = new TapsellShowOptions();
        showOptions.backDisabled = true;
        showOptions.immersiveMode = false;
        showOptions.rotationMode = TapsellShowOptions.ROTATION_LOCKED_LANDSCAPE;
        showOptions.showDialog = true;
        // The listener is replaced on each show and reports true only when the ad was both
        // completed and rewarded; it then restarts the poll for the next ad.
        Tapsell.setRewardListener((TapsellAdFinishedResult result) => {
            if (result.rewarded && result.completed)
                callback(true);
            else
                callback(false);
            StartCoroutine(ExecuteCheckVideoAvailability());
        });
        Tapsell.showAd(videoId, showOptions);

    }

    /// <summary>
    /// Registers the user.
    /// </summary>
    public void RegisterUser()
    {
        // user_id stays 0 when userId is "0", null, empty or not an integer, and all of these
        // count as unregistered.
        int user_id = 0;
        int.TryParse(StaticValues.userId, out user_id);
        if (user_id == 0)
        {
            // Stored values are reset to "0" and "none" before the request, so a failed
            // registration leaves the user unregistered, and the "0" checks elsewhere skip server
            // calls.
            StaticValues.userId = "0";
            StaticValues.UpdateData("b2", StaticValues.userId);
            StaticValues.userStringId = "none";
            StaticValues.UpdateData("b9", StaticValues.userStringId);
            this.RegisterNewUser<string>(response =>
            {
                if (response.Successful)
                {
                    // The body is "<id>,<stringId>": "57,abc" stores userId "57" and userStringId
                    // "abc". A first field that is not an integer starts a whole new registration.
                    string[] resId = response.Body.Split(',');
                    user_id = 0;
                    if (!int.TryParse (resId[0], out user_id))
                        RegisterUser();
                    else
                    {
                        StaticValues.userId = resId[0];
                        StaticValues.UpdateData("b2", StaticValues.userId);
                        StaticValues.userStringId = resId[1];
                        StaticValues.UpdateData("b9", StaticValues.userStringId);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Registers the new user.
    /// </summary>
    /// <param name="callback">The callback.</param>
    public void RegisterNewUser<T>(Action<NetResponse<T>> callback) where T : class
    {
        // Sends the device's unique identifier, model and memory size, comma-separated after the
        // command name.
        string request = "RegisterNewUser" +
                         "," +
                         SystemInfo.deviceUniqueIdentifier +
                         "," +
                         SystemInfo.deviceModel  +
                         "," +
                         SystemInfo.systemMemorySize;

        GameManager.internetManager.ExecuteRequestAsync<T>(new NetRequest(request, 60f, true, true), callback);
    }

    /// <summary>
    /// Updates the records.
    /// </summary>
    public void UpdateRecords()
    {
        // Fire-and-forget: the reply is ignored, and unregistered users (userId "0") send nothing.
        if (!StaticValues.userId.Equals("0"))
        {
            this.UpdateRecords<string>(response =>
            {
            });
        }
    }

    /// <summary>
    /// Updates the records.
    /// </summary>
    /// <param name="callback">The callback.</param>
    public void UpdateRecords<T>(Action<NetResponse<T>> callback) where T : class
    {
        // Twelve values follow the user id: four best scores, the near-miss record and the best
        // distance, then the same six for today. Distances use format F0, so 1234.6 is sent as
        // 1235.
        string request = "UpdateRecords" +
                         "," + StaticValues.userId +
                         "," + StaticValues.endlessScore.oneWay.maxScore +
                         "," + StaticValues.endlessScore.twoWay.maxScore +
                         "," + StaticValues.timeTrailScore.oneWay.maxScore +
                         "," + StaticValues.timeTrailScore.twoWay.maxScore +
                         "," + StaticValues.maxContinuousNearMiss +
                         "," + StaticValues.GetMaxDistance().ToString("F0")+
                         "," + StaticValues.endlessScore.oneWay.maxTodayScore +
                         "," + StaticValues.endlessScore.twoWay.maxTodayScore +
                         "," + StaticValues.timeTrailScore.oneWay.maxTodayScore +
                         "," + StaticValues.timeTrailScore.twoWay.maxTodayScore +
                         "," + StaticValues.maxTodayNearMiss +
                         "," + StaticValues.GetMaxTodayDistance().ToString("F0");

        GameManager.internetManager.ExecuteRequestAsync<T>(new NetRequest(request,5, 0.1f, true, true), callback);
    }

    /// <summary>
    /// Gets and then updates the analitics data.
    /// </summary>
    public void Get_Update_Analitics()
    {
        // The upload runs only after a successful download, so the server's values are applied
        // locally first and the upload then reflects them.
        GetAnaliticsData(result =>
        {
            if(result)
                UpdateAnaliticsData();
        });
    }

    /// <summary>
    /// Gets the anlitics data.
    /// </summary>
    /// <param name="callback">The callback.</param>
    public void GetAnaliticsData(Action<bool> callback)
    {
        if (!StaticValues.userId.Equals("0"))
        {
            this.GetAnaliticData<string>(response =>
            {
                if (response.Successful)
                {
                    // OK means the server has nothing to restore, so local data is only reloaded.
                    if (response.Body.Equals("OK"))
                    {
                        StaticValues.LoadData();
                        callback(true);
                    }
                    else
                    {
                        // Split never returns null, so the length test below is the working guard.
                        string[] temp = response.Body.Split(',');

                        if (temp != null)
                        {
                            // At least 23 fields are needed because the highest index read is 22;
                            // fields 1, 7, 14 and 15 are not read.
                            if (temp.Length > 22)
                            {
                                StaticValues.username = temp[0];
                                StaticValues.UpdateData("b1", StaticValues.username);

                                    // Fields 2 to 6 restore the four best scores and the near-miss
                                    // record, and fields 8 to 10 restore level, mission and
                                    // career; each value is persisted under its own key right
                                    // after it is set.
                                    StaticValues.endlessScore.oneWay.maxScore = int.Parse(temp[2]);
                                    StaticValues.UpdateData("c3",
                                        StaticValues.endlessScore.oneWay.maxScore.ToString());

                                    StaticValues.endlessScore.twoWay.maxScore = int.Parse(temp[3]);
                                    StaticValues.UpdateData("d3",
                                        StaticValues.endlessScore.twoWay.maxScore.ToString());

                                    StaticValues.timeTrailScore.oneWay.maxScore = int.Parse(temp[4]);
                                    StaticValues.UpdateData("e3",
                                        StaticValues.timeTrailScore.oneWay.maxScore.ToString());

                                    StaticValues.timeTrailScore.twoWay.maxScore = int.Parse(temp[5]);
                                    StaticValues.UpdateData("e12",
                                        StaticValues.timeTrailScore.twoWay.maxScore.ToString());

                                    StaticValues.maxContinuousNearMiss = int.Parse(temp[6]);
                                    StaticValues.UpdateData("f4",
                                        StaticValues.maxContinuousNearMiss.ToString());

                                    StaticValues.level = int.Parse(temp[8]);
                                    StaticValues.UpdateData("b5", StaticValues.level.ToString());

                                    StaticValues.missionNumber = int.Parse(temp[9]);
                                    StaticValues.UpdateData("l",
                                        StaticValues.missionNumber.ToString());

                                    StaticValues.careerNumber = int.Parse(temp[10]);
                                    StaticValues.UpdateData("m5",
                                        StaticValues.careerNumber.ToString());
                                    StaticValues.SetTotalSilverCoinForCustomizeCar(int.Parse(temp[11]));
                                    StaticValues.SetTotalSilverCoinForBuyCar(int.Parse(temp[12]));
                                    StaticValues.SetTotalCoinForUpgradeCar(int.Parse(temp[13]));

                                    // Held coins come from fields 18 and 19 and are set before the
                                    // spent totals, which are derived from them.
                                    StaticValues.SetGoldCoinNumber(int.Parse(temp[18]), false);
                                    StaticValues.SetSilverCoinNumber(int.Parse(temp[19]), false);

                                    // Fields 16 and 17 are treated as totals, the same
                                    // held-plus-spent sum that UpdateAnaliticData uploads: a total
                                    // of 500 minus a goldCoinNo of 120 gives 380 spent.
                                    StaticValues.SetTotalSpendedGoldCoinNumber(int.Parse(temp[16]) -  StaticValues.goldCoinNo);
                                    StaticValues.SetTotalSpendedSilverCoinNumber(int.Parse(temp[17]) - StaticValues.silverCoinNo);

                                    StaticValues.blocked = bool.Parse(temp[20]);
                                    StaticValues.SetTotalGoldCoinForCustomizeCar(int.Parse(temp[21]));
                                    StaticValues.SetTotalGoldCoinForBuyCar(int.Parse(temp[22]));

                                    StaticValues.UpdateData("b4", StaticValues.blocked.ToString());
                                    // A blocked account gets one block window, looked up by tag so
                                    // it is not created twice and kept across scene loads by
                                    // DontDestroyOnLoad; an unblocked account closes any such
                                    // window still open.
                                    if (StaticValues.blocked)
                                    {
                                        if (GameObject.FindGameObjectWithTag("BlockWindow") == null)
                                            DontDestroyOnLoad(
                                                Instantiate(
                                                    GameManager.resourceManager.blockWindow));
                                    }
                                    else
                                    {
                                        if (GameObject.FindGameObjectWithTag("BlockWindow") != null)
                                            GameObject.FindGameObjectWithTag("BlockWindow")
                                                .GetComponent<BlockWindow>().CloseWindow();

                                    }
                                    // Reloads only after every server value has been persisted,
                                    // then reports success.
                                    StaticValues.LoadData();
                                    callback(true);
                            }
                            else
                                callback(false);
                        }
                        else
                            callback(false);
                    }
                }
                else
                    callback(false);

            });
        }
        else
        {
            callback(false);
        }

    }

    /// <summary>
    /// Gets the anlitic data.
    /// </summary>
    /// <param name="callback">The callback.</param>
    public void GetAnaliticData<T>(Action<NetResponse<T>> callback) where T : class
    {
        // Only the user id is sent; GetAnaliticsData parses the reply.
        string request = "GetAnalytic" +
                         "," + StaticValues.userId
                        ;

        GameManager.internetManager.ExecuteRequestAsync<T>(new NetRequest(request, 10f, true, true), callback);
    }
    /// <summary>
    /// Updates the analitics data.
    /// </summary>
    public void UpdateAnaliticsData()
    {
        if (!StaticValues.userId.Equals("0"))
        {
            this.UpdateAnaliticData<string>(response =>
            {
            });
        }
    }
    /// <summary>
    /// Updates the analitic data.
    /// </summary>
    /// <param name="callback">The callback.</param>
    public void UpdateAnaliticData<T>(Action<NetResponse<T>> callback) where T : class
    {
        // The two sums are parenthesised so they are added as numbers: 120 gold held and 380 spent
        // send 500, not "120380". The request ends with the literal field detail.
        string request = "UpdateAnalytic" +
                         "," + StaticValues.userId +
                         "," + StaticValues.username +
                         "," + StaticValues.GetTotalPlayNumber() +
                         "," + StaticValues.endlessScore.oneWay.maxScore +
                         "," + StaticValues.endlessScore.twoWay.maxScore +
                         "," + StaticValues.timeTrailScore.oneWay.maxScore +
                         "," + StaticValues.timeTrailScore.twoWay.maxScore +
                         "," + StaticValues.maxContinuousNearMiss +
                         "," + StaticValues.GetMaxDistance().ToString("F0") +
                               "," + StaticValues.level +
                               "," + StaticValues.missionNumber +
                               "," + StaticValues.careerNumber +
                               "," + StaticValues.totalSilverCoinForCustomizeCar +
                               "," + StaticValues.totalSilverCoinForBuyCar +
                               "," + StaticValues.totalCoinForUpgradeCar +
                               "," + StaticValues.totalGoldCoinForCustomizeCar +
                               "," + StaticValues.totalGoldCoinForBuyCar +
                               "," + ExecDbQuery.GetOwnedCarNumber() +
                                    "," + StaticValues.GetTotalGamingTime() +
                                    "," + ((int)StaticValues.goldCoinNo + (int)StaticValues.totalSpendedGoldCoin) +
                                  "," + ((int)StaticValues.silverCoinNo + (int)StaticValues.totalSpendedSilverCoin)+
                                  "," + StaticValues.goldCoinNo +
                                  "," + StaticValues.silverCoinNo
                                  +"," + StaticValues.currentBuildVersion
                                  + "," + StaticValues.platform
                                  + ",detail";

        GameManager.internetManager.ExecuteRequestAsync<T>(new NetRequest(request, 10, 0.1f, true, true), callback);
    }
    /// <summary>
    /// Gets the notification.
    /// </summary>
    public void GetNotification()
    {
        StartCoroutine(GetNotificationHandler());
    }

    IEnumerator GetNotificationHandler()
    {
        // The request waits, one frame at a time, until SharedMenuData.previousMenuName is
        // non-empty.
        while (SharedMenuData.previousMenuName.Equals(string.Empty))
            yield return null;
        if (!StaticValues.userId.Equals("0"))
        {
            this.GetNotification<string>(response =>
            {
                // NONE means no notification; otherwise the body is stored in notificationString
                // before the window is opened.
                if (response.Successful && !response.Body.Equals("NONE"))
                {
                    StaticValues.notificationString = response.Body;
                    GameManager.windowManager.ShowWindow(GameManager.resourceManager.notificationWindow);
                }
            });
        }
    }

    /// <summary>
    /// Gets the notification.
    /// </summary>
    /// <param name="callback">The callback.</param>
    public void GetNotification<T>(Action<NetResponse<T>> callback) where T : class
    {
        string request = "GetNotification" +
                         "," + StaticValues.userId +
                         "," + StaticValues.currentBuildVersion;


        GameManager.internetManager.ExecuteRequestAsync<T>(new NetRequest(request, 1, 0.1f, true, false), callback);

    }

    /// <summary>
    /// Gets the player prizes.
    /// </summary>
    public void GetPlayerPrizes()
    {
        StartCoroutine(GetPlayerPrizesHandler());
    }

    IEnumerator GetPlayerPrizesHandler()
    {
        while (SharedMenuData.previousMenuName.Equals(string.Empty))
            yield return null;
        if (!StaticValues.userId.Equals("0"))
        {
            this.GetPlayerPrizes<string>(response =>
            {
                if (response.Successful)
                {
                    // Reply layout: field 0 coins, 1 keys, 2 an offer flag, 3 primary keys. For
                    // example, "10,0,True,0" opens the prize window for 10 coins and also
                    // schedules the offer window.
                    string[] res = response.Body.Split(',');
                    StaticValues.coinPrize = int.Parse(res[0]);
                    StaticValues.keyPrize = int.Parse(res[1]);
                    StaticValues.primaryKeyPrize = int.Parse(res[3]);
                    if (StaticValues.coinPrize > 0 || StaticValues.keyPrize > 0 || StaticValues.primaryKeyPrize > 0)
                    {
                        GameManager.windowManager.ShowWindow(GameManager.resourceManager.prizeWindow);
                    }
                    bool showOffer = bool.Parse(res[2]);
                    if (showOffer)
                        StartCoroutine(ShowOfferWindowHandler());

                }
            });
        }

    }
    public void GetPlayerPrizes<T>(Action<NetResponse<T>> callback) where T : class
    {
        string request = "GetPlayerPrizes" +
                         "," + StaticValues.userId;


        GameManager.internetManager.ExecuteRequestAsync<T>(new NetRequest(request, 1, 0.1f, true, true), callback);

    }
    IEnumerator ShowOfferWindowHandler()
    {
        // Polls every 0.1 seconds until StaticValues.inited, so the check below runs only after
        // initialisation.
        while (!StaticValues.inited)
            yield return new WaitForSeconds(0.1f);
        // careerNumber 3 with 6 plays passes; careerNumber 3 with 5 plays does not.
        if(StaticValues.careerNumber >= 5 || StaticValues.GetTotalPlayNumber() > 5)
            GameManager.windowManager.ShowWindow(GameManager.resourceManager.offerWindow);
    }

    public void GetQuery()
    {
        if (!StaticValues.userId.Equals("0"))
        {
            this.GetQuery<string>(response =>
            {
                if (response.Successful && !response.Body.Equals("NONE"))
                {
                    ArrayList queries = new ArrayList();
                    // Queries are separated by #, so "q1#q2" gives two entries, passed on as an
                    // ArrayList of strings.
                    queries.AddRange(response.Body.Split('#'));
                    ExecDbQuery.ExecuteServerQueries(queries);
                }
            });

        }
    }

    public void GetQuery<T>(Action<NetResponse<T>> callback) where T : class
    {
        string request = "GetQuery" + "," + StaticValues.userId;
        GameManager.internetManager.ExecuteRequestAsync<T>(new NetRequest(request, 5, 0.1f, true, true), callback);
    }

    public void GetPackInfo < T >(Action<NetResponse<T>> callback) where T : class
    {
        // A userId of "none" is sent as "0".
        string request = "GetPackInfos"  + "," + (StaticValues.userId.Equals("none") ? "0" : StaticValues.userId);
        GameManager.internetManager.ExecuteRequestAsync<T>(new NetRequest(request, 10, 0.1f, true, true), callback);
    }

    public void GetTimeToNextGift < T >(Action<NetResponse<T>> callback) where T : class
    {
        string request = "GetTimeToNextGift" + "," + StaticValues.userId;
        GameManager.internetManager.ExecuteRequestAsync<T>(new NetRequest(request, 10f, true,true), callback);
    }

    public void GiftRecieved < T >(Action<NetResponse<T>> callback) where T : class
    {
        string request = "GiftRecieved" + "," + StaticValues.userId;
        GameManager.internetManager.ExecuteRequestAsync<T>(new NetRequest(request, 5f, true, true), callback);
    }

    public void GetTopRecores<T>(LeaderBoardMenu.RecordType recordType ,LeaderBoardMenu.RecordPeriod recordPeriod ,Action<NetResponse<T>> callback) where T : class
    {
        // The enums are sent by their member names through ToString.
        string request = "GetTopRecores" + "," + StaticValues.userId + "," + recordType.ToString() + "," + recordPeriod.ToString();
        GameManager.internetManager.ExecuteRequestAsync<T>(new NetRequest(request, 10, 0.1f, true, true), callback);
    }

    public void ClubLogin<T>(Action<NetResponse <T>> callback) where T : class
    {
        string request = "ClubLogin" + "," + StaticValues.userId + "," +
                         StaticValues.username + "," + StaticValues.profilePictureName + ","
                          + ExecDbQuery.GetOwnedCarNumber() + "," 
                           + StaticValues.level + "," + StaticValues.missionNumber + ","
                           + StaticValues.playerDetails;
        GameManager.internetManager.ExecuteRequestAsync < T >(new NetRequest(request, 10, 0.1f, true, true), callback);
    }

    public void CreateClub<T>(CreateClubPanel.CreateClubData data , Action<NetResponse <T>> callback) where T : class
    {
        // Commas in the club name and description become spaces because fields are
        // comma-separated: "Fast, Furious" is sent as "Fast  Furious". isPublic is sent as True or
        // False.
        string request = "CreateClub" + "," + StaticValues.userId + ","
                         + data.clubName.Replace(',', ' ') + ","  + data.clubDescription.Replace(',', ' ') + ","
                         + data.logoId + "," + data.minLevel + "," + data.isPublic + ","
                         + StaticValues.playerDetails;

        GameManager.internetManager.ExecuteRequestAsync<T>(new NetRequest(request, 10, 0.1f,false,true), callback);
   }

    public void SearchClub<T>(string clubName, Action<NetResponse <T>> callback) where T : class
    {

        string request = "SearchClub" + "," + clubName;

        GameManager.internetManager.ExecuteRequestAsync<T>(new NetRequest(request, 10, 0.1f, true, true), callback);
    }

    public void GetClubInfo<T>(string clubId ,Action<NetResponse <T>> callback) where T : class
    {
        string request = "GetClubInfo" + "," +  clubId;

        GameManager.internetManager.ExecuteRequestAsync<T>(new NetRequest(request, 10, 0.1f, true, true), callback);
    }

    /// <summary>
    /// Class InternetConnection.
    /// </summary>
    public class InternetConnection
    {
        /// <summary>
        /// isConnected is meaningful only once isChecking has turned false; the background thread
        /// writes both.
        /// </summary>
        public bool isConnected;
        public bool isChecking;

        /// <summary>
        /// Checks the internet connection on a background thread.
        /// </summary>
        public void CheckInternetConnection()
        {
            isChecking = true;
            // A new thread per call keeps the blocking request off Unity's main thread;
            // overlapping calls start overlapping threads.
            Thread thread = new Thread(new ThreadStart(CheckForInternetConnection));
            thread.Start();
        }

        private void CheckForInternetConnection()
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    // Opening the stream is the whole test: the body is not read, and the using
                    // closes the stream at once. Any exception, such as a DNS failure or an HTTP
                    // error status, counts as not connected.
                    using (client.OpenRead(StaticValues.baseUrl))
                    {
                        isConnected = true;
                        isChecking = false;
                    }
                }
            }
            catch
            {
                isConnected = false;
                isChecking = false;
            }
        }
    }
}
