/*
 * Tracks a combo goal within the time limit. Each frame after the base timer update, it recomputes
 * the remaining count from the player's current combo count. Once that count reaches zero it sets
 * a completed state, and the next frame saves it through SetCareerCompleted.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class CareerComboCount : CareerBase {
    [Header("▼ Mission Property")]
    public ObscuredFloat neededCombo;
    [HideInInspector]
    ObscuredFloat remainCombo;

    // Use this for initialization
    void Start() {
        // Base Start names the career before the suffix is appended, and LoadCareerData then uses
        // the full name for its keys.
        base.Start();
        careerName += "_ComboCount";
        progressType = CareerProgressType.text;
        careerDescription = "در X ثانیه Y حرکت مویی مداوم انجام بده";
        careerDescription = careerDescription.Replace("X", careerTime.ToString()).Replace("Y", neededCombo.ToString());

        LoadCareerData();
    }

    /// <summary>
    /// Loads the base data, then sets the remaining count.
    /// </summary>
    protected override void LoadCareerData() {
        base.LoadCareerData();
        remainCombo = neededCombo;
    }

    public override void ReloadData() {
        base.ReloadData();
        remainCombo = neededCombo;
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

        // The bonus needs at least bonusTime seconds left, e.g. bonusTime 20 with 25 seconds left
        // gives completedWithBonus.
        if (remainCombo <= 0) {
            if (remainTime >= bonusTime) {
                careerState = CareerState.completedWithBonus;
            }
            else {
                careerState = CareerState.completed;
            }
        }
        else {
            // Taken from comboCount every frame rather than accumulated, e.g. needed 5 with a
            // comboCount of 3 leaves 2.
            remainCombo = neededCombo - playerScore.comboCount;
        }
    }

    public override float GetNeededValue() {
        return neededCombo;
    }

    public override float GetRemainValue() {
        return remainCombo;
    }

    public override string GetRemainDescription() {
        return "تعداد حرکت مویی مداوم باقی مانده";
    }
}
