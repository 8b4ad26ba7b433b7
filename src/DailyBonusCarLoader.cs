/*
 * Turns its own component off at start unless the game mode is the daily bonus.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusCarLoader : MonoBehaviour
{
    void Start()
    {
        if (StaticValues.gameMode != StaticValues.GameMode.dailyBonus)
        {
            enabled = false;
        }
    }

    void Update()
    {

    }
}
