/*
 * Static purchase logic. Each buy method gets a price, either from costManager or as an argument,
 * and pays it through SpendSilverCoin, SpendGoldCoin or SpendKey. On success most methods also add
 * the amount to a running spending total in StaticValues. A method returns true only when the
 * payment went through. Among the methods that take a BuyType, only SkipMission accepts key; the
 * rest fall through to false for it.
 */
using UnityEngine;
/*
 * this is atatic class to manager the buying things
 */
public static class PurchaseManager
{
    #region variables
    public enum BuyType
    {
        silverCoin, goldCoin, key
    }
    /// <summary>
    /// Records the currency of the last payment attempt, including one that failed for lack of
    /// funds.
    /// </summary>
    public static BuyType lastBuyType = BuyType.silverCoin;
    #endregion

    #region buy things

    // buy car at menus
    public static bool BuyCar(Car car, BuyType buyType)// buyType = 0 => silveCoin , buyType = 1 => goldCoin
    {
        // A fresh copy is loaded from the car's id so the lock check uses stored state. Example:
        // careerNumber 3, unlock level 5 and unlocked false returns false before any coins are
        // spent; with unlocked true, the purchase goes ahead.
        Car comparedCar = new Car(car.id);
        comparedCar.LoadCar(false);
        if (StaticValues.careerNumber <GameManager.lockManager.GetUnlockLevel(LockManager.LockType.car,comparedCar.GetCarName()) && !comparedCar.unlocked)
        {
            return false;
        }

        // The price is looked up by the passed car's name, while the lock check above used the
        // reloaded copy.
        CostManager.Cost c = GameManager.costManager.GetCarCost(car.GetCarName());
        if (buyType == BuyType.silverCoin)
        {
            if (SpendSilverCoin(c.silverCost))
            {
                StaticValues.SetTotalSilverCoinForBuyCar(StaticValues.totalSilverCoinForBuyCar + c.silverCost);
                // After payment, EquipCar writes this car's t and s flags in table A.
                ExecDbQuery.EquipCar(car.GetId());
                return true;
            }
        }
        else if (buyType == BuyType.goldCoin)
        {
            if (SpendGoldCoin(c.goldCost))
            {
                StaticValues.SetTotalGoldCoinForBuyCar(StaticValues.totalGoldCoinForBuyCar + c.goldCost);
                ExecDbQuery.EquipCar(car.GetId());
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Spends the reloaded car's unlock key count. No database write for the car happens here.
    /// </summary>
    public static bool UnlockCarNow(Car car)
    {
        Car comparedCar = new Car(car.id);
        comparedCar.LoadCar(false);
        if (SpendKey(comparedCar.GetUnlockKeyNumber()))
        {
            return true;
        }
        return false;
    }

    public static bool BuyUpgradeCar(Upgrade upgrade, BuyType buyType)// buyType = 0 => silveCoin , buyType = 1 => goldCoin
    {
        // The upgrade is reloaded first so its cost is current. Only silver is accepted; the (int)
        // cast drops any fraction, so 99.9 would charge 99.
        upgrade.LoadUpgrade();
        if (buyType == BuyType.silverCoin)
        {
            if (SpendSilverCoin((int)upgrade.silverCost))
            {
                StaticValues.SetTotalCoinForUpgradeCar(StaticValues.totalCoinForUpgradeCar + (int)upgrade.silverCost);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Spends gold without adding to any running total.
    /// </summary>
    public static bool ApplyUpgradeNow(int neededGoldCoin)
    {
        int costGold = neededGoldCoin;
        if (SpendGoldCoin(costGold))
            return true;
        return false;
    }

    /// <summary>
    /// The caller's amount is charged in whichever currency is chosen, and it is counted toward the
    /// customisation totals.
    /// </summary>
    public static bool BuyPlate(int coinAmount, BuyType buyType)
    {
        if (buyType == BuyType.silverCoin)
        {
            if (SpendSilverCoin(coinAmount))
            {
                StaticValues.SetTotalSilverCoinForCustomizeCar(StaticValues.totalSilverCoinForCustomizeCar + coinAmount);
                return true;
            }
        }
        else if (buyType == BuyType.goldCoin)
        {
            if (SpendGoldCoin(coinAmount))
            {
                StaticValues.SetTotalGoldCoinForCustomizeCar(StaticValues.totalGoldCoinForCustomizeCar + coinAmount);
                return true;
            }
        }
        return false;
    }

    public static bool BuyRim(Rim rim, BuyType buyType)
    {
        // The price depends on the selected car's class and the rim's name.
        CostManager.Cost c = GameManager.costManager.GetRimCost(SharedMenuData.GetSelectedCar().carClass,rim.rimName);
        if (buyType == BuyType.silverCoin)
        {
            if (SpendSilverCoin(c.silverCost))
            {
                StaticValues.SetTotalSilverCoinForCustomizeCar(StaticValues.totalSilverCoinForCustomizeCar + c.silverCost);
                return true;
            }
        }
        else if (buyType == BuyType.goldCoin)
        {
            if (SpendGoldCoin(c.goldCost))
            {
                StaticValues.SetTotalGoldCoinForCustomizeCar(StaticValues.totalGoldCoinForCustomizeCar + c.goldCost);
                return true;
            }
        }
        return false;
    }

    public static bool BuyDecal(Decal decal, BuyType buyType)
    {
        // Decal prices use the selected car's class and the decal's name.
        CostManager.Cost c = GameManager.costManager.GetDecalCost(SharedMenuData.GetSelectedCar().carClass,decal.decalName);
        if (buyType == BuyType.silverCoin)
        {
            if (SpendSilverCoin(c.silverCost))
            {
                StaticValues.SetTotalSilverCoinForCustomizeCar(StaticValues.totalSilverCoinForCustomizeCar + c.silverCost);
                return true;
            }
        }
        else if (buyType == BuyType.goldCoin)
        {
            if (SpendGoldCoin(c.goldCost))
            {
                StaticValues.SetTotalGoldCoinForCustomizeCar(StaticValues.totalGoldCoinForCustomizeCar + c.goldCost);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The suspension price depends only on the class passed in.
    /// </summary>
    public static bool BuySuspention(string carClass, BuyType buyType)
    {
        CostManager.Cost c = GameManager.costManager.GetSuspentionCost(carClass);
        if (buyType == BuyType.silverCoin)
        {
            if (SpendSilverCoin(c.silverCost))
            {
                StaticValues.SetTotalSilverCoinForCustomizeCar(StaticValues.totalSilverCoinForCustomizeCar + c.silverCost);
                return true;
            }
        }
        else if (buyType == BuyType.goldCoin)
        {
            if (SpendGoldCoin(c.goldCost))
            {
                StaticValues.SetTotalGoldCoinForCustomizeCar(StaticValues.totalGoldCoinForCustomizeCar + c.goldCost);
                return true;
            }
        }
        return false;
    }

    public static bool BuySpoiler(Spoiler spoiler, BuyType buyType)
    {
        // Spoiler prices use the selected car's class and the spoiler's name.
        CostManager.Cost c = GameManager.costManager.GetSpoilerCost(SharedMenuData.GetSelectedCar().carClass,spoiler.spoilerName);
        if (buyType == BuyType.silverCoin)
        {
            if (SpendSilverCoin(c.silverCost))
            {
                StaticValues.SetTotalSilverCoinForCustomizeCar(StaticValues.totalSilverCoinForCustomizeCar + c.silverCost);
                return true;
            }
        }
        else if (buyType == BuyType.goldCoin)
        {
            if (SpendGoldCoin(c.goldCost))
            {
                StaticValues.SetTotalGoldCoinForCustomizeCar(StaticValues.totalGoldCoinForCustomizeCar + c.goldCost);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only silver can pay for an interior color.
    /// </summary>
    internal static bool BuyIntriorColor(string carClass)
    {
        CostManager.Cost c = GameManager.costManager.GetIntriorColorCost(carClass);
        if (SpendSilverCoin(c.silverCost))
        {
            StaticValues.SetTotalSilverCoinForCustomizeCar(StaticValues.totalSilverCoinForCustomizeCar + c.silverCost);
            return true;
        }
        return false;
    }

    /// <summary>
    /// skipAmount is charged in the chosen currency, and no spending total is updated.
    /// </summary>
    public static bool SkipMission(int skipAmount, BuyType buyType)
    {
        if (buyType == BuyType.silverCoin)
        {
            if (SpendSilverCoin(skipAmount))
            {
                return true;
            }
        }
        else if (buyType == BuyType.goldCoin)
        {
            if (SpendGoldCoin(skipAmount))
            {
                return true;
            }
        }
        else if (buyType == BuyType.key)
        {
            if (SpendKey(skipAmount))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only gold is charged, with no running total.
    /// </summary>
    public static bool ApplyContinueGameAfterCrash(int goldAmount)
    {
        return SpendGoldCoin(goldAmount);
    }

    /// <summary>
    /// Only gold is charged, with no running total.
    /// </summary>
    public static bool CreateClub(int goldAmount)
    {
        return SpendGoldCoin(goldAmount);
    }
    #endregion

    #region private utility
    //when this called, it updata all coin static values too
    private static bool SpendSilverCoin(int silverAmount)
    {
        // Balances are reloaded before the check so it sees stored values. Example: 500 silver and
        // a cost of 300 leaves 200; a cost of 600 returns false and changes nothing.
        lastBuyType = BuyType.silverCoin;
        StaticValues.LoadEssensialData();
        if (StaticValues.silverCoinNo < silverAmount)
            return false;
        StaticValues.SetSilverCoinNumber(StaticValues.silverCoinNo - silverAmount, true);
        return true;
    }

    private static bool SpendGoldCoin(int goldAmount)
    {
        // Same reload, check and subtract as for silver, applied to goldCoinNo.
        lastBuyType = BuyType.goldCoin;
        StaticValues.LoadEssensialData();
        if (StaticValues.goldCoinNo < goldAmount)
            return false;
        StaticValues.SetGoldCoinNumber(StaticValues.goldCoinNo - goldAmount, true);
        return true;
    }

    private static bool SpendKey(int keyNumber)
    {
        // Same pattern for keys. A count of 0 always succeeds and leaves the balance unchanged.
        lastBuyType = BuyType.key;
        StaticValues.LoadEssensialData();
        if (StaticValues.keyNumber < keyNumber)
            return false;
        StaticValues.SetKeyNumber(StaticValues.keyNumber - keyNumber, true);
        return true;
    }
    #endregion
}
