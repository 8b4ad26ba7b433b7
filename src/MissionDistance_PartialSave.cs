/*
 * Counts down a distance goal that carries over between rounds on any map. Each frame, Update
 * subtracts the increase in playerScore.totalDistance from remainDistance. LoadMissionData
 * restores the remainder, or neededDistance when nothing is stored. SaveMissionData writes it back
 * once per round: at game end, or when a player score that was found is gone.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class MissionDistance_PartialSave : MissionBase 
{    
    [Header("Mission Property")]
    public ObscuredFloat neededDistance;
    public ObscuredFloat remainDistance;    
    /// <summary>
    /// X is the amount and Y the unit word.
    /// </summary>
    private string description = "در مجموع X Y رانندگی کن";
    private string remainDescription = "هنوز X Y باقی مانده است";
    /// <summary>
    /// It is reset to 0 on load because the score's totalDistance is per round.
    /// </summary>
    private ObscuredFloat lastDistance = 0;

    void Start()
    {
        base.Start();
        missionType = MissionType.distance;

        missionName = missionName + "_totalDistance_partialSave";

        LoadMissionData();
    }

    public override void LoadMissionData()
    {
        base.LoadMissionData();
        
        remainDistance = float.Parse(ExecDbQuery.GetString("H", missionName + "_remainDistance", neededDistance.ToString()));

        lastDistance = 0;
    }

    public override void SaveMissionData()
    {
        base.SaveMissionData();

        ExecDbQuery.InsertOrUpdateMission(missionName + "_remainDistance", remainDistance.ToString());
    }

    void Update()
    {
        // Nothing is counted without a score object. playerScoreFounded tells a lost score apart
        // from one not yet found.
        if (!playerScore)
        {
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

        // When the goal is met, the flag set here makes the next frame call SetMissionCompleted.
        if (remainDistance <= 0)
        {
            completed = true;
        }
        else
        {
            // Example: remaining 5, totalDistance 0.0 then 0.7 leaves 4.3; a saved 4.3 is resumed
            // next round.
            remainDistance -= playerScore.totalDistance - lastDistance;
            lastDistance = playerScore.totalDistance;
        }
    }

    public override string GetMissionDescription()
    {
        string text = description.Replace("X", (neededDistance < 1 ? (float)neededDistance * 1000 : (float)neededDistance).ToString());
        text = text.Replace("Y", neededDistance < 1 ? "متر" : "کیلومتر");

        return text.Replace(".", "/");
    }

    public override string GetMissionRemainDescription()
    {
        float value = (float)remainDistance;
        // Amounts below 1 are shown as whole meters; otherwise two decimals with '/' as the
        // separator.
        string text = remainDescription.Replace("X", value < 1 ? (value * 1000).ToString("F0") : value.ToString("F2").Replace(".", "/"));
        text = text.Replace("Y", value < 1 ? "متر" : "کیلومتر");

        return text;
    }

    public override ObscuredFloat GetMissionNeededValue()
    {
        return neededDistance;
    }

    public override ObscuredFloat GetMissionRemainValue()
    {
        return remainDistance;
    }
}
