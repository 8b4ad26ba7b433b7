/*
 * Offers a continue when a career run's time runs out, paid in gold coins or, at the lowest price,
 * by an ad video when one is ready. Awake takes the active career from SharedMenuData and builds
 * the UI. It registers under the same ContinueAfterCrash name as the crash window, and the Update
 * resume check relies on that name. A paid or watched continue closes the window and calls
 * SetCareerContinued; declining or CloseMenu closes it and calls SetCareerFinished. The click
 * guard n, the no-coin pause and the countdown restart work as in the crash window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class ContinueGameAfterTimeUp : BaseMenu
{
	public int n;
	public Animator panelAnim;

    public GameObject noCoinWindow;

	[Header("Panel With Video")]
	public GameObject panelWithVideo;
	[Header("Panel Without Video")]
	public GameObject panelWithoutVideo;
	public PersianText txtDescription;
    public Text txtNeededKey;
	[Space(10)]
	public Text txtTotalOwnedKey;
    public Animator timeLineAnim;

    public float timeBeforeDestroy;

	public CareerBase activeCareer;

    bool started = false;

    ObscuredInt neededGoldCoin;

    bool noCoinStoped;


    float timeMult =1;
    float time;

    private void Awake()
    {
        SetMenuName("ContinueAfterCrash");
        SharedMenuData.previousMenuName = "ContinueAfterCrash";

		activeCareer = SharedMenuData.activeCareer;
		if (activeCareer != null)  {
			    SetMenuUI();
		}
        StaticValues.isGameRunning = false;
        timeMult = 1 / Time.timeScale;
    }
    void SetMenuUI()
    {
		// The price is 2^timeUpNo, clamped to at least 1: timeUpNo 0 costs 1 coin and timeUpNo 2
		// costs 4.
		neededGoldCoin = (int)Mathf.Clamp((int)Mathf.Pow(2, (int)activeCareer.timeUpNo), 1, Mathf.Infinity);
		// The video panel appears only when the price is 1 and a video is ready; otherwise the
		// coin panel shows, with the price written into its texts.
		if ((int)neededGoldCoin == 1 && GameManager.internetTaskExecuter.tapsellVideoState == InternetTaskExecuter.TapsellVideoState.videoAvailable)
		{
			panelWithoutVideo.SetActive(false);
			panelWithVideo.SetActive(true);
		}
		else
		{
			panelWithoutVideo.SetActive(true);
			panelWithVideo.SetActive(false);
			txtDescription.SetPersianText(txtDescription.persianText.Replace("X", neededGoldCoin.ToString()));
			txtNeededKey.text = "×" + neededGoldCoin.ToString();
		}
		txtTotalOwnedKey.text = StaticValues.goldCoinNo.ToString("N0");

        time = Time.time;
        started = true;
    }

    void Update()
    {
        timeMult = 1 / Time.timeScale;

        if (!started && noCoinStoped && SharedMenuData.topMenuName.Equals("ContinueAfterCrash"))
        {
            noCoinStoped = false;
            started = true;
            time = Time.time;
            StartCoroutine(ReloadTimeLineAnim());
            n = 0;
        }
    }
    IEnumerator ReloadTimeLineAnim()
    {
        timeLineAnim.enabled = true;
        timeLineAnim.gameObject.SetActive(false);
        yield return new WaitForSecondsRealtime(0.01f);
        timeLineAnim.gameObject.SetActive(true);
    }
    public override void CloseMenu()
    {
        started = false;
        StartCoroutine(DestroyPlayerHandler());
    }

    public void btnNoThank_Click()
    {
        if (n > 0)
            return;
        n++;
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        started = false;
        SharedMenuData.gameSoundController.PlayClick1();
        StartCoroutine(DestroyPlayerHandler(true));
    }

    public void btnContinueGame_Click()
    {
        if (n > 0)
            return;
        n++;
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        started = false;
        SharedMenuData.gameSoundController.PlayClick1();
        SharedMenuData.topMenuName = "InGameMenu";
        ContinueGame();
    }

    void ContinueGame()
    {
        if (PurchaseManager.ApplyContinueGameAfterCrash(neededGoldCoin))
        {
            if(PlayerStrikeDetection.instance != null)
            {
                // A successful purchase also adds one to the player's keyNo when a
                // PlayerStrikeDetection instance exists.
                PlayerStrikeDetection.instance.keyNo += 1;
            }
            StartCoroutine(ContinueGameHandler());
        }
        else
        {
            // Without enough coins a no-coin window opens and the countdown stays paused until
            // Update sees this menu on top again.
            Instantiate(noCoinWindow);
            started = false;
            noCoinStoped = true;
            timeLineAnim.enabled = false;
        }
    }

    IEnumerator ContinueGameHandler()
    {
        yield return StartCoroutine(CloseWindowHandler());
        activeCareer.SetCareerContinued();
        Destroy(gameObject);
    }

	public void btnContinueGameWithVideo_Click()
	{
		// n is not raised here, so the button stays usable until the video callback decides; a
		// successful callback raises it, so a second success cannot continue twice.
		if (n > 0)
		{
			return;
		}
		timeLineAnim.enabled = false;
		SharedMenuData.gameSoundController.PlayClick2();
		started = false;
		GameManager.internetTaskExecuter.ShowNewVideo(isSuccessfull =>{
			if(isSuccessfull){
				if (n < 1)
				{
					StartCoroutine(ContinueGameHandler());
					n++;
				}
			}else{
				// An unsuccessful video restarts the countdown and clears the guard so the player
				// can choose again.
				StartCoroutine(ReloadTimeLineAnim());
				started = true;
				n = 0;
			}
		});
	}


	/// <summary>
	/// Public entry that continues without any purchase or guard check.
	/// </summary>
	public void ContinueHandler()
	{
		StartCoroutine(ContinueGameHandler());
	}

	IEnumerator DestroyPlayerHandler(bool needWait = false)
	{
		yield return StartCoroutine(CloseWindowHandler());
		activeCareer.SetCareerFinished();
		if (needWait)
		{
			var cameraMove = LevelController.instance.cameraMove;
			if (cameraMove)
			{
				// Waits for the camera's inited flag to clear before normal time scale is
				// restored.
				while (cameraMove.inited)
				{
					yield return null;
				}
			}
			Time.timeScale = 1;
		}
		Destroy(gameObject);
	}

    IEnumerator CloseWindowHandler()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        SharedMenuData.gameSoundController.PlayClick2();
        panelAnim.SetTrigger("deactive");
        yield return new WaitForSecondsRealtime(ConstantData.MENUWINDOW_CLOSING_ANIMATION_TIME);
    }
}
