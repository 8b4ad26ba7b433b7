/*
 * Tracks close passes on one chosen side, with the total adding up across games. Unlike the
 * single-game version, the loaded remainder is never reset to the target, so each game continues
 * from what was stored. Each frame subtracts the growth of that side's counter since the last
 * frame. The remainder is saved once, when the game ends or when the score object disappears after
 * having been found. Completion is flagged when the remainder drops to zero or below, and reported
 * on a later frame.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class MissionSideNearMiss_PartialSave : MissionBase
{
    [Header("Mission Property")]
    public SideName nearMissSide;
    public ObscuredInt neededNearMiss;
    public ObscuredInt remainNearMiss;
    string description = "در مجموع از سمت Y X ماشین با فاصله کم عبور کن";
    string remainDescription = "هنوز X بار دیگر باقی مانده است";

    // این متغییر برای استفاده در زمان ثبت محاسبه همکل می باشد
    ObscuredInt lastNearMissCount = 0;

    public enum SideName { left, right };  // سمت ماشینی که از کنار ماشین میگذرد

    // Use this for initialization
    void Start()
    {
        base.Start();
        missionType = MissionType.near_miss;
        // The suffix differs from the single-game mission, so the two keep separate stored
        // remainders.
        missionName += "_totalSideNearMiss_partialSave";
        LoadMissionData();
    }


    public override void LoadMissionData()
    {
        base.LoadMissionData();
        // Uses neededNearMiss as the default when no value has been saved yet.
        remainNearMiss = int.Parse(ExecDbQuery.GetString("H", missionName + "_remainNearMiss", neededNearMiss.ToString()));
        lastNearMissCount = 0;
    }

    public override void SaveMissionData()
    {
        base.SaveMissionData();
        ExecDbQuery.InsertOrUpdateMission(missionName + "_remainNearMiss", remainNearMiss.ToString());
    }

    void Update()
    {


        // This save keeps the partial progress when the score object is gone after
        // playerScoreFounded was set.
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

        // Example: 3 stored as remaining, with the right counter going 0, 1, 4, gives a remainder
        // of 3, 2, -1. The next frame sets completed.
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
        // Shows the stored remainder as is, so it can show a negative number when several passes
        // land in one frame.
        return remainDescription.Replace("X", remainNearMiss.ToString());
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
