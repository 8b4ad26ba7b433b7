/*
 * Tracks a per-round opposite-line distance goal. A frame counts only when isBiDirectionalRoad is
 * true and CalculateOrginalLineNumber() is at most 1.26; the rise in the player's total plus
 * current opposite-line distance since the previous frame is then subtracted from remainDistance.
 * Without canChangeLine, failing that condition after a counted frame restores the full
 * neededDistance. The first frame with a player score resets remainDistance, the value is saved
 * once when the game ends, and the texts scale small distances by 1000.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class MissionOppositeLineDistance : MissionBase
{
    public ObscuredFloat neededDistance;

    public ObscuredFloat remainDistance;

    private string description = "در یک دست X Y در مسیر مخالف رانندگی کن";
    private string remainDescription = "در D تونستی X Y در مسیر مخالف رانندگی کنی";

    [Header("Mission Property")]
    public ObscuredBool canChangeLine = false;

    /// <summary>
    /// Total plus current opposite-line distance seen on the previous frame, zero after loading.
    /// </summary>
    private ObscuredFloat lastDistance = 0;

    /// <summary>
    /// Set on the first counted frame. Before that, being outside the condition never resets
    /// progress.
    /// </summary>
    private bool firstEnter;

    // Use this for initialization
    void Start()
    {
            base.Start();

        missionType = MissionType.oppositeLine;
        missionName += "_totalOppositeLineDistance";
        LoadMissionData();
    }

    public override void LoadMissionData()
    {
        base.LoadMissionData();

        remainDistance =float.Parse( ExecDbQuery.GetString("H", missionName + "_remainDistance", neededDistance.ToString()));
        lastDistance = 0;
    }

    void SaveMissionData()
    {
        base.SaveMissionData();

        ExecDbQuery.InsertOrUpdateMission(missionName + "_remainDistance", remainDistance.ToString());
    }

    // Update is called once per frame
    void Update()
    {
        if (!playerScore)
            return;

        if (!dataSetted)
        {
            dataSetted = true;
            // Replaces the loaded value, so the goal is measured within this round only.
            remainDistance = neededDistance;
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
            // Example: lastDistance 0.30 and a new sum of 0.35 take remainDistance from 1.0 to
            // 0.95.
            if (playerScore.isBiDirectionalRoad && playerScore.CalculateOrginalLineNumber() <= 1.26f)
            {
                firstEnter = true;
                remainDistance -= playerScore.totalOppositeLineDistance + playerScore.oppositeLineDistance - lastDistance;
            }
            else if (!canChangeLine && firstEnter)
            {
                // Leaving the condition with canChangeLine false starts the distance over.
                remainDistance = neededDistance;
            }
            // Updated on every frame, so distance gained outside the condition is never counted
            // later.
            lastDistance = playerScore.totalOppositeLineDistance + playerScore.oppositeLineDistance;
        }
    }

    public override string GetMissionDescription()
    {
        // Values under 1 are multiplied by 1000 and paired with the first unit word: 0.5 shows as
        // 500. Larger values keep their number with the second unit word, and every '.' in the
        // result becomes '/'.
        string text = description.Replace("X", neededDistance < 1 ? (neededDistance * 1000).ToString() : neededDistance.ToString());
        text = text.Replace("Y", neededDistance < 1 ? "متر" : "کیلومتر");
        return text.Replace(".", "/");
    }

    public override string GetMissionRemainDescription()
    {
        string text;
        if (remainDistance == neededDistance)
            text = "در D در لاین مخالف رانندگی نکردی";
        else
        {
            // Distance covered so far. Example: needed 2 and remain 1.25 give 0.75, shown as "750"
            // with the first unit word.
            float value = neededDistance - remainDistance;
            text = remainDescription.Replace("X", value < 1 ? (value * 1000).ToString("F0") : value.ToString("F2").Replace(".", "/"));
            text = text.Replace("Y", value < 1 ? "متر" : "کیلومتر");
        }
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
