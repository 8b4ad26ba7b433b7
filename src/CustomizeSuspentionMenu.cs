/*
 * Lets the player preview a new ride height for the selected car with a scrollbar and pay silver
 * or gold to keep it. Start maps the car's stored height onto the scrollbar and shows the one
 * price panel that matches the car class's cost type. Moving the scrollbar previews the height
 * without committing it and shows the buy panel. A successful purchase commits the height, counts
 * the sale and refreshes the top menu. The count is reported through the CustomizeManager
 * overrides.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CustomizeSuspentionMenu : CustomizeManager
{
    /// <summary>
    /// Counts successful purchases since the last ResetBoughtItemNumber.
    /// </summary>
    private int boughtSuspentionNumber;

    Car car;
    CustomizeTopMenu customizeTopMenu;
    public GameObject buyPanel;

    public GameObject onlySilver;
    public Text txtSilverUpCost;

    public GameObject onlyGold;
    public Text txtGoldUpCost;

    public GameObject silver_GoldPanel;
    public Text txtSG_silverUpCost;
    public Text txtSG_goldUpCost;
    CostManager.Cost cost;

    public GameObject noCoinMenu;
    public Scrollbar carHeight;

    private void Start()
    {
        car = SharedMenuData.GetSelectedCar();
        SharedMenuData.menuName = "CustomizeSuspentionMenu";
        // Height is stored at one tenth of the scrollbar's 0 to 1 range. For example, a height of
        // 0.05 shows as 0.5.
        carHeight.value = car.carHeight*10;

        buyPanel.SetActive(false);
        cost = GameManager.costManager.GetSuspentionCost(car.carClass);

        // Turns on only the panel that matches the cost type and never turns the others off. A
        // cost type outside these three shows no price. "N0" gives whole numbers with group
        // separators, for example 12500 → "12,500" in an English culture.
        if (cost.costType == CostManager.CostType.silver)
        {
            onlySilver.SetActive(true);
            txtSilverUpCost.text = cost.silverCost.ToString("N0");
        }
        else if (cost.costType == CostManager.CostType.gold)
        {
            onlyGold.SetActive(true);
            txtGoldUpCost.text = cost.goldCost.ToString("N0");
        }
        else if (cost.costType == CostManager.CostType.silver_gold)
        {
            silver_GoldPanel.SetActive(true);
            txtSG_silverUpCost.text = cost.silverCost.ToString("N0");
            txtSG_goldUpCost.text = cost.goldCost.ToString("N0");
        }
    }

    public void OnSuspentionValueChanged()
    {
        // Passes false for a preview. The buy methods pass true. On leaving, CustomizeTopMenu
        // calls ChangeCarHeight with car.carHeight and false.
        car.ChangeCarHeight(carHeight.value/10f, false);
        buyPanel.SetActive(true);

    }

    public void BuySuspentionByGold()
    {
        SharedMenuData.gameSoundController.PlayClick1();
        // When the purchase fails, the no-coin window opens while the previewed height and the buy
        // panel stay as they are.
        if (PurchaseManager.BuySuspention(SharedMenuData.GetSelectedCar().carClass, PurchaseManager.BuyType.goldCoin))
        {
            boughtSuspentionNumber++;
            car.ChangeCarHeight(carHeight.value / 10f, true);
            buyPanel.SetActive(false);
            if (SharedMenuData.topMenu != null) SharedMenuData.topMenu.SetMenu();
        }
        else Instantiate(noCoinMenu);
    }
    public void BuySuspentionBySilver()
    {
        SharedMenuData.gameSoundController.PlayClick1();
        if (PurchaseManager.BuySuspention(SharedMenuData.GetSelectedCar().carClass, PurchaseManager.BuyType.silverCoin))
        {
            boughtSuspentionNumber++;
            car.ChangeCarHeight(carHeight.value / 10f, true);
            buyPanel.SetActive(false);
            if (SharedMenuData.topMenu != null) SharedMenuData.topMenu.SetMenu();
        }
        else Instantiate(noCoinMenu);
        
    }

    public override int GetBoughtItemNumber()
    {
        return boughtSuspentionNumber;
    }

    public override void ResetBoughtItemNumber()
    {
        boughtSuspentionNumber = 0;
    }

}
