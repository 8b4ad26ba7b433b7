/*
 * Shows and pays a reward. SetGiftMenu credits the prize to silver coins, gold coins or keys
 * according to prizeType. It then inserts the amount into the window's text in place of "X" and
 * opens the window. The OK button only refreshes the top menu, restores the previous menu name and
 * closes the window after its animation.
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class GiftWindow : BaseMenu
{
    public enum PrizeType
    {
        SilverCoin,
        GoldCoin,
        Key
    }

    public Animator panelAnim;

    public PersianText txtDesc;

    public GameObject silverCoinIcon;
    public GameObject goldCoinIcon;
    public GameObject keyIcon;

    public PrizeType prizeType;
    public ObscuredInt prize;

    private string descTemplate;

    private void OnEnable()
    {
        SetMenuName("GiftWindow", false);
    }

    public void SetGiftMenu(int prize)
    {
        this.prize = prize;
        string message;

        if (prizeType == PrizeType.SilverCoin)
        {
            // The reward is credited when the window opens, not when OK is pressed.
            StaticValues.SetSilverCoinNumber((int)StaticValues.silverCoinNo + prize, true);

            message = prize.ToString() + " سکه نقره";

            keyIcon.SetActive(false);
            goldCoinIcon.SetActive(false);
            silverCoinIcon.SetActive(true);
        }
        else if (prizeType == PrizeType.GoldCoin)
        {
            StaticValues.SetGoldCoinNumber((int)StaticValues.goldCoinNo + prize, true);

            message = prize.ToString() + " سکه طلا";

            keyIcon.SetActive(false);
            goldCoinIcon.SetActive(true);
            silverCoinIcon.SetActive(false);
        }
        else
        {
            StaticValues.SetKeyNumber((int)StaticValues.keyNumber + prize, true);

            message = prize.ToString() + " کلید";

            keyIcon.SetActive(true);
            goldCoinIcon.SetActive(false);
            silverCoinIcon.SetActive(false);
        }

        // The text replaces "X" in the content the window first had, so a second call shows its own
        // message.
        if (descTemplate == null) descTemplate = txtDesc.persianText;
        txtDesc.SetPersianText(descTemplate.Replace("X", message));

        gameObject.SetActive(true);
    }

    public void btnOK_Click()
    {
        ApplyGift();

        // Returns menu tracking to the menu recorded before the window, such as FinishGameMenu
        // after a level-up.
        SharedMenuData.topMenuName = SharedMenuData.previousMenuName;

        StartCoroutine(CloseWindowHandler());
    }

    private void ApplyGift()
    {
        if (SharedMenuData.topMenu != null)
            SharedMenuData.topMenu.SetMenu();
    }

    private IEnumerator CloseWindowHandler()
    {
        SharedMenuData.gameSoundController.PlayClick2();
        panelAnim.SetTrigger("deactive");

        // WaitForSeconds uses scaled time, so the window stays active until the closing
        // animation's time has passed at the current timeScale.
        yield return new WaitForSeconds(ConstantData.MENUWINDOW_CLOSING_ANIMATION_TIME);

        gameObject.SetActive(false);
    }
}
