/*
 * Base for lock overlays on item buttons. It compares the career number with the unlock level the
 * lock manager gives for an item, then either hides the overlay and enables the button, or shows
 * lock text and disables it. Subclasses can override the empty game-mode and map checks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class ItemLockController : MonoBehaviour
{
    public LockManager.LockType lockType;

    public Button button;

    public PersianText txtLockDesc;

    [HideInInspector]
    public bool isLocked = false;

    protected void CheckItemLockState(string itemName)
    {
        int levelOfUnlock = GameManager.lockManager.GetUnlockLevel(lockType, itemName);

        // Reaching the level unlocks; career 3 against level 3 hides the overlay.
        if (StaticValues.careerNumber >= levelOfUnlock)
        {
            gameObject.SetActive(false);
            button.interactable = true;
            isLocked = false;
        }
        else
        {
            gameObject.SetActive(true);
            button.interactable = false;

            // "X" in the lock text becomes the required level.
            txtLockDesc.SetPersianText (GameManager.lockManager.GetLockText(lockType).Replace("X", levelOfUnlock.ToString()));

			isLocked = true;
        }
    }

    virtual public void CheckGameModeLockState(StaticValues.GameMode gameMode)
    {

    }

    virtual public void CheckMapLockState(SceneLoading.Map map)
    {

    }

}
