/*
 * Builds the lock lookup key from the given mode and this object's direction, e.g. career with
 * twoWay gives "career twoWay", then hands it to CheckItemLockState.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class GameModeLockController : ItemLockController
{
    [Space(5)]
    public StaticValues.GameMode gameMode;

    public StaticValues.GameModeDirection direction;

    public override void CheckGameModeLockState(StaticValues.GameMode gameMode)
    {
        this.gameMode = gameMode;

        CheckItemLockState(gameMode.ToString() + " " + direction.ToString());
    }
}
