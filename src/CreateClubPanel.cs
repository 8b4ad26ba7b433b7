/*
 * Form for founding a club. The join-type buttons track public or private, the level buttons step
 * a numeric minimum level, and the logo pack supplies a picture name. The name field is filtered
 * to allowed characters as it changes. Creating charges through PurchaseManager.CreateClub; on
 * success it sends the fields as CreateClubData, otherwise it spawns a no-coin window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

public class CreateClubPanel : MonoBehaviour
{
	public InputField txtClubName;
	public InputField txtDescription;

	[Header("Min Level Params")]
	public InputField txtMinLevel;
	public Button btnLevelDown;
	public GameObject levelDownDeactiver;

	[Header("Join Type Params")]
	public PersianText txtJoinType;
	public Button btnPublicJoin;
	public GameObject publicJoinDiactiver;
	public Button btnPrivateJoin;
	public GameObject privateJoinDiactiver;

	[Header("Club Logo Params")]
	public Image imgClubImg;
	public GameObject clubLogoPack;
	public ProfilePictureManager ppm;
	public string clubImageName;

	[Header("Create Club Params")]
	public Button btnCreateClub;
	public GameObject createClubDeactiver;

	public GameObject noCoinWindow;

	/// <summary>
	/// Starts as public; the join buttons switch it and disable the button for the current choice.
	/// </summary>
	private bool isPublic = true;

	public void btnPrivate_Click()
	{
		txtJoinType.SetPersianText("خصوصی");
		this.isPublic=false;
		btnPublicJoin.interactable = true;
		publicJoinDiactiver.SetActive (false);
		btnPrivateJoin.interactable = false;
		privateJoinDiactiver.SetActive (true);
	}

	public void btnPublic_Click()
	{
		txtJoinType.SetPersianText("عمومی");
		isPublic = true;
		btnPublicJoin.interactable = false;
		publicJoinDiactiver.SetActive (true);
		btnPrivateJoin.interactable = true;
		privateJoinDiactiver.SetActive (false);
	}

	public void btnLevelUp_Click()
	{
		int currentValue = 0;
		// Text that cannot be parsed counts as 0, so the first press gives 1.
		int.TryParse (txtMinLevel.text, out currentValue);
		btnLevelDown.interactable = true;
		levelDownDeactiver.SetActive (false);
		txtMinLevel.text = (currentValue+1).ToString();	
	}

	public void btnLevelDown_Click()
	{
		int currentValue = 0;
		int.TryParse (txtMinLevel.text, out currentValue);
		// Example: from 1 the text becomes 0 and the down button is disabled; from 0 it stays 0.
		// Pressing up re-enables it.
		if (currentValue <= 1) 
		{
			btnLevelDown.interactable = false;
			levelDownDeactiver.SetActive (true);
		}
		if(currentValue>=1)
			txtMinLevel.text = (currentValue-1).ToString();
	}

	public void btnChangeLogo_Click()
	{
		clubLogoPack.SetActive (true);
	}

	public void btnCloseClubLogo_Click()
	{
		clubLogoPack.SetActive (false);
	}

	public void btnSubmitLogo_Click()
	{
		clubImageName = ppm.GetSelectedPictureName ();
		clubLogoPack.SetActive (false);
		imgClubImg.sprite = SharedMenuData.rm.profilePictures.Where (s => s.name == clubImageName).FirstOrDefault().GetAsset<Sprite>();
	}

	public void txtClubName_ValueChange()
	{
		ValidateName ();
	}

	public void txtClubName_ChangeFinished()
	{
		ValidateName ();
		// Create is enabled only while the filtered name is non-empty.
		if (string.IsNullOrEmpty(txtClubName.text))
		{
			btnCreateClub.interactable = false;
			createClubDeactiver.SetActive(true);
		}
		else
		{
			btnCreateClub.interactable = true;
			createClubDeactiver.SetActive(false);
		}
	}

	public void ValidateName()
	{
		if (string.IsNullOrEmpty(txtClubName.text))
			return;
		// Runs from the end so removing a character leaves the earlier indices valid.
		for(int i=txtClubName.text.Length-1;i>=0;i--)
		{
			if(!IsAlphaNumeric(txtClubName.text[i].ToString()))
			{				
				txtClubName.text = txtClubName.text.Remove (i, 1);
			}
		}
	}

	/// <summary>
	/// Builds the regex on every call. IsMatch is true if any part of str matches, and since
	/// ValidateName passes one character at a time, that character must be a digit, an ASCII
	/// letter, whitespace or a listed punctuation mark. Letters from other scripts fail.
	/// </summary>
	public static bool IsAlphaNumeric(string str)
	{
		bool value = false;
		var regex = new Regex(@"[0-9A-Za-z\s!-+_.{}~`<>()?[\]|\/@-]+");
		value = regex.IsMatch(str);
		return value;
	}
		

	public void btnCreateClub_Click()
	{
		// Passes 10 to PurchaseManager.CreateClub; the form is sent only if that returns true.
		if (PurchaseManager.CreateClub (10))
		{
			var creatingClub = new CreateClubData ();
			creatingClub.clubName = txtClubName.text;
			creatingClub.clubDescription = txtDescription.text;
			int imgId=0;
			// Takes the numeric id after the logo name's last underscore; with no image chosen (or
			// no id) it stays 0.
			int.TryParse (clubImageName.Split ('_').Last (), out imgId);
			creatingClub.logoId = imgId;
			creatingClub.isPublic = isPublic;
			int minLvl = 0;
			// A blank or non-numeric minimum level is sent as 0.
			int.TryParse (txtMinLevel.text, out minLvl);
			creatingClub.minLevel = minLvl;
			// The response is ignored; nothing here closes the panel or reports failure.
			GameManager.internetTaskExecuter.CreateClub<string> (creatingClub, response => { });

		}
		else
		{
			Instantiate (noCoinWindow);
		}
	}

	public class CreateClubData
	{
		public string clubName;
		public string clubDescription;
		public int logoId;
		public int minLevel;
		public bool isPublic;
	}
}
