/*
 * Tracks a lane-driving distance goal that carries over between rounds. The remainder is restored
 * from the mission store. Update reduces it by the growth in playerScore.totalDistance while
 * CalculateLineNumber equals considerLine. If canChangeLine is false, leaving the lane after
 * entering it resets the remainder to neededDistance. The state is saved once per round, at game
 * end or when a found score object disappears.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class MissionDriveInFixLine_PartialSave : MissionBase 
{
    /// <summary>
    /// Zero-based, so lane one is compared with a line number of 0.
    /// </summary>
    public enum LineName
    {
        one,
        two,
        three,
        four
    };

    [Header("Mission Property")]
    public LineName considerLine;
    public bool canChangeLine;    
    /// <summary>
    /// Order must match LineName, because the array is indexed by its int value.
    /// </summary>
    private string[] persianLineName = { "اول", "دوم", "سوم", "چهارم" };

    [Space(10)]
    public ObscuredFloat neededDistance;
    public ObscuredFloat remainDistance;
    /// <summary>
    /// It is not saved, so a round resumed from storage can start in another lane without a reset.
    /// </summary>
    private bool firstEnter = false;

    [Space(10)]
    private string description = "در مجموع X K Z در لاین Y از سمت چپ رانندگی کن";
    /// <summary>
    /// X is the amount left, Y its unit word.
    /// </summary>
    private string remainDescription = "هنوز X Y دیگر باقی مانده";
    private ObscuredFloat lastDistance = 0;



    void Start()
    {
        base.Start();
        missionType = MissionType.driveInFixLine;

        missionName = missionName + "_driveOnFixLine_partialSave";

        LoadMissionData();
    }

    public override void LoadMissionData()
    {
        base.LoadMissionData();        

        remainDistance = float.Parse(ExecDbQuery.GetString("H", missionName + "_remainDistance", neededDistance.ToString()));

        lastDistance = 0;        
    }

    public override void SaveMissionData()
    {
        base.SaveMissionData();

        ExecDbQuery.InsertOrUpdateMission(missionName + "_remainDistance", remainDistance.ToString());
    }

    void Update()
    {
        if (!playerScore)
        {
            // The score was found earlier and is gone now; progress is saved without waiting for
            // gameEnded.
            if (playerScoreFounded)
            {
                if (!missionSaved)
                {
                    SaveMissionData();
                    missionSaved = true;
                }

                return;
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

        if (playerScore.gameEnded)
        {
            if (!missionSaved)
            {
                SaveMissionData();
                missionSaved = true;
            }

            return;
        }

        if (remainDistance <= 0)
        {
            completed = true;
        }
        else
        {
            // Example: stored remainder 2, totalDistance 0.5 in the lane leaves 1.5.
            if (playerScore.CalculateLineNumber() == (int)considerLine)
            {
                firstEnter = true;
                remainDistance -= playerScore.totalDistance - lastDistance;
            }
            else if (!canChangeLine && firstEnter)
            {                
                // After the first lane entry, any frame outside the lane while lane changes are
                // off brings back the full distance, including progress from earlier rounds.
                remainDistance = neededDistance;
            }

            // It advances on every frame, so distance outside the lane is skipped rather than
            // added later.
            lastDistance = playerScore.totalDistance;
        }
    }


    public override string GetMissionDescription()
    {
        string text = description.Replace("Z", (canChangeLine ? string.Empty : "به صورت ممتد"));
        // Below 1 the amount is shown in meters: 0.75 becomes 750.
        text = text.Replace("X", neededDistance < 1 ? (neededDistance * 1000).ToString() : neededDistance.ToString().Replace(".", "/"));
        text = text.Replace("Y", persianLineName[(int)considerLine]);        
        text = text.Replace("K", neededDistance < 1 ? "متر" : "کیلومتر");
        
        return text;
    }


    public override string GetMissionRemainDescription()
    {
        // Shows the remaining distance with the same meter/kilometer split: 1.5 becomes 1/5
        // kilometers.
        string text = remainDescription.Replace("X", remainDistance < 1 ? (remainDistance * 1000).ToString() : remainDistance.ToString().Replace(".", "/"));
        text = text.Replace("Y", remainDistance < 1 ? "متر" : "کیلومتر");

        return text;
    }

    public override ObscuredFloat GetMissionNeededValue()
    {
        return neededDistance;
    }

    public override ObscuredFloat GetMissionRemainValue()
    {
        return remainDistance;
    }
}
