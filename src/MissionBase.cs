using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Base of the missions; a mission pack is one object holding three of them, which MissionManager
/// loads. missionName starts as the pack's name and each mission adds its own suffix, so each keeps
/// its own keys in table H. Completion is kept there too, under missionName + "_completed", so it
/// lasts across restarts until the next pack erases the table.
/// </summary>
public class MissionBase : MonoBehaviour
{
    [HideInInspector]
    public MissionType missionType;
    public SkipType skipType;
    public ObscuredInt skipPrice;

    protected string missionName;
    protected PlayerScore playerScore;
    protected IngameMenu ingameMenuHandler;
    /// <summary>
    /// Set by the per-round missions on the first frame of a round.
    /// </summary>
    protected bool dataSetted;
    protected bool completed;
    /// <summary>
    /// Set once the mission has saved this round, so it saves only once.
    /// </summary>
    protected bool missionSaved;
    protected bool playerScoreFounded;

    /// <summary>
    /// Subclasses add their suffix to missionName and then load their data.
    /// </summary>
    protected virtual void Start()
    {
        missionName = name;
    }

    /// <summary>
    /// A mission completed before is already saved, so it is not saved or shown again.
    /// </summary>
    public virtual void LoadMissionData()
    {
        completed = bool.Parse(ExecDbQuery.GetString("H", missionName + "_completed", false.ToString()));
        missionSaved = completed;
    }

    public virtual void SaveMissionData()
    {
        ExecDbQuery.InsertOrUpdateMission(missionName + "_completed", completed.ToString());
    }

    /// <summary>
    /// Saves the completion and shows it, then shows the pack as completed if this was its last
    /// mission.
    /// </summary>
    public void SetMissionCompleted()
    {
        completed = true;
        missionSaved = true;
        SaveMissionData();
        GameManager.windowManager.ShowMission(GetMissionDescription());
        GameManager.missionManager.CheckForDisplayMissionPackComplete();
    }

    public bool IsMissionCompleted()
    {
        return completed;
    }

    /// <summary>
    /// Pays skipPrice in silver or gold coins; false when the player has too few.
    /// </summary>
    public bool SkipMission()
    {
        PurchaseManager.BuyType buyType = skipType == SkipType.SilverCoin ? PurchaseManager.BuyType.silverCoin : PurchaseManager.BuyType.goldCoin;
        if (PurchaseManager.SkipMission(skipPrice, buyType))
        {
            SetMissionCompleted();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Called by the loading scene before each round: clears the round's flags and loads the
    /// mission's data again.
    /// </summary>
    public void ReloadMission()
    {
        dataSetted = false;
        missionSaved = false;
        playerScoreFounded = false;
        LoadMissionData();
    }

    /// <summary>
    /// Called when a round is left from the pause menu. Only the partial-save missions override
    /// SaveMissionData, so only their progress is saved.
    /// </summary>
    public void ForceSavePartialData()
    {
        SaveMissionData();
    }

    public void SetPlayerScore(PlayerScore playerScore)
    {
        this.playerScore = playerScore;
        playerScoreFounded = true;
    }

    public void SetIngameMenuHandler(IngameMenu ingameMenuHandler)
    {
        this.ingameMenuHandler = ingameMenuHandler;
    }

    public virtual string GetMissionDescription()
    {
        return string.Empty;
    }

    public virtual string GetMissionRemainDescription()
    {
        return string.Empty;
    }

    public virtual ObscuredFloat GetMissionNeededValue()
    {
        return 0f;
    }

    public virtual ObscuredFloat GetMissionRemainValue()
    {
        return 0f;
    }

    /// <summary>
    /// The same values in the same order as CareerBase.CareerType; MissionMenu's icons are indexed
    /// by it.
    /// </summary>
    public enum MissionType
    {
        score, distance, near_miss, upgrade_car, customize_car, spend_coin, time, oppositeLine, driveInFixLine, nitro, doubleNearMiss, highSpeed, playInMode, spend_key
    }

    public enum SkipType
    {
        SilverCoin, GoldCoin
    }
}
