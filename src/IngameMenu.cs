/*
 * Drives the in-game HUD. Awake registers the static instance and shows the control panel for the
 * stored control type. Start links to the PlayerScore singleton, the level controller, the car
 * score controller and every mission component, then starts the score refresher, the career banner
 * and the delayed slide-in of the HUD panels. Each frame, Update advances the player score and
 * SetInGameMenu copies speed, distance, combo, power-up, opposite-lane, high-speed and timer state
 * into texts and animator triggers. LateUpdate swaps the control panel when the setting changes.
 * The remaining public methods are entry points used by buttons and other scripts.
 */
using GamePackage.Link;
using Shop;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class IngameMenu : BaseMenu {
	/// <summary>
	/// Set in Awake, so the most recently awakened menu is the one other scripts reach through this
	/// field.
	/// </summary>
	public static IngameMenu instance = null;

	/// <summary>
	/// Divided by the combo interval to get the combo timer's playback speed; with an interval of
	/// 2.5 this gives a speed of 2, twice normal.
	/// </summary>
	public float defaultTimerAnimTime = 5;

	#region views
	public Text pauseState;

	[Header("Stop")]
	public Animator stopAnim;

	[Header("Speed")]
	public Animator speedAnim;
	public Text txtSpeed;


	[Header("HighSpeed")]
	public Animator highSpeedAnim;
	public Text txtHighSpeedTime;


	[Header("Score")]
	public Animator scoreAnim;
	public Text txtScorePenalty;
	public Text txtScore;
	public GameObject imgScoreCup;
	public GameObject imgScoreCash;

	[Header("ScorePowerUp")]
	public Text txtScorePowerUp;
	public Animator scorePowerUpTimerAnim;
	public GameObject scorePowerUpTimerAnimObject;
	public GameObject imgHighSpeedScoreUp;
	public GameObject imgOppositeLineScoreUp;

	[Header("Combo")]
	public Animator comboAnim;
	public Text txtComboNo;
	public GameObject comboTimerAnimObject;
	public Animator comboTimerAnim;

	[Header("Distance")]
	public Animator distanceAnim;
	public Text txtDistance;
	public Text txtComboFactor;

	[Header("OppositeLine")]
	public Animator oppositeLineAnim;
	public Text txtOppositeLineTime;

	[Header("Time")]
	public Animator remainTimeAnim;
	public Animator timePenaltyAnim;
	public Text txtTimePenalty;
	public Text txtRemainTime;
	public Animator timeTimerAnim;
	public GameObject timeTimerAnimObject;
	public Animator timerTimeUpAnim;
	public GameObject addedTimeObject;
	public Text txtAddedTime;

	[Header("Career Description")]
	public Animator careerDescriptionAnim;
	public PersianText txtCareerHeader;
	public PersianText txtCareerValue;
	public PersianText txtCareerValue_Outline;
	public GameObject descriptionBorder;

	[Header("Career ProgressBar")]
	public Animator careerProgressBarAnim;
	public RectTransform carProgress;


	[Header("TiltController prop")]
	public GameObject tiltControl;
	public Animator tiltBrakeAnim;
	public Animator tiltSpeedAnim;

	[Header("Auto_TiltController prop")]
	public GameObject autoTiltControl;
	public Animator autoTiltBrakeAnim;

	[Header("TouchController prop")]
	public GameObject touchControl;
	public Animator touchBrakeAnim;
	public Animator touchSpeedAnim;
	public Animator touchSteerAnim;

	[Header("Auto_TouchController prop")]
	public GameObject autoTouchControl;
	public Animator autoTouchBrakeAnim;
	public Animator autoTouchLeftSteerAnim;
	public Animator autoTouchRightSteerAnim;

	[Header("Other Anim.")]
	public Animator scorePenaltyAnim;
	public Animator cameraAnim;
	public Animator nitroAnim;
	public Animator hornAnim;

	[Header("Other Attr.")]
	public PlayerScore playerScore;
	public GameObject noGasMenu;

	private Coroutine rightScoreUp;
	private Coroutine leftScoreUp;
	private Coroutine dualScoreUp;

	private Text txtLeftScoreBoard;
	private Text txtRightScoreBoard;
	private Text txtDualScoreBoard;

	private ResourceManager rm;

	public AudioSource tickTockSound;

	public GameObject counterObject;
	public GameObject pauseGameObject;

	private EVP.VehicleCameraController cameraController;
	private CarViewController viewController;
	private LevelController levelController;
	private CarScoreController carScoreController;

	/// <summary>
	/// Only ever set to true in this class, by ShowCareerDetail.
	/// </summary>
	private bool isCareerWithRemainValue;

	[HideInInspector]
	public bool isInCrashExecute;

	public static bool isGamePaused;

	private EventSystemController eventSystemController = new EventSystemController();

	#endregion

	#region IngameMenu constructor

	void Awake()
	{
		instance = this;		
		SetMenuName("InGameMenu");

		// Captured here so LateUpdate reacts only to later changes. Without the force flag, only
		// the panels are toggled; their slide-in animation runs later from ShowMenu.
		lastControlType = StaticValues.controlType;
		SetControlType(lastControlType);

		// Tutorial runs hide the pause control entirely.
		if (StaticValues.gameMode == StaticValues.GameMode.tutorial) {
			pauseGameObject.SetActive (false);
		}
	}

	void Start() {
		// The PlayerScore singleton is only taken when a LevelController-tagged object exists;
		// otherwise the inspector reference is kept, and the next calls dereference it either way.
		GameObject lc = GameObject.FindGameObjectWithTag("LevelController");
		if (lc) {
			playerScore = PlayerScore.instance;
			levelController=lc.GetComponent<LevelController>();
		}
		// May leave the controller null; SetScoreBoard looks it up again on demand.
		FindCarScoreController ();

		playerScore.SetIngameMenuHandler(this);

		rm = GameManager.resourceManager;
		txtScore.text = "0";

		StartCoroutine(RefreshScore());

		eventSystemController.switchToMultiTouch();

		// Every MissionBase on the Mission-tagged object gets a handle back to this menu.
		GameObject mission = GameObject.FindGameObjectWithTag("Mission");
		if (mission) {
			MissionBase[] missionBase = mission.GetComponents<MissionBase>();
            foreach (MissionBase mb in missionBase)
            {
				mb.SetIngameMenuHandler (this);
			}
		}

		// Daily bonus runs show a cash icon beside the score; all other modes show the cup.
		if (StaticValues.gameMode == StaticValues.GameMode.dailyBonus) {			
			imgScoreCup.SetActive (false);
			imgScoreCash.SetActive (true);
		} else {
			imgScoreCash.SetActive (false);
			imgScoreCup.SetActive (true);
		}

		// Career and daily bonus both read the same SharedMenuData.activeCareer for the banner.
		if (StaticValues.gameMode == StaticValues.GameMode.career)
		{
			StartCoroutine(ShowCareerDetail(SharedMenuData.activeCareer));
		}

		if (StaticValues.gameMode == StaticValues.GameMode.dailyBonus)
		{
			StartCoroutine(ShowCareerDetail(SharedMenuData.activeCareer));
		}


		StartCoroutine(ShowMenu());
	}

	private void FindCarScoreController() {
		carScoreController = CarScoreController.instance;
		if (carScoreController != null)
		{			
			carScoreController.SetDualScoreSpeed();
		}
	}

	/// <summary>
	/// WaitForSeconds counts scaled time, so multiplying by Time.timeScale keeps each pause near
	/// the same real duration. At timeScale 0.5, the 2.5 s wait becomes 1.25 scaled seconds, which
	/// is still 2.5 real seconds. The description shows for about 2.5 s, then hides for 0.5 s
	/// before the counter or progress bar appears.
	/// </summary>
	IEnumerator ShowCareerDetail(CareerBase career)
	{
		yield return new WaitForSeconds(1 * Time.timeScale);

		txtCareerValue.color = Color.white;
		descriptionBorder.SetActive(true);
		txtCareerValue.SetPersianText(career.careerDescription);
		careerDescriptionAnim.speed = .5f;
		careerDescriptionAnim.SetTrigger("active");

		yield return new WaitForSeconds(2.5f * Time.timeScale);

		careerDescriptionAnim.SetTrigger("deactive");

		yield return new WaitForSeconds(0.5f * Time.timeScale);

		// Text-progress careers switch the banner into a live counter that SetInGameMenu refreshes
		// every frame once isCareerWithRemainValue is set.
		if (career.progressType == CareerBase.CareerProgressType.text)        {
			descriptionBorder.SetActive(false);
			txtCareerHeader.SetPersianText(career.GetRemainDescription());
			txtCareerValue.color = Color.green;
			// The first value uses two decimals; the per-frame refresh in SetInGameMenu then
			// rewrites it with none.
			txtCareerValue.SetPersianText(career.GetRemainValue().ToString("F2"));
			careerDescriptionAnim.SetTrigger("active");
			isCareerWithRemainValue = true;
		}
		else
		{ 
			careerProgressBarAnim.SetTrigger("active");
		}
	}	

	/// <summary>
	/// The wait is scaled time, so the HUD slides in one game second after Start. Each panel
	/// animator runs at half speed.
	/// </summary>
	IEnumerator ShowMenu()	{
		yield return new WaitForSeconds(1);

		if (StaticValues.gameMode == StaticValues.GameMode.timeTrail || StaticValues.gameMode == StaticValues.GameMode.dailyBonus || StaticValues.gameMode == StaticValues.GameMode.career)
		{
			remainTimeAnim.speed = .5f;
			remainTimeAnim.SetTrigger("active");

			// Disabling the timer object for one frame and re-enabling it restarts its animator
			// from the default state.
			timeTimerAnimObject.SetActive (false);
			yield return null;
			timeTimerAnimObject.SetActive (true);
		}

		stopAnim.speed = .5f;
		stopAnim.SetTrigger("active");

		speedAnim.speed = .5f;
		speedAnim.SetTrigger("active");

		// Free ride has no score panel.
		if (StaticValues.gameMode != StaticValues.GameMode.freeRide) {
			scoreAnim.speed = .5f;
			scoreAnim.SetTrigger("active");
		}

		distanceAnim.speed = .5f;
		distanceAnim.SetTrigger("active");

		hornAnim.speed = .5f;
		hornAnim.SetTrigger("active");

		cameraAnim.speed = .5f;
		cameraAnim.SetTrigger("active");

		SetController(lastControlType, "active");
	}

	/// <summary>
	/// Fires triggerName at half speed only on the animators belonging to the given control type;
	/// the other types' animators are untouched. ShowMenu passes "active" and a mid-game control
	/// change passes "ForceActive".
	/// </summary>
	private void SetController(Setting.ControlType controllerType, string triggerName) {
		if (controllerType == Setting.ControlType.tilt)
		{			

			tiltBrakeAnim.speed = .5f;
			tiltBrakeAnim.SetTrigger(triggerName);

			tiltSpeedAnim.speed = .5f;
			tiltSpeedAnim.SetTrigger(triggerName);
		}

		else if (controllerType == Setting.ControlType.touch)
		{
			touchBrakeAnim.speed = .5f;
			touchBrakeAnim.SetTrigger(triggerName);

			touchSpeedAnim.speed = .5f;
			touchSpeedAnim.SetTrigger(triggerName);

			touchSteerAnim.speed = .5f;
			touchSteerAnim.SetTrigger(triggerName);
		}

		else if (controllerType == Setting.ControlType.auto_tilt)
		{
			autoTiltBrakeAnim.speed = .5f;
			autoTiltBrakeAnim.SetTrigger(triggerName);
		}

		else if (controllerType == Setting.ControlType.auto_touch)
		{
			autoTouchBrakeAnim.speed = .5f;
			autoTouchBrakeAnim.SetTrigger(triggerName);

			autoTouchLeftSteerAnim.speed = .5f;
			autoTouchLeftSteerAnim.SetTrigger(triggerName);

			autoTouchRightSteerAnim.speed = .5f;
			autoTouchRightSteerAnim.SetTrigger(triggerName);
		}
	}
	#endregion IngameMenu constructor

	#region IngameMenu events binder


	public override void Update() {
		base.Update();
		// The score is advanced before SetInGameMenu reads it, so the HUD shows this frame's
		// values.
		playerScore.UpdatePlayerScore();		

		SetInGameMenu();

		HandleSoundVolume();
	}

	/// <summary>
	/// Runs every frame while the game is running. If either input source pushes Vertical above 0.5
	/// and the car sound setting is highVolume, music drops to 0.45; in every other running case it
	/// is reset to 0.65.
	/// </summary>
	void HandleSoundVolume() {
		if (StaticValues.isGameRunning)
		{
			if ((Input.GetAxis ("Vertical") > 0.5f) || UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis ("Vertical") > 0.5f) {
				if ((int)StaticValues.carSound == (int)Setting.SoundDevice.highVolume) {
					GameManager.soundManager.SetMusicVolume (.45f);
					return;
				}
			}
			GameManager.soundManager.SetMusicVolume (.65f);
		}
	}
	Setting.ControlType lastControlType;
	/// <summary>
	/// Compares against the last seen type, so the panel swap and its forced animation happen once
	/// per change rather than every frame.
	/// </summary>
	public void LateUpdate()
	{
		if (StaticValues.controlType != lastControlType) {
			lastControlType = StaticValues.controlType;
			SetControlType(lastControlType,true);
		}
	}

	/// <summary>
	/// Updates the score five times per scaled second instead of every frame. The loop ends only
	/// when Unity stops the coroutine with its object.
	/// </summary>
	IEnumerator RefreshScore() {
		while (true) {
			txtScore.text = playerScore.score.ToString("F0");

			yield return new WaitForSeconds(0.2f);
		}
	}

	/// <summary>
	/// Starts at -1 so the first real combo count always counts as a change.
	/// </summary>
	int lastComboCount = -1;
	void SetInGameMenu()
	{
		// Shows the mission number plus one; missionNumber 2 gives "×3".
		txtComboFactor.text = "×" + ((int)(StaticValues.missionNumber + 1));

		if (isInCrashExecute)
		{
			txtSpeed.text = "0";
		}
		else
		{
			// The speed is multiplied by 3.6 and clamped to at least 30. At 5 the product is 18,
			// so 30 is shown; at 25 it is 90, which is shown as is.
			txtSpeed.text = Mathf.Clamp(playerScore.driveTrain.GetSpeed() * 3.6f, 30, float.PositiveInfinity).ToString("F0");
		}

		txtDistance.text = playerScore.totalDistance.ToString("F2") ;

		// A new HandleComboEnabled coroutine starts on every frame with an active combo; it
		// restarts the combo timer only when the count has changed.
		if (playerScore.comboCount > 0) {
			StartCoroutine (HandleComboEnabled ());
		} else {
			// Combo, opposite-line and high-speed panels get "deactive" only while in their TurnIn
			// state and "active" only while in Deactive, so each trigger fires once per transition
			// rather than every frame.
			if (comboAnim.GetCurrentAnimatorStateInfo(0).IsName("TurnIn"))
			{
				comboAnim.SetTrigger("deactive");
			}
		}

		if ((playerScore.powerUp != null) && (playerScore.powerUp.remainPowerUpTime > 0))
		{
			HandlePowerUpEnabled();
		}
		else
		{
			scorePowerUpTimerAnimObject.SetActive(false);
		}

		if (playerScore.oppositeLineTime > 0)
		{
			if (oppositeLineAnim.GetCurrentAnimatorStateInfo(0).IsName("Deactive"))
			{
				oppositeLineAnim.SetTrigger("active");
			}

			txtOppositeLineTime.text = playerScore.oppositeLineTime.ToString("F1");
		}
		else
		{
			if (oppositeLineAnim.GetCurrentAnimatorStateInfo(0).IsName("TurnIn"))
			{
				oppositeLineAnim.SetTrigger("deactive");
			}
		}


		// During high speed the score text turns green and the high-speed bonus icon shows. The
		// opposite-line bonus icon is added only when opposite-lane time is also running.
		if (playerScore.highSpeedTime > 0)
		{
			if (highSpeedAnim.GetCurrentAnimatorStateInfo(0).IsName("Deactive"))
			{
				highSpeedAnim.SetTrigger("active");
			}

			txtHighSpeedTime.text = playerScore.GetHighSpeedTime().ToString("F1");
			txtScore.color = Color.green;
			imgHighSpeedScoreUp.SetActive(true);

			if (playerScore.oppositeLineTime > 0)
			{
				imgOppositeLineScoreUp.SetActive(true);
			}
		}
		else
		{
			if (highSpeedAnim.GetCurrentAnimatorStateInfo(0).IsName("TurnIn"))
			{
				highSpeedAnim.SetTrigger("deactive");
			}

			txtScore.color = Color.white;
			imgHighSpeedScoreUp.SetActive(false);
			imgOppositeLineScoreUp.SetActive(false);
		}

		// Covers opposite-lane time running out while high speed is still active, since the branch
		// above only ever turns that icon on.
		if (playerScore.oppositeLineTime <= 0) {
			imgOppositeLineScoreUp.SetActive(false);
		}


		if (StaticValues.gameMode == StaticValues.GameMode.timeTrail)
		{
			SetTimer(playerScore.timeTrailTime, playerScore.maxTimeTrailTime);
		}
		else if (StaticValues.gameMode == StaticValues.GameMode.career)
		{
			// Updates while running, or while paused until SetTimer has recorded the pause. After
			// a pause under 10 s, one more call stops the tick sound, and the timer then freezes.
			if (StaticValues.isGameRunning || !pauseApplied)
			{
				var career = SharedMenuData.activeCareer;
				SetTimer(career.remainTime, career.maxCareerTime);
			}
		}
		else if (StaticValues.gameMode == StaticValues.GameMode.dailyBonus)
		{
			if (StaticValues.isGameRunning || !pauseApplied)
			{
				var career = SharedMenuData.activeCareer;
				// Daily bonus tolerates a missing active career; the career branch above does not
				// check.
				if (career != null)
				{
					SetTimer(career.remainTime, career.maxCareerTime);
				}
			}
		}

		if (isCareerWithRemainValue)
		{
			txtCareerValue.SetPersianText(SharedMenuData.activeCareer.GetRemainValue().ToString("F0"));
		}
	}

	/// <summary>
	/// Feeds the remaining fraction to the timer animator; 30 of 60 seconds gives 0.5. Below 10 s
	/// it fires the time-up trigger on every call. While running, it plays the tick sound at volume
	/// (10 - remain) / 5, which is 0.5 at 7.5 s and 1 at 5 s. When not running, it marks the pause
	/// as applied and stops the sound.
	/// </summary>
	private void SetTimer(float remainTime, float totalTime)
	{
		txtRemainTime.text = remainTime.ToString("F1");
		timeTimerAnim.SetFloat("Time", (remainTime / totalTime));

		if (remainTime < 10)
		{
			timerTimeUpAnim.SetTrigger("active");

			if (StaticValues.isGameRunning)
			{
				pauseApplied = false; // Wait for a pause the sound!

				if (tickTockSound)
				{
					if (!tickTockSound.isPlaying)
					{
						tickTockSound.Play();
					}

					tickTockSound.volume = ((10 - remainTime) / 5);
				}
			}
			else
			{
				pauseApplied = true;

				if (tickTockSound)
				{
					tickTockSound.Stop();
				}
			}
		}
		else {
			timerTimeUpAnim.SetTrigger("deactive");

			if (tickTockSound)
			{
				tickTockSound.Stop();
			}
		}
	}

	/// <summary>
	/// When the count changes, the timer speed is set from the combo interval and the timer object
	/// is toggled off for one frame to restart its animation. The number text is updated after that
	/// frame.
	/// </summary>
	IEnumerator HandleComboEnabled() {
		if (comboAnim.GetCurrentAnimatorStateInfo(0).IsName("Deactive"))
		{
			comboAnim.SetTrigger("active");
		}

		if (lastComboCount != (int)playerScore.comboCount) {
			comboTimerAnim.speed = defaultTimerAnimTime / playerScore.continuousNMTimeInterval;

			comboTimerAnimObject.SetActive (false);
			yield return null;
			comboTimerAnimObject.SetActive (true);

			txtComboNo.text = playerScore.comboCount.ToString();
		}

		lastComboCount = (int) playerScore.comboCount;
	}

	/// <summary>
	/// Shows the running power-up's score factor and its timer's fill, e.g. half full with 2.5 s of
	/// 5 left.
	/// </summary>
	private void HandlePowerUpEnabled() {
		scorePowerUpTimerAnimObject.SetActive(true);
		txtScorePowerUp.text = "×" + (int)playerScore.doubleScore_PowerUp;
		scorePowerUpTimerAnim.SetFloat("Time", playerScore.powerUp.remainPowerUpTime / playerScore.powerUp.powerUpTime);
	}

	/// <summary>
	/// Forwards to PlayerScore, which owns the near-miss scoring.
	/// </summary>
	public void AddNearMissScore(bool isRightNearMiss, float nearMissTime)
    {
		playerScore.AddNearMissScore(isRightNearMiss, nearMissTime);
	}

	public PlayerScore getPlayerScore() {
		return playerScore;
	}

	/// <summary>
	/// Loads the loading scene in single mode, which replaces the whole running level.
	/// </summary>
	public void btnReply_Clicked()
    {
		GameManager.soundManager.PlayClick1();
		SceneManager.LoadScene("SceneLoading");

	}

	/// <summary>
	/// If Start found no car score controller, it is looked up again here before the scores and
	/// power-up factor are forwarded.
	/// </summary>
	public void SetScoreBoard(float leftScore, float rightScore, float dualScore, int doubleScorePowerUpFactor)
	{
		if (carScoreController == null) {
			FindCarScoreController ();
		}
		carScoreController.SetScoreBoard (leftScore, rightScore, dualScore, doubleScorePowerUpFactor);
	}
    

	IEnumerator ShowMissionMessage(string message) {
        yield return new WaitForSeconds(.5f);
    }

	public void btnPause_Clicked()
	{
		// Writes the three gate values into the pauseState text before they are tested.
		pauseState.text = StaticValues.isGameRunning.ToString () + " | " + isInCrashExecute + " | " + (PauseGameMenuAnim.instance == null).ToString ();
		// The pause menu scene loads additively over the level only when the game is running, no
		// crash is being handled, and no PauseGameMenuAnim instance exists yet, so a second copy
		// is never stacked.
		if  (StaticValues.isGameRunning && !isInCrashExecute && PauseGameMenuAnim.instance == null)
		{
			GameManager.soundManager.PlayPause();
			SceneManagerPro.LoadSceneAsync("PauseGameMenu", LoadSceneMode.Additive);
		}
	}


	public void btnCamera_Click()
	{
		levelController.ChangeView();

		SharedMenuData.gameSoundController.PlayChangeCamera ();
	}

	/// <summary>
	/// When the app goes to the background, it goes through the same pause gate and saves the
	/// distance driven to the car's odometer, except in daily bonus runs.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			this.btnPause_Clicked ();

			if (StaticValues.gameMode != StaticValues.GameMode.dailyBonus)	{
				StaticValues.UpdateCarODO((float) PlayerScore.instance.totalDistance);
			}
		}

	}

	/// <summary>
	/// Enables exactly one of the four control panels for a known type; any other value leaves the
	/// panels as they are. With isForceActive set, that type's animators are also given
	/// "ForceActive".
	/// </summary>
	public void SetControlType(Setting.ControlType controlType, bool isForceActive = false)
	{
		if (controlType == Setting.ControlType.tilt)
		{
			touchControl.SetActive(false);
			autoTiltControl.SetActive(false);
			autoTouchControl.SetActive(false);

			tiltControl.SetActive(true);
		}

		else if (controlType == Setting.ControlType.touch)
		{
			tiltControl.SetActive(false);
			autoTiltControl.SetActive(false);
			autoTouchControl.SetActive(false);

			touchControl.SetActive(true);
		}

		else if (controlType == Setting.ControlType.auto_tilt)
		{
			tiltControl.SetActive(false);
			autoTouchControl.SetActive(false);
			touchControl.SetActive(false);

			autoTiltControl.SetActive(true);
		}
		else if (controlType == Setting.ControlType.auto_touch)
		{
			tiltControl.SetActive(false);
			autoTiltControl.SetActive(false);
			touchControl.SetActive(false);

			autoTouchControl.SetActive(true);
		}

		if (isForceActive) {
			SetController (controlType, "ForceActive");
		}
	}

	/// <summary>
	/// Public so the running countdown can be reached from outside.
	/// </summary>
	public Coroutine counterCoroutine;
	public void ShowCounter() {
		counterCoroutine = StartCoroutine(CounterHandler());
	}

	/// <summary>
	/// Realtime waits ignore Time.timeScale, so the countdown finishes even if time is stopped.
	/// Time resumes after 3 s, the counter hides 0.5 s later, and only then is the game marked as
	/// running again.
	/// </summary>
	IEnumerator CounterHandler() {
		counterObject.SetActive(true);

		yield return new WaitForSecondsRealtime(3);
		Time.timeScale = 1f;
				yield return new WaitForSecondsRealtime(0.5f);
				counterObject.SetActive(false);
		Time.timeScale = 1f;
		StaticValues.isGameRunning = true;
	}

    /// <summary>
    /// Hiding the object first restarts its display for each checkpoint; an added time of 15.4
    /// shows "+15 s".
    /// </summary>
    internal void ShowCheckPointAddedTime(float addedTime)
    {
		addedTimeObject.SetActive(false);
		StartCoroutine(AddedTimeHandler(addedTime));
    }

	IEnumerator AddedTimeHandler(float addedTime) {
		txtAddedTime.text = "+" + addedTime.ToString("F0") + " s";
		addedTimeObject.SetActive(true);
		yield return new WaitForSecondsRealtime(1.5f);

		addedTimeObject.SetActive(false);
	}

	/// <summary>
	/// Shared between SetInGameMenu and SetTimer. SetTimer sets it when it sees the game stopped
	/// under 10 s and clears it while running, which is what freezes the career timers during a
	/// pause.
	/// </summary>
	bool pauseApplied;
    internal void ShowContinueGameAfterCareerTimeUp()
    {
		StartCoroutine(ContinueGameAfterCareerTimeUpHandler());        
    }

	/// <summary>
	/// Shows a "+10 s" banner, then after 1.2 real seconds draws the timer at 10 s against the
	/// career's maximum. It only redraws the HUD and does not change the career's remaining time.
	/// </summary>
	IEnumerator ContinueGameAfterCareerTimeUpHandler()
	{
		ShowCheckPointAddedTime(10);

		yield return new WaitForSecondsRealtime(1.2f);

		SetTimer(10, SharedMenuData.activeCareer.maxCareerTime);

	}
    #endregion IngameMenu events binder
}
