/*
 * Drives the club screen: a row of tab items switches which club panel is shown and which tab
 * border is highlighted. On Start it asks the server for the player's club; a reply other than
 * "NONE" is a club id, whose details then fill the shared MyClubPanel. ShowClubInfo reuses that
 * same panel to show another club under the clubInfo tab. When the club is the player's own, it
 * hides the clubInfo tab instead. The back button swaps this scene for the game mode menu.
 */
using UnityEngine;

public class ClubMenu : MonoBehaviour {
    
    public static ClubMenu instance;

    [Header("▼ Club Panels")]
    public GameObject createClubPanel;
    public GameObject searchClubPanel;

    [Space(5f)]
    public MyClubPanel myClubScript;
    public GameObject myClubPanel;
    public GameObject chatPanel;

    [Header("▼ Club Items")]
    public ClubItemBoard itemBoard;
    public GameObject searchClubItem;
    public GameObject searchClubItemBorder;

    [Space(5f)]
    public GameObject clubInfoItem;
    public GameObject clubInfoItemBorder;

    [Space(5f)]
    public GameObject createClubItem;
    public GameObject createClubItemBorder;

    [Space(5f)]
    public GameObject myClubItem;
    public GameObject myClubItemBorder;

    [Space(5f)]
    public GameObject chatItem;
    public GameObject chatItemBorder;

    /// <summary>
    /// Serialized, so it starts at whatever the Inspector holds, or searchClub (0) by default; a
    /// click on the tab already selected is ignored.
    /// </summary>
    public ClubItem selectedItem;

    /// <summary>
    /// The integer order matters: btnClubItem_Click casts its int argument to this enum, so
    /// searchClub is 0, clubInfo 1, createClub 2, myClub 3 and chat 4.
    /// </summary>
    public enum ClubItem
    {
        searchClub,
        clubInfo,
        createClub,
        myClub,
        chat
    }

	// Use this for initialization
	void Start () {
        instance = this;
        // The player's club, if any, fills the myClub panel.
        GameManager.internetTaskExecuter.ClubLogin<string>(response =>
        {
            if (response.Successful && !response.Body.Equals("NONE"))
            {
                GameManager.internetTaskExecuter.GetClubInfo<string>(response.Body, info =>
                {
                    if (info.Successful)
                    {
                        myClubScript.SetMyClubData(info.Body);
                    }
                });
            }
        });
    }
	
    /// <summary>
    /// Every panel is hidden first, so at most one is visible; myClub and clubInfo share
    /// myClubPanel and differ only in the data loaded into it.
    /// </summary>
    private void ActiveSelectedClubPanel(ClubItem selectedItem)
    {
        createClubPanel.SetActive(false);
        searchClubPanel.SetActive(false);
        myClubPanel.SetActive(false);
        chatPanel.SetActive(false);

        if (selectedItem == ClubItem.createClub)
            createClubPanel.SetActive(true);
        else if (selectedItem == ClubItem.searchClub)
            searchClubPanel.SetActive(true);
        else if (selectedItem == ClubItem.myClub || selectedItem == ClubItem.clubInfo)
            myClubPanel.SetActive(true);
        else if (selectedItem == ClubItem.chat)
            chatPanel.SetActive(true);

    }
    /// <summary>
    /// Unlike the panels, each tab has its own border, so clubInfo and myClub highlight separately.
    /// </summary>
    private void ActiveSelectedClubItem(ClubItem selectedItem)
    {
        createClubItemBorder.SetActive(false);
        searchClubItemBorder.SetActive(false);
        myClubItemBorder.SetActive(false);
        chatItemBorder.SetActive(false);
        clubInfoItemBorder.SetActive(false);

        if (selectedItem == ClubItem.createClub)
            createClubItemBorder.SetActive(true);
        else if (selectedItem == ClubItem.searchClub)
            searchClubItemBorder.SetActive(true);
        else if (selectedItem == ClubItem.myClub)
            myClubItemBorder.SetActive(true);
        else if (selectedItem == ClubItem.chat)
            chatItemBorder.SetActive(true);
        else if (selectedItem == ClubItem.clubInfo)
            clubInfoItemBorder.SetActive(true);
    }
    /// <summary>
    /// itemNumber follows the ClubItem order; for example 4 selects chat, showing chatPanel and
    /// chatItemBorder.
    /// </summary>
    public void btnClubItem_Click(int itemNumber)
    {
        if ((int)selectedItem == itemNumber)
            return;

        GameManager.soundManager.PlayClick2();

        selectedItem = (ClubItem)itemNumber;

        ActiveSelectedClubPanel(selectedItem);
        ActiveSelectedClubItem(selectedItem);
    }
    public void btnBack_Click()
    {
        // The menu scene is loaded additively before this scene is unloaded.
        SceneManagerPro.LoadSceneAsync("SelectGameModeMenu", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        SceneManagerPro.UnloadScene("ClubMenu");
    }
    /// <summary>
    /// For the player's own club (one that is not "NONE") only the clubInfo tab is hidden.
    /// Otherwise the tab is shown and selected, and the club's details overwrite myClubScript's
    /// data. They are fetched even when clubInfo was already selected, because only the tab switch
    /// returns early.
    /// </summary>
    public void ShowClubInfo(string clubId)
    {
        if (!myClubScript.clubData.clubId.Equals("NONE") && myClubScript.clubData.clubId.Equals(clubId))
        {
            clubInfoItem.SetActive(false);
            itemBoard.RefreshItems();
        }
        else
        {
            clubInfoItem.SetActive(true);
            itemBoard.RefreshItems();
            btnClubItem_Click((int)ClubItem.clubInfo);
            GameManager.internetTaskExecuter.GetClubInfo<string>(clubId, response =>
            {
                if (response.Successful)
                {
                    myClubScript.SetMyClubData(response.Body);
                }
            });
        }
    }
}
