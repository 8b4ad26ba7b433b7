/*
 * Tracks a per-round nitro-use goal. Each frame, the rise in playerScore.nitroNumber since the
 * previous frame is subtracted from remainNitro, and completion is flagged once it reaches zero or
 * below. The first frame with a player score resets remainNitro to neededNitro, replacing the
 * value LoadMissionData read under missionName plus "_remainNitro". The remainder is saved once
 * when the game ends, and the remain text shows how many uses were made.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class MissionNitroNumber : MissionBase
{
    [Header("Mission Property")]
    public ObscuredInt neededNitro;

    public ObscuredInt remainNitro;

    private string description = "در یک دست X بار از نیترو استفاده کن";
    private string remainDescription = "در D X بار از نتیرو استفاده کردی";

    /// <summary>
    /// Nitro count seen on the previous frame, set back to zero on load.
    /// </summary>
    private ObscuredInt lastNitroCount = 0;

    // Use this for initialization
    void Start()
    {
            base.Start();

        missionType = MissionType.nitro;
        missionName += "_totalNitroNumber";
        LoadMissionData();
    }

    public override void LoadMissionData()
    {
        base.LoadMissionData();

        remainNitro =int.Parse( ExecDbQuery.GetString("H", missionName + "_remainNitro", neededNitro.ToString()));


        lastNitroCount = 0;
    }

    /// <summary>
    /// Writes the base data, then remainNitro under the key LoadMissionData reads.
    /// </summary>
    void SaveMissionData()
    {
        base.SaveMissionData();

        ExecDbQuery.InsertOrUpdateMission(missionName + "_remainNitro", remainNitro.ToString());
    }

    // Update is called once per frame
    void Update()
    {
        if (!playerScore)
            return;

        if (!dataSetted)
        {
            dataSetted = true;
            // Restarts the count for this round, whatever was loaded.
            remainNitro = neededNitro;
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
            // Example: last 1 and current 3 take remainNitro from 5 to 3.
            remainNitro -= (playerScore.nitroNumber - lastNitroCount);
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
        // No change from neededNitro selects a separate sentence. Otherwise X is uses made, e.g. 5
        // − 3 = 2.
        if (remainNitro == neededNitro)
            text = "در D از نیترو استفاده نکردی";
        else
            text = remainDescription.Replace("X", (neededNitro - remainNitro).ToString());

        // D gets one of two phrases, chosen by whether tracking has begun this round.
        text = text.Replace("D", dataSetted ? "این دست" : "دست قبل");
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
