/*
 * Runs the end-of-race screen. Start, a coroutine, stops the game and sets up panels for the game
 * mode. It commits and shows the score, updates the odometer and profile outside daily bonus mode
 * and sends a new record when the old best is beaten. It also moves to the next mission pack when
 * one is due. A looping coroutine then keeps time scale at least 1 and stops the player, while
 * music rises in three real-time steps. Replay and garage share one press counter, and the
 * double-cash button plays a rewarded video.
 */
#region

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

#endregion

public class FinishGameMenu : BaseMenu
{
    public Text txtScore;
    public FinishGameBoard finishGameBoard;
    public Animator downMenuAnim;
    public GameObject btnSkip;
    public Text txtTotalCash;

    PlayerScore playerScore;
    MissionManager missionManager;
    public GameObject doubleCashBtn;

    public GameObject continuePanel;
    public GameObject garagePanel;
    public Button btnReplay;
    public GameObject replayPanelDeactive;

    /// <summary>
    /// Read before the profile update, so comparisons use the previous best, not the one just
    /// saved.
    /// </summary>
    float lastMaxScore;

    CarController controller;
    PlayerStrikeDetection strike;
    /// <summary>
    /// Counts replay and garage presses; only the first press of either button goes through.
    /// </summary>
    public int n;

    private IEnumerator Start()
    {
        StaticValues.isGameRunning = false;
        LevelController.instance.blackScreenCanvas.sortingOrder = -1;
        ShowMenuHandler();

        // Must run first: it loads lastMaxScore and finds playerScore, which the profile update
        // and record check below use.
        SetPlayerScoresHander();

        if (CarViewController.instance != null)
        {
            CarViewController.instance.carDashboardController.SetGameEnded();
            CarViewController.instance.sideSensor.SetActive(false);
        }

        if (StaticValues.gameMode != StaticValues.GameMode.dailyBonus)
            StaticValues.UpdateCarODO(PlayerScore.instance.totalDistance);

        if (StaticValues.gameMode != StaticValues.GameMode.dailyBonus)
            StaticValues.UpdatePlayerProfile(playerScore);

        // Sent once the profile update above has stored the new best.
        // ارسال کلمت جدید به سرور
        if (playerScore.score > lastMaxScore)
            GameManager.internetTaskExecuter.UpdateRecords();

        SetMenuName("FinishGameMenu", false);
        // Done after setPlayerScore, so the board receives the time scale as it was when the game
        // ended.
        Time.timeScale = 1;

        if (GameManager.missionManager.IsMissionPackCompleted() && GameManager.missionManager.ExistAnotherMissionPack())
            GameManager.missionManager.LoadNextMissionPack();

        missionManager = GameManager.missionManager;
        StartCoroutine(EncreaseTimeScaleHandler());
        // Real-time waits ignore time scale. Music becomes 0.1 at 8 s, 0.2 at 11 s and 0.4 at 13
        // s.
        yield return new WaitForSecondsRealtime(8);
        SharedMenuData.gameSoundController.SetMusicVolume(.1f);
        yield return new WaitForSecondsRealtime(3);
        SharedMenuData.gameSoundController.SetMusicVolume(.2f);
        yield return new WaitForSecondsRealtime(2);
        SharedMenuData.gameSoundController.SetMusicVolume(.4f);
    }

    private void SetPlayerScoresHander()
    {
        lastMaxScore = StaticValues.GetLastMaxRecord();
        // Finds PlayerScore on the LevelController-tagged object only if none is set yet.
        if (playerScore == null) playerScore = GameObject.FindGameObjectWithTag("LevelController").GetComponent<PlayerScore>();
        playerScore.gameEnded = true;
        playerScore.CommitUnsavedData();
        playerScore.SetMissionPlayerScore();
        setPlayerScore(playerScore);
    }

