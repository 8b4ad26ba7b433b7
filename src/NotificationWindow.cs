/*
 * Notification popup driven by StaticValues.notificationString, a comma-separated list of message,
 * url, button text and force flag. Start parses whichever fields are present, writes the texts,
 * and turns on one of three layouts: a plain one when the url is none, a linked one, or a forced
 * linked one with the close button hidden. OpenUrl opens the link and then closes through the same
 * coroutine as CloseWindow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BuildBundle;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class NotificationWindow : BaseMenu
{
    public Animator panelAnim;

    public GameObject closeButton, notificationWithoutUrl, notificationWithUrl, notificationWithUrlForce;

    public PersianText notificationTXT, infoButtonTXT, forceInfoButtonTXT;

    /// <summary>
    /// Parsed from the fourth field. It stays false when that field is missing or is not a valid
    /// bool.
    /// </summary>
    private bool force;

    /// <summary>
    /// Defaults used when the string has fewer fields. A url of none selects the layout without a
    /// link.
    /// </summary>
    string url = "none", notification = string.Empty, buttonText = "مشاهده";

    void Start()
    {
        SetMenuName("NotificationWindow");
        // For example, News-today_More,none,Read gives the message News today with More on a new
        // line, no link, and the button text Read.
        string[] tmp = StaticValues.notificationString.Split(',');

        if (tmp == null || tmp.Length == 0)
        {
            SharedMenuData.topMenuName = SharedMenuData.previousMenuName;
            Destroy(this.gameObject);
            return;
        }

        if (tmp != null && tmp.Length > 0)
        {
            notification = tmp[0];
            // Hyphens become spaces and underscores become line breaks.
            notification = notification.Replace("-", " ").Replace("_", "\n");
        }

        if (tmp != null && tmp.Length > 1)
        {
            url = tmp[1];
        }

        if (tmp != null && tmp.Length > 2)
        {
            // In the button text only hyphens are converted, so underscores stay as they are.
            buttonText = tmp[2].Replace("-", " ");
        }

        if (tmp != null && tmp.Length > 3)
        {
            // TryParse ignores case, so True and TRUE also set force.
            bool.TryParse(tmp[3], out force);
        }

        notificationTXT.SetPersianText(notification);
        infoButtonTXT.SetPersianText(buttonText);
        forceInfoButtonTXT.SetPersianText(buttonText);

        // The check ignores case, so None or NONE also picks the plain layout.
        if (url.ToLower() == "none")
        {
            notificationWithoutUrl.SetActive(true);
        }
        else
        {
            if (force == false)
            {
                notificationWithUrl.SetActive(true);
            }
            else
            {
                // A forced notification hides the close button and shows the forced link layout.
                closeButton.SetActive(false);
                notificationWithUrlForce.SetActive(true);
            }
        }
    }

    public override void CloseMenu()
    {
        CloseWindow();
    }

    public void CloseWindow()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        StartCoroutine(CloseWindowHandler());
    }

    IEnumerator CloseWindowHandler()
    {
        // The top menu name is restored before the wait, so the menu system treats the window as
        // closed while it animates out.
        SharedMenuData.gameSoundController.PlayClick2();
        SharedMenuData.topMenuName = SharedMenuData.previousMenuName;
        panelAnim.SetTrigger("deactive");
        yield return new WaitForSeconds(ConstantData.MENUWINDOW_CLOSING_ANIMATION_TIME);
        Destroy(this.gameObject);
    }

    public void OpenUrl()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        // The window closes after the link is opened.
        Application.OpenURL(url);
        CloseWindow();
    }
}
