using UnityEngine;
using System.Collections;
using UnityEngine.UI; 

/// <summary>
/// Leaderboard menu. Records are fetched only after the analytics upload succeeds. They are
/// refetched whenever the record type or the period tab changes.
/// </summary>
public class LeaderBoardMenu : BaseMenu {

	public enum RecordType
	{
		endlessOneWay,
		endlessTwoWay,
		timeTrialOneWay,
		timeTrialTwoWay,
		maxDistance,
		maxOvertakeCombo
	}
	
	public enum RecordPeriod
	{
		totally,
		daily,
		weekly,
		monthly
	}
	
	public RecordPeriod recordPeriod = RecordPeriod.totally;
	public RecordType recordType = RecordType.endlessOneWay;
	
	[Header("Animator Property")]
	public Animator menuAnim;
	[Space(10)]
	public Animator totallyAnim;
	public Animator dailyAnim;
	public Animator weeklyAnim;
	public Animator monthlyAnim;
	public GameObject btnTotally;
	public GameObject btnDaily;
	public GameObject btnWeekly;
	public GameObject btnMonthly;
	[Space(10)]
	public Animator endlessOneWayAnim;
	public Animator endlessTwoWayAnim;
	public Animator timeTrailOneWayAnim;
	public Animator timeTrailTwoWayAnim;
	public Animator maxDistanceAnim;
	public Animator maxOvertakeComboAnim;
	public GameObject btnEndlees_oneWay;
	public GameObject btnEndlees_twoWay;
	public GameObject btnTimeTrail_oneWay;
	public GameObject btnTimeTrail_twoWay;
	public GameObject btnMaxDistance;
	public GameObject btnMaxOvertakeCombo;
	
	
	[Header("Leader Board Property")]
	public LeaderBoardController leaderBoardController;
	
	public LeaderBoardItem playerScore;
	public GameObject noRecord;

	public GameObject wait;
	public GameObject notAvailable;

	private string leaderBoardResult = string.Empty;
	private ResourceManager rm;
	private string selectedTab = string.Empty;

	private void Awake()
	{
		SetMenuName("LeaderBoardMenu", false);
	}

	// Use this for initialization
	void Start () 
	{
		menuAnim.SetTrigger("open");

		// Tab names must match the strings tested in DeselectAllTabs and the click handlers
		// exactly, including the "TimeTrail" spelling.
		selectedTab = "EndlessOneWay";
		recordPeriod = RecordPeriod.totally;
		recordType = RecordType.endlessOneWay;
		totallyAnim.SetTrigger("Pressed");
		endlessOneWayAnim.SetTrigger("Pressed");

		// Tab buttons stay hidden until a records request succeeds. If the upload fails, they stay
		// hidden and only notAvailable is shown.
		wait.SetActive(true);
		btnTotally.SetActive(false);
		btnDaily.SetActive(false);
		btnWeekly.SetActive(false);
		btnMonthly.SetActive(false);
		btnEndlees_oneWay.SetActive(false);
		btnEndlees_twoWay.SetActive(false);
		btnTimeTrail_oneWay.SetActive(false);
		btnTimeTrail_twoWay.SetActive(false);
		btnMaxDistance.SetActive(false);
		btnMaxOvertakeCombo.SetActive(false);

		rm = GameManager.resourceManager;

		try
		{
			// Records are requested only when the upload reports success. This try only catches
			// exceptions thrown synchronously, not ones thrown later inside the callback.
			SendAnalyticsData(sendOK => 
			{
				if(sendOK == true)
				{
					GetRecords();
				}
			});
		}
		catch(System.Exception err)
		{
			Debug.Log("InnerException Details: " + err.Message);
		}
	}
	
	void LateUpdate() 
	{
		// Runs every frame with the current tab, so selectedTab is unchanged and the tab animators
		// keep being pushed toward the selected state.
		DeselectAllTabs(selectedTab);
	}

	
	public override void CloseMenu ()
	{
		btnBack_Click();
	}
	
	public void CloseWindow()
	{
		StartCoroutine(CloseMenuHandler());
	}
	
	IEnumerator CloseMenuHandler()
	{
		SharedMenuData.topMenuName = "MainMenu";
		menuAnim.SetTrigger("close");
		// Gives the close animation time to play before the scene is unloaded. WaitForSeconds
		// follows Time.timeScale.
		yield return new WaitForSeconds(0.15f);
		SceneManagerPro.UnloadScene("LeaderBoardMenu");
	}

