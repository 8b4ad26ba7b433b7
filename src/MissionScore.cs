/*
 * Tracks a per-round score goal. Each frame, the rise in playerScore.score since the previous
 * frame is subtracted from remainScore, and completion is flagged once it reaches zero or below.
 * The first frame with a player score resets remainScore to neededScore, replacing the value
 * LoadMissionData read. The remainder is saved once when the game ends, and the values and texts
 * truncate scores to whole numbers.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class MissionScore : MissionBase
{
    [Header("Mission Property")]
    public ObscuredFloat neededScore;

    public ObscuredFloat remainScore;

    private string description = "در یک دست X امتیاز جمع کن";
    private string remainDescription = "در D تونستی X امتیاز جمع کنی";

    private ObscuredFloat lastScore = 0;

    // Use this for initialization
    void Start()
    {
            base.Start();

        missionType = MissionType.score;
        // Appended without a leading underscore, so keys read as missionName followed directly by
        // "totalScore_remainScore".
        missionName += "totalScore";
        LoadMissionData();
    }

    public override void LoadMissionData()
    {
        base.LoadMissionData();

        remainScore = float.Parse(ExecDbQuery.GetString("H", missionName + "_remainScore", neededScore.ToString()));


        // Zero baseline, so the first tracked frame subtracts the whole current score.
        lastScore = 0;
    }

    void SaveMissionData()
    {
        base.SaveMissionData();

        ExecDbQuery.InsertOrUpdateMission(missionName + "_remainScore", remainScore.ToString());
    }

    // Update is called once per frame
    void Update()
    {
        if (!playerScore)
            return;

        if (!dataSetted)
        {
            dataSetted = true;
            // Starts the goal fresh for this round, overriding the loaded remainder.
            remainScore = neededScore;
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

        if (remainScore <= 0)
        {
            completed = true;
        }
        else
        {
            // Example: lastScore 200 and score 350 take remainScore from 1000 to 850.
            remainScore -= (playerScore.score - lastScore);
            lastScore = playerScore.score;
        }
    }

    public override string GetMissionDescription()
    {
        return description.Replace("X", ((int)neededScore).ToString());
    }

    public override string GetMissionRemainDescription()
    {
        string text;
        if (remainScore == neededScore)
            text = "در D نتونستی هیچ امتیازی جمع کنی";
        else
            text = remainDescription.Replace("X", ((int)neededScore - remainScore).ToString());

        text = text.Replace("D", dataSetted ? "این دست" : "دست قبل");
        return text;
    }

    public override ObscuredFloat GetMissionNeededValue()
    {
        // Truncation toward zero: 99.9 is returned as 99.
        return (int)neededScore;
    }

    public override ObscuredFloat GetMissionRemainValue()
    {
        return (int)remainScore;
    }
}
