/*
 * Support window for a blocked account that offers a chat link, a prefilled mail and quitting;
 * closing sets the top menu to MainMenu, not to a previous menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockWindow : BaseMenu {

    public Animator panelAnim;

    void Start()
    {
        SetMenuName("BlockWindow");
    }

    public void ChatInTelegram()
    {
        if (checkPackageAppIsPresent("org.telegram.messenger"))
        {
            Application.OpenURL("Telegram://ExampleSupport");
        }
        else
        {
            Application.OpenURL("https://telegram.me/ExampleSupport");
        }
    }

    public void ChatInMail()
    {
        // The subject is percent-escaped with EscapeDataString so its non-ASCII text and spaces
        // stay intact inside the mailto link; the body is left empty.
        Application.OpenURL("mailto:support@game.example?subject=" + System.Uri.EscapeDataString("حل مشکل بلاک شدن اکانت") + "&body=");
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public void CloseWindow()
    {
        StartCoroutine(CloseWindowHandler());
    }

    IEnumerator CloseWindowHandler()
    {
        panelAnim.SetTrigger("deactive");
        SharedMenuData.topMenuName = "MainMenu";
        yield return new WaitForSeconds(ConstantData.MENUWINDOW_CLOSING_ANIMATION_TIME);
        Destroy(gameObject);
    }

    private bool checkPackageAppIsPresent(string package)
    {
        return false;
    }
}
