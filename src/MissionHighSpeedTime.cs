/*
 * Tracks a single-round goal of driving for a set time at or above a speed threshold. Update
 * checks driveTrain.GetSpeed against 27.77f. While fast, it subtracts the growth of
 * playerScore.totalHighSpeedTime plus highSpeedTime from remainTime. Without canReduceSpeed,
 * dropping below the threshold after first reaching it restarts the goal. The first Update resets
 * remainTime to neededTime, the state is saved once at game end, and completion is reported
 * through SetMissionCompleted.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class MissionHighSpeedTime : MissionBase 
{    
    public ObscuredFloat neededTime;
    public ObscuredFloat remainTime;

    /// <summary>
    /// Set once the threshold is first reached, so slow driving before then causes no reset.
    /// </summary>
    private bool firstEnter = false;


    /// <summary>
    /// Y becomes "in total" or "continuously" based on canReduceSpeed. X is seconds, and D is the
    /// round.
    /// </summary>
    private string description = "در یک دست Y X ثانیه با سرعت غیر مجاز رانندگی کن";
    private string remainDescription = "در D تونستی Y X ثانیه با سرعت غیر مجاز رانندگی کنی";

    [Header("Mission Property")]
    public ObscuredBool canReduceSpeed = false;


    /// <summary>
    /// Sum of totalHighSpeedTime and highSpeedTime at the last frame, used to measure the time
    /// added since.
    /// </summary>
    private ObscuredFloat lastTime = 0;


    void Start()
    {
        base.Start();
        missionType = MissionType.highSpeed;

        missionName = missionName + "_highSpeedTime";

        LoadMissionData();
    }

    public override void LoadMissionData()
    {
        base.LoadMissionData();
        remainTime = float.Parse(ExecDbQuery.GetString("H", missionName + "_remainTime", neededTime.ToString()));

        lastTime = 0;
    }

    private void SaveMissionData()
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

        if (!dataSetted)
        {
            dataSetted = true;
            // This replaces the loaded remainTime, so each round needs the full time again.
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
            if (playerScore.driveTrain.GetSpeed() >= 27.77f) 
            {
                firstEnter = true;                
                
                // Example: needed 10, sum going 3 to 4 takes remainTime from 7 to 6. The first
                // fast frame subtracts the whole sum, since lastTime starts at 0.
                remainTime -= playerScore.totalHighSpeedTime + playerScore.highSpeedTime - lastTime;
            }
            else if (!canReduceSpeed && firstEnter)
            {   
                // A full restart: with 4 seconds done, slowing down puts remainTime back to 10.
                remainTime = neededTime;                 
            }           

            // Updated every frame, so time gained while slow is not subtracted later.
            lastTime = playerScore.totalHighSpeedTime + playerScore.highSpeedTime;
        }
    }


    public override string GetMissionDescription()
    {
        string text = description.Replace("X", neededTime.ToString().Replace(".", "/"));
        text = text.Replace("Y", canReduceSpeed ? "در مجموع" : "به صورت ممتد");

        return text;
    }


    public override string GetMissionRemainDescription()
    {
        string text = "";
        if (remainTime == neededTime)
        {
            text = "در D نتونستی با سرعت غیر مجاز رانندگی کنی";
        }
        else
        {
            // Achieved seconds with two decimals, using '/' as the separator: needed 10, remaining
            // 6.5 shows 3/50.
            text = remainDescription.Replace("X", ((float)(neededTime - remainTime)).ToString("F2").Replace(".", "/"));
            text = text.Replace("Y", canReduceSpeed ? "در مجموع" : "به صورت ممتد");
        }
        
        // dataSetted chooses this round or the previous round for D.
        text = text.Replace("D", dataSetted ? "این دست" : "دست قبل");


        return text;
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
