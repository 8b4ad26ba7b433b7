/*
 * Tracks a pending timed upgrade by upgrade id and ready time. DoUpgrade finishes it: it reloads
 * the upgrade, marks it upgraded one level higher and saves it. It then applies it to that car,
 * checks whether all the car's upgrades reached their caps, and refreshes the upgrade panel when
 * that car is selected.
 */
using System.Collections;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
#pragma warning disable 0219
#pragma warning disable 0219
public class UpgradeDelay
{
    public bool isComplete;
    public string timeToUp;
    public int upId;

    public void LoadFromUpgrade(Upgrade u)
    {
        upId = u.id;
        timeToUp = u.upTime;
    }
    public void LoadFromUpgradeDelay(UpgradeDelay ud)
    {
        isComplete = ud.isComplete;
        timeToUp = ud.timeToUp;
        upId = ud.upId;
    }

    /// <summary>
    /// Neither timeToUp nor isComplete is checked here; the caller decides when the delay has
    /// passed.
    /// </summary>
    public void DoUpgrade()
    {
        Upgrade u = new Upgrade();
        u.LoadUpgradeById(upId);
        u.isUpgraded = true;
        u.upgradeLevel++;
        ExecDbQuery.UpdateUpgrade(u);
        Car c = new Car(u.carId);
        c.LoadCar(false);
        u.SetUpgradeOnCar(c);
        CheckCarForFullUpgrade(u.carId);

        if (SharedMenuData.GetSelectedCar() != null)
        {
            if (SharedMenuData.GetSelectedCar().id==c.id )
            {
                if (UpgradeMenuPanel.instance != null)
                {
                    Car selCar = SharedMenuData.GetSelectedCar();
                    selCar.LoadCar(true);
                    UpgradeMenuPanel.instance.SetUpgradeAmount(selCar, true);
                }
            }
        }

        Object.Destroy(u);
    }
    /// <summary>
    /// check if all of the car's upgrade done or not
    /// </summary>
    /// <param name="carId">car id to get all of it's upgrades</param>
    public void CheckCarForFullUpgrade(int carId)
    {
        // Starts true, so a car with no upgrade rows counts as fully upgraded; the first row below
        // its cap ends the check.
        bool fullUp = true;
        ArrayList alls = ExecDbQuery.LoadCarUpgrade(carId);
        foreach (ArrayList upList in alls)
        {
            int lv = int.Parse(Security.Decrypt((string)upList[3]));
            int maxLevel = int.Parse(Security.Decrypt((string)upList[6]));
            if (lv < maxLevel)
            {
                fullUp = false;
                break;
            }
        }
        if (fullUp)
        {
            GameManager.resourceManager.SetFullUpgradedCarData(carId,Time.time);
        }
    }
}
