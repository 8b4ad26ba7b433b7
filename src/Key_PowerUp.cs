/*
 * When the power-up runs, raises the stored key count by one through StaticValues.SetKeyNumber.
 */
using UnityEngine;

public class Key_PowerUp : BasePowerUp {

    public override void ExecutePowerUpTask() {
        StaticValues.SetKeyNumber(StaticValues.keyNumber + 1, false);
    }
}
