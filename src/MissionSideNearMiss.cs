/*
 * Tracks a mission to pass a given number of cars closely on one chosen side. A stored remainder
 * is loaded at Start. However, the first frame that finds playerScore while dataSetted is false
 * resets the remainder to neededNearMiss, so counting starts from the full target in that game.
 * Each frame subtracts the growth of the chosen side's near-miss counter. The result is saved when
 * the game ends. Reaching zero or below sets completed for a later frame to report.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class MissionSideNearMiss : MissionBase
{
    [Header("Mission Property")]
    public SideName nearMissSide;
    public ObscuredInt neededNearMiss;
    public ObscuredInt remainNearMiss;
    string description = "در یک دست از سمت Y X ماشین با فاصله کم عبور کن";
    string remainDescription = "در D تونستی از سمت Y X ماشین با فاصله کم عبور کنی";

    // این متغییر برای استفاده در زمان ثبت محاسبه همکل می باشد
    ObscuredInt lastNearMissCount = 0;

    public enum SideName { left, right };  // سمت ماشینی که از کنار ماشین میگذرد

    // Use this for initialization
    void Start()
    {
        base.Start();
        missionType = MissionType.near_miss;
        missionName += "_totalSideNearMiss";
        LoadMissionData();
    }

    public override void LoadMissionData()
    {
        base.LoadMissionData();
        // Falls back to neededNearMiss when no value is stored under the key.
        remainNearMiss = int.Parse(ExecDbQuery.GetString("H", missionName + "_remainNearMiss", neededNearMiss.ToString()));
        lastNearMissCount = 0;
    }

    void SaveMissionData()
    {
        base.SaveMissionData();
        ExecDbQuery.InsertOrUpdateMission(missionName + "_remainNearMiss", remainNearMiss.ToString());
    }

    void Update()
    {
        if (!playerScore)
        {
            return;
        }

        // The reset runs once, on the first frame that has a score object, and it overrides
        // whatever LoadMissionData read.
        if (!dataSetted)
        {
            dataSetted = true;
            remainNearMiss = neededNearMiss;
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

        // Example: with neededNearMiss 5 and the left counter going 0, 2, 6, the remainder goes 5,
        // 3, -1. The next frame sets completed.
        if (remainNearMiss <= 0)
        {
            completed = true;
        }
        else if (nearMissSide == SideName.left)
        {
            remainNearMiss -= playerScore.leftNearMissCount - lastNearMissCount;
            lastNearMissCount = playerScore.leftNearMissCount;
        }

        else if (nearMissSide == SideName.right)
        {
            remainNearMiss -= playerScore.rightNearMissCount - lastNearMissCount;
            lastNearMissCount = playerScore.rightNearMissCount;
        }

    }

    public override string GetMissionDescription()
    {

        string res = description.Replace("Y", (nearMissSide == SideName.left) ? "چپ" : "راست");
        res = res.Replace("X", neededNearMiss.ToString());
        return res;
    }

    public override string GetMissionRemainDescription()
    {
        string res;
        // An unchanged remainder selects a separate message with no count. Otherwise X is the
        // number done: needed 5 with 2 remaining shows 3.
        if (remainNearMiss == neededNearMiss)
            res = "در D نتونستی از سمت Y هیچ ماشینی با فاصله کم عبوری کنی";
        else
            res = remainDescription.Replace("X", (neededNearMiss - remainNearMiss).ToString());
        res = res.Replace("Y", (nearMissSide == SideName.left) ? "چپ" : "راست");
        // D becomes the current-round phrase while dataSetted is true, and the previous-round
        // phrase otherwise.
        res = res.Replace("D", (dataSetted) ? "این دست" : "دست قبل");
        return res;
    }


    public override ObscuredFloat GetMissionNeededValue()
    {
        return neededNearMiss;
    }

    public override ObscuredFloat GetMissionRemainValue()
    {
        return remainNearMiss;
    }
}
