/*
 * Notice window that, on OK, plays a click and the deactive animation, then after a realtime wait
 * deactivates the panel's object instead of destroying anything; it registers no menu name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GraphicLevelNotifWindow : MonoBehaviour {

	public Animator panelAnim;

    public void btnOK_Click()
    {
        CloseWindow();
    }

    public void CloseWindow()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        StartCoroutine(CloseWindowHandler());
    }

    IEnumerator CloseWindowHandler()
    {
        SharedMenuData.gameSoundController.PlayClick1();
        panelAnim.SetTrigger("deactive");
        yield return new WaitForSecondsRealtime(ConstantData.MENUWINDOW_CLOSING_ANIMATION_TIME);
        panelAnim.gameObject.SetActive(false);
    }
}
