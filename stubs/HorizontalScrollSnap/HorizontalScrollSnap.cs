// Stand-in for HorizontalScrollSnap (Unity UI Extensions, as modified for the game; global
// namespace): a horizontal scroll view that snaps to one screen (item) at a time.
// This is a stand-in: nothing scrolls; selectedIndex follows SetTarget at once. StartingScreen is
// one-based (screen 1 is selectedIndex 0), as the game's callers count it.
using UnityEngine;

public class HorizontalScrollSnap : MonoBehaviour
{
    public int StartingScreen = 1;
    public int Screens;
    public bool inited;

    public int selectedIndex { get; set; }

    void Start()
    {
        if (!inited)
        {
            StartExecute();
        }
    }

    // Sets up the snap on its starting screen.
    public void StartExecute()
    {
        selectedIndex = ClampScreen(StartingScreen - 1);
        inited = true;
    }

    // A swipe to that screen.
    public void SetTarget(int index)
    {
        selectedIndex = ClampScreen(index);
    }

    private int ClampScreen(int index)
    {
        if (Screens > 0 && index > Screens - 1)
        {
            index = Screens - 1;
        }
        if (index < 0)
        {
            index = 0;
        }
        return index;
    }
}
