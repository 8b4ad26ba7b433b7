/*
 * Holds unlock levels for cars, game modes and maps set in the inspector, looks them up by name or
 * by level, and shows an unlock window when the career number reaches a configured level.
 * ShowUnlockedItems starts a coroutine that checks cars, game modes and maps in turn against the
 * last notified level kept in StaticValues. Each new level is saved with UpdateData before its
 * window opens. The game-mode and map windows wait until the previous window is destroyed, so the
 * windows appear one after another. The game-mode step also stores gameMode, gameModeDirection and
 * gameModeUnlocked on this component.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class LockManager : MonoBehaviour
{
    public enum LockType
    {
        car = 0,
        gameMode = 1,
        map = 2,
    }

    [System.Serializable]
    public class ItemUnlockData
    {
        public string name;
        public ObscuredInt unlockLevel;

    }

    [Header("▼ Cars Lock Property")]
    public string carLockText;
    public List<ItemUnlockData> carsUnlockData;
    [Header("▼ GameMode Lock Property")]
    public string gameModeLockText;
    public List<ItemUnlockData> gameModesUnlockData;
    [Header("▼ Maps Lock Property")]
    public string mapLockText;
    public List<ItemUnlockData> mapsUnlockData;

    [HideInInspector]
    public bool gameModeUnlocked;
    [HideInInspector]
    public StaticValues.GameMode gameMode;
    [HideInInspector]
    public StaticValues.GameModeDirection gameModeDirection;



    public GameObject itemUnlockedWindow;

    private GameObject openUnlockWindow;

    /// <summary>
    /// Returns the level of the first entry with exactly this name, and -1 for a lock type outside
    /// the three cases.
    /// </summary>
    public int GetUnlockLevel(LockType lockType, string name)
    {
        switch (lockType)
        {
            case LockType.car:
                return (int)carsUnlockData.Where(carLockData => carLockData.name.Equals(name)).Select(carLockData => carLockData.unlockLevel).FirstOrDefault();
            case LockType.gameMode:
                return (int)gameModesUnlockData.Where(gameModeLockData => gameModeLockData.name.Equals(name)).Select(gameModeLockData => gameModeLockData.unlockLevel).FirstOrDefault();
            case LockType.map:
                return (int)mapsUnlockData.Where(mapUnlockData => mapUnlockData.name.Equals(name)).Select(mapUnlockData => mapUnlockData.unlockLevel).FirstOrDefault();
            default:
                return -1;
        }
    }

    /// <summary>
    /// Reverse lookup that returns the name of the first entry whose level equals unlockLevel, or
    /// null when none matches, which callers test with IsNullOrEmpty.
    /// </summary>
    public string GetUnlockedItemName(LockType lockType, int unlockLevel)
    {
        switch (lockType)
        {
            case LockType.car:
                return carsUnlockData.Where(carLockData => carLockData.unlockLevel == unlockLevel).Select(carLockData => carLockData.name).FirstOrDefault();
            case LockType.gameMode:
                return gameModesUnlockData.Where(gameModeLockData => gameModeLockData.unlockLevel == unlockLevel).Select(gameModeLockData => gameModeLockData.name).FirstOrDefault();
            case LockType.map:
                return mapsUnlockData.Where(mapUnlockData => mapUnlockData.unlockLevel == unlockLevel).Select(mapUnlockData => mapUnlockData.name).FirstOrDefault();
            default:
                return string.Empty;
        }
    }

    public string GetLockText(LockType lockType)
    {
        switch (lockType)
        {
            case LockType.car:
                return carLockText;
            case LockType.gameMode:
                return gameModeLockText;
            case LockType.map:
                return mapLockText;
            default:
                return string.Empty;
        }
    }

    internal void ShowUnlockedItems()
    {
        StartCoroutine(ShowUnlockedItemsHandler());
    }

    private IEnumerator ShowUnlockedItemsHandler()
    {
        //Car unlocked
        if (StaticValues.careerNumber > 0 && StaticValues.careerNumber > StaticValues.lastCarUnlockNotif)
        {
            string unlockedCar = GetUnlockedItemName(LockType.car, StaticValues.careerNumber);

            if (!string.IsNullOrEmpty(unlockedCar))
            {
                // The level is recorded and saved even when the car is already unlocked or not
                // found, so the window is skipped and the same level is not checked again.
                StaticValues.lastCarUnlockNotif = StaticValues.careerNumber;
                StaticValues.UpdateData("m6", StaticValues.lastCarUnlockNotif.ToString());
                Car unlocked = FindUnlockedCar(unlockedCar);
                if (unlocked != null && !unlocked.unlocked)
                {
                    ItemUnlockedWindow.ItemUnlockData itemData = new ItemUnlockedWindow.ItemUnlockData();
                    itemData.lockType = LockType.car;
                    itemData.description = unlockedCar;

                    openUnlockWindow = Instantiate(itemUnlockedWindow);
                    openUnlockWindow.GetComponent<ItemUnlockedWindow>().SetItemData(itemData);
                }
            }
        }

        //Game mode unlocked
        if (StaticValues.careerNumber > 0 && StaticValues.careerNumber > StaticValues.lastGameModeUnlockNotif)
        {
            // Reset before each check so that a true value from an earlier run does not remain.
            gameModeUnlocked = false;
            string unlockedGameMode = GetUnlockedItemName(LockType.gameMode, StaticValues.careerNumber);
            if (!string.IsNullOrEmpty(unlockedGameMode))
            {
                // Waits one frame at a time until the car window, if one was opened, has been
                // destroyed.
                while (openUnlockWindow != null)
                {
                    yield return null;
                }

                StaticValues.lastGameModeUnlockNotif = StaticValues.careerNumber;
                StaticValues.UpdateData("m7", StaticValues.lastGameModeUnlockNotif.ToString());
                ItemUnlockedWindow.ItemUnlockData itemData = new ItemUnlockedWindow.ItemUnlockData();
                itemData.lockType = LockType.gameMode;

                // The entry name holds a mode and a direction separated by a space, both parsed
                // without regard to case. dailyBonus has no direction part and keeps oneWay.
                string[] dataes = unlockedGameMode.Split(' ');
                StaticValues.GameMode gameMode = (StaticValues.GameMode)System.Enum.Parse(typeof(StaticValues.GameMode), dataes[0], true);

                this.gameMode = gameMode;

                StaticValues.GameModeDirection direction = StaticValues.GameModeDirection.oneWay;

                if (gameMode != StaticValues.GameMode.dailyBonus)
                {
                    direction = (StaticValues.GameModeDirection)System.Enum.Parse(typeof(StaticValues.GameModeDirection), dataes[1], true);
                    gameModeDirection = direction;
                }

                // gameModeUnlocked becomes true only for oneWay, which includes dailyBonus.
                if (direction == StaticValues.GameModeDirection.oneWay)
                {
                    gameModeUnlocked = true;
                }

                itemData.description = StaticValues.GetGameModeName(gameMode);

                if (gameMode != StaticValues.GameMode.dailyBonus)
                {
                    itemData.description += " " + StaticValues.GetGameModeDirectionName(direction);
                }

                openUnlockWindow = Instantiate(itemUnlockedWindow);
                openUnlockWindow.GetComponent<ItemUnlockedWindow>().SetItemData(itemData);

            }
        }

        //Map unlocked
        if (StaticValues.careerNumber > 0 && StaticValues.careerNumber > StaticValues.lastMapUnlockNotif)
        {
            string unlockedMap = GetUnlockedItemName(LockType.map, StaticValues.careerNumber);

            if (!string.IsNullOrEmpty(unlockedMap))
            {
                while (openUnlockWindow != null)
                {
                    yield return null;
                }

                StaticValues.lastMapUnlockNotif = StaticValues.careerNumber;
                StaticValues.UpdateData("m8", StaticValues.lastMapUnlockNotif.ToString());
                ItemUnlockedWindow.ItemUnlockData itemData = new ItemUnlockedWindow.ItemUnlockData();
                itemData.lockType = LockType.map;

                // The map entry name holds a map and a light separated by a space, parsed without
                // regard to case, and the description uses their display names.
                string[] dataes = unlockedMap.Split(' ');
                SceneLoading.Map map = (SceneLoading.Map)System.Enum.Parse(typeof(SceneLoading.Map), dataes[0], true);
                SceneLoading.Light light = (SceneLoading.Light)System.Enum.Parse(typeof(SceneLoading.Light), dataes[1], true);

                itemData.description = SceneLoading.GetMapName(map) + " " + SceneLoading.GetLightName(light);
                openUnlockWindow = Instantiate(itemUnlockedWindow);
                openUnlockWindow.GetComponent<ItemUnlockedWindow>().SetItemData(itemData);
            }
        }
    }

    /// <summary>
    /// Matches GetCarName exactly and returns null when no car matches, in which case no window is
    /// shown.
    /// </summary>
    private Car FindUnlockedCar(string unlockedCar)
    {
        foreach (Car car in SharedMenuData.cars)
        {
            if (car.GetCarName().Equals(unlockedCar))
            {
                return car;
            }
        }

        return null;
    }
}
