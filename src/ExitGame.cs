/*
 * Quit confirmation. Exit quits the application, while No or CloseMenu blocks input briefly, plays
 * a click, sets the top menu to MainMenu and destroys the window after its closing animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitGame : BaseMenu
{
    public Animator panelAnim;

    void Start()
    {
        SetMenuName("ExitGameMenu");
    }

    public void Exit()
    {
        // Input is blocked for 0.2 s before quitting so no other button reacts to the same tap.
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        GameManager.soundManager.PlayClick1();
        Application.Quit();
    }

	public override void CloseMenu()
	{
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        GameManager.soundManager.PlayClick1();
        SharedMenuData.topMenuName = "MainMenu";
		StartCoroutine(CloseWindowHandler());
	}


    IEnumerator CloseWindowHandler()
    {
        panelAnim.SetTrigger("deactive");
        yield return new WaitForSeconds(ConstantData.MENUWINDOW_CLOSING_ANIMATION_TIME);
        Destroy(gameObject);
    }

    public void btnNo_Click()
    {
        CloseMenu();
    }
}
