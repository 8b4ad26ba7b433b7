/*
 * Drives four top-bar toggle buttons, each of which opens its menu as an additive scene or closes
 * every active instance of that menu. Each handler keeps an open flag and reads its Animator's
 * state, and it acts only when the flag and the animation agree. Opening one menu first turns back
 * any other button shown as pressed, through DeselectAllTopPanel. All the click entry points share
 * one timestamp, so any click within 0.3 seconds of the last accepted one is dropped unless
 * forceCheck skips that check.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TopMenu_Buttons : MonoBehaviour
{
    //General property
    [Header("Top Panel")]
    public Animator topMenuAnim;
    public Animator leaderBoardAnim;
    public Animator missionAnim;
    public Animator profileAnim;
    public Animator settingAnim;


    public GameObject missionBox;

    /// <summary>
    /// Starts at 0, so the first click is accepted only once Time.time is past 0.3 seconds.
    /// </summary>
    private float previousClickTime;
    /// <summary>
    /// The open flags change only inside the handlers and stay as they are when the animation check
    /// fails.
    /// </summary>
    private bool isMissionMenuOpen;
    private bool isSettingMenuOpen;
    private bool isProfileMenuOpen;
    private bool isLeaderBoardMenuOpen;

    // Use this for initialization
    void Awake()
    {
        // Registers this instance so other code can reach the buttons through SharedMenuData.
        SharedMenuData.topMenu_Buttons = this;
    }

    // Menu setting ================================================

    public void ShowMenu()
    {
        // ShowMenu and HideMenu only fire the panel's active and deactive triggers. The Animator
        // controller decides the motion.
        topMenuAnim.SetTrigger("active");
    }

    public void HideMenu()
    {
        topMenuAnim.SetTrigger("deactive");
    }

    /// <summary>
    /// currentItem names the panel being opened, and that panel is left alone. Any other panel
    /// whose Animator is in Pressed, or in the NoToPress transition, is turned back. With a
    /// non-empty name, that panel's handler runs with forceCheck and closes its menu; with the
    /// empty string, only the trigger fires. The closing handlers pass the empty string, which
    /// stops a forced handler from recursing through this method again.
    /// </summary>
    private void DeselectAllTopPanel(string currentItem)
    {
        //Setting
        if (!currentItem.Equals("Setting"))
        {
            if (settingAnim.GetCurrentAnimatorStateInfo(0).IsName("Pressed")
                || settingAnim.GetAnimatorTransitionInfo(0).IsUserName("NoToPress"))
            {
                if (!currentItem.Equals(string.Empty))
                {
                    btnSetting_Click(true);
                }
                settingAnim.SetTrigger("Pressed");
            }
        }

        //profile
        if (!currentItem.Equals("Profile"))
        {
            if (profileAnim.GetCurrentAnimatorStateInfo(0).IsName("Pressed")
                || profileAnim.GetAnimatorTransitionInfo(0).IsUserName("NoToPress"))
            {
                if (!currentItem.Equals(string.Empty))
                {
                    btnProfile_Click(true);
                }
                profileAnim.SetTrigger("Pressed");
            }
        }

        //Mission
        bool isMissionMenuPressed = missionAnim.GetCurrentAnimatorStateInfo(0).IsName("Pressed");
        isMissionMenuPressed |= missionAnim.GetAnimatorTransitionInfo(0).IsUserName("NoToPress");
        if (!currentItem.Equals("Mission") && isMissionMenuPressed)
        {
            if (!currentItem.Equals(string.Empty))
            {
                btnMission_Click(true);
            }

            missionAnim.SetTrigger("Pressed");
        }

        //LeaderBoard
        bool isLeaderBoardMenuPressed = leaderBoardAnim.GetCurrentAnimatorStateInfo(0).IsName("Pressed");
        isLeaderBoardMenuPressed |= leaderBoardAnim.GetAnimatorTransitionInfo(0).IsUserName("NoToPress");
        if (!currentItem.Equals("LeaderBoard") && isLeaderBoardMenuPressed)
        {
            if (!currentItem.Equals(string.Empty))
            {
                btnLeaderBoard_Click(true);
            }

            leaderBoardAnim.SetTrigger("Pressed");
        }
    }

    // Button click events ==========================================
    public void btnMission_Click(bool forceCheck = false)
    {
        // DeselectAllTopPanel passes forceCheck so a programmatic close is never dropped by the
        // debounce. That path leaves previousClickTime unchanged.
        if (forceCheck)
        {
            MissionButtonHandler();
        }
        else if (Time.time - previousClickTime > 0.3f)
        {
            previousClickTime = Time.time;
            MissionButtonHandler();
        }
    }

    private void MissionButtonHandler()
    {
        GameManager.blockClickManager.StartBlockClick();
        GameManager.soundManager.PlayClick1();
        // The trigger is set before the state is read. The Animator applies triggers on its next
        // update, so the checks below still see the state from before this click.
        missionAnim.SetTrigger("Pressed");
        if (isMissionMenuOpen)
        {
            // Closing needs both the open flag and the Animator in Pressed or moving into it. If
            // they disagree, only the trigger above takes effect.
            if (missionAnim.GetCurrentAnimatorStateInfo(0).IsName("Pressed")
                || missionAnim.GetAnimatorTransitionInfo(0).IsUserName("NoToPress"))
            {
                DeselectAllTopPanel(string.Empty);
                // Every active MissionMenu found is closed, so more than one instance is handled.
                MissionMenu[] missionMenues = FindObjectsOfType<MissionMenu>();
                if (missionMenues != null && missionMenues.Length>0)
                {                    
                    foreach (var missionMenu in missionMenues)
                    {
                        missionMenu.CloseWindow(false);
                    }
                }
                isMissionMenuOpen = false;
            }
        }
        else
        {
            // Opening needs the Animator in Normal or moving back to it. Other pressed panels are
            // turned back before the menu scene loads additively.
            if (missionAnim.GetCurrentAnimatorStateInfo(0).IsName("Normal")
                || missionAnim.GetAnimatorTransitionInfo(0).IsUserName("PressToNo"))
            {
                DeselectAllTopPanel("Mission");
                SceneManagerPro.LoadSceneAsync("MissionMenu", LoadSceneMode.Additive);
                isMissionMenuOpen = true;
            }
        }
    }
    
    public void btnSetting_Click(bool forceCheck = false)
    {
        if (forceCheck)
        {
            SettingButtonHandler();
        }
        else if (Time.time - previousClickTime > 0.3f)
        {
            previousClickTime = Time.time;
            SettingButtonHandler();
        }
    }

    /// <summary>
    /// Same toggle pattern as MissionButtonHandler, using the setting Animator, the SettingMenu
    /// scene and CloseWindow(false).
    /// </summary>
    private void SettingButtonHandler()
    {
        GameManager.blockClickManager.StartBlockClick();
        GameManager.soundManager.PlayClick1();
        settingAnim.SetTrigger("Pressed");
        if (isSettingMenuOpen)
        {
            if (settingAnim.GetCurrentAnimatorStateInfo(0).IsName("Pressed")
                || settingAnim.GetAnimatorTransitionInfo(0).IsUserName("NoToPress"))
            {
                DeselectAllTopPanel(string.Empty);
                SettingMenu[] settingMenus = FindObjectsOfType<SettingMenu>();
                if (settingMenus != null && settingMenus.Length > 0)
                {
                    foreach (var settingMenu in settingMenus)
                    {
                        settingMenu.CloseWindow(false);
                    }
                }
                isSettingMenuOpen = false;
            }
        }
        else
        {
            if (settingAnim.GetCurrentAnimatorStateInfo(0).IsName("Normal")
                || settingAnim.GetAnimatorTransitionInfo(0).IsUserName("PressToNo"))
            {
                DeselectAllTopPanel("Setting");
                SceneManagerPro.LoadSceneAsync("SettingMenu", LoadSceneMode.Additive);
                isSettingMenuOpen = true;
            }
        }
    }

    public void btnProfile_Click(bool forceCheck = false)
    {
        if (forceCheck)
        {
            ProfileButtonHandler();
        }
        else if (Time.time - previousClickTime > 0.3f)
        {
            previousClickTime = Time.time;
            ProfileButtonHandler();
        }
    }

    private void ProfileButtonHandler()
    {
        GameManager.blockClickManager.StartBlockClick();
        GameManager.soundManager.PlayClick1();
        profileAnim.SetTrigger("Pressed");
        if (isProfileMenuOpen)
        {
            if (profileAnim.GetCurrentAnimatorStateInfo(0).IsName("Pressed")
                || profileAnim.GetAnimatorTransitionInfo(0).IsUserName("NoToPress"))
            {
                DeselectAllTopPanel(string.Empty);
                // Profile menus are closed with the parameterless CloseWindow.
                ProfileMenu[] profMenues = FindObjectsOfType<ProfileMenu>();
                if (profMenues != null && profMenues.Length > 0)
                {
                    foreach (var profMenu in profMenues)
                    {
                        profMenu.CloseWindow();
                    }
                }
                isProfileMenuOpen = false;
            }
        }
        else
        {
            if (profileAnim.GetCurrentAnimatorStateInfo(0).IsName("Normal")
                || profileAnim.GetAnimatorTransitionInfo(0).IsUserName("PressToNo"))
            {
                DeselectAllTopPanel("Profile");
                SceneManagerPro.LoadSceneAsync("ProfileMenu", LoadSceneMode.Additive);
                isProfileMenuOpen = true;
            }
        }
    }

    public void btnLeaderBoard_Click(bool forceCheck = false)
    {

        if (forceCheck)
        {
            LeaderBoardButtonHandler();
        }

        if (Time.time - previousClickTime > 0.3f)
        {
            previousClickTime = Time.time;
            LeaderBoardButtonHandler();
        }
    }

    /// <summary>
    /// Same toggle pattern, using the leaderboard Animator and the LeaderBoardMenu scene. Each
    /// instance is closed with the parameterless CloseWindow.
    /// </summary>
    private void LeaderBoardButtonHandler()
    {
        GameManager.blockClickManager.StartBlockClick();
        GameManager.soundManager.PlayClick1();
        leaderBoardAnim.SetTrigger("Pressed");
        if (isLeaderBoardMenuOpen)
        {
            if (leaderBoardAnim.GetCurrentAnimatorStateInfo(0).IsName("Pressed")
                || leaderBoardAnim.GetAnimatorTransitionInfo(0).IsUserName("NoToPress"))
            {
                DeselectAllTopPanel(string.Empty);
                LeaderBoardMenu[] leaderBoardes = FindObjectsOfType<LeaderBoardMenu>();
                if (leaderBoardes != null && leaderBoardes.Length > 0)
                {
                    foreach (var leaderBoard in leaderBoardes)
                    {
                        leaderBoard.CloseWindow();
                    }
                }
                isLeaderBoardMenuOpen = false;
            }
        }
        else
        {
            if (leaderBoardAnim.GetCurrentAnimatorStateInfo(0).IsName("Normal")
                || leaderBoardAnim.GetAnimatorTransitionInfo(0).IsUserName("PressToNo"))
            {
                DeselectAllTopPanel("LeaderBoard");
                SceneManagerPro.LoadSceneAsync("LeaderBoardMenu", LoadSceneMode.Additive);
                isLeaderBoardMenuOpen = true;
            }
        }
    }
}
