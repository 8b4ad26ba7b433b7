/*
 * Tracks a goal of driving a distance in kilometres on the opposite lane within the time limit. It
 * follows the sum of the player's total and current opposite-lane distances. Each frame it
 * subtracts that sum's increase from the remaining distance, and sets a completed state once
 * nothing remains.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class CareerOppositeLine : CareerBase {
    [Header("▼ Mission Property")]
    public ObscuredFloat neededDistance;
    [HideInInspector]
    ObscuredFloat remainDistance;
    /// <summary>
    /// The sum of both opposite-lane distances seen last frame; only its growth counts.
    /// </summary>
    ObscuredFloat lastDistance = 0;
    // Use this for initialization
    void Start() {
        base.Start();
        careerName += "_DriveInOppositeLine";
        progressType = CareerProgressType.text;
        careerDescription = "در X ثانیه Y کیلومتر در مسیر مخالف رانندگی کن";
        careerDescription = careerDescription.Replace("X", careerTime.ToString()).Replace("Y", neededDistance.ToString()).Replace(".", "/");
        LoadCareerData();
    }

    protected override void LoadCareerData() {
        base.LoadCareerData();
        remainDistance = neededDistance;
    }

    public override void ReloadData() {
        base.ReloadData();
        remainDistance = neededDistance;
        lastDistance = 0;
    }

    public override void Update() {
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

        if (remainDistance <= 0) {
            if (remainTime >= bonusTime) {
                careerState = CareerState.completedWithBonus;
            }
            else {
                careerState = CareerState.completed;
            }
        }
        else {
            // Adding the current stretch to the total counts distance still being driven. For
            // example, total 0.4 and current 0.1 against 0.3 seen before subtracts 0.2.
            remainDistance = remainDistance - (playerScore.totalOppositeLineDistance + playerScore.oppositeLineDistance - lastDistance);
            lastDistance = playerScore.totalOppositeLineDistance + playerScore.oppositeLineDistance;
        }
    }

    public override float GetNeededValue() {
        return neededDistance * 1000;
    }

    public override float GetRemainValue() {
        return remainDistance * 1000;
    }

    public override string GetRemainDescription() {
        return "مسافت باقی مانده در لاین مخالف";
    }
}
