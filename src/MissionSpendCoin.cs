/*
 * Tracks a mission to spend a total number of silver coins. It watches the running total in
 * StaticValues rather than the player score, so it also counts outside a game. The baseline is
 * taken at load, so coins spent before then do not count. Each rise in the total is subtracted
 * from the remainder and saved right away. A remainder of zero or less sets completed, and a later
 * frame reports it.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class MissionSpendCoin : MissionBase
{
    /// <summary>
    /// Baseline of the spent-coin total, taken at load and moved forward each time spending is
    /// counted.
    /// </summary>
    ObscuredInt lastSpendCoin;
    [Header("Mission Property")]
    public ObscuredInt neededCoin;
    public ObscuredInt remainCoin;
    string description = "در مجموع X سکه خرج کن";
    // Use this for initialization
    void Start()
    {
        base.Start();
        missionType = MissionType.spend_coin;
        missionName += "_spendCoin";
        LoadMissionData();
    }


    public override void LoadMissionData()
    {
        base.LoadMissionData();
        // missionName already ends with "_spendCoin" from Start, so the stored key carries that
        // suffix twice.
        remainCoin = int.Parse(ExecDbQuery.GetString("H", missionName + "_spendCoin", neededCoin.ToString()));
        lastSpendCoin = StaticValues.totalSpendedSilverCoin;
    }

    public override void SaveMissionData()
    {
        base.SaveMissionData();
        ExecDbQuery.InsertOrUpdateMission(missionName + "_spendCoin", remainCoin.ToString());
    }

    void Update()
    {
        if (completed)
        {
            if (!missionSaved)
            {
                SetMissionCompleted();
            }
            return;
        }

        if (remainCoin <= 0)
        {
            completed = true;
        }
        else if (StaticValues.totalSpendedSilverCoin > lastSpendCoin)
        {
            int spentCoin = StaticValues.totalSpendedSilverCoin - lastSpendCoin;
            lastSpendCoin = StaticValues.totalSpendedSilverCoin;
            remainCoin -= spentCoin;
            SaveMissionData();  // حتما ذخیره سازی کنیم
        }
    }

    public override string GetMissionDescription()
    {
        return description.Replace("X", neededCoin.ToString());
    }


    public override string GetMissionRemainDescription()
    {
        // Returns an empty string, so this mission shows no remaining-progress text.
        return string.Empty;
    }


    public override ObscuredFloat GetMissionNeededValue()
    {
        return neededCoin;
    }

    public override ObscuredFloat GetMissionRemainValue()
    {
        return remainCoin;
    }
}
