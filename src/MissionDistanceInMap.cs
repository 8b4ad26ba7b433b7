/*
 * Tracks a single-round goal of driving a set distance on one map. Start builds the mission key,
 * then loads the target map and the remaining distance from the mission store. Once a player score
 * exists, Update subtracts the growth of playerScore.totalDistance from remainDistance, but only
 * while the current map is the target map. The first such Update resets remainDistance to
 * neededDistance, so progress counts from zero each round. The state is saved once when the game
 * ends, and SetMissionCompleted runs once the goal is met.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class MissionDistanceInMap : MissionBase
{
    [Header("Mission Property")]
    public SceneLoading.Map mapName;
    public ObscuredFloat neededDistance;
    public ObscuredFloat remainDistance;
    [Space(10)]
    private string description = "در یک دست X Y در Z رانندگی کن";
    private string remainDescription = "تو D تونستی X Y در Z رانندگی کنی";
    /// <summary>
    /// Total distance at the last counted frame. It starts at 0, so the first counted frame
    /// subtracts all the distance driven so far.
    /// </summary>
    private ObscuredFloat lastDistance = 0;

    void Start()
    {
        base.Start();
        missionType = MissionType.distance;

        missionName = missionName + "_totalDistanceInMap";

        LoadMissionData();
    }

    public override void LoadMissionData()
    {
        base.LoadMissionData();
        
        // Enum value 0 means no map has been set, so a random map is picked; a map already in the
        // store still wins on the next line.
        if (mapName == 0)
        {
            mapName = SceneLoading.GetRandomMap();
        }


        remainDistance = float.Parse(ExecDbQuery.GetString("H", missionName + "_remainDistance", neededDistance.ToString()));
        mapName = (SceneLoading.Map)int.Parse(ExecDbQuery.GetString("H", missionName + "_mapName", ((int)mapName).ToString()));
        lastDistance = 0;

        // Saving right after loading stores the randomly picked map, so later loads read back the
        // same map.
        SaveMissionData();
        
    }

    private void SaveMissionData()
    {
        base.SaveMissionData();

        ExecDbQuery.InsertOrUpdateMission(missionName + "_mapName", ((int)mapName).ToString());
        ExecDbQuery.InsertOrUpdateMission(missionName + "_remainDistance", remainDistance.ToString());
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
            // This replaces the loaded remainDistance, so the goal restarts at full length each
            // round.
            remainDistance = neededDistance;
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

        if (StaticValues.mapName == mapName)
        {
            // Reaching zero only sets the flag; SetMissionCompleted runs on a later frame through
            // the completed branch.
            if (remainDistance <= 0)
            {
                completed = true;
            }
            else
            {
                // Example: neededDistance 2, totalDistance 0.3 then 0.5 gives 1.7, then 1.5.
                // lastDistance advances only while on the target map.
                remainDistance -= playerScore.totalDistance - lastDistance;
                lastDistance = playerScore.totalDistance;
            }            
        }
    }

    public override string GetMissionDescription()
    {
        // Amounts below 1 are shown in meters, so 0.25 becomes 250; otherwise the decimal point is
        // shown as '/'.
        string text = description.Replace("X", neededDistance < 1 ? (neededDistance * 1000).ToString() : neededDistance.ToString().Replace(".", "/"));
        text = text.Replace("Y", neededDistance < 1 ? "متر" : "کیلومتر");
        text = text.Replace("Z", SceneLoading.GetMapName(mapName));

        return text;
    }

    public override string GetMissionRemainDescription()
    {
        string text = "";

        // An untouched remainDistance gets its own sentence instead of a zero amount.
        if (remainDistance == neededDistance)
        {
            text = "در D در Z رانندگی نکردی";
        }
        else
        {
            // Driven amount, with its own unit choice: needed 2, remaining 1.5 gives 0.5, shown as
            // 500 with "F0".
            float value = (float)(neededDistance - remainDistance); 
            text = remainDescription.Replace("X", value < 1 ? (value * 1000).ToString("F0") : value.ToString("F2").Replace(".", "/"));
            text = text.Replace("Y", value < 1 ? "متر" : "کیلومتر");
        }

        text = text.Replace("Z", SceneLoading.GetMapName(mapName));
        // dataSetted is true only after the first Update of this round, so before that the text
        // refers to the previous round.
        text = text.Replace("D", dataSetted ? "این دست" : "دست قبل");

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
