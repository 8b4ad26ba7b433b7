/*
 * Tracks a near-miss total that builds up over several rounds. remainNearMiss is read from storage
 * under missionName plus "_remainNearMiss" and, unlike the per-round variant, is not reset when
 * play starts. Each frame subtracts the rise in playerScore.nearMissCount since the previous
 * frame, and completion is flagged on the frame after the count falls to zero or below. Progress
 * is saved once, when the game ends or when a player score that had been found is gone.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class MissionNearMiss_PartialSave : MissionBase
{
    [Header("Mission Property")]
    public ObscuredInt neededNearMiss;

    public ObscuredInt remainNearMiss;

    private string description = "در مجموع از کنار X ماشین با فاصله کم عبور کن";
    private string remainDescription = "هنوز X بار دیگر باقی مانده است";

    /// <summary>
    /// Zero after loading, so the first tracked frame subtracts the player's whole current count.
    /// </summary>
    private ObscuredInt lastNearMissCount = 0;

    // Use this for initialization
    void Start()
    {
            base.Start();

        missionType = MissionType.near_miss;
        missionName += "_totalNearMiss_partialSave";
        LoadMissionData();
    }

    public override void LoadMissionData()
    {
        base.LoadMissionData();

        remainNearMiss =int.Parse( ExecDbQuery.GetString("H", missionName + "_remainNearMiss", neededNearMiss.ToString()));

        lastNearMissCount = 0;
    }

    public override void SaveMissionData()
    {
        base.SaveMissionData();

        ExecDbQuery.InsertOrUpdateMission(missionName + "_remainNearMiss", remainNearMiss.ToString());
    }

    // Update is called once per frame
    void Update()
    {
        if (!playerScore)
        {
            // Saves once when the player score disappears after having been found, so progress is
            // not lost if gameEnded is never seen.
            if (playerScoreFounded && !missionSaved)
            {
                SaveMissionData();
                missionSaved = true;
            }

            return;
        }


        if (completed)
        {
            if (!missionSaved)
                SetMissionCompleted();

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

        if (remainNearMiss <= 0)
        {
            completed = true;
        }
        else
        {
            // Example: last 3 and current 4 take remainNearMiss from 6 to 5.
            remainNearMiss -= playerScore.nearMissCount - lastNearMissCount;
            lastNearMissCount = playerScore.nearMissCount;
        }
    }

    public override string GetMissionDescription()
    {
        return description.Replace("X", neededNearMiss.ToString());
    }

    public override string GetMissionRemainDescription()
    {
        // Shows the count still left, not the count reached.
        return remainDescription.Replace("X", remainNearMiss.ToString());
    }

    public override ObscuredFloat GetMissionNeededValue()
    {
        return (float)neededNearMiss;
    }

    public override ObscuredFloat GetMissionRemainValue()
    {
        return (float)remainNearMiss;
    }

}