	//close any opened menu
	public void btnBack_Click()
	{
		GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
		if(SharedMenuData.topMenu_Buttons != null)
		{
			SharedMenuData.topMenu_Buttons.btnLeaderBoard_Click(false);
		}
	}
	//--------------------------------------------------------------------------
	// Send the analytics data to the server
	//--------------------------------------------------------------------------	
	private void SendAnalyticsData(System.Action<bool> callback)
	{
		StaticValues.LoadData();
		// A userId of "0" means no user. No request is made, and the menu shows notAvailable.
		if(!StaticValues.userId.Equals("0"))
		{
			GameManager.internetTaskExecuter.UpdateRecords<string>(response => 
			{
				// Success needs both a successful response and a body of exactly "OK". Anything
				// else counts as failure.
				if(response.Successful == true && response.Body.Equals("OK"))
				{
					callback(true);
				}
				else
				{
					wait.SetActive(false);
					notAvailable.SetActive(true);
					callback(false);
				}
			});
		}
		else
		{
			wait.SetActive(false);
			notAvailable.SetActive(true);
			callback(false);
		}
	}
	
	//------------------------------------------------------------
	//We Need RecordType & RecordPeriod from user to fill this method
	//------------------------------------------------------------
	private void GetRecords()
	{
		try
		{
			wait.SetActive(true);
			btnTotally.SetActive(false);
			btnDaily.SetActive(false);
			btnWeekly.SetActive(false);
			btnMonthly.SetActive(false);
			btnEndlees_oneWay.SetActive(false);
			btnEndlees_twoWay.SetActive(false);
			btnTimeTrail_oneWay.SetActive(false);
			btnTimeTrail_twoWay.SetActive(false);
			btnMaxDistance.SetActive(false);
			btnMaxOvertakeCombo.SetActive(false);
			
			// recordType and recordPeriod are read when this call is made, so callers must set
			// them first.
			GameManager.internetTaskExecuter.GetTopRecores<string>(recordType, recordPeriod,(NetResponse<string> response) =>
			{
				// This callback runs after GetRecords has returned, so the outer try does not
				// cover it. Errors here are only logged.
				try
				{
					if(this.gameObject != null)
					{
						if(response.Successful == true)
						{
							wait.SetActive(false);
							btnTotally.SetActive(true);
							btnDaily.SetActive(true);
							btnWeekly.SetActive(true);
							btnMonthly.SetActive(true);
							btnEndlees_oneWay.SetActive(true);
							btnEndlees_twoWay.SetActive(true);
							btnTimeTrail_oneWay.SetActive(true);
							btnTimeTrail_twoWay.SetActive(true);
							btnMaxDistance.SetActive(true);
							btnMaxOvertakeCombo.SetActive(true);
							
							// Stored in a field because the coroutine reads it from there rather
							// than from a parameter.
							leaderBoardResult = response.Body;
							
							StartCoroutine(SetLeaderBoard());
						}
						else
						{
							wait.SetActive(false);
							notAvailable.SetActive(true);
						}
					}
				}
				catch(System.Exception err)
				{
					Debug.Log("InnerException3 Detail: " + err.Message);
				}
			});
		}
		catch(System.Exception err)
		{
			Debug.Log("InnerException2: " + err.Message);
		}
	}
	
	//------------------------------------------------------------
	//Get Scores From Database And Set Items
	//------------------------------------------------------------
	private IEnumerator SetLeaderBoard()
	{
		
		//check to show leaderBoard items or no record text
		if(!leaderBoardResult.Equals("NONE"))
		{
			noRecord.SetActive(false);
			//get all and player's record
			string[] s = leaderBoardResult.Split('#');
			string[] results = s[0].Split ('*');
			
			//if last list filled, delete all items
			if(leaderBoardController.boardItems.Count > 0)
			{
				leaderBoardController.DeleteAllItems();
			}
			// Waits one frame after deleting the old items before refreshing and adding new ones.
			yield return null;
			
			//add new list
			leaderBoardController.RefreshItems();
			for(int i = 0; i < results.Length; i++)
			{
				// Ranks are 1-based and follow the server's order.
				leaderBoardController.AddNewItem((i+1), results[i]);
			}
			
			//set player record item data
			playerScore.gameObject.SetActive(true);
			playerScore.SetPlayerItem(s[1]);
		}
		else
		{
			//show no record text
			noRecord.SetActive(true);
			//if last list filled, delete all items
			if(leaderBoardController.boardItems.Count > 0)
			{
				leaderBoardController.DeleteAllItems();
			}
			yield return null;
			
			//refresh list
			leaderBoardController.RefreshItems();
		
			// With no records, the player item falls back to default data instead of a parsed
			// record.
			playerScore.SetDefaultData();
		}
	}


