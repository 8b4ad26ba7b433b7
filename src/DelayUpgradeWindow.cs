/*
 * Window for an upgrade still waiting on its timer. It shows the whole minutes left and the cost
 * to finish now, and refreshes the cost each second. Both actions forward to the selected upgrade
 * item and then close: the window plays its deactive animation and destroys itself.
 */
using UnityEngine;
using System.Collections;
using MaterialUI;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class DelayUpgradeWindow : BaseMenu {
    public Animator panelAnim;
    public PersianText timeToUpTXT;
    public Text cost;
    float lastCheckTime = -1;
    void Awake () {
        System.DateTime upDateTime = System.DateTime.Parse(SharedMenuData.rm.selectedUpgradeItem.upgradeScript.upTime);
        // The int cast truncates, so 90 seconds left shows as 1 minute.
        System.TimeSpan timeToUp = upDateTime - UnbiasedTime.Instance.Now();
        timeToUpTXT.SetPersianText((int)timeToUp.TotalMinutes + "  دقیقه صبر کن");
        cost.text = "X" + GameManager.resourceManager.selectedUpgradeItem.GetUpgradeNowCost();

	}

	void Start () {
        SetMenuName("DelayUpgradeWindow", false);
    }
    void Update()
    {
        if (Time.time - lastCheckTime > 1)
        {
            cost.text = "X" + GameManager.resourceManager.selectedUpgradeItem.GetUpgradeNowCost();

            lastCheckTime = Time.time;
        }
    }

    public void ShorterTime()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        SharedMenuData.rm.selectedUpgradeItem.ShorterTimeBtn_Clicked();
        CloseWindow();
    }
    public void UpgradeNow()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        SharedMenuData.rm.selectedUpgradeItem.UpgradeNowBtn_Cliced();
        CloseWindow();
    }

    public override void CloseMenu()
    {
        // Restores the shared top menu name before the window closes.
        SharedMenuData.topMenuName = "UpgradeMenu";
        StartCoroutine(CloseWindowHandler());
    }
    public void CloseWindow()
    {
        CloseMenu();
    }

    IEnumerator CloseWindowHandler()
    {
        // Blocks clicks for 0.2 seconds while the window animates out.
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);

        GameManager.soundManager.PlayClick1();
        panelAnim.SetTrigger("deactive");
        yield return new WaitForSeconds(ConstantData.MENUWINDOW_CLOSING_ANIMATION_TIME);
        Destroy(gameObject);
    }
}
