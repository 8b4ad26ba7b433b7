/*
 * Drives the spoiler customization screen. It keeps a row of Spoiler cards in sync with a
 * horizontal scroll snap and shows the buy, owned or equipped panel for the centered card. Update
 * calls ChangeSpoiler whenever the scroll's selectedIndex differs from lastIndex, which previews
 * that spoiler on the car. SetDefaultSpoiler loads the car's spoiler rows, refreshes each card,
 * and snaps both the spoiler scroll and the color scroll to the equipped spoiler and its color.
 * Buying and equipping both end in submitSpoiler, which writes the choice to the database and
 * reruns SetDefaultSpoiler.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Security.Cryptography;

public class SpoilerManager : CustomizeManager
{
    /// <summary>
    /// Counts purchases since the last ResetBoughtItemNumber and is reported through
    /// GetBoughtItemNumber.
    /// </summary>
    int boughtSpoilerNumber;

    public HorizontalScrollSnap hss;
    

    int currentIndex; 
    Car car;
    

    public Spoiler[] spoilers;
    public GameObject noCoinMenu;
    
    public Canvas spoilerCanvas;
    /// <summary>
    /// -1 differs from any card index, so the first Update always runs ChangeSpoiler.
    /// </summary>
    int lastIndex = -1;

    HorizontalScrollSnap colorPanelSnapScroll;
    ArrayList spoilerColorButtons;
    public GameObject spoilerPanel, colorPanel;
    #region OtherGameobjects
    public GameObject owned;
    public GameObject onlySilver;
    public UnityEngine.UI.Text txtSilverUpCost;
	public GameObject onlyGold;
    public UnityEngine.UI.Text txtGoldUpCost;
    public GameObject silver_GoldPanel;
    public UnityEngine.UI.Text txtSG_silverUpCost;
    public UnityEngine.UI.Text txtSG_goldUpCost;
    #endregion
    void Update()
    {
        currentIndex = hss.selectedIndex;
        

        if (lastIndex != currentIndex)
        {
            ChangeSpoiler();
        }
    }
    private void OnEnable()
    {
        // The car is cached on enable, and SetDefaultSpoiler fetches it again if it is still null.
        this.car = SharedMenuData.GetSelectedCar();
    }
    public void SetDefaultSpoiler(HorizontalScrollSnap colorPanelSnapScrollValue = null, ArrayList spoilerColorButtonsValue = null)
    {
        // The color scroll and buttons are stored only when passed in, so later calls with no
        // arguments, such as the one from submitSpoiler, reuse the stored ones.
        if (colorPanelSnapScrollValue != null)
        {
            this.colorPanelSnapScroll = colorPanelSnapScrollValue;
            this.spoilerColorButtons = spoilerColorButtonsValue;
        }
        if (car == null)
        {
            car = SharedMenuData.GetSelectedCar();
        }
        ArrayList allRows = ExecDbQuery.LoadSpoiler(car.GetId());

        foreach (ArrayList spoilerData in allRows)
        {
            // Maps the decrypted full name in the row to the position of the card with the same
            // short name.
            int spoilerIndex = FindSpoilerIndex(Security.Decrypt(spoilerData[3].ToString()));
            this.spoilers[spoilerIndex].LoadSpoiler(spoilerData);
            this.spoilers[spoilerIndex].RefreshSpoilerColor(SharedMenuData.GetSelectedCar());
            // car.spoilerName holds "company name shortName", the same form that submitSpoiler
            // writes.
            if (car.company + " " + car.name + " " + this.spoilers[spoilerIndex].spoilerName == car.spoilerName)//This Spoiler is selected
            {
                if (this.colorPanelSnapScroll != null)
                {
                    SetDefaultColorButtonHSSIndex(this.spoilers[spoilerIndex], colorPanelSnapScroll, spoilerColorButtons);
                }
                SetSpoilerPanel(this.spoilers[spoilerIndex]);
                // The color panel is toggled here only when the scroll has moved since the last
                // ChangeSpoiler.
                if (currentIndex != lastIndex)
                {
                    if (this.spoilers[spoilerIndex].spoilerName == "Spoiler1")
                        colorPanel.SetActive(false);
                    else
                        colorPanel.SetActive(true);

                }
                // Setting both indices to the equipped card before moving the scroll means Update
                // sees no change afterwards and does not rerun ChangeSpoiler.
                currentIndex = lastIndex = this.spoilers[spoilerIndex].index;
                // StartingScreen receives the index plus one, while selectedIndex receives the
                // index itself. StartExecute runs only on a scroll that has not yet been
                // initialized.
                hss.StartingScreen = this.spoilers[spoilerIndex].index + 1;
                hss.selectedIndex = this.spoilers[spoilerIndex].index;
                if (!hss.inited)
                    hss.StartExecute();
                hss.SetTarget(this.spoilers[spoilerIndex].index);
            }

        }
    }
    private int FindSpoilerIndex(string name)
    {
        int index = -1;
        // Drops the text before "Spoiler" so full database names compare equal to the cards' short
        // names.
        string spoilerName = name.Substring(name.IndexOf("Spoiler"));
        for (int i = 0; i < spoilers.Length; i++)
        {
            if (spoilers[i].spoilerName.Equals(spoilerName))
            {
                index = i;
                break;
            }
        }
        return index;
    }
    private void SetDefaultColorButtonHSSIndex(Spoiler spoiler, HorizontalScrollSnap colorPanelSnapScroll, ArrayList spoilerColorButtons)
    {

        for (int i = 0; i < spoilerColorButtons.Count; i++)
        {
            // The buttons are stored as Animators, and the ColorButton is read from each one. The
            // first button whose id matches the spoiler's colorId wins.
            ColorButton colorButton = ((Animator)spoilerColorButtons[i]).transform.GetComponent<ColorButton>();
            if (spoiler.colorId == colorButton.id)
            {
                // Uses the same pattern as the spoiler scroll: StartingScreen gets i plus one and
                // selectedIndex gets i.
                colorPanelSnapScroll.StartingScreen = i + 1;
                colorPanelSnapScroll.selectedIndex = i;
                if (!colorPanelSnapScroll.inited)
                    colorPanelSnapScroll.StartExecute();
                colorPanelSnapScroll.SetTarget(i);
                break;
            }
        }
    }
    public void EquipeSpoiler()
    {
        SharedMenuData.gameSoundController.PlayClick1();
        Spoiler selectedSpoiler = null;
        // Takes the first card whose index equals the centered index. The result stays null if no
        // card matches.
        foreach (Spoiler spoiler in this.spoilers)
        {
            if (spoiler.index == currentIndex)
            {
                selectedSpoiler = spoiler;
                break;
            }

        }
        submitSpoiler(selectedSpoiler);
    }
    // عملیات خرید اسپویلر با سکه نقره ‌ای
    public void BuySpoilerWithSilverCoin()
    {
        SharedMenuData.gameSoundController.PlayClick1();
        BuySpoiler(PurchaseManager.BuyType.silverCoin);
    }

    // عملیات خرید اسپویلر با سکه طلایی
    public void BuySpoilerWithGoldCoin()
    {
        SharedMenuData.gameSoundController.PlayClick1();
        BuySpoiler(PurchaseManager.BuyType.goldCoin);
    }
	private void BuySpoiler(PurchaseManager.BuyType buyType)
	{
		Spoiler selectedSpoiler = GetSelectedSpoiler();
		
		// On success it counts the purchase, adds 100 XP, shows the level-up window when that call
		// returns true, equips the spoiler and refreshes the top menu. On failure it spawns
		// noCoinMenu.
		if (PurchaseManager.BuySpoiler(selectedSpoiler, buyType))
		{
            boughtSpoilerNumber++;
            if (StaticValues.IncreaseXpNumber(100))
                ShowLevelUpWindow();
			submitSpoiler(selectedSpoiler);
			SharedMenuData.gameSoundController.PlayClick1();
			if (SharedMenuData.topMenu != null)
				SharedMenuData.topMenu.SetMenu();
		}
		else
		{
			Instantiate(noCoinMenu);
		}
	}
    internal void ShowLevelUpWindow()
    {
        GameManager.windowManager.ShowWindow(levelUpWindow);
    }
    // ثبت و نمایش اسپویلر انتخاب شده
    public void submitSpoiler(Spoiler selectedSpoiler)
	{
		car.ChangeSpoiler(selectedSpoiler.spoilerName);
		// Stores the full name in the form that SetDefaultSpoiler compares against.
		car.spoilerName = car.company + " " + car.name + " " + selectedSpoiler.spoilerName;
		selectedSpoiler.selected = true;
		selectedSpoiler.owned = true;
		ExecDbQuery.SubmitSpoiler(car.GetId(), selectedSpoiler.spoilerId);
		// Rerunning this reloads every card's owned and selected state from the database and snaps
		// the scrolls back to the equipped spoiler.
		SetDefaultSpoiler();
		SetSpoilerPanel(selectedSpoiler);

	}
	private void SetSpoilerPanel(Spoiler spoiler)
	{
		// Spoiler1 has no color choice, so its color panel is hidden and no color button is
		// selected.
		if (spoiler.spoilerName == "Spoiler1")
		{
			colorPanel.SetActive(false);
		}
		else{
			SetDefaultColorButtonHSSIndex(spoiler, colorPanelSnapScroll, spoilerColorButtons);
			colorPanel.SetActive(true);
		}
		// All price panels are hidden first, then at most one is shown. A selected spoiler hides
		// the whole spoilerPanel, an owned one shows owned, and any other is chosen by costType:
		// silver, gold, or both.
		spoilerPanel.SetActive(true);
		onlySilver.SetActive(false);
		onlyGold.SetActive(false);
		silver_GoldPanel.SetActive(false);
		owned.SetActive(false);
		if (spoiler.selected)
		{
			spoilerPanel.SetActive(false);
		}
		else if (spoiler.owned)
		{
			owned.gameObject.SetActive(true);
		}
        else if (spoiler.cost.costType == CostManager.CostType.silver)
        {

            onlySilver.SetActive(true);
            onlyGold.SetActive(false);
            silver_GoldPanel.SetActive(false);
            // "N0" prints the number with group separators and no decimals, for example 12500 as
            // "12,500" under an English culture.
            txtSilverUpCost.text = spoiler.cost.silverCost.ToString("N0");
        }
        else if (spoiler.cost.costType == CostManager.CostType.gold)
        {
            onlySilver.SetActive(false);
            onlyGold.SetActive(true);
            silver_GoldPanel.SetActive(false);

            txtGoldUpCost.text = spoiler.cost.goldCost.ToString("N0");
        }
        else
        {
            onlySilver.SetActive(false);
            onlyGold.SetActive(false);
            silver_GoldPanel.SetActive(true);

            txtSG_silverUpCost.text = spoiler.cost.silverCost.ToString("N0");
            txtSG_goldUpCost.text = spoiler.cost.goldCost.ToString("N0");
        }
	}
	// تغییر نمایش اسپویلر در صفحه تنظیمات خودرو
	public void ChangeSpoiler()
	{
		SharedMenuData.gameSoundController.PlayClick2();

		// lastIndex is updated first so that Update calls this only once per scroll change.
		lastIndex = currentIndex;
		Spoiler selectedSpoiler = GetSelectedSpoiler();

		string SpoilerFullName = car.company + " " + car.name + " " + selectedSpoiler.spoilerName;
		
		SetSpoilerPanel(selectedSpoiler);
		selectedSpoiler.SetSelectedSpoilerAnim();
		// This only previews the spoiler on the car; nothing is saved until submitSpoiler.
		car.RefreshSpoiler(SharedMenuData.selectedCar, SpoilerFullName);
	}
	private Spoiler GetSelectedSpoiler()
	{
		Spoiler selectedSpoiler = null;
		foreach (Spoiler spoiler in this.spoilers)
		{
			if (spoiler.index == currentIndex)
			{
				selectedSpoiler = spoiler;
				break;
			}
		}
		return selectedSpoiler;
	}
	public void DeselectAllSpoiler(Animator selectedSpoilerAnim)
	{
		for (int i = 0; i < spoilers.Length; i++)
		{
			// Every other card gets the Disabled trigger, leaving only the card that owns
			// selectedSpoilerAnim active.
			if (spoilers[i].spoilerAnim != selectedSpoilerAnim)
				spoilers[i].spoilerAnim.SetTrigger("Disabled");
		}
	}
    public override int GetBoughtItemNumber()
    {
        return boughtSpoilerNumber;
    }
    public override void ResetBoughtItemNumber()
    {
        boughtSpoilerNumber = 0;
    }
}
