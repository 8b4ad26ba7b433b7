/*
 * Level-up window. On start it grants a gold-coin prize and shows the level one below the current
 * one. Animation events then raise the shown level, fill in the label and prize text, and move the
 * message animator to its next step. GetPrize refreshes the top menu and closes. CloseWindow
 * restores the previous menu name, triggers the panel's deactivate animation and destroys the
 * window after the closing time.
 */
using System;
using BuildBundle;
using UnityEngine;
using UnityEngine.UI;

public class LevelUp : BaseMenu
{
    int level;

    public Text levelText, prizeValue;

    public PersianText labelText;

    public Animator messageAnimator, levelUPAnimator;

    public GameObject skipAnim, mainWindow;

    public Animator panelAnim;

    public int prize;

    void Start()
    {
        SetMenuName("LevelUpMenu");

        // Starts one below StaticValues.level so that the increment in LevelBarCompleted lands on
        // it. With StaticValues.level 5, the label shows 4 and then 5.
        level = StaticValues.level - 1;

        StaticValues.LoadEssensialData();

        GameManager.soundManager.PlayPerfectShift();

        // The prize equals StaticValues.level. For example, level 5 adds 5 gold coins.
        prize = level + 1;

        StaticValues.SetGoldCoinNumber(StaticValues.goldCoinNo + prize);

        levelText.text = level.ToString();

        messageAnimator.speed = 3.5f;
    }

    public void LevelBarCompleted()
    {
        // Called from the level bar animation. It brings the shown level up to StaticValues.level.
        level++;

        levelText.text = level.ToString();
    }

    public void AnimationCompleted()
    {
        // Puts the current level in place of the x placeholder in the label's stored text.
        labelText.SetPersianText(labelText.persianText.Replace("x", level.ToString()));
        prizeValue.text = prize.ToString();
        // Step 1 of animationSequence shows the prize message.
        messageAnimator.SetInteger("animationSequence", 1);
    }

    public void GetPrize()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        GameManager.soundManager.PlayClick1();

        if (SharedMenuData.topMenu != null)
        {
            SharedMenuData.topMenu.SetMenu();
        }

        CloseWindow();
    }

    public void CloseWindow()
    {
        SharedMenuData.topMenuName = SharedMenuData.previousMenuName;
        panelAnim.SetTrigger("deactive");
        DestroyPro.Destroy(mainWindow, ConstantData.MENUWINDOW_CLOSING_ANIMATION_TIME);
    }
}