    private void ShowMenuHandler()
    {
        // Garage is the default. Career mode swaps in the continue panel, and daily bonus disables
        // replay.
        garagePanel.SetActive(true);
        continuePanel.SetActive(false);

        if (StaticValues.gameMode == StaticValues.GameMode.career)
        {
            garagePanel.SetActive(false);
            continuePanel.SetActive(true);
        }
        if (StaticValues.gameMode == StaticValues.GameMode.dailyBonus)
        {
            doubleCashBtn.SetActive(false);
            btnReplay.interactable = false;
            replayPanelDeactive.SetActive(true);
        }
        if (StaticValues.gameMode == StaticValues.GameMode.career || GameManager.internetTaskExecuter.tapsellVideoState != InternetTaskExecuter.TapsellVideoState.videoAvailable)
        {
            doubleCashBtn.SetActive(false);
        }
        else
        {
            // Random.Range with ints excludes 100, so rand is 0 to 99. Values 51 to 99 (49 of 100)
            // hide the button, so it stays visible 51% of the time.
            int rand = Random.Range(0, 100);
            if (rand > 50) doubleCashBtn.SetActive(false);
        }
              
        StartCoroutine(ShowMenu());
    }

    IEnumerator EncreaseTimeScaleHandler()
    {
        // Repeats every 0.1 real seconds for as long as this component runs it. The strike
        // detector is cached, so StopPlayer is called once.
        while (true)
        {
            if (Time.timeScale < 1) Time.timeScale = 1;
            if (strike == null && PlayerStrikeDetection.instance != null)
            {
                strike = PlayerStrikeDetection.instance;
                strike.StopPlayer(true);
            }
            yield return new WaitForSecondsRealtime(.1f);
        }
    }

    IEnumerator ShowMenu()
    {
        // Waits 0.2 real seconds before showing the lower menu and the top menus.
        yield return new WaitForSecondsRealtime(.2f);
        downMenuAnim.SetTrigger("active");
        if (SharedMenuData.topMenu != null) SharedMenuData.topMenu.ShowMenu();
        if (SharedMenuData.topMenu_Buttons != null) SharedMenuData.topMenu_Buttons.ShowMenu();
    }

    public void SetSkipAnimation()
    {
        finishGameBoard.SetSkipAnimation();
        btnSkip.SetActive(false);
    }

    public void setPlayerScore(PlayerScore playerScore)
    {
        
        // Only a score above the previous best turns green; Start sends the new record.
        if (playerScore.score > lastMaxScore)
        {
            txtScore.color = Color.green;
        }
        // Truncates toward zero, for example 1234.9 → "1,234".
        txtScore.text = ((int)playerScore.score).ToString("N0");
        finishGameBoard.SetPlayerScore(playerScore, lastMaxScore, Time.timeScale);
        finishGameBoard.SetBtnSkipObject(btnSkip);
        finishGameBoard.SetTotalCashText(txtTotalCash);
    }

    public void btnReply_Clicked()
    {
        // Shares the counter with btnGarage_Click, so a second press of either button is ignored.
        if (n > 0) return;
        n++;
        GameManager.blockClickManager.StartBlockClick_WithTime(.2f);
        GameManager.missionManager.LoadMission();
        Time.timeScale = 1;
        SharedMenuData.gameSoundController.PlayClick1();
        SceneManagerPro.LoadSceneAsync( "SceneLoading");
        
    }

    public void btnGarage_Click()
    {
        if (n > 0) return;
        n++;
        GameManager.blockClickManager.StartBlockClick_WithTime(.2f);
        Time.timeScale = 1;
        SharedMenuData.gameSoundController.PlayClick1();
        SceneManagerPro.LoadSceneAsync("GarageSceneLoading");
    }

    /// <summary>
    /// Not guarded by the counter. The button hides only after a successful video, so a failed one
    /// can be retried.
    /// </summary>
    public void btnX2_Click()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(.2f);
        SharedMenuData.gameSoundController.PlayClick2();
        GameManager.internetTaskExecuter.ShowNewVideo((bool isSuccessfull) =>
        {
            if (isSuccessfull)
            {
                finishGameBoard.ApplyDoubleCoin();
                doubleCashBtn.SetActive(false);
            }
        });
    }
}
