/*
 * Shows the coin counts and the player's level with an XP bar, and opens the store. Awake
 * registers the instance in SharedMenuData.topMenu, so other screens can call SetMenu after
 * balances or XP change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TopMenu : BaseMenu
{
    //General property
    [Header("Top Panel")]
    public Animator topMenuAnim;

    [Space(10)]
    //Level bar property
    public Text txtLevelNumber;
    public RectTransform levelBarBG;
    public RectTransform levelBar;

    [Space(10)]
    //Star &&coins
    public Text txtSilverCoinNumber;
    public Text txtGoldCoinNumber;


    // Use this for initialization
    void Awake()
    {
        SharedMenuData.topMenu = this;
    }

    void Start()
    {
        SetMenu();
    }


    public void SetMenu()
    {
        txtSilverCoinNumber.text = StaticValues.silverCoinNo.ToString("N0");
        txtGoldCoinNumber.text = StaticValues.goldCoinNo.ToString("N0");
        txtLevelNumber.text = StaticValues.level.ToString() + "  ﺢﻄﺳ";
        // The bar fill is xp divided by level × 1000, and 35 units always show. Level 2 with 500
        // xp on a background 235 wide gives 35 + 0.25 × 200 = 85.
        float levPower = (int)StaticValues.xp / (((int)StaticValues.level) * 1000f);
        float barWidth = 35 + levPower * (levelBarBG.sizeDelta.x - 35f);
        levelBar.sizeDelta = new Vector2(barWidth, levelBar.sizeDelta.y);
    }

    public void ShowMenu()
    {

        topMenuAnim.SetTrigger("active");
    }

    public void HideMenu()
    {
        topMenuAnim.SetTrigger("deactive");
    }

    // Button click events =======================================  
    public void btnStore_Click()
    {
        // Clicks are blocked before the store scene loads on top of the current one.
        GameManager.blockClickManager.StartBlockClick();
        GameManager.soundManager.PlayClick1();
        SceneManagerPro.LoadSceneAsync("StoreMenu", UnityEngine.SceneManagement.LoadSceneMode.Additive);
    }

}
