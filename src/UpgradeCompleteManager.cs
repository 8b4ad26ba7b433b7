/*
 * Polls about once a second for finished upgrades and asks the window manager to show the
 * upgrade-completed window while any remain.
 */
using UnityEngine;

public class UpgradeCompleteManager : MonoBehaviour {

	private float lastCheckingTime;

	public GameObject upgradeCompletedWindow;

	void Start()
	{
		lastCheckingTime = Time.time;
	}

	void Update()
	{

		// Comparing against the last check limits the poll to at most once per second of game
		// time.
		if (Time.time - lastCheckingTime > 1) {

			lastCheckingTime = Time.time;

			// Each window it shows removes one entry from the list, so the poll stops once the
			// list is empty.
			if (SharedMenuData.rm.completedUpgrades != null && SharedMenuData.rm.completedUpgrades.Count > 0) {
				GameManager.windowManager.ShowWindow (upgradeCompletedWindow);
			}
		
		}
	}

	bool ExistActive_UpgradeCompleteWindow()
	{
		GameObject activeUpgradeCompleteWindow = GameObject.FindGameObjectWithTag("UpgradeCompleteWindow");

		if(activeUpgradeCompleteWindow)
		{
			return true;
		}

		return false;
	}
}
