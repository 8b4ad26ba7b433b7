/*
 * Tracks total play time across games. The stored remainder is kept and never reset to the target.
 * Each frame subtracts the play time added since the last frame. The remainder is saved once, when
 * the game ends or when the score object disappears after having been found. Start appends the
 * suffix before LoadMissionData, so the storage key includes it. A remainder of zero or less sets
 * completed, which a later frame reports through SetMissionCompleted.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class MissionTime_PartialSave : MissionBase
{
    [Header("Mission Property")]
    public ObscuredFloat neededTime;
    public ObscuredFloat remainTime;
    string description = "در مجموع X ثانیه بازی کن";
    string remainDescription = "تا الان تونستی X ثانیه بازی کنی";
    /// <summary>
    /// Reset to 0 on load, so the first frame of a game subtracts the full play time read on that
    /// frame.
    /// </summary>
    ObscuredFloat lastTime = 0;
    // Use this for initialization
    void Start()
    {
        base.Start();
        missionType = MissionType.time;
        missionName += "_totalPlayTime_PartialSave";
        LoadMissionData();
    }

    public override void LoadMissionData()
    {
        base.LoadMissionData();
        // Falls back to neededTime when no remainder has been stored.
        remainTime = float.Parse(ExecDbQuery.GetString("H", missionName + "_remainTime", neededTime.ToString()));
        lastTime = 0;
    }

    public override void SaveMissionData()
    {
        base.SaveMissionData();
        ExecDbQuery.InsertOrUpdateMission(missionName + "_remainTime", remainTime.ToString());
    }

    void Update()
    {
        // Saves the partial time once when the score object is gone after playerScoreFounded was
        // set.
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


        // Example: 120 remaining from earlier games and a game lasting 45 seconds saves 75 when
        // the game ends.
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

        return description.Replace("X", neededTime.ToString().Replace(".", "/"));
    }


    public override string GetMissionRemainDescription()
    {
        // Shows time played so far with two decimals: need 300 with 120.25 remaining gives
        // "179/75".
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
