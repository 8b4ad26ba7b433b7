/*
 * Fills a Unity club panel from one server string. The part before '#' holds nine comma-separated
 * club fields, which are parsed into the nested MyClubData; the part after goes with the admin id
 * to the member board. The labels, logo sprite and club type text are then refreshed from the
 * stored data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class MyClubPanel : MonoBehaviour {
	public Image imgClubLogo;
	public Text txtClubName,txtClubId;
	public PersianText txtClubType;
	public Text txtUserNumber,txtMinLevel,txtClubLevel;
	public ClubMemberBoard boardController;

	/// <summary>
	/// Holds clubId "NONE" until a well-formed record is parsed; a malformed record keeps whatever
	/// values were stored before.
	/// </summary>
	public MyClubData clubData = new MyClubData();

	public class MyClubData{
		public string clubId = "NONE";
		public string adminId;
        public string clubName;
		public string clubDescription;
        public int clubLogoId;
        public int minLevel;
        public int clubLevel;
        public bool isPublic;
        public int userNumber;
	}


    public void SetMyClubData(string data)
    {
        string[] totalData = data.Split('#');
        // Input without exactly one '#' is ignored, leaving the panel unchanged.
        if(totalData != null && totalData.Length ==2)
        {
        	string[] clubInfo = totalData[0].Split(',');
        	if(clubInfo!= null && clubInfo.Length == 9){
	        	clubData.clubId = clubInfo[0];
	        	clubData.adminId = clubInfo[1];
	        	clubData.clubName = clubInfo[2];
	        	clubData.clubDescription = clubInfo[3];
	            int logoId = 0;
	            int.TryParse(clubInfo[4], out logoId);
	        	clubData.clubLogoId = logoId;
	            // logoId is reused as scratch space; a failed TryParse writes 0, so a bad field
	            // becomes 0 rather than the previous value.
	            int.TryParse(clubInfo[5], out logoId);
	        	clubData.minLevel = logoId;
	            int.TryParse(clubInfo[6], out logoId);
	        	clubData.clubLevel = logoId;
	            bool isPublic = false;
	            bool.TryParse(clubInfo[7], out isPublic);
	        	clubData.isPublic = isPublic;
	            int userNumber = 1;
	            int.TryParse(clubInfo[8], out userNumber);
	        	clubData.userNumber = userNumber;
	    	}

            // Runs even when the nine-field check fails, so the labels then show whatever clubData
            // already held.
            txtClubId.text = clubData.clubId;
            txtClubName.text = clubData.clubName;
            // For example, logo id 7 looks up the sprite named "PROFILE PICS_7"; with no match (a club made
            // with no logo picked has id 0) the logo is left empty.
            string clubLogoName = "PROFILE PICS_"+clubData.clubLogoId;
            imgClubLogo.sprite = SharedMenuData.rm.profilePictures.Where(s => s.name == clubLogoName).FirstOrDefault()?.GetAsset<Sprite>();
            txtMinLevel.text = clubData.minLevel.ToString();
            txtClubLevel.text = clubData.clubLevel.ToString();
            txtClubType.SetPersianText(clubData.isPublic ? "عمومی" : "خصوصی");
            // Shown against a fixed limit of 20, for example "5/20".
            txtUserNumber.text = clubData.userNumber + "/20";
            boardController.AddItems(totalData[1],clubData.adminId);
        }

    }
	// Use this for initialization
	void Start () {
    }

    // Update is called once per frame
    void Update () {
	
	}
}
