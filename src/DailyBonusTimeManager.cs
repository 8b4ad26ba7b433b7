/*
 * Runs the daily gift cycle as a state machine driven by Update. It reports the last gift as
 * received, fetches the time to the next gift, counts down, then waits in GiftAvailable until a
 * successful video triggers ApplyGift. StaticValues.serverGetGiftTime, saved under m1, records
 * whether the report step is done, so Awake resumes at the right step. isWorking blocks a second
 * request while one is pending, and a failure clears it only after five seconds, which paces the
 * retries.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine.SceneManagement;

public class DailyBonusTimeManager : BaseMenu
{
    /// <summary>
    /// GiftAvailable has no Update work and is left only through ApplyGift.
    /// </summary>
    public enum GiftState
    {
        GiftAvailable,
        TimerOn,
        SendGiftReceived,
        GetGiftData
    }

    [Serializable]
    public class GiftData
    {
        /// <summary>
        /// giftTime is the local clock time the next gift is due; remainTime is recomputed from it
        /// each second.
        /// </summary>
        public DateTime giftTime;
        public TimeSpan remainTime;
        public int keyBasePrize;
        public int coinBase1;
        public int coinBase2;
        public int dailyIndex;
        public int dailyMax;
    }

    private float lastTime;
    public GiftState giftState;
    public GiftData giftData;
    private bool isWorking = false;
    private bool isVideoPlaying = false;

    private void Awake()
    {
        if (StaticValues.serverGetGiftTime)
        {
            giftState = GiftState.GetGiftData;
        }
        else
        {
            giftState = GiftState.SendGiftReceived;
        }
    }

    private void Update()
    {
        switch (giftState)
        {
            case GiftState.TimerOn:
                ExecuteTimerOnTask();
                break;
            case GiftState.SendGiftReceived:
                if (!isWorking)
                {
                    ExecuteGiftRecievedTask();
                }
                break;
            case GiftState.GetGiftData:
                if (!isWorking)
                {
                    ExecuteGetGiftDataTask();
                }
                break;
            default:
                break;
        }
    }

    private void ExecuteGetGiftDataTask()
    {
        try
        {
            isWorking = true;
            // A false response or an exception leaves isWorking set for five seconds, so the fetch
            // is retried about every five seconds.
            GetTimeToNextDailyPrize((bool response) =>
            {
                try
                {
                    if (response)
                    {
                        giftState = GiftState.TimerOn;
                        isWorking = false;
                    }
                    else
                    {
                        Invoke("RealeseIsWorking", 5f);
                    }
                }
                catch (Exception)
                {
                    Invoke("RealeseIsWorking", 5f);
                }
            });
        }
        catch (Exception)
        {
            Invoke("RealeseIsWorking", 5f);
        }
    }

    /// <summary>
    /// Called by name through Invoke, so the name must stay as it is.
    /// </summary>
    public void RealeseIsWorking()
    {
        isWorking = false;
    }

    #region NetWork

    public void GetTimeToNextDailyPrize(Action<bool> callback)
    {
        // A userId of "0" fails at once without a request, so the state keeps retrying on the
        // five-second cycle.
        if (!StaticValues.userId.Equals("0"))
        {
            GameManager.internetTaskExecuter.GetTimeToNextGift(delegate (NetResponse<string> response)
            {
                if (response.Successful)
                {
                    // The body holds six comma-separated integers, and the first is seconds until
                    // the next gift. A body starting with 3600 sets giftTime one hour from now. A
                    // missing or non-integer field throws inside this handler.
                    string[] reponseBody = response.Body.Split(',');
                    giftData = new GiftData();
                    giftData.giftTime = DateTime.Now.AddSeconds(int.Parse(reponseBody[0]));
                    giftData.keyBasePrize = int.Parse(reponseBody[1]);
                    giftData.coinBase1 = int.Parse(reponseBody[2]);
                    giftData.coinBase2= int.Parse(reponseBody[3]);
                    giftData.dailyIndex = int.Parse(reponseBody[4]);
                    giftData.dailyMax= int.Parse(reponseBody[5]);
                    callback.Invoke(true);
                }
                else
                {
                    callback.Invoke(false);
                }
            });
        }
        else
        {
            callback.Invoke(false);
        }
    }

    private void ExecuteGiftRecievedTask()
    {
        isWorking = true;
        SendGiftRecieved((bool response) =>
        {
            if (response)
            {
                giftState = GiftState.GetGiftData;
                isWorking = false;
            }
            else
            {
                Invoke("RealeseIsWorking", 5f);
            }
        });
    }

    public void SendGiftRecieved(Action<bool> callback)
    {
        if (!StaticValues.userId.Equals("0"))
        {
            GameManager.internetTaskExecuter.GiftRecieved(delegate (NetResponse<string> response)
            {
                if (response.Successful)
                {
                    // The flag is saved before the callback, so a restart begins at GetGiftData
                    // instead of reporting again.
                    StaticValues.serverGetGiftTime = true;
                    StaticValues.UpdateData("m1", StaticValues.serverGetGiftTime.ToString());
                    callback.Invoke(true);
                }
                else
                {
                    callback.Invoke(false);
                }
            });
        }
        else
        {
            callback.Invoke(false);
        }
    }

    #endregion

    private void ExecuteTimerOnTask()
    {
        if (Time.time - lastTime > 1f)
        {
            lastTime = Time.time;
            SetTimer();
        }
    }

    private void SetTimer()
    {
        TimeSpan remain = giftData.giftTime - DateTime.Now;
        giftData.remainTime = remain;

        // A zero or negative remainder moves to GiftAvailable, and remainTime keeps the overshoot.
        if (remain.TotalSeconds <= 0)
        {
            giftState = GiftState.GiftAvailable;
        }
    }

    public void btnGift_Click()
    {
        // While this is true, OnApplicationPause does not refetch during the video.
        isVideoPlaying = true;
        SharedMenuData.gameSoundController.PlayClick2();

        GameManager.internetTaskExecuter.ShowNewVideo((bool isSuccessfull) => 
        {
            if (isSuccessfull)
            {
                ApplyGift();
                isVideoPlaying = false;
            }
        });
    }

    public void ApplyGift()
    {
        // The flag is cleared and saved first, so a restart also begins by reporting the gift.
        StaticValues.serverGetGiftTime = false;
        StaticValues.UpdateData("m1", StaticValues.serverGetGiftTime.ToString());
        giftState = GiftState.SendGiftReceived;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // On resume outside a video, a running countdown is rebuilt from a fresh server value
        // instead of the old giftTime.
        if(!isVideoPlaying && !pauseStatus)
        {
            if (giftState == GiftState.TimerOn)
            {
                isWorking = false;
                giftState = GiftState.GetGiftData;
            }
        }
    }
}
