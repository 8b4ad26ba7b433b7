/*
 * Shows a rate-the-game prompt. Start records the current total play count in
 * StaticValues.lastReviewCheck and registers the menu name. Ok opens the store page; Ok and Never
 * both set appReviewed and save it under key a5, while Later only closes. Every path ends in
 * CloseWindow, which plays the deactive animation, gives the top-menu slot back to the previous
 * menu and destroys the window after the closing time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AppReviewWindow : BaseMenu
{

    public Animator panelAnim;

    void Start()
    {
        StaticValues.lastReviewCheck = StaticValues.GetTotalPlayNumber();
        SetMenuName("AppReviewWindow");
    }

    public void Ok()
    {
        // Input is blocked for 0.2 s so a second tap cannot reach another button while the window
        // closes.
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        if (checkPackageAppIsPresent("com.farsitel.bazaar"))
        {
            Application.OpenURL("Bazaar://details?id=com.example.trafficgame");
        }
        else
        {
            Application.OpenURL("https://cafebazaar.ir/app/com.example.trafficgame/?l=fa");
        }
        StaticValues.appReviewed = true;
        StaticValues.UpdateData("a5", "true");
        CloseWindow();
    }

    public void Later()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        CloseWindow();
    }

    public void Never()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        StaticValues.appReviewed = true;
        StaticValues.UpdateData("a5", "true");
        CloseWindow();
    }

    public override void CloseMenu()
    {
        CloseWindow();
    }

    public void CloseWindow()
    {
        StartCoroutine(CloseWindowHandler());
    }

    IEnumerator CloseWindowHandler()
    {
        SharedMenuData.gameSoundController.PlayClick2();
        panelAnim.SetTrigger("deactive");
        SharedMenuData.topMenuName = SharedMenuData.previousMenuName;
        yield return new WaitForSeconds(ConstantData.MENUWINDOW_CLOSING_ANIMATION_TIME);
        Destroy(gameObject);
    }

    private bool checkPackageAppIsPresent(string package)
    {
        return false;
    }
}
