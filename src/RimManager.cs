/*
 * Runs the rim customization menu for the selected car. SetDefaultRim loads the car's rim rows
 * into the Rim array and points the rim and colour scrolls at the equipped rim. It then sets
 * started so Update can watch the scroll. When the scroll's index changes, ChangeRim previews that
 * rim on the car and updates the price or owned panel. Equipping and successful purchases both go
 * through submitRim, which changes and saves the car's tire and then reruns SetDefaultRim. Rims
 * are matched to scroll positions by their index field, not by array position.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RimManager : CustomizeManager {
    public int boughtRimCount;
    /// <summary>
    /// Stays false until SetDefaultRim has assigned hss, which keeps Update from reading the scroll
    /// too early.
    /// </summary>
    bool started;

    public GameObject noCoinMenu;

    public Canvas rimCanvas;
    public GameObject rimPanel;
    public GameObject colorPanel;
    public GameObject owned;

    public GameObject onlySilver;
    public Text txtSilverUpCost;
    public GameObject onlyGold;
    public Text txtGoldUpCost;

    public GameObject silver_GoldPanel;
    public Text txtSG_silverUpCost;
    public Text txtSG_goldUpCost;

    HorizontalScrollSnap colorPanelSnapScroll;
    System.Collections.ArrayList rimColorButtons;

    public override int GetBoughtItemNumber()
    {
        return boughtRimCount;
    }

    public override void ResetBoughtItemNumber()
    {
        boughtRimCount = 0;
    }

    HorizontalScrollSnap hss;
    /// <summary>
    /// Scroll index last acted on; whenever currentIndex differs from it, Update calls ChangeRim.
    /// </summary>
    int lastIndex;
    public int currentIndex;
    Car car;
    public Rim[] rims;

    void Update()
    {
        if (started)
        {
            currentIndex = hss.selectedIndex;

            if (lastIndex != currentIndex)
            {
                ChangeRim();
            }
        }
    }

    void OnEnable()
    {
        // Caches the car; SetDefaultRim only fetches it again if it is still null.
        car = SharedMenuData.GetSelectedCar();
    }

    public void SetDefaultRim(HorizontalScrollSnap colorPanelSnapScrollValue = null, System.Collections.ArrayList rimColorButtonsValue = null)
    {
        // The colour scroll and buttons are replaced only when a scroll is passed, so submitRim's
        // call with no arguments reuses the earlier ones.
        if (colorPanelSnapScrollValue != null)
        {
            colorPanelSnapScroll = colorPanelSnapScrollValue;
            rimColorButtons = rimColorButtonsValue;
        }

        hss = GetComponent<HorizontalScrollSnap>();
        if (car == null)
        {
            car = SharedMenuData.GetSelectedCar();
        }

        System.Collections.ArrayList rim = ExecDbQuery.LoadRims(car.GetId());
        foreach (System.Collections.ArrayList r in rim)
        {
            // Rows are mapped to array slots by name, using the text from "Tire" onward, so "A B
            // Tire3" maps to the rim named "Tire3".
            int rimIndx = FindRimIndex(Security.Decrypt(r[3].ToString()));
            rims[rimIndx].LoadRim(r);
            rims[rimIndx].RefreshRimColor(SharedMenuData.GetSelectedCar());

            // Only the equipped rim, whose full name equals car.tireName, drives the panel and
            // scroll setup.
            if (car.company + " " + car.name + " " + rims[rimIndx].rimName == car.tireName)
            {
                if (colorPanelSnapScroll != null)
                {
                    SetDefaultColorButtonHSSIndex(rims[rimIndx], colorPanelSnapScroll, rimColorButtons);
                }

                SetRimPanel(rims[rimIndx]);
                if (currentIndex != lastIndex)
                {
                    if (rims[rimIndx].rimName == "Tire1")
                    {
                        transform.root.GetComponent<CustomizeRimMenu>().StockSelected();
                        colorPanel.SetActive(false);
                    }
                    else
                    {

                        colorPanel.SetActive(true);
                    }
                }

                // Syncing both indices means Update sees no change, so ChangeRim doesn't run for
                // this setup. StartingScreen is set one above the index, so index 2 gives 3.
                currentIndex = lastIndex = rims[rimIndx].index;
                hss.StartingScreen = rims[rimIndx].index + 1;
                hss.selectedIndex = rims[rimIndx].index;
                // StartExecute runs only if the scroll hasn't been initialised yet.
                if (!hss.inited)
                    hss.StartExecute();
                hss.SetTarget(rims[rimIndx].index);

            }
        }
        // Set even when no row matched the car's tire, so Update starts watching the scroll in
        // every case.
        started = true;

    }

    /// <summary>
    /// Returns -1 when no rim in the array has the extracted name.
    /// </summary>
    int FindRimIndex(string name)
    {
        string splitedName = name.Substring(name.IndexOf("Tire"));
        for (int i = 0; i < rims.Length; i++)
        {
            if (rims[i].rimName.Equals(splitedName))
            {
                return i;
            }
        }

        return -1;
    }

    void SetDefaultColorButtonHSSIndex(Rim rim, HorizontalScrollSnap colorPanelSnapScroll, System.Collections.ArrayList rimColorButtons)
    {
        for (int i = 0; i < rimColorButtons.Count; i++)
        {
            // Each entry is an Animator whose object carries a ColorButton. The first button whose
            // id equals the rim's colorId is selected, using the same index + 1 starting screen.
            ColorButton btn = ((Animator)rimColorButtons[i]).transform.transform.GetComponent<ColorButton>();
            if (rim.colorId == btn.id)
            {
                colorPanelSnapScroll.StartingScreen = i + 1;
                colorPanelSnapScroll.selectedIndex = i;
                if (!colorPanelSnapScroll.inited)
                    colorPanelSnapScroll.StartExecute();
                colorPanelSnapScroll.SetTarget(i);
                break;
            }
        }
    }

    public void EquipeRim()
    {
        SharedMenuData.gameSoundController.PlayClick1();
        Rim selectedRim = null;
        // Picks the rim whose index field equals the scroll position, the same lookup
        // GetSelectedRim performs.
        foreach (Rim rim in rims)
        {
            if (rim.index == currentIndex)
            {
                selectedRim = rim;
                break;
            }
        }
        submitRim(selectedRim);
    }

    public void BuyRimWithSilverCoin()
    {
        BuyRim(PurchaseManager.BuyType.silverCoin);
    }

    public void BuyRimWithGoldCoin()
    {
        BuyRim(PurchaseManager.BuyType.goldCoin);
    }

    void BuyRim(PurchaseManager.BuyType buyType)
    {
        Rim selectedRim = GetSelectedRim();
        // PurchaseManager.BuyRim decides success. On success the count reported by
        // GetBoughtItemNumber rises, 100 XP is added, and the rim is equipped. A level-up window
        // opens when IncreaseXpNumber returns true. On failure a no-coin menu is instantiated.
        if (PurchaseManager.BuyRim(selectedRim, buyType))
        {
            Debug.Log("Kharidam");
            boughtRimCount++;
            if (StaticValues.IncreaseXpNumber(100))
            {
                ShowLevelUpWindow();
            }
            submitRim(selectedRim);
            SharedMenuData.gameSoundController.PlayClick1();

        }
        else
        {
            Debug.Log("NaKharidam");
            Instantiate(noCoinMenu);
        }
    }

    internal void ShowLevelUpWindow()
    {
        GameManager.windowManager.ShowWindow(levelUpWindow);
    }

    public void submitRim(Rim selectedRim)
    {
        // car.tireName must be updated before SetDefaultRim, because SetDefaultRim finds the
        // equipped rim by comparing full names against it.
        car.ChangeTire(selectedRim.rimName);
        car.tireName = car.company + " " + car.name + " " + selectedRim.rimName;
        ExecDbQuery.SubmitRim(car.GetId(), selectedRim.rimId);
        // Reloads the rows after saving, so the panel and scroll reflect the newly equipped rim.
        SetDefaultRim();
        SetRimPanel(selectedRim);
        if (SharedMenuData.topMenu != null)
        {
            SharedMenuData.topMenu.SetMenu();
        }
    }

    /// <summary>
    /// Hides every price panel, then shows at most one. The equipped rim hides the whole panel, an
    /// owned rim shows the owned marker, and otherwise the silver, gold or both prices are shown by
    /// cost type. Prices use N0 formatting, so 12500 becomes "12,500" in an English culture.
    /// </summary>
    void SetRimPanel(Rim rim)
    {
        if (rim.rimName == "Tire1")
        {
            transform.root.GetComponent<CustomizeRimMenu>().StockSelected();
            colorPanel.SetActive(false);
        }
        else
        {
            // Non-stock rims move the colour scroll to the rim's colour. This needs the scroll and
            // buttons stored by an earlier SetDefaultRim call.
            SetDefaultColorButtonHSSIndex(rim, colorPanelSnapScroll, rimColorButtons);
            colorPanel.SetActive(true);
        }

        rimPanel.SetActive(true);
        onlySilver.SetActive(false);
        onlyGold.SetActive(false);
        silver_GoldPanel.SetActive(false);
        owned.SetActive(false);
        if (rim.selected)
        {
            rimPanel.SetActive(false);
        }
        else if (rim.owned)
        {
            owned.SetActive(true);
        }
        else if (rim.cost.costType == CostManager.CostType.silver)
        {
            onlySilver.SetActive(true);
            onlyGold.SetActive(false);
            silver_GoldPanel.SetActive(false);
            txtSilverUpCost.text = rim.cost.silverCost.ToString("N0");
        }
        else if (rim.cost.costType == CostManager.CostType.gold)
        {
            onlySilver.SetActive(false);
            onlyGold.SetActive(true);
            silver_GoldPanel.SetActive(false);
            txtGoldUpCost.text = rim.cost.goldCost.ToString("N0");
        }
        else
        {
            onlySilver.SetActive(false);
            onlyGold.SetActive(false);
            silver_GoldPanel.SetActive(true);
            txtSG_silverUpCost.text = rim.cost.silverCost.ToString("N0");
            txtSG_goldUpCost.text = rim.cost.goldCost.ToString("N0");
        }
    }

    public void ChangeRim()
    {
        // Only a preview: the car shows the scrolled-to tire through RefreshRims, but nothing is
        // saved until the rim is equipped or bought.
        SharedMenuData.gameSoundController.PlayCustomizeRim();

        // Updated first so Update calls this only once for each index change.
        lastIndex = currentIndex;
        Rim selectedRim = GetSelectedRim();
        string ChangedTireName = car.company + " " + car.name + " " + selectedRim.rimName;
        SetRimPanel(selectedRim);
        selectedRim.SetSelectedRimAnim();
        car.RefreshRims(SharedMenuData.selectedCar, ChangedTireName);
    }

    public Rim GetSelectedRim()
    {
        Rim selectedRim = null;
        foreach (Rim rim in rims)
        {
            if (rim.index == currentIndex)
            {
                selectedRim = rim;
                break;
            }
        }
        return selectedRim;
    }

    public void DeselectAllRims(Animator selectedRimAnim)
    {
        // Fires Disabled on every rim except the one whose Animator is passed, including rims that
        // are already disabled.
        for (int i = 0; i < rims.Length; i++)
        {
            if (rims[i].rimAnim != selectedRimAnim)
            {
                rims[i].rimAnim.SetTrigger("Disabled");
            }
        }
    }
}
