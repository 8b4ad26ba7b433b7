/*
 * Window shown when the player lacks coins or keys. Unless the object's name starts with Offer,
 * Start puts the Persian word that matches PurchaseManager.lastBuyType in place of the X
 * placeholder in the header, description and button text. Closing restores the previous menu name
 * and destroys the window after the closing animation. The buy button opens the store scene
 * additively and destroys this window at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BuildBundle;

using UnityEngine;
using UnityEngine.SceneManagement;

public class NoCoins : BaseMenu
{
    public Animator panelAnim;

    public PersianText txtHeader, description, txtBtnText;

    void Start()
    {
        SetMenuName("NoCoinMenu");
        // Objects whose name starts with Offer keep their own text unchanged.
        if (!this.name.StartsWith("Offer"))
        {
            SetMenuUI();
        }
    }

    void SetMenuUI()
    {
        string type;

        // A key purchase gets the word for keys. Every other buy type falls back to the word for
        // coins.
        if (PurchaseManager.lastBuyType == PurchaseManager.BuyType.key)
        {
            type = "کلید";
        }
        else
        {
            type = "سکه";
        }

        // Each text is read from its stored template, so the X placeholder must still be in the
        // template when this runs.
        txtHeader.SetPersianText(txtHeader.persianText.Replace("X", type));
        description.SetPersianText(description.persianText.Replace("X", type));
        txtBtnText.SetPersianText(txtBtnText.persianText.Replace("X", type));
    }

    public void CloseWindow()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        GameManager.soundManager.PlayClick1();
        SharedMenuData.topMenuName = SharedMenuData.previousMenuName;
        StartCoroutine(CloseWindowHandler());
    }

    /// <summary>
    /// Routes the base menu's close request to the same path as the close button.
    /// </summary>
    public override void CloseMenu()
    {
        CloseWindow();
    }

    IEnumerator CloseWindowHandler()
    {
        panelAnim.SetTrigger("deactive");
        // Waits for the closing animation, with the wait scaled by Time.timeScale, before
        // destroying the window.
        yield return new WaitForSeconds(ConstantData.MENUWINDOW_CLOSING_ANIMATION_TIME * Time.timeScale);
        Destroy(this.gameObject);
    }

    public void BuyCoin_Clicked()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        GameManager.soundManager.PlayClick1();
        // The store loads additively, so the current scene stays loaded while this window is
        // removed.
        SceneManagerPro.LoadSceneAsync("StoreMenu", LoadSceneMode.Additive);
        Destroy(gameObject);
    }
}
