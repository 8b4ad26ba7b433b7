/*
 * Builds the garage when the scene starts. It sets the shared instance, initialises
 * SharedMenuData, shows the default car in its garage view, hands the camera to the camera manager
 * and loads the mission. It then adds the menu scenes additively, and which scenes load depends on
 * the career check.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarGarageMenu : MonoBehaviour
{
	public CameraRotate cameraRotate;
	public Camera camera;
	public GameObject lookAtObject;
	private MainMenu mainMenuScript;
	public static CarGarageMenu instance;
	public GameObject careers;
	public GraffitiMenu graffitiMenu;
	public GameObject levelUpWindow;
	void Start()
	{
		instance = this;
		SharedMenuData.InitVariable();
		LoadDefaultCar();
		graffitiMenu.SetMenu();
		GameManager.cameraManager.SetCamera(ref camera, ref cameraRotate, ref lookAtObject);

		LoadMission();			

		// In career mode past the first career, unless the top menu is PauseGameMenu or game modes
		// are unlocked, only TopMenu loads; otherwise the buttons bar and main menu load with it.
		if (StaticValues.gameMode == StaticValues.GameMode.career && StaticValues.careerNumber > 1 && !SharedMenuData.topMenuName.Equals("PauseGameMenu") && !GameManager.lockManager.gameModeUnlocked) 
		{
			SceneManagerPro.LoadSceneAsync ("TopMenu", UnityEngine.SceneManagement.LoadSceneMode.Additive);
		} 
		else 
		{
			SceneManagerPro.LoadSceneAsync ("TopMenu", UnityEngine.SceneManagement.LoadSceneMode.Additive);
			SceneManagerPro.LoadSceneAsync ("TopMenu_Buttons", UnityEngine.SceneManagement.LoadSceneMode.Additive);
			SceneManagerPro.LoadSceneAsync ("MainMenu", UnityEngine.SceneManagement.LoadSceneMode.Additive);
		}
		SharedMenuData.gameSoundController.PlayMenu();
		SharedMenuData.GetSelectedCar ().RefreshColor (SharedMenuData.selectedCar, false);
	}

	void LoadMission()
	{		
		GameManager.missionManager.LoadMission();
	}

	public void LoadDefaultCar()
	{
		SharedMenuData.LoadDefaultCar();
		if (GameDetailsManager.instance) 
		{
			GameDetailsManager.instance.StartGatheringData ();
		}

		// With no selected car the view setup is skipped.
		if (SharedMenuData.selectedCar != null)
		{
			SharedMenuData.selectedCar.SetActive(true);
			var carView = SharedMenuData.selectedCar.GetComponentInChildren<CarViewController>();
			carView.SetCarView(CarViewController.CarView.garage);
		}
	}
}
