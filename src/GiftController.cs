/*
 * Drives the rewarded-video gift button. Update hides the button and its timer whenever no video
 * is available. Otherwise it shows them and, about once a second, shows the countdown to
 * StaticValues.giftTime and switches the gift animator between its active and deactive states. A
 * successful video grants one gold coin through GiftWindow and restarts the countdown.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class GiftController : MonoBehaviour
{
    /// <summary>
    /// Seconds between gifts; with 500 the countdown starts at 00:08:20.
    /// </summary>
    public ObscuredFloat timeBeforeNextGift = 500;
    
    private float lastTime;

    public Text txtTimer;
    public GameObject giftObject;
    public Animator giftAnim;
    public GiftWindow giftWindow;

    private GameObject timerObject;

    private void Start()
    {
        timerObject = txtTimer.gameObject;

        // Below career 3 the gift is hidden and Update is switched off entirely.
        if ((int)StaticValues.careerNumber < 3)
        {
            giftObject.SetActive(false);
            timerObject.SetActive(false);
            this.enabled = false;
        }
    }

    private void Update()
    {
        // if there is no video just disable gift timer and exit from update
        if (GameManager.internetTaskExecuter.tapsellVideoState !=
            InternetTaskExecuter.TapsellVideoState.videoAvailable)
        {
            giftObject.SetActive(false);
            timerObject.SetActive(false);
            return;
        }

        ExecuteTimerOnTask();
    }

    private void ExecuteTimerOnTask()
    {
        // An inactive gift object marks the first frame after a video became available, so the
        // display is rebuilt at once instead of waiting for the one-second tick.
        if (!giftObject.activeSelf)
        {
            TimeSpan ts = StaticValues.giftTime - UnbiasedTime.Instance.Now();

            giftObject.SetActive(true);

            if (ts.TotalSeconds <= 0)
                txtTimer.gameObject.SetActive(false);
            else
                txtTimer.gameObject.SetActive(true);

            lastTime = Time.time;
            SetTimer();
        }
        else if (Time.time - lastTime > 1)
        {
            lastTime = Time.time;
            SetTimer();
        }
    }

    private void SetTimer()
    {
        TimeSpan ts = StaticValues.giftTime - UnbiasedTime.Instance.Now();

        if (ts.TotalSeconds > 0)
        {
            // Only the hours, minutes and seconds parts are used, so any whole days in the
            // remaining time are not shown.
            txtTimer.text = ts.Hours.ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
            SetGiftAnimatorState("deactive");
        }
        else
        {
            SetGiftAnimatorState("active");
        }
    }

    private void SetGiftAnimatorState(string state)
    {
        // The trigger fires only when layer 0 is not already in that state, so refreshing every
        // second does not queue repeated transitions.
        if (!giftAnim.GetCurrentAnimatorStateInfo(0).IsName(state))
        {
            giftAnim.SetTrigger(state);
        }
    }

    public void btnGift_Click()
    {
        SharedMenuData.gameSoundController.PlayClick1();
        SharedMenuData.gameSoundController.PlayClick2();

        GameManager.internetTaskExecuter.ShowNewVideo(delegate(bool isSuccessfull) {
            if (isSuccessfull)
            {
                ApplyGift();
            }
        });
    }

    public void ApplyGift()
    {
        //set time befor next gift
        StaticValues.giftTime = UnbiasedTime.Instance.Now().AddSeconds(timeBeforeNextGift);

        // Saved as the default string form of the date under the key "m4".
        StaticValues.UpdateData("m4", StaticValues.giftTime.ToString());

        SetTimer();

        lastTime = Time.time;

        giftWindow.prizeType = GiftWindow.PrizeType.GoldCoin;
        // prizeType is set before SetGiftMenu because that method chooses the currency from it.
        giftWindow.SetGiftMenu(1);
    }
}
