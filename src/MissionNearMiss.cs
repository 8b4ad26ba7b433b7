/*
 * Tracks a near-miss goal that must be met within one round. Update subtracts each frame's rise in
 * playerScore.nearMissCount from remainNearMiss and flags completion once it reaches zero or
 * below. On the first frame with a player score, remainNearMiss is reset to neededNearMiss, so a
 * value from LoadMissionData only stands until tracking starts. The remaining count is saved once
 * when the game ends, and the remain text reports the count reached so far.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class MissionNearMiss : MissionBase
{
    [Header("Mission Property")]
    public ObscuredInt neededNearMiss;

    public ObscuredInt remainNearMiss;

    [Space(10)]
    private string description = "در یک دست از کنار X ماشین با فاصله کم عبور کن";
    private string remainDescription = "در D تونستی از کنار X ماشین با فاصله کم عبور کنی";

    /// <summary>
    /// Near-miss count seen on the previous frame. LoadMissionData resets it to zero.
    /// </summary>
    private ObscuredInt lastNearMissCount = 0;

    // Use this for initialization
    void Start()
    {
            base.Start();

        missionType = MissionType.near_miss;
        missionName += "_totalNearMiss";
        LoadMissionData();
    }

    public override void LoadMissionData()
    {
        base.LoadMissionData();

        remainNearMiss =int.Parse( ExecDbQuery.GetString("H", missionName + "_remainNearMiss", neededNearMiss.ToString()));

        lastNearMissCount = 0;
    }

    /// <summary>
    /// Writes the base data, then the remaining count under missionName plus "_remainNearMiss", the
    /// same key LoadMissionData reads.
    /// </summary>
    void SaveMissionData()
    {
        base.SaveMissionData();

        ExecDbQuery.InsertOrUpdateMission(missionName + "_remainNearMiss", remainNearMiss.ToString());
    }

    // Update is called once per frame
    void Update()
    {
        if (!playerScore)
            return;

        if (!dataSetted)
        {
            dataSetted = true;
            // Discards any loaded remainder, so counting starts fresh for this round.
            remainNearMiss = neededNearMiss;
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
            // Example: last count 2 and current 5 take remainNearMiss from 10 to 7.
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
        string text;
        // Equal values mean nothing was reached yet, so a separate sentence is used. Otherwise X
        // is needed minus remain; an overshoot to -1 with 10 needed shows 11.
        if (neededNearMiss == remainNearMiss)
            text = "در D نتونستی از کنار هیچ ماشینی با فاصله کم عبور کنی";
        else
            text = remainDescription.Replace("X", (neededNearMiss - remainNearMiss).ToString());

        // D is filled with one of two phrases, chosen by whether this round's tracking has
        // started.
        text = text.Replace("D", dataSetted ? "این دست" : "دست قبل");
        return text;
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
