using UnityEngine;

/// <summary>
/// Prices finishing a waiting upgrade at once, in gold coins, from the time it still has to wait.
/// upgrade is the same Upgrade as the item's upgradeScript.
/// </summary>
public class TimeToUpgradeCalculate : MonoBehaviour
{
    public Upgrade upgrade;
    /// <summary>
    /// Each started block of this many minutes costs one gold coin, e.g. 150 minutes left cost 30.
    /// </summary>
    public int minutesPerGoldCoin = 5;

    public int CalculateUpgradeNowCost()
    {
        System.TimeSpan timeToUp = System.DateTime.Parse(upgrade.upTime) - UnbiasedTime.Instance.Now();
        // A finished wait costs nothing.
        if (timeToUp.TotalMinutes <= 0)
        {
            return 0;
        }
        return Mathf.CeilToInt((float)timeToUp.TotalMinutes / minutesPerGoldCoin);
    }
}
