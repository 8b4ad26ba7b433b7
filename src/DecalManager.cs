/*
 * Drives the decal customisation screen by keeping a scroll snap, the Decal components, the
 * selected car and the purchase and paint panels in step. Update polls hss.selectedIndex, and when
 * it differs from lastIndex, ChangeDecal previews that decal on the car body material and
 * refreshes the panels. SetDefaultDecal loads every decal row from the database, matches each row
 * to a Decal by its decrypted name, and centres the scroll on the car's current decal, and the
 * colour scroll too when one is set. Equipping and successful purchases both end in submitDecal,
 * which saves the choice to the car and the database and then runs SetDefaultDecal again.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DecalManager : CustomizeManager
{
    /// <summary>
    /// Rises by one for each successful purchase, and is read and cleared through the
    /// CustomizeManager overrides.
    /// </summary>
    int boughtDecalNumber;

    HorizontalScrollSnap colorPanelSnapScroll;
    ArrayList decalColorButtons;
    public HorizontalScrollSnap hss;
    /// <summary>
    /// Update compares lastIndex with currentIndex, and ChangeDecal copies currentIndex into
    /// lastIndex, so a scroll change is handled once.
    /// </summary>
    int lastIndex;
    int currentIndex;
    Car car;

    public Decal[] decals;

    public GameObject noCoinMenu;

    public Canvas decalCanvas;

    public GameObject colorPanel;
    public GameObject paintPanel;
    public GameObject owned;
    public GameObject onlySilver;
    public Text txtSilverUpCost;
    public GameObject onlyGold;
    public Text txtGoldUpCost;
    public GameObject silver_GoldPanel;
    public Text txtSG_silverUpCost;
    public Text txtSG_goldUpCost;

    void Update()
    {
        currentIndex = hss.selectedIndex;

        if (lastIndex != currentIndex)
        {
            ChangeDecal();
        }
    }
    void OnEnable()
    {
        // Caches the selected car whenever the screen is enabled, and SetDefaultDecal fetches it
        // again if it is still null.
        car = SharedMenuData.GetSelectedCar();
    }

    public void SetDefaultDecal(HorizontalScrollSnap colorPanelSnapScrollValue = null, ArrayList decalColorButtonsValue = null)
    {
        // The colour scroll and buttons are stored only when buttons are passed, so a call with no
        // arguments, as from submitDecal, keeps the values already stored.
        if (decalColorButtonsValue != null)
        {
            decalColorButtons = decalColorButtonsValue;
            colorPanelSnapScroll = colorPanelSnapScrollValue;
        }
        if (car == null)
            car = SharedMenuData.GetSelectedCar();

        ArrayList decalList;

        decalList = ExecDbQuery.LoadDecal();
        foreach (ArrayList decalData in decalList)
        {
            // Column 3 holds the encrypted decal name, and the decrypted name must equal the
            // decalName of one of the Decal components.
            int decalIndex = FindDecalIndex(Security.Decrypt(decalData[3].ToString()));
            decals[decalIndex].LoadDecal(decalData);
            if (decals[decalIndex].decalName == car.decalName)
            {
                if (colorPanelSnapScroll != null)
                    SetDefaultColorButtonHSSIndex(decals[decalIndex], colorPanelSnapScroll, decalColorButtons);
                SetPaintPanel(decals[decalIndex]);
                // Setting currentIndex and lastIndex to the same value stops Update from treating
                // this positioning as a user scroll. StartingScreen is one above the index, so
                // index 2 gives 3, the same offset the colour scroll uses.
                currentIndex = lastIndex = decals[decalIndex].index;
                hss.StartingScreen = decals[decalIndex].index + 1;
                hss.selectedIndex = decals[decalIndex].index;
                // StartExecute runs only on a scroll that is not yet initialised, and SetTarget
                // then snaps to the decal.
                if (!hss.inited)
                    hss.StartExecute();
                hss.SetTarget(decals[decalIndex].index);
            }
        }
    }

    /// <summary>
    /// Linear search by exact name that returns -1 when no Decal matches.
    /// </summary>
    private int FindDecalIndex(string name)
    {
        for (int i = 0; i < decals.Length; i++)
        {
            if (decals[i].decalName.Equals(name))
                return i;
        }
        return -1;
    }

    private void SetDefaultColorButtonHSSIndex(Decal decal, HorizontalScrollSnap colorPanelSnapScroll, ArrayList decalColorButtons)
    {

        // A non-colourable decal resets the colour scroll to its first entry, and the loop below
        // can still retarget it if a button id equals colorId.
        if (!decal.isColorable)
        {
            colorPanelSnapScroll.StartingScreen = 1;
            colorPanelSnapScroll.selectedIndex = 0;
            colorPanelSnapScroll.StartExecute();
            colorPanelSnapScroll.SetTarget(0);
        }

        // The buttons are stored as Animators, and ColorButton is read from the same transform.
        // The first button whose id equals the decal's colorId is centred, and the loop stops
        // there.
        for (int i = 0; i < decalColorButtons.Count; i++)
        {
            ColorButton cButton = ((Animator)decalColorButtons[i]).transform.GetComponent<ColorButton>();
            if (decal.colorId == cButton.id)
            {
                colorPanelSnapScroll.StartingScreen = i + 1; //one added to activate bazar button        
                colorPanelSnapScroll.selectedIndex = i;
                if (!colorPanelSnapScroll.inited)
                    colorPanelSnapScroll.StartExecute();
                colorPanelSnapScroll.SetTarget(i);
                break;
            }
        }
    }

    public void EquipeDecal()
    {
        SharedMenuData.gameSoundController.PlayClick1();

        Decal selectedDecal = null;
        foreach (Decal decal in decals)
        {
            if (decal.index == currentIndex)
            {
                selectedDecal = decal;
                break;
            }
        }

        submitDecal(selectedDecal);
    }

    public void BuyDecalWithSilverCoin()
    {
        SharedMenuData.gameSoundController.PlayClick1();
        BuyDecal(PurchaseManager.BuyType.silverCoin);
    }

    public void BuyDecalWithGoldCoin()
    {
        SharedMenuData.gameSoundController.PlayClick1();
        BuyDecal(PurchaseManager.BuyType.goldCoin);
    }

    private void BuyDecal(PurchaseManager.BuyType buyType)
    {
        Decal selectedDecal = GetSelectedDecel();

        // PurchaseManager decides success, and on failure the no-coin menu prefab is instantiated
        // instead.
        if (PurchaseManager.BuyDecal(selectedDecal, buyType))
        {
            boughtDecalNumber++;
            // Adds the decal's xp, which LoadDecal sets to 100, and shows the level-up window when
            // IncreaseXpNumber returns true.
            if (StaticValues.IncreaseXpNumber(selectedDecal.xp))
            {
                ShowLevelUpWindow();
            }
            submitDecal(selectedDecal);
            SharedMenuData.gameSoundController.PlayClick1();

            if (SharedMenuData.topMenu != null)
            {
                SharedMenuData.topMenu.SetMenu();
            }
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

    public void submitDecal(Decal selectedDecal)
    {
        // Order: update the car, mark the decal owned and selected, write to the database, reload
        // all decals through SetDefaultDecal, which reassigns fields on these same Decal objects,
        // then refresh the panels.
        this.car.ChangeDecal(selectedDecal.decalName);
        this.car.decalName = selectedDecal.decalName;
        selectedDecal.owned = true;
        selectedDecal.selected = true;
        ExecDbQuery.SubmitDecal(this.car.GetId(), selectedDecal.decalId);

        SetDefaultDecal();

        SetPaintPanel(selectedDecal);

    }

    private void SetPaintPanel(Decal decal)
    {
        // Every sub-panel is hidden first, so at most one of owned, silver, gold or combined stays
        // visible afterwards.
        paintPanel.SetActive(true);
        onlySilver.SetActive(false);
        onlyGold.SetActive(false);
        silver_GoldPanel.SetActive(false);
        owned.SetActive(false);

        if (decal.isColorable)
        {
            SetDefaultColorButtonHSSIndex(decal, colorPanelSnapScroll, decalColorButtons);
            colorPanel.SetActive(true);
        }
        else
        {
            colorPanel.SetActive(false);
        }
        // A selected decal hides the whole paint panel. An owned one shows the owned panel.
        // Otherwise the cost type picks the silver-only, gold-only or combined panel, with prices
        // formatted "N0", so 12500 becomes "12,500" under a comma-grouping culture.
        if (decal.selected)
        {
            paintPanel.SetActive(false);
        }
        else
        {
            if (decal.owned)
            {
                owned.SetActive(true);
            }
            else
            {
                if (decal.cost.costType == CostManager.CostType.silver)
                {
                    onlySilver.SetActive(true);
                    onlyGold.SetActive(false);
                    silver_GoldPanel.SetActive(false);
                    txtSilverUpCost.text = decal.cost.silverCost.ToString("N0");
                }
                else if (decal.cost.costType == CostManager.CostType.gold)
                {
                    onlySilver.SetActive(false);
                    onlyGold.SetActive(true);
                    silver_GoldPanel.SetActive(false);
                    txtGoldUpCost.text = decal.cost.goldCost.ToString("N0");
                }
                else
                {
                    onlySilver.SetActive(false);
                    onlyGold.SetActive(false);
                    silver_GoldPanel.SetActive(true);
                    txtSG_silverUpCost.text = decal.cost.silverCost.ToString("N0");
                    txtSG_goldUpCost.text = decal.cost.goldCost.ToString("N0");
                }
            }
        }
    }

    public void ChangeDecal()
    {
        SharedMenuData.gameSoundController.PlayCustomizeDecal();

        // lastIndex is updated first so that Update does not call this again on the next frame.
        lastIndex = currentIndex;
        Decal selectedDecal = GetSelectedDecel();
        SetPaintPanel(selectedDecal);
        // The preview only changes the car body material with the decal's colour id, and nothing
        // is saved until submitDecal.
        Material carBody = this.car.GetMaterial(SharedMenuData.selectedCar, "CarBody");
        this.car.SetDecal(carBody, selectedDecal.decalName, selectedDecal.colorId);
        selectedDecal.SetSelectedDecalAnim();
    }

    private Decal GetSelectedDecel()
    {
        Decal selectedDecal = null;
        foreach (Decal decal in decals)
        {
            if (decal.index == currentIndex)
            {
                selectedDecal = decal;
                break;
            }
        }
        return selectedDecal;
    }

    public override int GetBoughtItemNumber()
    {
        return this.boughtDecalNumber;
    }

    public override void ResetBoughtItemNumber()
    {
        this.boughtDecalNumber = 0;
    }

    /// <summary>
    /// Called from Decal.SetSelectedDecalAnim, it triggers Disabled on every decal whose animator
    /// is not the one passed in.
    /// </summary>
    internal void DeselectAllDecals(Animator selectedDecalAnim)
    {
        for (int i = 0; i < decals.Length; i++)
        {
            if (decals[i].decalAnim != selectedDecalAnim)
            {
                decals[i].decalAnim.SetTrigger("Disabled");
            }
        }
    }
}
