/*
 * Tracks a goal of driving a distance in kilometres within the time limit, with optional extra
 * check points that each add time. When the player score appears, it places a final check point at
 * the full distance and evenly spaced extra ones before it, in metres along z. Each frame it
 * subtracts the distance driven since the last frame from the remaining distance, and sets the
 * result once nothing remains.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class CareerDistance : CareerBase {
    [Header("▼ Mission Property")]
    public ObscuredFloat neededDistance;
    [HideInInspector]
    public ObscuredFloat remainDistance;
    [Header("▼ Extra CheckPoint")]
    public ObscuredInt extraCheckPointNumber;
    public ObscuredFloat checkPointTime;

    /// <summary>
    /// The playerScore.totalDistance seen last frame, so only the increase is subtracted.
    /// ReloadData sets it back to zero.
    /// </summary>
    ObscuredFloat lastDistance = 0;
    // Use this for initialization
    void Start() {
        base.Start();
        careerName += "_DriveDistanceWithTime";
        progressType = CareerProgressType.progressBar;
        if (extraCheckPointNumber > 0) {
            careerDescription = "در زمان مشخص به خط پایان برس";
        }
        else {
            careerDescription = "در X ثانیه Y کیلومتر رانندگی کن";
            // Replacing dots with slashes changes how the decimal point appears, e.g. 1.5 shows as
            // "1/5".
            careerDescription = careerDescription.Replace("X", careerTime.ToString()).Replace("Y",
                neededDistance.ToString()).Replace(".", "/");

        }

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

    public override void ExecutePlayerScoreFound() {
        // For example, 3 km with 2 extras gives 1 km spacing: extras at z 1000 and 2000, and the
        // final check point at 3000.
        CareerManager.instance.CreateCheckPoint(true, (float)neededDistance * 1000);
        float cpDistance = (float)neededDistance / ((int)(extraCheckPointNumber + 1));
        for (int i = 0; i < extraCheckPointNumber; i++) {
            CareerManager.instance.CreateCheckPoint(false, (i + 1) * cpDistance * 1000);
        }
    }

    public override void ExecuteCheckPointTask() {
        base.ExecuteCheckPointTask();
        // Each extra check point adds checkPointTime seconds and may raise maxCareerTime.
        remainTime += checkPointTime;
        if (remainTime > maxCareerTime) {
            maxCareerTime = remainTime;
        }
        IngameMenu.instance.ShowCheckPointAddedTime(checkPointTime);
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
            remainDistance = remainDistance - (playerScore.totalDistance - lastDistance);
            lastDistance = playerScore.totalDistance;
        }
    }

    public override float GetNeededValue() {
        return neededDistance * 1000;
    }

    public override float GetRemainValue() {
        // Clamped at zero, since the last frame's subtraction can overshoot below it.
        return (remainDistance < 0 ? 0 : remainDistance) * 1000;
    }

    public override int GetCheckPointNumber() {
        return extraCheckPointNumber;
    }
}
