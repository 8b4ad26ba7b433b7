using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the leaderboard, also used for the player's own row under it. The server sends
/// every row, the top rows and the player's row alike, as "rank,userName,record".
/// </summary>
public class LeaderBoardItem : BaseBoardItem
{
    public Text txtNumber;
    public Text txtUserName;
    public Text txtRecord;

    /// <summary>
    /// number is the row's place in the list, which is shown as its rank.
    /// </summary>
    public void SetItem(int number, string row)
    {
        string[] fields = row.Split(',');
        txtNumber.text = number.ToString();
        txtUserName.text = fields[1];
        txtRecord.text = fields[2];
    }

    public void SetPlayerItem(string row)
    {
        string[] fields = row.Split(',');
        txtNumber.text = fields[0];
        txtUserName.text = fields[1];
        txtRecord.text = fields[2];
    }

    /// <summary>
    /// The player's row when there is no record: no rank and no record.
    /// </summary>
    public void SetDefaultData()
    {
        txtNumber.text = "-";
        txtUserName.text = StaticValues.username;
        txtRecord.text = "-";
    }
}
