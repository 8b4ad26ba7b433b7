/*
 * Base for menu screens. SetMenuName registers the menu as the top one in SharedMenuData, may open
 * the app review window, and lifts the click block after a short delay. Update closes the menu on
 * Escape only while it stays on top and CanCloseMenu allows.
 */
using UnityEngine;

public class BaseMenu : MonoBehaviour 
{
	protected string menuName = string.Empty;

	public virtual void Update () 
	{
		if (Input.GetKeyDown (KeyCode.Escape) && SharedMenuData.topMenuName.Equals (menuName) && CanCloseMenu ()) 
		{
			CloseMenu ();
		}
	}

	public void SetMenuName(string name,bool SetPreviousMenuName = false)
	{
		menuName = name;
		SharedMenuData.topMenuName = name;
		if (SetPreviousMenuName)
			SharedMenuData.previousMenuName = name;
		CheckForAppReviewWindow ();
		// The delay scales with Time.timeScale; at 1 it is 0.2 s.
		Invoke ("UnblockClick", 0.2f * Time.timeScale);
	}

	public void UnblockClick()
	{
		GameManager.blockClickManager.StopBlockClick();
	}

	public void CheckForAppReviewWindow()
	{
		// Example: with no review yet and 30 total plays not already checked, the window opens; at
		// 31 plays it does not.
		if (!StaticValues.appReviewed && StaticValues.lastReviewCheck != StaticValues.GetTotalPlayNumber () && StaticValues.GetTotalPlayNumber () % 15 == 0 && !SharedMenuData.topMenuName.Equals ("InGameMenu")) 
		{
			SharedMenuData.previousMenuName = SharedMenuData.topMenuName;
			GameManager.windowManager.ShowWindow (GameManager.resourceManager.appReviewWindow);
		}
	}

	public virtual void SetMenu()
	{
	}

	public virtual void CloseMenu()
	{
	}

	public bool CanCloseMenu()
	{
		bool result = true;
		if (GameManager.blockClickManager.clickBlocker.activeSelf)
			result = false;
		if (GameManager.tutorialManager.isTutorialActived)
			result = false;
		return result;
	}
}
