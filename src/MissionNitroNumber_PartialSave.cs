/*
 * Tracks a nitro-use total that carries over between rounds. remainNitro is loaded under
 * missionName plus "_remainNitroNumber" and kept when play starts. Each frame it drops by the rise
 * in playerScore.nitroNumber since the previous frame, and completion is flagged on the frame
 * after it reaches zero or below. The remainder is saved once when the game ends or when a player
 * score that had been found disappears.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class MissionNitroNumber_PartialSave : MissionBase
{
    [Header("Mission Property")]
    public ObscuredInt neededNitro;

    public ObscuredInt remainNitro;

    private string description = "در مجموع X بار از نیترو استفاده کن";
    private string remainDescription = "هنوز X بار دیگر باقی مانده است";

    /// <summary>
    /// Zero after loading, so the first tracked frame subtracts the player's whole current nitro
    /// count.
    /// </summary>
    private ObscuredInt lastNitroCount = 0;

    // Use this for initialization
    void Start()
    {
            base.Start();

        missionType = MissionType.nitro;
        missionName += "_totalNitroNumber_partialSave";
        LoadMissionData();
    }

    public override void LoadMissionData()
    {
        base.LoadMissionData();

        // The key suffix "_remainNitroNumber" must match the one in SaveMissionData, or saved
        // progress is not found.
        remainNitro =int.Parse( ExecDbQuery.GetString("H", missionName + "_remainNitroNumber", neededNitro.ToString()));

        lastNitroCount = 0;
    }

    public override void SaveMissionData()
    {
        base.SaveMissionData();

        ExecDbQuery.InsertOrUpdateMission(missionName + "_remainNitroNumber", remainNitro.ToString());
    }

    // Update is called once per frame
    void Update()
    {
        if (!playerScore)
        {
            // Saves once when a previously found player score is gone, covering the case where
            // gameEnded is never observed.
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

        if (remainNitro <= 0)
        {
            completed = true;
        }
        else
        {
            // Example: last 2 and current 4 take remainNitro from 7 to 5.
            remainNitro -= (playerScore.nitroNumber  - lastNitroCount);
            lastNitroCount =  playerScore.nitroNumber;
        }
    }

    public override string GetMissionDescription()
    {
        return description.Replace("X", neededNitro.ToString());
    }

    public override string GetMissionRemainDescription()
    {
        string text;
        // Until any use is made, a fixed sentence replaces the count. After that, X is the number
        // still left rather than the number used.
        if (remainNitro == neededNitro)
            text = "تا الان که از نیترو استفاده نکردی";
        else
            text = remainDescription.Replace("X", (remainNitro).ToString());

        return text;
    }

    public override ObscuredFloat GetMissionNeededValue()
    {
        return (float)neededNitro;
    }

    public override ObscuredFloat GetMissionRemainValue()
    {
        return (float)remainNitro;
    }
}
