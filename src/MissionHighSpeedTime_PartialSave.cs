/*
 * Tracks a high-speed driving goal whose remaining time carries over between rounds. On each frame
 * where driveTrain.GetSpeed() is at least 27.77, the growth in the player score's total plus
 * current high-speed time since the previous frame is subtracted from remainTime. Start extends
 * missionName before calling LoadMissionData, so the stored key under missionName plus
 * "_remainTime" carries the mission's suffix. Update saves once, either when the game ends or when
 * a player score that had been found goes away. It flags completion on the frame after remainTime
 * drops to zero or below.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class MissionHighSpeedTime_PartialSave : MissionBase
{
    [Space(10)]
    private string description = "در مجموع Y X ثانیه با سرعت غیر مجاز رانندگی کن";
    private string remainDescription = "هنوز X ثانیه دیگر باقی مانده است";

    [Header("Mission Property")]
    public ObscuredBool canReduceSpeed = false;

    /// <summary>
    /// Running high-speed total seen on the previous frame. Only the difference from it is
    /// subtracted, so the same seconds are not counted twice.
    /// </summary>
    private ObscuredFloat lastTime = 0;

    public ObscuredFloat neededTime;
    public ObscuredFloat remainTime;

    /// <summary>
    /// Set on the first fast frame. Before that, driving slowly never resets remainTime.
    /// </summary>
    private bool firstEnter;

    // Use this for initialization
    void Start()
    {
            base.Start();

        missionType = MissionType.highSpeed;
        missionName += "_highSpeedTime_partialSave";
        LoadMissionData();
    }

    public override void SaveMissionData()
    {
        base.SaveMissionData();

        ExecDbQuery.InsertOrUpdateMission(missionName + "_remainTime", remainTime.ToString());
    }

    public override void LoadMissionData()
    {
        base.LoadMissionData();

        // float.Parse and the ToString in SaveMissionData both use the current culture. Stored
        // text that is not a number makes Parse throw.
        remainTime = float.Parse(ExecDbQuery.GetString("H", missionName + "_remainTime", neededTime.ToString()));
        lastTime = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (!playerScore)
        {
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

        if (remainTime <= 0)
        {
            completed = true;
        }
        else
        {
            // Example: lastTime 4.0 and total plus current now 4.5 take remainTime from 10 to 9.5.
            if (playerScore.driveTrain.GetSpeed() >= 27.77f)
            {
                firstEnter = true;
                remainTime -= (playerScore.totalHighSpeedTime + playerScore.highSpeedTime - lastTime);
            }
            else if (!canReduceSpeed && firstEnter)
            {
                // With canReduceSpeed false, dropping below the threshold after a fast frame
                // restarts the whole neededTime.
                remainTime = neededTime;
            }
            // Updated on every frame, fast or slow, so time gained while slow is never subtracted
            // later.
            lastTime = (playerScore.totalHighSpeedTime + playerScore.highSpeedTime);
        }
    }

    public override string GetMissionDescription()
    {
        // The decimal point becomes '/', so 12.5 shows as "12/5". Y becomes an empty string when
        // canReduceSpeed is true and a phrase otherwise.
        string text = description.Replace("X", neededTime.ToString().Replace(".", "/"));
        text = text.Replace("Y", canReduceSpeed ? "" : "به صورت ممتد");
        return text;
    }

    public override string GetMissionRemainDescription()
    {
        // F2 rounds first: 3.456 shows as "3/46".
        return remainDescription.Replace("X", remainTime.ToString("F2").Replace(".", "/"));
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
