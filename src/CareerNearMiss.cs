/*
 * Tracks a goal of a number of near misses within the time limit. Each frame it subtracts the near
 * misses added since the previous frame from the remaining count. Once none remain it sets a
 * completed state, which the following frame saves through SetCareerCompleted.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class CareerNearMiss : CareerBase {
    [Header("▼ Mission Property")]   
    public ObscuredFloat neededNearMiss;

    [HideInInspector]
    ObscuredFloat remainNearMiss;
    /// <summary>
    /// The near miss count seen last frame, so only new near misses are subtracted. ReloadData
    /// resets it together with the remaining count.
    /// </summary>
    ObscuredFloat lastNearMiss = 0;
    // Use this for initialization
    void Start () {
        base.Start ();
        careerName += "_NearMissCount";
        progressType = CareerProgressType.text;
        careerDescription = "در X ثانیه Y حرکت مویی انجام بده";
        careerDescription = careerDescription.Replace("X", careerTime.ToString()).Replace("Y", neededNearMiss.ToString());

        LoadCareerData();
    }
  
    protected override void LoadCareerData() {
        base.LoadCareerData();
        remainNearMiss = neededNearMiss;
    }

    public override void ReloadData() {
        base.ReloadData();
        remainNearMiss = neededNearMiss;
        lastNearMiss = 0;
    }
    // Update is called once per frame
    public override void Update () {
        base.Update();
        if (playerScore == null || timeUp) {
            return;
        }
        if (careerState != CareerState.notCompleted) {
            if (!careerSaved) {
                SetCareerCompleted();
            }
            return;
        }

        // For example, with bonusTime 15, 20 seconds left when the count hits zero gives
        // completedWithBonus, while 10 seconds left gives completed.
        if (remainNearMiss <= 0) {
            if (remainTime >= bonusTime) {
                careerState = CareerState.completedWithBonus;
            }
            else {
                careerState = CareerState.completed;
            }
        }
        else {
            // Subtracts only the growth since last frame, e.g. remaining 4 with counts going from
            // 6 to 8 leaves 2.
            remainNearMiss = remainNearMiss - (playerScore.nearMissCount - lastNearMiss);
            lastNearMiss = playerScore.nearMissCount;
        }
    }

    public override float GetNeededValue() {
        return neededNearMiss;
    }

    public override float GetRemainValue() {
        return remainNearMiss;
    }

    public override string GetRemainDescription() {
        return "تعداد حرکت مویی باقی مانده";
    }
}
