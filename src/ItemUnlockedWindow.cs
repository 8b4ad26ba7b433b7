/*
 * Announces an unlocked item. A caller passes an ItemUnlockData to SetItemData, which shows the
 * car panel with the car's name for cars and the generic panel with a composed message for
 * anything else. Closing gives the top menu back to the previous menu and destroys the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemUnlockedWindow : BaseMenu {

	public Animator panelAnim;
	[Space(5)]
	public GameObject carUnlocked;
	public Text txtCarName;
	[Space(5)]
	public GameObject itemUnlocked;
	public PersianText txtItemDescription;
	public void SetItemData(ItemUnlockData itemData)
	{
		if(itemData.lockType == LockManager.LockType.car)
		{
			carUnlocked.SetActive(true);
			itemUnlocked.SetActive(false);
			txtCarName.text = itemData.description;
		}
		else
		{
			carUnlocked.SetActive(false);
			itemUnlocked.SetActive(true);
			string text = string.Empty;
			// Game modes get a fixed prefix before the description; other types get only the fixed
			// suffix after it.
			if(itemData.lockType == LockManager.LockType.gameMode)
			{
				text = "حالت بازی " + itemData.description + " آزاد شد";
			}else{
				text = itemData.description + " آزاد شد";
			}
			txtItemDescription.SetPersianText(text);
		}
	}
    void Start()
    {
        SetMenuName("ItemUnlockedMenu");
    }

    /// <summary>
    /// Lock type and display text for one unlock; for cars, description is the car's name.
    /// </summary>
    public class ItemUnlockData
	{
		public LockManager.LockType lockType;
		public string description;
	}

    public void CloseWindow()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        StartCoroutine(CloseWindowHandler());
    }
    public override void CloseMenu()
    {
        CloseWindow();
    }

    IEnumerator CloseWindowHandler()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        SharedMenuData.gameSoundController.PlayClick2();
        SharedMenuData.topMenuName = SharedMenuData.previousMenuName;
        panelAnim.SetTrigger("deactive");
        yield return new WaitForSeconds(ConstantData.MENUWINDOW_CLOSING_ANIMATION_TIME);
        Destroy(gameObject);
    }
}
