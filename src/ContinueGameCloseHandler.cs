/*
 * Restores normal time scale, then closes the linked menu through its CloseMenu.
 */
using UnityEngine;

public class ContinueGameCloseHandler : MonoBehaviour {

	public BaseMenu baseMenu;

    public void TimeUp()
    {
        Time.timeScale = 1;
        baseMenu.CloseMenu();
    }
}
