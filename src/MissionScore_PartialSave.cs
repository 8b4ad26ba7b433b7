/*
 * Tracks a score mission whose progress adds up across games. The remaining score is read from
 * storage and lowered each frame by the score gained since the previous frame. It is written back
 * once, either when the game ends or when the player score object has gone after having been
 * found. Start appends a suffix to missionName before LoadMissionData, so the storage key depends
 * on that order. Once the remainder is zero or below, completed is set, and a later frame calls
 * SetMissionCompleted.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class MissionScore_PartialSave : MissionBase
{
    [Header("Mission Property")]
    public ObscuredFloat neededScore;
    public ObscuredFloat remainScore;
    string description = "در مجموع X امتیاز جمع کن";
    string remainDescription = "X امتیاز دیگر باقی مانده است";
    /// <summary>
    /// Holds playerScore.score as seen on the previous frame, so only the change is subtracted. It
    /// is reset to 0 on load, so the first frame subtracts the whole current score.
    /// </summary>
    ObscuredFloat lastScore = 0;
    // Use this for initialization
    void Start()
    {
        base.Start();
        missionType = MissionType.score;
        missionName += "totalScore_partialSave";

        LoadMissionData();
    }

    public override void LoadMissionData()
    {
        base.LoadMissionData();
        // When nothing is stored yet, the default is neededScore, so a fresh mission starts with
        // the full target left.
        remainScore = float.Parse(ExecDbQuery.GetString("H", missionName + "_remainScore", neededScore.ToString()));
        lastScore = 0;
    }

    public override void SaveMissionData()
    {
        base.SaveMissionData();
        ExecDbQuery.InsertOrUpdateMission(missionName + "_remainScore", remainScore.ToString());
    }

    void Update()
    {

        // If the score object is missing but playerScoreFounded is true, the partial progress is
        // saved once before returning.
        if (!playerScore)
        {
            if (playerScoreFounded)
            {
                if (!missionSaved)
                {
                    // ذخیره سازی
                    SaveMissionData();
                    missionSaved = true;
                }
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

        // مپررسی کنیم آیا مسابقه تمام شده یا هنوز ادامه دارد
        if (playerScore.gameEnded)
        {
            if (!missionSaved)
            {
                // ذخیره سازی
                SaveMissionData();
                missionSaved = true;
            }
            return;
        }


        // Example: neededScore 1000 with the score going 0, 300, 700, 1100 gives a remainder of
        // 1000, 700, 300, then -100. The next frame sets completed.
        if (remainScore <= 0)
        {
            completed = true;
        }
        else
        {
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
        // The int cast truncates, so a remainder of 299.7 is shown as 299.
        return remainDescription.Replace("X", ((int)remainScore).ToString());
    }

    public override ObscuredFloat GetMissionNeededValue()
    {
        return (float)(int)neededScore;
    }

    public override ObscuredFloat GetMissionRemainValue()
    {
        return (float)(int)remainScore;
    }
}
