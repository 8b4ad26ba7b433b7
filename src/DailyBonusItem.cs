/*
 * Fills one daily bonus card: the header with the day number, the sized icon, and either the coin
 * or the key prize block with its amount.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class DailyBonusItem : MonoBehaviour {
	public class DailyBonusItemData {
		public ObscuredInt dayNumber;
		public DailyBonusManager.DailyBonusPrize prize;
		public Vector2 iconSize;
		public Sprite iconSprite;
	}

	public PersianText txtHeader;
	public GameObject coinPrizeObject;
	public Text txtCoinPrize;
	public GameObject keyPrizeObject;
	public Text txtKeyPrize;
	public RectTransform itemImageSize;
	public Image itemImage;

    public void SetItemData(DailyBonusItemData itemData)
    {
        txtHeader.SetPersianText("روز " + itemData.dayNumber.ToString());
        itemImageSize.sizeDelta = itemData.iconSize;
        itemImage.sprite = itemData.iconSprite;

        // Any prize type other than Coin shows the key block, so only one block is visible at a
        // time. N0 turns 1500 into 1,500 under an English culture.
        if (itemData.prize.prizeType == DailyBonusManager.PrizeType.Coin)
        {
            coinPrizeObject.SetActive(true);
            keyPrizeObject.SetActive(false);
            txtCoinPrize.text = itemData.prize.prize.ToString("N0");
        }
        else
        {
            coinPrizeObject.SetActive(false);
            keyPrizeObject.SetActive(true);
            txtKeyPrize.text = itemData.prize.prize.ToString("N0");
        }
    }
}
