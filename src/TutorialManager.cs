using UnityEngine;

/// <summary>
/// Tracks whether a menu tutorial is running; while one is, menus refuse to close on Escape. The
/// only tutorial in the game is the first race (InGameTutorial), so no menu tutorial follows it.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public bool isTutorialActived;

    /// <summary>
    /// Called after a won career race; there is no further tutorial to start.
    /// </summary>
    public void CheckForNextTutorial()
    {
    }
}
