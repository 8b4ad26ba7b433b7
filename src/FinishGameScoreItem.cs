/*
 * Fills one results row. The score, value and title texts are set first, then ItemType adjusts the
 * row. Career prize rows blank the value field and show a key badge when the value parses as a
 * positive number. Daily-bonus key rows swap the coin icon for a key icon.
 */
using UnityEngine;

public class FinishGameScoreItem : BaseBoardItem
{
    public PersianText txtTitle;

    public PersianText txtSeconds;

    public UnityEngine.UI.Text txtScore;

    public GameObject bonusObject;

    public UnityEngine.UI.Text txtKeyBonus;

    public GameObject coinIcon;

    public GameObject keyIcon;

    public Animator itemAnim;

    public enum ItemType
    {
        normal,
        CareerPrize,
        DailyBonus_Coin,
        DailyBonus_Key,
    }

    public void SetItemData(string title, string value, string price, ItemType itemType)
    {
        txtScore.text = price;
        txtSeconds.SetPersianText(value);
        txtTitle.SetPersianText(title);

        if (itemType == ItemType.CareerPrize)
        {
            txtSeconds.SetPersianText(string.Empty);

            int keyBonus = 0;
            // For career rows the value is the key count as text; a non-number or 0 leaves the
            // badge hidden.
            if (int.TryParse(value, out keyBonus) && keyBonus > 0)
            {
                bonusObject.SetActive(true);
                txtKeyBonus.text = keyBonus.ToString();
            }
        }
        else if (itemType == ItemType.DailyBonus_Coin) txtScore.text = price;
        else if (itemType == ItemType.DailyBonus_Key)
        {
            txtSeconds.SetPersianText(string.Empty);
            coinIcon.SetActive(false);
            keyIcon.SetActive(true);
        }
    }

    public void SetSkipAnim(bool skip)
    {
        // The trigger fires only when skipping; otherwise the row plays its normal animation.
        if (skip) itemAnim.SetTrigger("SkipAnim");
    }
}
