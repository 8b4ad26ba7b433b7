/*
 * Career selection screen. Awake swaps the garage camera and background for the career map. Update
 * turns short single-finger taps that miss the UI into raycasts through careerCamera, and a hit
 * pin selects its career. Selection fills the panels, picks the easy, hard or locked play button,
 * moves the detail marker and glides the camera to the pin. Start copies the career into
 * StaticValues and loads the race; back and upgrade restore the garage camera and swap scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;

public class CareerMenu : BaseMenu
{
	public static CareerMenu instance;

	public Camera careerCamera;
	public Transform careerDetailPanel;
	public LayerMask layerMask;

	[Header("Left Panel")]
	public GameObject leftPanel;
	public Text txtCoinPrize;
	public Text txtKeyPrize;
	public PersianText txtCareerDesc;
	public PersianText txtBonusText;
	public GameObject bonusDeactive;

	[Header("Career Panel")]
	public PersianText txtLevel;
	public Text txtHighScore;
	public Text txtRecomendedPower;
	public CareerDetailPosCorrection lastPosCorrector;

	[Header("Right Panel Property")]
	public Image carLogo;
	public Text carName;
	public Text txtCarPower;

	[Space(5f)]
	public GameObject gameModeDirectionObject;
	public GameObject imgOneWayDirection;
	public GameObject imgTwoWayDirection;
	public PersianText txtGameModeDirection;

	[Space(10f)]
	public GameObject map_light_parent;

	[Space(5f)]
	public GameObject map1Icon;
	public GameObject map2Icon;
	public GameObject map3Icon;
	public PersianText txtMapName;

	[Space(10f)]
	public GameObject dayIcon;
	public GameObject nightIcon;
	public PersianText txtLightName;

	[Space(10f)]
	public GameObject playButton_EasyMode;
	public GameObject playButton_HardMode;
	public GameObject playButton_LockMode;

	public Button btnPlay_EasyMode;
	public Button btnPlay_HardMode;

	/// <summary>
	/// The career shown in the panels; it stays null until a pin is tapped or SetSelectedCareer is
	/// called, and btnStart_Click reads it.
	/// </summary>
	private CareerBase selectedCareer;
	/// <summary>
	/// The back, upgrade, next-step and start handlers set this and nothing here clears it, so once
	/// one runs the others ignore clicks.
	/// </summary>
	public bool lockClick;
	private Vector2 beganTouchPos;
	private float beganTime;
	private bool touchBegan;
	private int beganFingerId;
	private Coroutine cameraMoveRoutin;
	public float cameraMoveSpeed = 0.05f;
	void Awake()
	{
		// The garage camera stays off and the career objects stay shown while this menu is open;
		// btnBack_Click and btnUpgradeCar_Click turn the camera back on.
		GameManager.cameraManager.cameraRotate.gameObject.GetComponent<Camera>().enabled = false;
		BackgroundMenu.instance.backgroundImage.SetActive(false);
		instance = this;

		txtCarPower.text = SharedMenuData.GetSelectedCar().GetCarPower().ToString("F0");
		CarGarageMenu.instance.careers.SetActive(true);
	}

	public override void CloseMenu()
	{
		btnBack_Click();
	}

	public void btnBack_Click()
	{
		if (lockClick)
			return;

		lockClick = true;

		GameManager.soundManager.PlayClick1();

		leftPanel.SetActive(false);
		GameManager.cameraManager.cameraRotate.gameObject.GetComponent<Camera>().enabled = true;
		BackgroundMenu.instance.backgroundImage.SetActive(true);

		if(lastPosCorrector != null)
		{
			lastPosCorrector.enabled = false;
		}

		CarGarageMenu.instance.careers.SetActive(false);
		SceneManagerPro.LoadSceneAsync("SelectGameModeMenu", UnityEngine.SceneManagement.LoadSceneMode.Additive);
		SceneManagerPro.UnloadScene("CareerMenu");
	}

	public void btnUpgradeCar_Click()
	{
		if (lockClick)
			return;

		lockClick = true;

		GameManager.soundManager.PlayClick1();
		GameManager.cameraManager.cameraRotate.gameObject.GetComponent<Camera>().enabled = true;
		if (lastPosCorrector != null)
		{
			lastPosCorrector.enabled = false;
		}

		SharedMenuData.previousMenuName = "CareerMenu";
		SceneManagerPro.LoadSceneAsync("UpgradeMenu", UnityEngine.SceneManagement.LoadSceneMode.Additive);
		SceneManagerPro.UnloadScene("CareerMenu");
	}

	void Start () 
	{
		// Makes this the top menu so Escape in BaseMenu.Update can close it through CloseMenu.
		SetMenuName("CareerMenu");		
		SetMenu ();
	}


	public override void Update () 
	{

		base.Update ();

		#region check click on career pins

		// Tap detection: a touch counts only if the same finger lifts within 0.1 s of touching
		// down and never strays more than 50 px from where it began. Any frame that breaks these
		// rules clears touchBegan.
		if (Input.touchCount == 1) 
		{
			if (Input.GetTouch (0).phase == TouchPhase.Began) 
			{
				beganTime = Time.time;
				beganTouchPos = Input.GetTouch (0).position;
				beganFingerId = Input.GetTouch (0).fingerId;
				touchBegan = true;
			}

			if (touchBegan) 
			{
				if (Input.GetTouch (0).fingerId != beganFingerId)
					touchBegan = false;

				// Example: a finger still down on a frame 0.12 s after touching cancels the tap,
				// even if it has not moved.
				if (Time.time - beganTime < 0.1f) 
				{
					if (Vector2.Distance (Input.GetTouch (0).position, beganTouchPos) > 50) 
					{
						touchBegan = false;
					}
				} 
				else 
				{
					touchBegan = false;
				}
			}
		}

		// Once all fingers are up with a valid tap pending, the start position is tested, not the
		// lift position.
		if (Input.touchCount == 0 && touchBegan) 
		{
			touchBegan = false;
			if (!IsPointerOverUIObject (beganTouchPos)) 
			{
				RayCastToFindPin (beganTouchPos);
			}
		}

		#endregion
	}

	/// <summary>
	/// Raycasts every EventSystem raycaster at the point. Only hits on the layer named UI count, so
	/// hits on other layers do not block a pin tap.
	/// </summary>
	private bool IsPointerOverUIObject(Vector2 clickPos)
	{
		PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
		eventDataCurrentPosition.position = new Vector2(clickPos.x, clickPos.y);
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
		foreach (RaycastResult r in results)
		{
			if (r.gameObject.layer == LayerMask.NameToLayer("UI"))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Casts only against layerMask. The hit collider must be tagged CareerPin, and its CareerBase
	/// sits on the grandparent of that collider's transform. Tapping the pin that is already
	/// selected only re-centres the camera.
	/// </summary>
	private void RayCastToFindPin(Vector3 clickPos)
	{
		
		var ray = careerCamera.ScreenPointToRay(clickPos);

		RaycastHit hit;
		if (Physics.Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity, layerMask))
		{
			if (hit.transform.tag == "CareerPin")
			{
				var career = hit.transform.parent.parent.GetComponent<CareerBase>();
				if (career != null)
				{
					if (career != selectedCareer)
					{
						GameManager.soundManager.PlayClick1();
						SetSelectedCareer(career);
					}
					else
					{
						StopAllCoroutines();
						StartCoroutine(moveCameraToSelectedPin(selectedCareer.transform.position));
					}
				}
			}
		}
	}

	public void SetSelectedCareer(CareerBase career)
	{
		StartCoroutine(SetSelectedCareerHandler(career));
	}

	/// <summary>
	/// Runs over two frames: panels and buttons update at once, while saving CareerToPlay, the sun
	/// shine effect and the camera glide wait one frame.
	/// </summary>
	IEnumerator SetSelectedCareerHandler(CareerBase career)
	{
		txtLevel.SetPersianText("مرحله" + " " + career.careerNumber.ToString());
		txtRecomendedPower.text = career.powerRequired.ToString();

		selectedCareer = career;

		var difficulty = career.GetMissionDifficulty(SharedMenuData.GetSelectedCar());

		// Playable careers go up to one past the last reached. With StaticValues.careerNumber 4,
		// careers 1 to 5 get a play button and 6 onward show the lock.
		if (career.careerNumber <= StaticValues.careerNumber + 1)
		{
			// A hard difficulty rating shows the hard-mode button, any other rating the
			// easy-mode one.
			if (difficulty == CareerBase.CareerDifficulty.hard)
			{
				playButton_LockMode.SetActive(false);
				playButton_EasyMode.SetActive(false);
				playButton_HardMode.SetActive(true);
			}
			else
			{
				playButton_LockMode.SetActive(false);
				playButton_HardMode.SetActive(false);
				playButton_EasyMode.SetActive(true);
			}
		}
		else
		{
			playButton_LockMode.SetActive(true);
			playButton_EasyMode.SetActive(false);
			playButton_HardMode.SetActive(false);
		}

		UpdateMenuWithCareerData(career);

		// Turns off the previous career's detail marker before the new career's marker, found
		// among its children, is enabled.
		if (lastPosCorrector != null)
		{
			lastPosCorrector.SetSunShineActive(false);
			lastPosCorrector.enabled = false;
		}

		lastPosCorrector = career.transform.GetComponentInChildren<CareerDetailPosCorrection>();
		lastPosCorrector.enabled = true;

		yield return null;

		// Only playable careers are stored in PlayerPrefs, so picking a locked one leaves the last
		// playable choice saved.
		if(career.careerNumber <= StaticValues.careerNumber + 1)
			PlayerPrefs.SetInt ("CareerToPlay", career.careerNumber);

		lastPosCorrector.SetSunShineActive(true);
		// Stops any glide still running before starting one toward the new pin.
		StopAllCoroutines();
		StartCoroutine(moveCameraToSelectedPin(career.transform.position));
	}

	/// <summary>
	/// Each frame moves the camera cameraMoveSpeed of the remaining way, so it slows as it nears.
	/// It stops within 0.1 units or after one second. Example: with 0.05 at 60 fps, 20 units shrink
	/// to about 0.92, so the time limit usually ends it.
	/// </summary>
	IEnumerator moveCameraToSelectedPin(Vector3 pinPos)
	{
		var startTime = Time.time;
		var cameraTrans = careerCamera.transform;
		var finalPos = pinPos;
		var dis = 0f;
		do
		{
			cameraTrans.position = Vector3.Lerp(cameraTrans.position, finalPos, cameraMoveSpeed);
			yield return null;

			dis = Vector3.Distance(cameraTrans.position, pinPos);
		} while (dis > 0.1 && Time.time - startTime < 1);

		if (cameraMoveRoutin != null)
			StopCoroutine(cameraMoveRoutin);
		cameraMoveRoutin = null;
	}

	private void UpdateMenuWithCareerData(CareerBase career)
	{
		// N0 adds group separators and no decimals, e.g. 12500 as 12,500 in an English culture.
		txtCoinPrize.text = career.GetCoinPrize().ToString("N0");
		txtCareerDesc.SetPersianText(career.careerDescription);

		txtKeyPrize.text = career.GetKeyPrize().ToString("N0");

		if (career.isBonusGotten())
		{
			bonusDeactive.SetActive(true);
		}
		else
		{
			bonusDeactive.SetActive(false);
		}

		txtBonusText.SetPersianText(career.bonusDescription);

		var highScore = (float)career.highScore;
		// A high score of zero or less shows as a dash.
		txtHighScore.text = highScore > 0 ? highScore.ToString("N0") : "-";

		// Direction values other than the two listed leave the icons and label unchanged;
		// SetMapProperty and SetLightProperty follow the same rule.
		switch (career.direction)
		{
		case StaticValues.GameModeDirection.oneWay:
			imgTwoWayDirection.SetActive(false);
			imgOneWayDirection.SetActive(true);
			txtGameModeDirection.SetPersianText("یک طرفه");
			break;
		case StaticValues.GameModeDirection.twoWay:
			imgOneWayDirection.SetActive(false);
			imgTwoWayDirection.SetActive(true);
			txtGameModeDirection.SetPersianText("دو طرفه");
			break;
		}

		SetMapProperty(career.map);
		SetLightProperty(career.light);			
	}

	private void SetMapProperty(SceneLoading.Map map)
	{
		switch (map)
		{
		case SceneLoading.Map.map1:
			txtMapName.SetPersianText("جنگلی");
			map1Icon.SetActive(true);
			map2Icon.SetActive(false);
			map3Icon.SetActive(false);
			break;
		case SceneLoading.Map.map2:
			txtMapName.SetPersianText("شهری");
			map1Icon.SetActive(false);
			map2Icon.SetActive(true);
			map3Icon.SetActive(false);
			break;
		case SceneLoading.Map.map3:			
			txtMapName.SetPersianText("کوهستانی");
			map1Icon.SetActive(false);
			map2Icon.SetActive(false);
			map3Icon.SetActive(true);
			break;
		}
	}

	private void SetLightProperty(SceneLoading.Light light)
	{
		switch (light)
		{
		case SceneLoading.Light.day:
			txtLightName.SetPersianText("روز");
			dayIcon.SetActive(true);
			nightIcon.SetActive(false);
			break;
		case SceneLoading.Light.night:
			txtLightName.SetPersianText("شب");
			dayIcon.SetActive(false);
			nightIcon.SetActive(true);
			break;
		}
	}	

	private void SetMenu()
	{
		var car = SharedMenuData.GetSelectedCar();
		SetCarData(car);
	}

	private void SetCarData(Car car)
	{
		var companyLogo = GameManager.resourceManager.companyLogos.Where(sprite => sprite.name == car.GetCompanyName()).FirstOrDefault().GetAsset<Sprite>();
		carLogo.sprite = companyLogo;
		carName.text = car.GetCarName();
	}

	public void btnNextStep_Click()
	{
		if (lockClick)
			return;

		lockClick = true;

		// Clicks are blocked for 0.3 s while the scene swap in CloseWindow starts.
		GameManager.blockClickManager.StartBlockClick_WithTime(0.3f);

		SharedMenuData.gameSoundController.PlayStartRace();
		StartCoroutine(SelectGameModeHandler());
	}

	IEnumerator SelectGameModeHandler()
	{
		yield return StartCoroutine(CloseWindow(true));
	}

	public void btnStart_Click()
	{
		if (lockClick)
			return;

		lockClick = true;

		if (lastPosCorrector != null)
		{
			lastPosCorrector.enabled = false;
		}

		// The selected career's direction, map and light are copied into the static game state
		// before the scene change.
		StaticValues.gameMode = StaticValues.GameMode.career;
		StaticValues.gameModeDirection = selectedCareer.direction;
		StaticValues.mapName = selectedCareer.map;
		StaticValues.light = selectedCareer.light;

		SharedMenuData.activeCareer = selectedCareer;
		selectedCareer.SetActiveCareer();

		SharedMenuData.gameSoundController.PlayStartRace();

		Invoke("LoadLoading", 0.3f);
	}

	void LoadLoading()
	{
		SharedMenuData.gameSoundController.PlayInGame();
		// Single mode replaces every loaded scene, including the additive menu scenes.
		SceneManagerPro.LoadScene("SceneLoading", UnityEngine.SceneManagement.LoadSceneMode.Single);
	}

	/// <summary>
	/// Waits one frame. With normalDeactive it loads CareerMenu in career mode or SelectMapMenu
	/// otherwise; without it, it loads the buttons bar and main menu. SelectGameModeMenu is
	/// unloaded either way.
	/// </summary>
	IEnumerator CloseWindow(bool normalDeactive)
	{
		yield return null;
		if (normalDeactive)
		{
			if (StaticValues.gameMode == StaticValues.GameMode.career)
				SceneManagerPro.LoadSceneAsync("CareerMenu", UnityEngine.SceneManagement.LoadSceneMode.Additive);
			else
				SceneManagerPro.LoadSceneAsync("SelectMapMenu", UnityEngine.SceneManagement.LoadSceneMode.Additive);

		}
		else
		{
			SceneManagerPro.LoadSceneAsync("TopMenu_Buttons", UnityEngine.SceneManagement.LoadSceneMode.Additive);
			SceneManagerPro.LoadSceneAsync("MainMenu", UnityEngine.SceneManagement.LoadSceneMode.Additive);
		}
		SceneManagerPro.UnloadScene("SelectGameModeMenu");
	}
}
