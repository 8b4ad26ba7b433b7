/*
 * Tracks a mission to spend a total number of keys, based on the running total in StaticValues and
 * not on a game score. The baseline is set in Start and again by LoadMissionData, so keys spent
 * before load are ignored. Each frame where the total has grown subtracts the growth, moves the
 * baseline and saves immediately. The remainder therefore persists across sessions. Completion is
 * flagged at zero or below and reported on a later frame.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class MissionSpendKey_PartialSave : MissionBase
{
    [Header("Mission Property")]
    public ObscuredInt neededKey;
    public ObscuredInt remainKey;
    ObscuredInt lastSpendKey;
    /// <summary>
    /// Public, so Unity serializes it and a value set in the inspector replaces this initializer.
    /// </summary>
    public string description = "در مجموع X کلید خرج کن";
    // Use this for initialization
    void Start()
    {
        base.Start();
        missionType = MissionType.spend_key;
        missionName += "_spendKey_PartialSave";
        // LoadMissionData, called next, sets the same baseline again.
        lastSpendKey = StaticValues.totalSpendedKey;
        LoadMissionData();
    }


    public override void LoadMissionData()
    {
        base.LoadMissionData();
        // Defaults to neededKey when nothing has been stored under the key.
        remainKey = int.Parse(ExecDbQuery.GetString("H", missionName + "_spendedKey", neededKey.ToString()));
        lastSpendKey = StaticValues.totalSpendedKey;
    }

    public override void SaveMissionData()
    {
        base.SaveMissionData();
        ExecDbQuery.InsertOrUpdateMission(missionName + "_spendedKey", remainKey.ToString());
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

        if (remainKey <= 0)
        {
            completed = true;
        }
        else if (StaticValues.totalSpendedKey > lastSpendKey)
        {
            int spentKey = StaticValues.totalSpendedKey - lastSpendKey;
            lastSpendKey = StaticValues.totalSpendedKey;
            remainKey -= spentKey;
            SaveMissionData();  // حتما ذخیره سازی کنیم
        }
    }

    public override string GetMissionDescription()
    {
        return description.Replace("X", neededKey.ToString());
    }


    public override string GetMissionRemainDescription()
    {
        // Returns an empty string, so no remaining-progress text is shown for this mission.
        return string.Empty;
    }

    public override ObscuredFloat GetMissionNeededValue()
    {
        return neededKey;
    }

    public override ObscuredFloat GetMissionRemainValue()
    {
        return remainKey;
    }
}
