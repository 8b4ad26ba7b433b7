/*
 * Tracks a mission to play a given number of seconds in a single game. A stored remainder is
 * loaded. However, the first frame with a score object while dataSetted is false resets it to
 * neededTime, so timing starts fresh. Each frame subtracts the growth of playerScore.totalPlayTime
 * since the last frame. The remainder is saved when the game ends. At zero or below, completed is
 * set and reported on a later frame.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class MissionTime : MissionBase
{
    [Header("Mission Property")]
    public ObscuredFloat neededTime;
    public ObscuredFloat remainTime;
    string description = "در یک دست X ثانیه بازی کن";
    string remainDescription = "در D تونستی X ثانیه بازی کنی";
    /// <summary>
    /// Play time seen on the previous frame. Load resets it to 0 so the first frame counts all time
    /// played so far.
    /// </summary>
    ObscuredFloat lastTime = 0;
    // Use this for initialization
    void Start()
    {
        base.Start();
        missionType = MissionType.time;
        missionName += "_totalPlayTime";
        LoadMissionData();
    }

    public override void LoadMissionData()
    {
        base.LoadMissionData();
        remainTime = float.Parse(ExecDbQuery.GetString("H", missionName + "_remainTime", neededTime.ToString()));
        lastTime = 0;
    }


    void SaveMissionData()
    {
        base.SaveMissionData();
        ExecDbQuery.InsertOrUpdateMission(missionName + "_remainTime", remainTime.ToString());
    }

    void Update()
    {
        if (!playerScore)
        {
            return;
        }
        // Runs once and overrides the remainder that LoadMissionData read.
        if (!dataSetted)
        {
            dataSetted = true;
            remainTime = neededTime;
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

        // Example: neededTime 60 with play time 0, 25, 61 gives a remainder of 60, 35, then -1.
        // The next frame sets completed.
        if (remainTime <= 0)
        {
            completed = true;
        }
        else
        {
            remainTime -= playerScore.totalPlayTime - lastTime;
            lastTime = playerScore.totalPlayTime;
        }
    }

    public override string GetMissionDescription()
    {

        // The decimal point is shown as a slash, so 30.5 is shown as "30/5".
        return description.Replace("X", neededTime.ToString().Replace(".", "/"));
    }


    public override string GetMissionRemainDescription()
    {
        // X is the time played, needed minus remaining, with two decimals: 60 and 12.5 give
        // "47/50". D follows dataSetted.
        string res = remainDescription.Replace("X", ((float)neededTime - (float)remainTime).ToString("F2").Replace(".", "/"));
        res = res.Replace("D", (dataSetted) ? "این دست" : "دست قبل");
        return res;
    }


    public override ObscuredFloat GetMissionNeededValue()
    {
        return neededTime;
    }

    public override ObscuredFloat GetMissionRemainValue()
    {
        return remainTime;
    }
}