	//------------------------------------------------------------
	//Deselect All Of The Tabs And Play Close Animation
	//------------------------------------------------------------
	private void DeselectAllTabs(string currentTab)
	{
		// Every tab except the selected one is driven to Disabled. The selected tab gets "Pressed"
		// only once it is fully in Disabled with no transition running. This stops the trigger
		// firing every frame while it animates back.
		this.selectedTab = currentTab;
		if(!selectedTab.Equals("EndlessOneWay"))
		{
			if(!endlessOneWayAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled"))
			{
				endlessOneWayAnim.SetTrigger("Disabled");
			}
		}
		else if(selectedTab.Equals("EndlessOneWay") == true)
		{
			if(endlessOneWayAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled") && endlessOneWayAnim.IsInTransition(0) == false)
			{
				endlessOneWayAnim.SetTrigger("Pressed");
			}
		}

		if(!selectedTab.Equals("EndlessTwoWay"))
		{
			if(!endlessTwoWayAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled"))
			{
				endlessTwoWayAnim.SetTrigger("Disabled");
			}
		}
		else if(selectedTab.Equals("EndlessTwoWay") == true)
		{
			if(endlessTwoWayAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled") && endlessTwoWayAnim.IsInTransition(0) == false)
			{
				endlessTwoWayAnim.SetTrigger("Pressed");
			}
		}

		if(!selectedTab.Equals("TimeTrailOneWay"))
		{
			if(!timeTrailOneWayAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled"))
			{
				timeTrailOneWayAnim.SetTrigger("Disabled");
			}
		}
		else if(selectedTab.Equals("TimeTrailOneWay") == true)
		{
			if(timeTrailOneWayAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled") && timeTrailOneWayAnim.IsInTransition(0) == false)
			{
				timeTrailOneWayAnim.SetTrigger("Pressed");
			}
		}

		if(!selectedTab.Equals("TimeTrailTwoWay"))
		{
			if(!timeTrailTwoWayAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled"))
			{
				timeTrailTwoWayAnim.SetTrigger("Disabled");
			}
		}
		else if(selectedTab.Equals("TimeTrailTwoWay") == true)
		{
			if(timeTrailTwoWayAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled") && timeTrailTwoWayAnim.IsInTransition(0) == false)
			{
				timeTrailTwoWayAnim.SetTrigger("Pressed");
			}
		}

		if(!selectedTab.Equals("MaxDistance"))
		{
			if(!maxDistanceAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled"))
			{
				maxDistanceAnim.SetTrigger("Disabled");
			}
		}
		else if(selectedTab.Equals("MaxDistance") == true)
		{
			if(maxDistanceAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled") && maxDistanceAnim.IsInTransition(0) == false)
			{
				maxDistanceAnim.SetTrigger("Pressed");
			}
		}

		if(!selectedTab.Equals("MaxOvertakeCombo"))
		{
			if(!maxOvertakeComboAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled"))
			{
				maxOvertakeComboAnim.SetTrigger("Disabled");
			}
		}
		else if(selectedTab.Equals("MaxOvertakeCombo") == true)
		{
			if(maxOvertakeComboAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled") && maxOvertakeComboAnim.IsInTransition(0) == false)
			{
				maxOvertakeComboAnim.SetTrigger("Pressed");
			}
		}
	}

	//------------------------------------------------------------
	//Change Type & RecordOptions
	//------------------------------------------------------------
	public void btnOneWayScore_Click()
	{
		recordType = RecordType.endlessOneWay;
		if(!selectedTab.Equals("EndlessOneWay"))
		{
			GameManager.soundManager.PlayClick2();
			// Updates selectedTab before the fetch, so clicking the same tab again is ignored.
			DeselectAllTabs("EndlessOneWay");
			GetRecords();
		}
	}
	
	public void btnTwoWayScore_Click()
	{
		recordType = RecordType.endlessTwoWay;
		if(!selectedTab.Equals("EndlessTwoWay"))
		{
			GameManager.soundManager.PlayClick2();
			DeselectAllTabs("EndlessTwoWay");
			GetRecords();
		}
	}
	
	public void btnTimeTrailOneWayScore_Click()
	{
		recordType = RecordType.timeTrialOneWay;
		if(!selectedTab.Equals("TimeTrailOneWay"))
		{
			GameManager.soundManager.PlayClick2();
			DeselectAllTabs("TimeTrailOneWay");
			GetRecords();
		}
	}
	
	public void btnTimeTrailTwoWayScore_Click()
	{
		recordType = RecordType.timeTrialTwoWay;
		if(!selectedTab.Equals("TimeTrailTwoWay"))
		{
			GameManager.soundManager.PlayClick2();
			DeselectAllTabs("TimeTrailTwoWay");
			GetRecords();
		}
	}
	
	public void btnMaxDistance_Click()
	{
		recordType = RecordType.maxDistance;
		if(!selectedTab.Equals("MaxDistance"))
		{
			GameManager.soundManager.PlayClick2();
			DeselectAllTabs("MaxDistance");
			GetRecords();
		}
	}
	
	public void btnMaxOvertakeCombo_Click()
	{
		recordType = RecordType.maxOvertakeCombo;
		if(!selectedTab.Equals("MaxOvertakeCombo"))
		{
			GameManager.soundManager.PlayClick2();
			DeselectAllTabs("MaxOvertakeCombo");
			GetRecords();
		}
	}

	//------------------------------------------------------------
	//Deselect All Tabs DateRange
	//------------------------------------------------------------
	private void DeselectAllDateRangeTabs()
	{
		// Period tabs are not refreshed in LateUpdate. Their animators change only here, after a
		// period click.
		if(recordPeriod != RecordPeriod.totally)
		{
			if(!totallyAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled"))
			{
				totallyAnim.SetTrigger("Disabled");
			}
		}
		else if(recordPeriod == RecordPeriod.totally)
		{
			if(totallyAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled") && totallyAnim.IsInTransition(0) == false)
			{
				totallyAnim.SetTrigger("Pressed");
			}
		}

		if(recordPeriod != RecordPeriod.daily)
		{
			if(!dailyAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled"))
			{
				dailyAnim.SetTrigger("Disabled");
			}
		}
		else if(recordPeriod == RecordPeriod.daily)
		{
			if(dailyAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled") && dailyAnim.IsInTransition(0) == false)
			{
				dailyAnim.SetTrigger("Pressed");
			}
		}

		if(recordPeriod != RecordPeriod.weekly)
		{
			if(!weeklyAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled"))
			{
				weeklyAnim.SetTrigger("Disabled");
			}
		}
		else if(recordPeriod == RecordPeriod.weekly)
		{
			if(weeklyAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled") && weeklyAnim.IsInTransition(0) == false)
			{
				weeklyAnim.SetTrigger("Pressed");
			}
		}

		if(recordPeriod != RecordPeriod.monthly)
		{
			if(!monthlyAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled"))
			{
				monthlyAnim.SetTrigger("Disabled");
			}
		}
		else if(recordPeriod == RecordPeriod.monthly)
		{
			if(monthlyAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled") && monthlyAnim.IsInTransition(0) == false)
			{
				monthlyAnim.SetTrigger("Pressed");
			}
		}
	}
	
	public void btnTotally_Click()
	{
		// Clicking the period that is already active does nothing and sends no request.
		if(recordPeriod != RecordPeriod.totally)
		{
			recordPeriod = RecordPeriod.totally;
			GameManager.soundManager.PlayClick2();
			DeselectAllDateRangeTabs();
			GetRecords();
		}
	}
	
	public void btnDaily_Click()
	{
		if(recordPeriod != RecordPeriod.daily)
		{
			recordPeriod = RecordPeriod.daily;
			GameManager.soundManager.PlayClick2();
			DeselectAllDateRangeTabs();
			GetRecords();
		}
	}
	
	public void btnWeekly_Click()
	{
		if(recordPeriod != RecordPeriod.weekly)
		{
			recordPeriod = RecordPeriod.weekly;
			GameManager.soundManager.PlayClick2();
			DeselectAllDateRangeTabs();
			GetRecords();
		}
	}
	
	public void btnMonthly_Click()
	{
		if(recordPeriod != RecordPeriod.monthly)
		{
			recordPeriod = RecordPeriod.monthly;
			GameManager.soundManager.PlayClick2();
			DeselectAllDateRangeTabs();
			GetRecords();
		}
	}
}
