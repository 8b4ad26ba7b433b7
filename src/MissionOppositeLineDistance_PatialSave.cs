/*
 * Tracks an opposite-line distance total that carries over between rounds. remainDistance is
 * loaded under missionName plus "_remainDistance" and kept when play starts. A frame counts only
 * when isBiDirectionalRoad is true and CalculateOrginalLineNumber() is at most 1.26, and it
 * subtracts the rise in total plus current opposite-line distance since the previous frame.
 * Without canChangeLine, leaving that condition after a counted frame restores neededDistance.
 * Progress is saved once, at game end or when a found player score disappears.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class MissionOppositeLineDistance_PatialSave : MissionBase
{
    public ObscuredFloat neededDistance;

    public ObscuredFloat remainDistance;

    private string description = "در مجموع X Y در مسیر مخالف رانندگی کن";
    private string remainDescription = "هنوز X Y دیگر باقی مانده است";

    [Header("Mission Property")]
    public ObscuredBool canChangeLine = false;

    /// <summary>
    /// Zero after loading, so the first counted frame subtracts the player's whole current
    /// opposite-line distance.
    /// </summary>
    private ObscuredFloat lastDistance = 0;

    private bool firstEnter;

    // Use this for initialization
    void Start()
    {
            base.Start();

        missionType = MissionType.oppositeLine;
        missionName += "_totalOppositeLineDistance_partialSave";
        LoadMissionData();
    }

    public override void LoadMissionData()
    {
        base.LoadMissionData();

        remainDistance =float.Parse( ExecDbQuery.GetString("H", missionName + "_remainDistance", neededDistance.ToString()));
        lastDistance = 0;
    }

    public override void SaveMissionData()
    {
        base.SaveMissionData();

        ExecDbQuery.InsertOrUpdateMission(missionName + "_remainDistance", remainDistance.ToString());
    }

    // Update is called once per frame
    void Update()
    {
        if (!playerScore)
        {
            // Saves once when a previously found player score is gone, so carried progress is kept
            // even if gameEnded is not seen.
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

        if (remainDistance <= 0)
        {
            completed = true;
        }
        else
        {
            // Example: lastDistance 1.10 and a new sum of 1.16 take remainDistance from 0.50 to
            // 0.44.
            if (playerScore.isBiDirectionalRoad && playerScore.CalculateOrginalLineNumber() <= 1.26f)
            {
                firstEnter = true;
                remainDistance -= playerScore.totalOppositeLineDistance + playerScore.oppositeLineDistance - lastDistance;
            }
            else if (!canChangeLine && firstEnter)
            {
                // With canChangeLine false, any exit from the condition after a counted frame
                // wipes the carried progress too.
                remainDistance =  neededDistance;
            }
            lastDistance = playerScore.totalOppositeLineDistance + playerScore.oppositeLineDistance;
        }
    }

    public override string GetMissionDescription()
    {
        string text = description.Replace("X", neededDistance < 1 ? (neededDistance * 1000).ToString() : neededDistance.ToString());
        text = text.Replace("Y", neededDistance < 1 ? "متر" : "کیلومتر");
        return text.Replace(".", "/");
    }

    public override string GetMissionRemainDescription()
    {
        float rem = remainDistance;
        // Shows what is left. Example: 0.44 becomes "440" with the first unit word, and 1.256
        // becomes "1/26" with the second.
        string text = remainDescription.Replace("X", rem < 1 ? (rem * 1000).ToString("F0") : rem.ToString("F2").Replace(".", "/"));
        text = text.Replace("Y", rem < 1 ? "متر" : "کیلومتر");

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
