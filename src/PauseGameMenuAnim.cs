/*
 * Runs the in-game pause menu: on start it nearly freezes game time, marks the game as not running
 * and switches input to single touch, and its buttons then resume play, restart, go to the garage,
 * or open missions or settings on top. Resuming plays the hide animation, waits in real time,
 * restores multi-touch, asks the in-game menu to show its counter and unloads this scene. Restart
 * and garage first save partial missions and the car odometer, and the game mode decides which of
 * the two run.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseGameMenuAnim : BaseMenu
{
    public static PauseGameMenuAnim instance;

    public Animator panelAnim;
    public GameObject[] objects;
    public GameObject replayBlocker;
    public Button btnReplay;

    private float nextActionTime = 0.0f;
    public float timeInterval = 0.1f;
    public float bgTimeInterval = 0.3f;

    public int index = 0;
    int closedNo = 0;

    EventSystemController eventSystemController = new EventSystemController();

    public GameObject noGasMenu;

    void Start()
    {
        instance = this;

        // Daily bonus runs can't be replayed from here: the replay button is disabled and the
        // blocker object is shown over it.
        if (StaticValues.gameMode == StaticValues.GameMode.dailyBonus)
        {
            btnReplay.interactable = false;
            replayBlocker.SetActive(true);
        }

        StaticValues.isGameRunning = false;
        SetMenuName("PauseGameMenu", false);

        // A tiny positive scale keeps scaled time moving, so the close routine below waits in real
        // time; a scaled 0.2 s wait would last about 200,000 real seconds at this scale.
        Time.timeScale = 0.000001f;

        eventSystemController.switchToSingleTouch();
    }

    public override void CloseMenu()
    {
        index = 1;
        btnCountinueGame();
    }

    public void btnCountinueGame()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);

        SharedMenuData.topMenuName = "InGameMenu";
        SharedMenuData.gameSoundController.PlayClick1();
        IngameMenu.isGamePaused = false;

        StartCoroutine(CloseWindowHandler());
    }

    IEnumerator CloseWindowHandler()
    {
        panelAnim.SetTrigger("HideMenu");
        yield return new WaitForSecondsRealtime(0.2f);
        
        eventSystemController.switchToMultiTouch();
        IngameMenu.instance.ShowCounter();
        SceneManagerPro.UnloadScene("PauseGameMenu");
    }

    public void btnReply_Clicked()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);

        SharedMenuData.gameSoundController.PlayClick1();
        StaticValues.isGameRunning = true;
        IngameMenu.isGamePaused = false;

        // The freeRide and dailyBonus checks are independent, so a freeRide run still updates the
        // odometer and a dailyBonus run still saves missions; the garage button below follows the
        // same rules.
        if (StaticValues.gameMode != StaticValues.GameMode.freeRide)
        {
            GameManager.missionManager.ForceSavePatialMissions();
        }

        if (StaticValues.gameMode != StaticValues.GameMode.dailyBonus)
        {
            StaticValues.UpdateCarODO((float)PlayerScore.instance.totalDistance);
        }

        SceneManager.LoadScene("SceneLoading");
    }

    public void btnGarage_Clicked()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);

        SharedMenuData.gameSoundController.PlayClick1();

        if (StaticValues.gameMode != StaticValues.GameMode.freeRide)
        {
            GameManager.missionManager.ForceSavePatialMissions();
        }

        if (StaticValues.gameMode != StaticValues.GameMode.dailyBonus)
        {
            StaticValues.UpdateCarODO((float)PlayerScore.instance.totalDistance);
        }

        SceneManager.LoadSceneAsync("GarageSceneLoading");
    }

    public void btnMissions_Click()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);

        SharedMenuData.gameSoundController.PlayClick1();

        SceneManagerPro.LoadSceneAsync("MissionMenu", LoadSceneMode.Additive);
    }

    public void btnSetting_Click()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);

        SharedMenuData.gameSoundController.PlayClick1();

        SceneManagerPro.LoadSceneAsync("SettingMenu", LoadSceneMode.Additive);
    }
}
