/*
 * Tracks how many double near misses the player makes in one round. Each frame, Update takes the
 * growth of playerScore.doubleNearMissCount off remainDoubleNearMiss. The first Update with a
 * score resets the remainder to neededDoubleNearMiss, so each round starts from the full count.
 * The mission is marked complete when the remainder reaches zero or below, and the state is saved
 * once when the game ends. GetMission* values are returned as floats through int casts.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class MissionDoubleNearMiss : MissionBase
{
    [Header("Mission Property")]
    public ObscuredInt neededDoubleNearMiss;
    public ObscuredInt remainDoubleNearMiss;    
    private string description = "در یک دست X بار از بین دو ماشین با فاصله کم عبور کن";
    /// <summary>
    /// X is the number achieved. D becomes this round or the previous round.
    /// </summary>
    private string remainDescription = "در D تونستی X بار از بین دو ماشین با فاصله کم عبور کنی";
    /// <summary>
    /// Count seen at the last frame. The difference from the current count is the number of new
    /// near misses.
    /// </summary>
    private ObscuredInt lastDoubleNearMissCount = 0;

    void Start()
    {
        base.Start();
        missionType = MissionType.doubleNearMiss;

        missionName = missionName + "_totalDoubleNearMiss";

        LoadMissionData();
    }

    public override void LoadMissionData()
    {
        base.LoadMissionData();
        remainDoubleNearMiss = int.Parse(ExecDbQuery.GetString("H", missionName + "_remainDoubleNearMiss", neededDoubleNearMiss.ToString()));

        lastDoubleNearMissCount = 0;
    }

    private void SaveMissionData()
    {
        base.SaveMissionData();

        ExecDbQuery.InsertOrUpdateMission(missionName + "_remainDoubleNearMiss", remainDoubleNearMiss.ToString());
    }

    void Update()
    {
        if (!playerScore)
        {
            return;
        }

        if (!dataSetted)
        {
            dataSetted = true;
            // This overrides the loaded remainder, so progress from an earlier round is not kept.
            remainDoubleNearMiss = neededDoubleNearMiss;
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

        if (remainDoubleNearMiss <= 0)
        {
            completed = true;
        }
        else
        {
            // Example: needed 3, count 0 then 2 leaves 1. A jump past the target drives the
            // remainder negative, which still completes.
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

        // Equal values mean no near miss this round, so a separate sentence is used.
        if (remainDoubleNearMiss == neededDoubleNearMiss)
        {
            text = "در D نتونستی از بین هیچ دو ماشینی با فاصله کم عبور کنی";
        }
        else
        {
            // The number achieved: needed 3, remaining 1 shows 2.
            text = remainDescription.Replace("X", (neededDoubleNearMiss - remainDoubleNearMiss).ToString());
        }

        // dataSetted is false until the first Update of a round, so the text then speaks of the
        // previous round.
        text = text.Replace("D", dataSetted ? "این دست" : "دست قبل");

        return text;
    }

    public override ObscuredFloat GetMissionNeededValue()
    {
        // The int cast gives the plain value, which is widened to float for the ObscuredFloat
        // return.
        return (int)neededDoubleNearMiss;
    }

    public override ObscuredFloat GetMissionRemainValue()
    {
        return (int)remainDoubleNearMiss;
    }
}
