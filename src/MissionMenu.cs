using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Shows the three missions of the current mission pack. When the pack number rises, it slides the
/// finished box out.
/// </summary>
public class MissionMenu : BaseMenu {

	[System.Serializable]
	public class MissionBoxItem
	{
		public Animator itemAnim;
		public Text txtMissionNumber;
		public Image missionIcon;
		[Space(10)]
		public RectTransform imgProgressValue;
		public PersianText txtDescription;
		public Text txtRemainDescription;
		[Space(10)]
		public GameObject missionCompleted;
		[Space(10)]
		public GameObject missionRun;
		public PersianText txtSkipAmount;
		public GameObject goldCoinImgSkipIcon;
		public GameObject silverCoinImgSkipIcon;
	}


	public Canvas canvas;
	public bool isPauseMenu = false;
	public GameObject noCoinWindow;

	private MissionManager missionManager;
	private MissionBase[] missionBases;
	private int missionPackNumber;
	
	public Animator missionAnim;
	public Animator slideMissionAnim;

	public PersianText txtHeader;
	public PersianText txtFooter;

	[Space(10)]
	public float maxBarWidth;
	public float minBarWidth;
	public float barHeight;

	[Header("Missions:")]
	public MissionBoxItem[] items;

	[Header("Mission Icon:")]
	public Sprite[] missionIcons;

	private int skipNo = -1;

	private void Awake()
	{
		// Snapshot of the pack number. Update compares against it to detect that a pack was
		// finished.
		missionPackNumber = (int)StaticValues.missionNumber;

		if(SharedMenuData.topMenu_Buttons == null)
		{
			// Without the top menu buttons the menu is opened on its own, so its canvas is drawn
			// above other UI.
			canvas.sortingOrder = 100;
		}
	}


	// Use this for initialization
	private void Start () 
	{
		SetMenuName("MissionMenu", false);
		SharedMenuData.previousMenuName = "MissionMenu";

		missionAnim.SetTrigger("open");
		missionManager = GameManager.missionManager;
		SetMissionBoxItem();
	}
	
	// Update is called once per frame
	public override void Update () 
	{
		base.Update();

		// Runs once per increase, because the snapshot is brought up to date before the slide-out
		// starts.
		if(missionPackNumber < (int)StaticValues.missionNumber)
		{
			missionPackNumber = (int)StaticValues.missionNumber;
			StartCoroutine(SlideOutCompletedMission());
		}
	}

	/**
	 * Sliding Out Animation Just Before New Mission Box Sliding In
	 */
	private IEnumerator SlideOutCompletedMission()
	{
		//1 second delay :)
		yield return new WaitForSeconds(1 * Time.timeScale);
		slideMissionAnim.SetTrigger("slideOut");
	}
	
	
	/**
	 * Set Mission box item according to mission enum type
	 */
	public void SlideNewMission()
	{
		SetMissionBoxItem();
		slideMissionAnim.SetTrigger("slideIn");
	}


