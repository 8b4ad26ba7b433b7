/*
 * Plays the settings menu's open and close animations and unloads its scene on close, first
 * setting which top menu becomes current. With no top buttons menu present, it closes as if
 * returning to the pause menu. Otherwise it hands the close to the top buttons menu's settings
 * handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SettingMenu : BaseMenu
{
    public Animator menuAnim;

    private void Awake()
    {
    }

    void Start()
    {
        SetMenuName("SettingMenu");

        menuAnim.SetTrigger("open");
    }

    public override void CloseMenu()
    {
        btnBack_Click();
    }

    public void CloseWindow(bool isInPlayMode = false)
    {
        StartCoroutine(CloseMenuHandler(isInPlayMode));
    }

    IEnumerator CloseMenuHandler(bool isInPlayMode) {
        if (isInPlayMode)
            SharedMenuData.topMenuName = "PauseGameMenu";
        else
            SharedMenuData.topMenuName = "MainMenu";

        menuAnim.SetTrigger("close");

        // Scaling the wait by timeScale keeps the real delay near 0.15 s; for example, at
        // timeScale 0.5 it waits 0.075 scaled seconds.
        yield return new WaitForSeconds(0.15f *Time.timeScale);
        SceneManagerPro.UnloadScene("SettingMenu");
    }

    public void btnBack_Click() {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);

        if (SharedMenuData.topMenu_Buttons == null) {
            CloseWindow(true);
        }
        else {
            SharedMenuData.topMenu_Buttons.btnSetting_Click(false);
        }
    }

}
