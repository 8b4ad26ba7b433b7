using System.Collections;
using UnityEngine;

/// <summary>
/// Blocks taps on the menus by showing clickBlocker, a full-screen overlay. A timed block is
/// released on real time, so it also ends while the game is paused.
/// </summary>
public class BlockClickManager : MonoBehaviour
{
    public GameObject clickBlocker;

    /// <summary>
    /// How long a block without a time lasts at most: the menu that comes next releases it
    /// sooner (SetMenuName, StopBlockClick), but closing a top panel brings no new menu.
    /// </summary>
    private const float maxBlockTime = 1f;

    private Coroutine releaseHandler;

    public void StartBlockClick()
    {
        StartBlockClick_WithTime(maxBlockTime);
    }

    public void StartBlockClick_WithTime(float time)
    {
        StopRelease();
        clickBlocker.SetActive(true);
        releaseHandler = StartCoroutine(ReleaseHandler(time));
    }

    IEnumerator ReleaseHandler(float time)
    {
        yield return new WaitForSecondsRealtime(time);
        releaseHandler = null;
        clickBlocker.SetActive(false);
    }

    public void StopBlockClick()
    {
        StopRelease();
        clickBlocker.SetActive(false);
    }

    /// <summary>
    /// Unlike StartBlockClick, it has no time limit: the block stays until StopBlockClick.
    /// </summary>
    public void ForceBlockClick()
    {
        StopRelease();
        clickBlocker.SetActive(true);
    }

    private void StopRelease()
    {
        if (releaseHandler != null)
        {
            StopCoroutine(releaseHandler);
            releaseHandler = null;
        }
    }
}