	/**
	 *  Set Mission box item according to mission enum type
	 */
	public void SetMissionBoxItem()
	{
		// The pack number is shown 1-based. For example, missionNumber 4 shows "5/20" and a score
		// multiplier of 5.
		txtHeader.SetPersianText("مجموعه مأموریت " + ((int)StaticValues.missionNumber+1).ToString() + "/20");
		txtFooter.SetPersianText("ضریب امتیاز شما:  " + ((int)StaticValues.missionNumber+1).ToString());

		missionBases = missionManager.GetCurrentMissions();
		if(missionBases != null && missionBases.Length > 0)
		{
			// Assumes at least three missions and three item boxes. Fewer than three throws here.
			for(int i = 0; i < 3; i++)
			{
				float maxValue = (float)missionBases[i].GetMissionNeededValue ();
				float current = maxValue;
				if(missionBases[i].IsMissionCompleted() == false)
				{
					current = maxValue - (float)missionBases[i].GetMissionRemainValue();
					// Truncates non-whole progress to two decimals, for example 2.567 becomes
					// 2.56.
					if(current != (int)current)
					{
						current = ((int)(current * 100)) / 100f ;
					}
		
				}
				else
				{
					current = maxValue;
				}

				//set item objects
				items[i].missionIcon.sprite = missionIcons[(int)missionBases[i].missionType];
				items[i].txtDescription.SetPersianText(missionBases[i].GetMissionDescription ());
				items[i].txtRemainDescription.text = current + "/" + maxValue;
				items[i].imgProgressValue.sizeDelta = GetBarWidth(current, maxValue);
				items[i].txtMissionNumber.text = (i + 1).ToString();

				//if mission not finish set skip amount
				if (missionBases[i].IsMissionCompleted() == false)
				{
					items[i].txtSkipAmount.SetPersianText("×" + (missionBases[i].skipPrice).ToString());
					if(missionBases[i].skipType == MissionBase.SkipType.SilverCoin)
					{
						items[i].silverCoinImgSkipIcon.SetActive(true);
						items[i].goldCoinImgSkipIcon.SetActive(false);
					}
					else
					{
						items[i].silverCoinImgSkipIcon.SetActive(false);
						items[i].goldCoinImgSkipIcon.SetActive(true);
					}
					items[i].itemAnim.enabled = false;
					items[i].missionRun.SetActive(true);
					items[i].missionCompleted.SetActive(false);
					items[i].itemAnim.enabled = true;
				}
				else
				{ 
					// A completed mission is switched to the completed look only while its
					// animator is still in the initial state. This keeps a running "completed"
					// animation from being cut off.
					if(items[i].itemAnim.GetCurrentAnimatorStateInfo(0).IsName("missionItemInit"))
					{
						items[i].itemAnim.enabled = false;
						items[i].missionRun.SetActive(false);
						items[i].missionCompleted.SetActive(true);
					}
				}
			}
		}
	}

	
	/**
	 *  return current bar graph width pixel size
	 */
	private Vector2 GetBarWidth(float value, float maxValue)
	{
		// Zero progress hides the bar. Any other value is at least minBarWidth. For example, with
		// min 20 and max 220, a progress of 5/10 gives a width of 120.
		if(value == 0)
		{
			return new Vector2(0, 0);
		}
		else
		{
			return new Vector2(value / maxValue * (maxBarWidth - minBarWidth) + minBarWidth, barHeight);
		}
	}


	/**
	 *  Start closing animation of Mission ui
	 */
	public void CloseWindow(bool isInPlayMode = false) 
	{
		StartCoroutine(CloseMissionBox(isInPlayMode));
	}


	/**
	 *  close all menues and show main top level menu ui
	 */
	public override void CloseMenu ()
	{
		btnBack_Click();
	}

	private IEnumerator CloseMissionBox(bool isInPlayMode = false)
	{
		GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);

		if(isInPlayMode)
		{
			SharedMenuData.topMenuName = "PauseGameMenu";
		}
		else
		{
			SharedMenuData.topMenuName = "MainMenu";
		}

		missionAnim.SetTrigger("close");
		yield return new WaitForSeconds(0.15f * Time.timeScale);
		SceneManagerPro.UnloadScene("MissionMenu");	
	}


	/**
	 *  set no items skip mission button
	 */
	public void SetSkipIndex_Click(int No)
	{
		skipNo = No;
	} 


	/**
	 *  skip the mission pressed skip button
	 */
	public void btnSkipMission_Click(int skipNo)
	{
		if(missionBases != null && missionBases.Length > 0)
		{
			if(skipNo >= 0 && skipNo < missionBases.Length)
			{
				if(missionBases[skipNo].IsMissionCompleted() == false)
				{
					GameManager.soundManager.PlayMissionPurchase();
					
					// A false result opens the no-coin window, and the mission stays unchanged.
					if (missionBases[skipNo].SkipMission())
					{
						items[skipNo].itemAnim.SetTrigger("completed");

						if(SharedMenuData.topMenu != null)
						{
							SharedMenuData.topMenu.SetMenu();
						}

						// Shows the skipped mission as full: the bar at maximum width and
						// "needed/needed" text.
						items[skipNo].imgProgressValue.sizeDelta = GetBarWidth(1, 1);
						string value = missionBases[skipNo].GetMissionNeededValue().ToString();
						items[skipNo].txtRemainDescription.text = (value) + "/" + value;
					}
					else
					{
						SharedMenuData.previousMenuName = "MissionMenu";
						Instantiate(noCoinWindow);
					}
				}
			}
		}
	}

	internal void ShowPanel()
	{
		if(missionAnim.GetCurrentAnimatorStateInfo(0).IsName("FallOut"))
		{
			missionAnim.SetTrigger("ChangeState");
		}
	}

	//close any opened menu
	public void btnBack_Click()
	{
		GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
		if(SharedMenuData.topMenu_Buttons != null)
		{
			SharedMenuData.topMenu_Buttons.btnMission_Click(false);
		}
		else
		{
			// With no top menu buttons, back closes to the pause menu instead.
			CloseWindow(true);
		}
	}
}
