/*
 * Holds one upgrade record for a car: id, car id, type, level, amount, silver cost, level cap,
 * ready time and upgraded flag. It is filled from ExecDbQuery rows whose columns 2 to 9 are passed
 * through Security.Decrypt and parsed, while columns 0 and 1 are cast as ints. Three loaders
 * exist: matching by type, from a given row, or by id. SetUpgradeOnCar applies the amount to the
 * Car method for its type. UpgradeCar raises the level, or from level 3 up schedules a timed
 * upgrade instead. ApplyUpgradeNow finishes an upgrade at once. Both write back through
 * UpdateUpgrade.
 */
using System.Collections;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
#pragma warning disable 0219
#pragma warning disable 0219
public class Upgrade : MonoBehaviour {

    private ResourceManager rm;
    public int id;
    public int carId;
    public UpgradeType type;
    public ObscuredInt upgradeLevel;
    public ObscuredFloat upgradeAmount;
    public ObscuredInt silverCost;
    public int xp;
    public int maxLevel;
    public string description;
    public string upTime;
    public bool isUpgraded = false;
    public float displayUpgradeAmount;
    public enum UpgradeType
    {
        maxSpeed,
        accelaration,
        steering,
        maxBrake
    }

    public void LoadUpgrade()
    {
        ArrayList arrList = ExecDbQuery.LoadCarUpgrade(-1);
        foreach(ArrayList obj in arrList)
        {
            // Keeps the first row whose decrypted type column equals this enum's integer value;
            // with no match every field keeps its old value.
            if (int.Parse(Security.Decrypt(obj[2].ToString())) == (int)this.type)
            {
                id = (int)obj[0];
                carId = (int)obj[1];
                upgradeLevel = int.Parse(Security.Decrypt((string)obj[3]));
                upgradeAmount = float.Parse(Security.Decrypt((string)obj[4]));
                silverCost = int.Parse(Security.Decrypt((string)obj[5]));
                // xp is fixed at 100 by every loader and is not read from the row.
                xp = 100;
                maxLevel = int.Parse(Security.Decrypt((string)obj[6]));
                upTime = Security.Decrypt((string)obj[7]);
                isUpgraded = bool.Parse(Security.Decrypt((string)obj[8]));
                displayUpgradeAmount = float.Parse(Security.Decrypt(obj[9].ToString()));
                break;
            }
        }

    }
    public void LoadUpgrade(ArrayList upgradeData)
    {
        // Unlike the parameterless overload, this one takes its type from the row instead of
        // matching on it.
        type = (UpgradeType)int.Parse(Security.Decrypt(upgradeData[2].ToString()));
        id = (int)upgradeData[0];
        carId = (int)upgradeData[1];
        upgradeLevel = int.Parse(Security.Decrypt((string)upgradeData[3]));
        upgradeAmount = float.Parse(Security.Decrypt((string)upgradeData[4]));
        silverCost = int.Parse(Security.Decrypt((string)upgradeData[5]));
        xp = 100;
        maxLevel = int.Parse(Security.Decrypt((string)upgradeData[6]));
        upTime = Security.Decrypt((string)upgradeData[7]);
        isUpgraded = bool.Parse(Security.Decrypt((string)upgradeData[8]));
        displayUpgradeAmount = float.Parse(Security.Decrypt(upgradeData[9].ToString()));

    }

    public void LoadUpgradeById(int upId)
    {
        // Only the first returned row is used; an empty result leaves the fields unchanged.
        ArrayList arrList = ExecDbQuery.LoadUpgradeById(upId);
        foreach (ArrayList obj in arrList)
        {
            id = (int)obj[0];
            carId = (int)obj[1];
            type = (UpgradeType)int.Parse(Security.Decrypt((string)obj[2]));
            upgradeLevel = int.Parse(Security.Decrypt((string)obj[3]));
            upgradeAmount = float.Parse(Security.Decrypt((string)obj[4]));
            silverCost = int.Parse(Security.Decrypt((string)obj[5]));
            xp = 100;
            maxLevel = int.Parse(Security.Decrypt((string)obj[6]));
            upTime = Security.Decrypt((string)obj[7]);
            isUpgraded = bool.Parse(Security.Decrypt((string)obj[8]));
            displayUpgradeAmount = float.Parse(Security.Decrypt(obj[9].ToString()));
            break;
        }
    }

    public void SetUpgradeOnCar(Car car)
    {
        // Values outside the four cases apply nothing.
        switch (type)
        {
            case UpgradeType.maxSpeed:
                car.UpgradeMaxSpeed(upgradeAmount);
                break;
            case UpgradeType.accelaration:
                car.UpgradeAccelaration(upgradeAmount, displayUpgradeAmount);
                break;
            case UpgradeType.steering:
                car.UpgradeSteering(upgradeAmount);
                break;
            case UpgradeType.maxBrake:
                car.UpgradeMaxBrake(upgradeAmount, displayUpgradeAmount);
                break;
        }
    }

    public void UpgradeCar()
    {
        // Level is capped at maxLevel; the silver cost doubles on every call, whether the upgrade
        // applies now or is scheduled.
        upgradeLevel += 1;
        if (upgradeLevel > maxLevel)
        {
            upgradeLevel = maxLevel;
        }
        silverCost *= 2;
        
        isUpgraded = true;
        // A new level of 3 or more is not granted now. From level 2 to 3 on a class "C" car,
        // baseTime 15 gives (3 - 2) * 15 * 5 = 75 minutes until upTime, isUpgraded becomes false,
        // and the level returns to 2. From level 1 to 2 the upgrade applies at once.
        if (upgradeLevel + 1 > 3)
        {
            int baseTime = 3;// D class
            switch (SharedMenuData.GetSelectedCar().carClass) // set time for each level of car
            {
                case "D2":
                    baseTime = 10;
                    break;
                case "C":
                    baseTime = 15;
                    break;
                case "B":
                    baseTime = 20;
                    break;
                case "A":
                    baseTime = 15;
                    break;
                case "S":
                    baseTime = 20;
                    break;
            }
            upTime = UnbiasedTime.Instance.Now().AddMinutes((upgradeLevel - 2) * baseTime * 5).ToString();
            isUpgraded = false;
            upgradeLevel--;
        }
        ExecDbQuery.UpdateUpgrade(this);
        // Saves, then refills every field from the stored rows by type, so later reads see the
        // stored values.
        LoadUpgrade();
    }

    /// <summary>
    /// Completes a pending upgrade: the increment restores the level UpgradeCar took back, then the
    /// selected car is reloaded to pick it up.
    /// </summary>
    public void ApplyUpgradeNow()
    {
        isUpgraded = true;
        upgradeLevel++;
        ExecDbQuery.UpdateUpgrade(this);
        SharedMenuData.GetSelectedCar().LoadCar(true);        
    }
}
