/*
 * Prize popup. Awake shows the pending coin, key and primary-key prizes from StaticValues, adds
 * them to the silver-coin, gold-coin and key totals, and then zeroes the pending amounts. Closing
 * refreshes the top menu if there is one, restores the previous menu name and destroys the window
 * after the closing animation.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PrizeWindow : BaseMenu
{
    public Animator panelAnim;

    public Text coinPrize, keyPrize, primaryKeyPrize;

    void Awake()
    {
        SetMenuName("PrizeWindow");
        // Essential data is loaded before the prize values and totals are read.
        StaticValues.LoadEssensialData();

        // The labels are set before the last line of Awake zeroes the prize values.
        coinPrize.text = StaticValues.coinPrize.ToString() + "×";
        keyPrize.text = StaticValues.keyPrize.ToString() + "×";
        primaryKeyPrize.text = StaticValues.primaryKeyPrize.ToString() + "×";

        // keyPrize goes to the gold-coin count and primaryKeyPrize to the key count. For example,
        // coinPrize 50, keyPrize 2 and primaryKeyPrize 1 add 50 silver coins, 2 gold coins and 1
        // key.
        StaticValues.SetSilverCoinNumber(StaticValues.silverCoinNo + StaticValues.coinPrize, false);
        StaticValues.SetGoldCoinNumber(StaticValues.goldCoinNo + StaticValues.keyPrize, false);
        StaticValues.SetKeyNumber(StaticValues.keyNumber + StaticValues.primaryKeyPrize, false);
        // After this reset, opening the window again grants nothing until new prize values are
        // set.
        StaticValues.primaryKeyPrize = StaticValues.keyPrize = StaticValues.coinPrize = 0;
    }

    public override void CloseMenu()
    {
        CloseWindow();
    }

    IEnumerator CloseWindowHandler()
    {
        SharedMenuData.gameSoundController.PlayClick2();
        panelAnim.SetTrigger("deactive");
        SharedMenuData.topMenuName = SharedMenuData.previousMenuName;
        yield return new WaitForSeconds(ConstantData.MENUWINDOW_CLOSING_ANIMATION_TIME);
        Destroy(this.gameObject);
    }

    public void CloseWindow()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        // The top menu is refreshed at once, so it shows the new totals while this window animates
        // out.
        if (SharedMenuData.topMenu != null)
        {
            SharedMenuData.topMenu.SetMenu();
        }

        StartCoroutine(CloseWindowHandler());
    }
}
