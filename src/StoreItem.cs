/*
 * Fills one store package's labels from its obscured values: the prize total, a star for any free
 * amount, a multiplied prize when offAmount is above 1, and a discounted price when offCost is
 * below 1.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class StoreItem : MonoBehaviour
{
    public string id;

    public ObscuredInt coinAmount;
    public ObscuredInt keyAmount;
    public ObscuredInt primaryKeyAmount;

    public ObscuredInt cost;
    public ObscuredFloat offCost;
    public ObscuredFloat offAmount;
    public ObscuredInt freeAmount;

    public Text txtPrize;
    public GameObject offerPrize;
    public Text txtPrizeAfterOff;
    public GameObject offerStar;
    public Text txtFreePrizeAmount;
    public Text txtPrice;
    public GameObject offerPrice;
    public Text txtPriceAfterOff;


    public void SetPackage()
    {
        // The three amounts are summed into the prize. N0 adds group separators in the current
        // culture, so 12500 can show as 12,500.
        txtPrize.text = ((int)coinAmount + (int)keyAmount + (int)primaryKeyAmount).ToString("N0");
        if ((int)freeAmount > 0)
        {
            offerStar.SetActive(true);
            txtFreePrizeAmount.text = freeAmount.ToString("N0");
        }
        else
        {
            offerStar.SetActive(false);
        }
        if ((float)offAmount > 1)
        {
            offerPrize.SetActive(true);

            float totalAmount = (int)this.coinAmount + (int)this.keyAmount + (int)this.primaryKeyAmount;
            
            // offAmount multiplies the total, so 1000 with 1.5 shows 1,500.
            txtPrizeAfterOff.text = (totalAmount * (float)offAmount).ToString("N0");
        }
        else
        {
            offerPrize.SetActive(false);
        }
        txtPrice.text = cost.ToString("N0");
        // offCost scales the price, so 2000 with 0.75 shows 1,500. A value left at 0 also counts
        // as below 1 and shows 0.
        if ((float)offCost < 1)
        {
            offerPrice.SetActive(true);
            txtPriceAfterOff.text = ((float)cost * (float)offCost).ToString("N0");
        }
        else
        {
            offerPrice.SetActive(false);
        }
	

    }
}
