/*
 * Shows one club member row and picks its controls by comparing three ids: the logged-in user, the
 * club admin and this member.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class ClubMemberItem : MonoBehaviour {

    private string adminId;
    private string userId;
    public Text txtNumber;
    public Text txtUserName;
    public Text txtUserLevel;

    [Header("UserMode Params")]
    public GameObject userModeObject;
    public PersianText txtUserType;

    [Header("AdminMode Params")]
    public GameObject adminModeObject;

    /// <summary>
    /// data is "id,name,level" split on commas. When the viewer is the admin, the admin's own row
    /// gets the user-mode view with the admin label, and every other row gets the admin-mode
    /// controls. Any other viewer sees only user mode, with the admin label on the admin's row and
    /// the user label on the rest.
    /// </summary>
    public void SetMemberData(int number, string data, string adminId)
    {
        string[] userInfo = data.Split(',');
        this.adminId = adminId;
        userId = userInfo[0];
        txtNumber.text = number.ToString();
        txtUserName.text = userInfo[1];
        txtUserLevel.text = userInfo[2];

        if (StaticValues.userId.Equals(adminId))
        {
            if (userInfo[0].Equals(adminId))
            {
                userModeObject.SetActive(true);
                adminModeObject.SetActive(false);
                txtUserType.SetPersianText("مدیر");
            }
            else
            {
                userModeObject.SetActive(false);
                adminModeObject.SetActive(true);
            }
        }
        else
        {
            userModeObject.SetActive(true);
            adminModeObject.SetActive(false);
            if (userInfo[0].Equals(adminId))
                txtUserType.SetPersianText("مدیر");
            else
                txtUserType.SetPersianText("کاربر");
        }

    }

	
	
	
}
