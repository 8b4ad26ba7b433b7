/*
 * Exposes sound calls for UI events. The mode-specific slide sounds play only when that mode's
 * unlock level in the lock manager is at or below the player's careerNumber, so locked modes slide
 * silently.
 */
using UnityEngine;

public class UISoundPlayer : MonoBehaviour
{
    public void PlayJopJop()
    {
        GameManager.soundManager.PlaySlide();
    }

    public void PlayJopJopCareer()
    {
        GameManager.soundManager.PlaySlide();
    }

    public void PlayJopJopEndless()
    {
        // The lock key names the one-way variant of the mode. With an unlock level of 5, the sound
        // plays from career number 5 onward.
        if (GameManager.lockManager.GetUnlockLevel(LockManager.LockType.gameMode, "endless oneWay") <= StaticValues.careerNumber)
            GameManager.soundManager.PlaySlide();
    }

    public void PlayJopJopTimeTrail()
    {
        if (GameManager.lockManager.GetUnlockLevel(LockManager.LockType.gameMode, "timeTrail oneWay") <= StaticValues.careerNumber)
            GameManager.soundManager.PlaySlide();
    }

    public void PlayJopJopFreeRide()
    {
        if (GameManager.lockManager.GetUnlockLevel(LockManager.LockType.gameMode, "freeRide oneWay") <= StaticValues.careerNumber)
            GameManager.soundManager.PlaySlide();
    }

    public void PlayJopJopDailyBonus()
    {
        if (GameManager.lockManager.GetUnlockLevel(LockManager.LockType.gameMode, "dailyBonus") <= StaticValues.careerNumber)
            GameManager.soundManager.PlaySlide();
    }

    public void PlayCounterTick()
    {
        GameManager.soundManager.PlayCounterTick();
    }

    public void PlayAfterCrashSound() {
        GameManager.soundManager.PlayAfterCrashResume();
    }
}
