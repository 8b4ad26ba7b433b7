/*
 * Tracks a single-round goal of driving a distance in one lane. Update subtracts the growth in
 * playerScore.totalDistance only while CalculateLineNumber matches considerLine. If canChangeLine
 * is false, leaving the lane after first entering it restarts the goal. The first Update resets
 * the remainder to neededDistance. The state is saved once at game end, and completion is reported
 * through SetMissionCompleted. The description methods fill lane, amount, unit and strictness
 * placeholders in Persian templates.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class MissionDriveInFixLine : MissionBase
{
    /// <summary>
    /// Zero-based: one is 0, so it matches a CalculateLineNumber result of 0.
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
    /// Indexed by (int)considerLine, so its order must follow LineName.
    /// </summary>
    private string[] persianLineName = { "اول", "دوم", "سوم", "چهارم" };

    [Space(10)]
    public ObscuredFloat neededDistance;
    public ObscuredFloat remainDistance;
    /// <summary>
    /// Set on the first frame in the target lane. Until then, being in another lane does not reset
    /// progress.
    /// </summary>
    private bool firstEnter = false;

    /// <summary>
    /// Placeholders: X amount, K unit word, Z strictness phrase (empty when lane changes are
    /// allowed), Y lane name, D round.
    /// </summary>
    private string description = "در یک دست X K Z در لاین Y از سمت چپ رانندگی کن";
    private string remainDescription = "در D تونستی X K Z در لاین Y رانندگی کنی";
    private ObscuredFloat lastDistance = 0;



    void Start()
    {
        base.Start();
        missionType = MissionType.driveInFixLine;

        missionName = missionName + "_driveOnFixLine";

        LoadMissionData();
    }

    public override void LoadMissionData()
    {
        base.LoadMissionData();
        remainDistance = float.Parse(ExecDbQuery.GetString("H", missionName + "_remainDistance", neededDistance.ToString()));

        lastDistance = 0;        
    }

    private void SaveMissionData()
    {
        base.SaveMissionData();

        ExecDbQuery.InsertOrUpdateMission(missionName + "_remainDistance", remainDistance.ToString());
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
            // This replaces the loaded value, so each round starts with the full distance.
            remainDistance = neededDistance;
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
            if (playerScore.CalculateLineNumber() == (int)considerLine)
            {
                firstEnter = true;
                // Example: needed 1, totalDistance 0.2 then 0.5 in the lane leaves 0.8, then 0.5.
                remainDistance -= playerScore.totalDistance - lastDistance;
            }
            else if (!canChangeLine && firstEnter)
            {                
                // This is a full restart, not a pause: after 0.3 driven, leaving the lane puts the
                // remainder back at 1.
                remainDistance = neededDistance;
            }

            // lastDistance advances in every lane, so distance driven outside the target lane is
            // never counted later.
            lastDistance = playerScore.totalDistance;
        }
    }


    public override string GetMissionDescription()
    {
        // Z is replaced first; the phrase is appended only when lane changes are not allowed.
        string text = description.Replace("Z", (canChangeLine ? string.Empty : "به صورت ممتد"));
        text = text.Replace("X", neededDistance < 1 ? (neededDistance * 1000).ToString() : neededDistance.ToString().Replace(".", "/"));
        text = text.Replace("Y", persianLineName[(int)considerLine]);
        

        text = text.Replace("K", neededDistance < 1 ? "متر" : "کیلومتر");
        

        return text;
    }


    public override string GetMissionRemainDescription()
    {
        string text = "";
        // An untouched remainder means nothing was driven in the lane, which has its own sentence.
        if (remainDistance == neededDistance)
        {
            text = "در D نتونستی هیچ مسافتی را Z در لاین Y رانندگی کنی";
        }
        else
        {
            // The distance driven in the lane, with its own unit.
            float value = (float)(neededDistance - remainDistance);
            // Example: needed 1, remaining 0.6 gives 0.4, shown as 400 meters.
            text = remainDescription.Replace("X", value < 1 ? (value * 1000).ToString() : value.ToString().Replace(".", "/"));
            text = text.Replace("K", value < 1 ? "متر" : "کیلومتر");
        }
        
        text = text.Replace("Z", (canChangeLine ? string.Empty : "به صورت ممتد"));
        text = text.Replace("Y", persianLineName[(int)considerLine]);
        // dataSetted picks this round or the previous round for D.
        text = text.Replace("D", dataSetted ? "این دست" : "دست قبل");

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
