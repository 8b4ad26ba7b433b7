/*
 * Tracks a goal of reaching a speed within the time limit. Each frame it recomputes the shortfall
 * from the drivetrain's current speed multiplied by 3.6. Once the shortfall reaches zero it sets a
 * completed state, which the next frame saves. It sets no description text of its own.
 */
using UnityEngine;

public class CareerReachSpeed : CareerBase {
    [Header("▼ Mission Property")]
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat neededSpeed;
    [HideInInspector]
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat remainSpeed;

    // Use this for initialization
    void Start() {
        base.Start();
        careerName += "_ReachSpeed";
        progressType = CareerProgressType.text;

        LoadCareerData();
    }

    protected override void LoadCareerData() {
        base.LoadCareerData();
        remainSpeed = neededSpeed;
    }

    public override void ReloadData() {
        base.ReloadData();
        remainSpeed = neededSpeed;
    }
    // Update is called once per frame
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

        // Bonus if at least bonusTime seconds remain when the speed is reached.
        if (remainSpeed <= 0) {
            if (remainTime >= bonusTime) {
                careerState = CareerState.completedWithBonus;
            }
            else {
                careerState = CareerState.completed;
            }
        }
        else if (playerScore.driveTrain != null) {
            // Recomputed rather than accumulated, e.g. needed 100 with GetSpeed 25 gives 100 - 90
            // = 10.
            remainSpeed = (float)neededSpeed - playerScore.driveTrain.GetSpeed() * 3.6f;
        }
    }

    public override float GetNeededValue() {
        return neededSpeed;
    }

    public override float GetRemainValue() {
        return remainSpeed;
    }

    public override string GetRemainDescription() {
        return "سرعت باقی مانده";
    }
}
