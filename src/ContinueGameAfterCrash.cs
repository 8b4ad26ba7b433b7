/*
 * Offers a paid continue after a crash, priced in gold coins from the car's strike count. Awake
 * finds the PlayerCar-tagged object, reads its PlayerStrikeDetection and fills the texts, and the
 * click guard n lets only one button act. Paying closes the window and calls SetReturnPlayer;
 * declining, or CloseMenu, closes it and calls SetCarCrashed. When coins are short, a no-coin
 * window opens and the countdown animator is paused, and Update resumes it once the top menu is
 * ContinueAfterCrash again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.SceneManagement;

public class ContinueGameAfterCrash : BaseMenu
{
    public Animator panelAnim;
    public GameObject noCoinWindow;
    public PersianText txtDescription;
    public Text txtNeededKey;
    public Text txtTotalOwnedKey;
    public Animator timeLineAnim;
    public float timeBeforeDestroy;
    
    public PlayerStrikeDetection strikeDetector;

    bool started = false;

    ObscuredInt neededGoldCoin;

    /// <summary>
    /// Set when the no-coin window interrupted the offer; Update uses it to restart the countdown.
    /// </summary>
    bool noCoinStoped;
    /// <summary>
    /// Click guard: nonzero once a button has acted, and reset to 0 only when the offer resumes.
    /// </summary>
    public int n;

    float timeMult = 1;
    float time;
    private void Awake()
    {
        SetMenuName("ContinueAfterCrash");
        SharedMenuData.previousMenuName = "ContinueAfterCrash";

        GameObject carObj = GameObject.FindGameObjectWithTag("PlayerCar");
        if (carObj != null)
        {
            strikeDetector = carObj.transform.GetComponent<PlayerStrikeDetection>();
        }
        // Without a strike detector the texts and the started flag are left unset.
        if (strikeDetector != null)
        {
            SetMenuUI();
        }
        StaticValues.isGameRunning = false;
        timeMult = 1 / Time.timeScale;
    }
    void SetMenuUI()
    {
        // The cost doubles per strike as 2^(strikeNo-1), so strike 1 costs 1 coin and strike 3
        // costs 4.
        neededGoldCoin = (int) Mathf.Pow(2, (int) strikeDetector.strikeNo - 1);
        txtDescription.SetPersianText(txtDescription.persianText.Replace("X", neededGoldCoin.ToString()));
        txtNeededKey.text = "×" + neededGoldCoin.ToString();
        txtTotalOwnedKey.text = StaticValues.goldCoinNo.ToString("N0");

        time = Time.time;
        started = true;
    }

    void Update()
    {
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
        // Turning the object off and on again, a realtime moment apart, makes the animator play
        // again from its start.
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
        SharedMenuData.gameSoundController.PlayClick1();
        SharedMenuData.topMenuName = "InGameMenu";
        StartCoroutine(ContinueGameHandler());
    }

    IEnumerator ContinueGameHandler()
    {
        if (PurchaseManager.ApplyContinueGameAfterCrash(neededGoldCoin))
        {
            yield return StartCoroutine(CloseWindowHandler());
            strikeDetector.SetReturnPlayer();
			Destroy(gameObject);
		}
        else
        {
            Instantiate(noCoinWindow);
            timeLineAnim.enabled = false;
            started = false;
            noCoinStoped = true;
        }
    }
	IEnumerator DestroyPlayerHandler(bool needWait = false)
	{
		yield return StartCoroutine(CloseWindowHandler());
		strikeDetector.SetCarCrashed();
		if (needWait)
		{
			// After declining, the window waits until the camera's inited flag clears before it
			// restores normal time scale.
			var cameraMove = LevelController.instance.cameraMove;
			if (cameraMove)
			{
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
        // Realtime wait, so the closing animation time holds even when Time.timeScale has been
        // lowered or stopped.
        yield return new WaitForSecondsRealtime(ConstantData.MENUWINDOW_CLOSING_ANIMATION_TIME);
    }
}
