/*
 * Tracks a distance goal on one map that carries over between rounds. The target map and remaining
 * distance are loaded from the mission store and saved right back. Update then counts down
 * remainDistance by the growth in playerScore.totalDistance while the current map matches. There
 * is no dataSetted reset, so the loaded remainder keeps shrinking across rounds. The state is
 * saved once, either when the game ends or when a previously found player score disappears.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class MissionDistanceInMap_PartialSave : MissionBase
{
    [Header("Mission Property")]
    public SceneLoading.Map mapName;
    public ObscuredFloat neededDistance;
    public ObscuredFloat remainDistance;
    /// <summary>
    /// Z is the map name. In remainDescription, X is the amount still left and Y its unit word.
    /// </summary>
    private string description = "در مجموع X Y در Z رانندگی کن";
    private string remainDescription = "هنوز X Y دیگر باقی مانده است";
    /// <summary>
    /// It starts at 0 each load, so the first counted frame subtracts the whole totalDistance of
    /// the current round.
    /// </summary>
    private ObscuredFloat lastDistance = 0;

    void Start()
    {
        base.Start();
        missionType = MissionType.distance;

        missionName = missionName + "_totalDistanceInMap_partialSave";

        LoadMissionData();
    }

    public override void LoadMissionData()
    {
        base.LoadMissionData();
        
        // Enum value 0 means no map has been set, so a random one is chosen; a stored map
        // overrides it on the next line.
        if (mapName == 0)
        {
            mapName = SceneLoading.GetRandomMap();
        }

        mapName = (SceneLoading.Map)int.Parse(ExecDbQuery.GetString("H", missionName + "_mapName", ((int)mapName).ToString()));
        remainDistance = float.Parse(ExecDbQuery.GetString("H", missionName + "_remainDistance", neededDistance.ToString()));

        lastDistance = 0;
        
        // Saving immediately stores the chosen map, so later rounds keep the same target.
        SaveMissionData();
    }

    public override void SaveMissionData()
    {
        base.SaveMissionData();

        ExecDbQuery.InsertOrUpdateMission(missionName + "_mapName", ((int)mapName).ToString());
        ExecDbQuery.InsertOrUpdateMission(missionName + "_remainDistance", remainDistance.ToString());
    }

    void Update()
    {
        if (!playerScore)
        {
            // The score object existed earlier and is now gone; saving here keeps partial progress
            // without waiting for gameEnded.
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

        // Example: remaining 3, totalDistance 1.2 on the target map leaves 1.8 for the next round.
        if (StaticValues.mapName == mapName)
        {
            if (remainDistance <= 0)
            {
                completed = true;
            }
            else
            {
                remainDistance -= playerScore.totalDistance - lastDistance;
                lastDistance = playerScore.totalDistance;
            }
        }
    }

    public override string GetMissionDescription()
    {
        string text = description.Replace("X", neededDistance < 1 ? (neededDistance * 1000).ToString() : neededDistance.ToString().Replace(".", "/"));
        text = text.Replace("Y", neededDistance < 1 ? "متر" : "کیلومتر");
        text = text.Replace("Z", SceneLoading.GetMapName(mapName));

        return text;
    }

    public override string GetMissionRemainDescription()
    {
        float value = (float)remainDistance;
        // The amount left, not the amount driven: 0.4 shows as 400 meters, 1.8 as 1/80 kilometers.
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
