/*
 * Fills one row of a club list from a comma-separated record and asks ClubMenu to show that club's
 * details when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
public class ClubDataItem : MonoBehaviour
{
    public Text txtNumber;
    public Text txtClubName;
    public PersianText txtClubType;
    public Text txtUserNumber;
    public Text txtMinLevel;
    public Text txtClubLevel;

    string clubId = string.Empty;
    
    /// <summary>
    /// The record must have at least six fields in the order id, name, public flag, users, minimum
    /// level and club level, for example "12,Rockets,true,8,5,3". Fewer fields throw, and a comma
    /// inside the name shifts every later field.
    /// </summary>
    public void SetClubData(int number, string data)
    {
        string[] dataStr = data.Split(',');
        txtNumber.text = number.ToString();
        clubId = dataStr[0];
        txtClubName.text = dataStr[1];
        bool isPublic = false;
        // A flag that does not parse as a boolean leaves isPublic false, so the row shows the
        // private label.
        bool.TryParse(dataStr[2], out isPublic);
        txtClubType.SetPersianText(isPublic ? "عمومی" : "خصوصی");
        txtUserNumber.text = dataStr[3];
        txtMinLevel.text = dataStr[4];
        txtClubLevel.text = dataStr[5];
    }

    public void btnShowClubInfo_Click()
    {
        ClubMenu.instance.ShowClubInfo(clubId);
    }
}
