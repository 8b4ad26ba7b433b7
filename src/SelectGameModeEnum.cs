/*
 * Holds the mode and direction a selection button passes to handlers.
 */
using UnityEngine;

public class SelectGameModeEnum : MonoBehaviour
{
    public StaticValues.GameMode gameMode;
    public StaticValues.GameModeDirection gameModeDirection;
}
