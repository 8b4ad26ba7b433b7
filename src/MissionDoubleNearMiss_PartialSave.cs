/*
 * Tracks a cumulative double-near-miss goal that survives between rounds. The remainder is loaded
 * from the mission store on Start. Each frame, Update lowers it by the growth in
 * playerScore.doubleNearMissCount. It is saved once per round, at game end or when a previously
 * found score object is gone. Completion is flagged at zero or below and finished through
 * SetMissionCompleted.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class MissionDoubleNearMiss_PartialSave : MissionBase {

    [Header("Mission Property")]
    public ObscuredInt neededDoubleNearMiss;
    public ObscuredInt remainDoubleNearMiss;
    private string description = "در مجموع X بار از بین دو ماشین با فاصله کم عبور کن";
    /// <summary>
    /// X is the count still left.
    /// </summary>
    private string remainDescription = "هنوز X بار دیگر باقی مانده است";
    /// <summary>
    /// It is reset on load because doubleNearMissCount starts fresh each round.
    /// </summary>
    private ObscuredInt lastDoubleNearMissCount = 0;

    void Start()
    {
        base.Start();
        missionType = MissionType.doubleNearMiss;

        missionName = missionName + "_totalDoubleNearMiss_partialSave";

        LoadMissionData();
    }

    public override void LoadMissionData()
    {
        base.LoadMissionData();
        remainDoubleNearMiss = int.Parse(ExecDbQuery.GetString("H", missionName + "_remainDoubleNearMiss", neededDoubleNearMiss.ToString()));

        lastDoubleNearMissCount = 0;
    }

    public override void SaveMissionData()
    {
        base.SaveMissionData();

        ExecDbQuery.InsertOrUpdateMission(missionName + "_remainDoubleNearMiss", remainDoubleNearMiss.ToString());
    }

    void Update()
    {
        if (!playerScore)
        {
            // The score existed and has vanished; saving here keeps the round's partial progress.
            if (playerScoreFounded)
            {
                if (!missionSaved)
                {
                    SaveMissionData();
                    missionSaved = true;
                }

                return;
            }
            return;
        }

        if (completed)
        {
            if (!missionSaved)
            {
                SetMissionCompleted();
            }

            return;
        }

        if (playerScore.gameEnded)
        {
            if (!missionSaved)
            {
                SaveMissionData();
                missionSaved = true;
            }

            return;
        }

        // Zero or below completes, so overshooting in one frame is also accepted.
        if (remainDoubleNearMiss <= 0)
        {
            completed = true;
        }
        else
        {
            // Example: stored remainder 4, count 0 then 1 leaves 3 for the next round.
            remainDoubleNearMiss -= (playerScore.doubleNearMissCount - (int)lastDoubleNearMissCount);
            lastDoubleNearMissCount = playerScore.doubleNearMissCount;
        }
    }

    public override string GetMissionDescription()
    {
        return description.Replace("X", neededDoubleNearMiss.ToString());
    }

    public override string GetMissionRemainDescription()
    {
        string text = "";

        // An untouched remainder means no progress so far, so the message reports that instead of
        // a count.
        if (remainDoubleNearMiss == neededDoubleNearMiss)
        {
            text = "تا الان نتونستی از بین دو ماشین با فاصله کم عبور کنی";
        }
        else
        {
            // This shows the remaining count, unlike the single-round version, which shows the
            // count achieved.
            text = remainDescription.Replace("X", remainDoubleNearMiss.ToString());
        }

        return text;
    }

    public override ObscuredFloat GetMissionNeededValue()
    {
        // The value goes through an int cast before becoming the ObscuredFloat result.
        return (int)neededDoubleNearMiss;
    }

    public override ObscuredFloat GetMissionRemainValue()
    {
        return (int)remainDoubleNearMiss;
    }
}
