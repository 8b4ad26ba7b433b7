/*
 * Notice window that its OK button closes. The close coroutine briefly blocks clicks, sets the top
 * menu to CustomizeTopMenu, plays the click sound, and destroys the window after the closing
 * animation.
 */
using UnityEngine;
using System.Collections;

public class SuspentionBlock : BaseMenu {

	public Animator panelAnim;

    private void Start()
    {
        SetMenuName("SuspentionBlock");
    }

    public void btnOK_Click()
	{
		StartCoroutine (CloseWindowHandler());
	}

	IEnumerator CloseWindowHandler()
	{
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
		// Sets a fixed menu name instead of restoring the previous one as the other windows do.
		SharedMenuData.topMenuName = "CustomizeTopMenu";
		SharedMenuData.gameSoundController.PlayClick2 ();
		panelAnim.SetTrigger ("deactive");
		yield return new WaitForSeconds (ConstantData.MENUWINDOW_CLOSING_ANIMATION_TIME);
		Destroy (this.gameObject);
	}
}
