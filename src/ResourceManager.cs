/*
 * Holds inspector references to shared assets, colours and UI windows, and times pending car
 * upgrades. Once StaticValues reports IO complete, it waits two seconds, registers for Pushwoosh
 * push notifications and calls StartUnsettedUpgrades, which reads unfinished upgrades from the
 * database and runs one coroutine per upgrade. Each coroutine applies its upgrade once the stored
 * due time passes and records it in completedUpgrades and someUpgradeCompleted.
 * ManageNotifications schedules local notifications from the upgradeDelays list built by the
 * latest StartUnsettedUpgrades.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ResourceManager : MonoBehaviour {
	
	public List<AssetLoader> companyLogos;
	public List<AssetLoader> profilePictures;
	public List<AssetLoader> decals;
	public List<AssetLoader> carBodies;
	public List<AssetLoader> tires;
	public List<AssetLoader> spoilers;
	
	
	public AssetLoader goldMedal;
	public AssetLoader silverMedal;
	public AssetLoader bronzeMedal;
	
	public Color red;
	public Color green;
	public Color blue;
	public Color gray;
	public Color hardRed;
	public Color lightGreen;
	
	public AssetLoader bodyMaterial;
	public AssetLoader windowMaterial;
	public AssetLoader rimMaterial;
	public AssetLoader spoilerMaterial;
	
	public GameObject carPlate;
	public GameObject blockWindow;
	public GameObject appReviewWindow;
	public GameObject notificationWindow;
	public GameObject offerWindow;
	public GameObject continueGameAfterCrash;
	public GameObject continueGameAfterTimeUp;
	public GameObject prizeWindow;
	[HideInInspector]
	//list of upgrades that need to settle
	List<Coroutine> unsettedUpgrades = new List<Coroutine>();
	[HideInInspector]
	public List<UpgradeDelay> completedUpgrades = new List<UpgradeDelay>();

	public UpgradeItem selectedUpgradeItem;

	[HideInInspector]
	private List<UpgradeDelay> upgradeDelays;

	public bool someUpgradeCompleted;

    public float fullUpgradeCarTime = -1;
	public int    fullUpgradeCarId = -1;

	IEnumerator Start(){
		while (!StaticValues.IOcompleted) {
			yield return null;
		}
		yield return new WaitForSeconds (2);
		StartCoroutine (SubscribePushWoosh ());
		StartUnsettedUpgrades();
	}	
	IEnumerator SubscribePushWoosh(){
		Pushwoosh.ApplicationCode = "YOUR_PUSHWOOSH_APP_CODE";
		Pushwoosh.GcmProjectNumber = "YOUR_GCM_PROJECT_NUMBER";
		while(Pushwoosh.Instance == null){
			yield return new WaitForSeconds(1);
		}
		Pushwoosh.Instance.OnRegisteredForPushNotifications += OnRegisteredForPushNotifications;
		Pushwoosh.Instance.OnFailedToRegisteredForPushNotifications += OnFailedToRegisteredForPushNotifications;
		Pushwoosh.Instance.OnPushNotificationsReceived += OnPushNotificationsReceived;
		Pushwoosh.Instance.RegisterForPushNotifications();
	}
	
	/// <summary>
	/// Both pausing and resuming reload saved data and rebuild the upgrade timers; before IO
	/// completes nothing happens.
	/// </summary>
	void OnApplicationPause(bool pauseStatus){
		if (!StaticValues.IOcompleted)return;
		if (!pauseStatus) {
			if(StaticValues.IOcompleted)
				StaticValues.LoadData();
			StartUnsettedUpgrades();
		}else {
			if(StaticValues.IOcompleted)
				StaticValues.LoadData();
			StartUnsettedUpgrades();
		}
	}
	/// <summary>
	/// Can be called repeatedly: running timers are stopped first so that a pending upgrade does
	/// not get two coroutines that would each add it to completedUpgrades and apply it again.
	/// </summary>
	public void StartUnsettedUpgrades(){
		//stop previously working Coroutines
		foreach (var item in unsettedUpgrades) {
			if(item!=null)StopCoroutine(item);	
			}
		unsettedUpgrades = new List<Coroutine>();
		//reload needed information from database
		//instantiate couroutines according to the number of unsetted upgrades
		upgradeDelays = new List<UpgradeDelay>();
		ArrayList unsettedUpgradesId = ExecDbQuery.GetUnsettedUpgradesId();
		foreach (ArrayList rows in unsettedUpgradesId) {
			Upgrade tempUpgrade = new Upgrade();
			// Column 0 of each row holds the upgrade id; upgrades already marked upgraded are
			// skipped, so they get neither a timer nor a notification.
			tempUpgrade.LoadUpgradeById((int)rows[0]);
			if(tempUpgrade.isUpgraded)continue;
			UpgradeDelay tempUpgradeDelay = new UpgradeDelay();
			tempUpgradeDelay.LoadFromUpgrade(tempUpgrade);
			Destroy(tempUpgrade);
			Coroutine temp = StartCoroutine(CalcTimeToUpgrade(tempUpgradeDelay));
			upgradeDelays.Add(tempUpgradeDelay);
			unsettedUpgrades.Add(temp);
		}
		ManageNotifications ();
	}
	//main coroutine for calculating the time based on datetimes stored in database
	IEnumerator CalcTimeToUpgrade(UpgradeDelay ud){
		// DateTime.Parse throws on a malformed stored time, which ends this coroutine before the
		// loop starts.
		DateTime upTime = DateTime.Parse (ud.timeToUp);
		while (true) {
			yield return new WaitForSeconds(1);
			// Compared with UnbiasedTime rather than the device clock and checked once a second,
			// so completion is noticed up to about a second late.
			if(UnbiasedTime.Instance.Now()> upTime){
				ud.isComplete = true;
				completedUpgrades.Add(ud);
				someUpgradeCompleted = true;
				ud.DoUpgrade();
				break;
			}
		}
	}
	public void SetFullUpgradedCarData(int id,float time){
		fullUpgradeCarId = id;
		fullUpgradeCarTime = time;
	}
	/// <summary>
	/// Clears every scheduled local notification and rebuilds them, so repeated calls replace
	/// rather than stack notifications; returns early while no Pushwoosh instance exists.
	/// </summary>
	public void ManageNotifications(){
		if(Pushwoosh.Instance == null)return;
		// The preference is stored as the text of a bool, defaulting to "true"; bool.Parse throws
		// on any other text.
		bool canNotify = bool.Parse(PlayerPrefs.GetString("notification","true"));
		Pushwoosh.Instance.ClearLocalNotifications ();
		if(canNotify){
			string mes = String.Empty;
			// A fixed reminder 60*60*72 = 259200 seconds, that is 72 hours, ahead.
			Pushwoosh.Instance.ScheduleLocalNotification("کم پیدایی! بیا بریم ترافیک رو بهم بزنیم!",60*60*72);
			foreach (var up in upgradeDelays) {
				if(!up.isComplete){
					Upgrade curup = new Upgrade();
					curup.LoadUpgradeById(up.upId);
					string upgradeName = string.Empty;
					Debug.Log(curup.id + " " + curup.carId);
					// Upgrade types not listed here leave upgradeName empty.
					switch (curup.type) {
					case Upgrade.UpgradeType.accelaration:
						upgradeName = "شتاب";
						break;
					case Upgrade.UpgradeType.maxBrake:
						upgradeName = "ترمز";
						break;
					case Upgrade.UpgradeType.maxSpeed:
						upgradeName = "سرعت";
						break;
					case Upgrade.UpgradeType.steering:
						upgradeName = "فرمان";
						break;
					}
					// Measured on the device clock, unlike CalcTimeToUpgrade; an upgrade due 90
					// minutes from now gives 5400 seconds, with any fraction dropped by the int
					// cast below.
					TimeSpan totalSeconds = DateTime.Parse(up.timeToUp) - DateTime.Now;
					Car curCar = new Car(curup.carId);
					curCar.LoadCar(false);
					string carname = curCar.GetCarName();
					// The two messages differ only in where the exclamation mark sits, chosen by
					// whether the system language reports Unknown.
					if(Application.systemLanguage.ToString() == "Unknown"){
						mes = "ارتقا "+upgradeName + " برای ماشین "+ carname + " !انجام شد";
					}else {
						mes = "ارتقا "+upgradeName + " برای ماشین "+ carname + " انجام شد!";
					}
					Pushwoosh.Instance.ScheduleLocalNotification(mes,(int)totalSeconds.TotalSeconds);
				}
			}
		}
	}

	void OnRegisteredForPushNotifications(string token){
		Debug.Log("Received token.");
	}
	             
	void OnFailedToRegisteredForPushNotifications(string error){
		Debug.Log("Error ocurred while registering to push notifications: \n" + error);
	}
	                      
	void OnPushNotificationsReceived(string payload){
		Debug.Log("Received push notificaiton: \n" + payload);
	}
}
