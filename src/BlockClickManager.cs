using System.Collections;
using UnityEngine;

/// <summary>
/// Blocks taps on the menus by showing clickBlocker, a full-screen overlay. A timed block is
/// released on real time, so it also ends while the game is paused.
/// </summary>
public class BlockClickManager : MonoBehaviour
{
    public GameObject clickBlocker;

    private Coroutine releaseHandler;

    public void StartBlockClick()
    {
        clickBlocker.SetActive(true);
    }

    public void StartBlockClick_WithTime(float time)
    {
        StopRelease();
        StartBlockClick();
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
    /// Unlike StartBlockClick, it also cancels a pending timed release, so the block stays until
    /// StopBlockClick.
    /// </summary>
    public void ForceBlockClick()
    {
        StopRelease();
        StartBlockClick();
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
