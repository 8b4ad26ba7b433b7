/*
 * Spawns the player's car when the race scene starts and brings the camera anchor onto it. Start
 * puts the object tagged PlayerPosition at x = 7, builds the car 10 units behind it and lifts the
 * anchor above the car. EnterPlayerCarHandler then eases the anchor forward until the car catches
 * it, while EnterPlayerCameraYPositionHandler lowers it to the car's height, and finally parents
 * it to the car. ReBuildPlayerCar swaps in a fresh car mid-race, carrying the
 * PlayerStrikeDetection counters across.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Reflection;
using System.Collections.Generic;
public class SceneLoader : MonoBehaviour {

	public GameObject playerCarPosition;
	public static SceneLoader instance = null;
	public GameObject player;
	public CarDriveTrain playerDriveTrain;
	GameObject carPosObject;

	Car playerCar;

	[Header("Player Enter Params")]
	public float changeYSpeed = 2;
	[HideInInspector]
	private float YDistance = 1;
	[Space(10)]
	public float chageXRotSpeed = 2.2f;
	public float XRot = 45;

	float defaultXPos = 7f;


	// Use this for initialization
	void Awake(){
		instance = this;
		StaticValues.isGameRunning = true;
	}
	void Start ()
    {
		if (StaticValues.gameMode == StaticValues.GameMode.dailyBonus) {
			GameManager.dailyBonusManager.timeManager.ApplyGift();
		}
		playerCarPosition = GameObject.FindGameObjectWithTag("PlayerPosition");
		Vector3 pos = playerCarPosition.transform.position;
		pos.x = defaultXPos;
		playerCarPosition.transform.position = pos;
		// The car spawns 10 units behind the anchor, which is the gap EnterPlayerCarHandler
		// closes.
		pos.z -= 10;
		carPosObject = new GameObject("CarPos");
		BuildCar(carPosObject,pos,playerCarPosition.transform.rotation);
		Vector3 currPos = playerCarPosition.transform.position;
		// YDistance lifts the anchor above the car; the Y coroutine later eases it back down.
		currPos.y = player.transform.position.y + YDistance;
		playerCarPosition.transform.position = currPos;
		StartCoroutine(EnterPlayerCarHandler());
	}
	IEnumerator EnterPlayerCarHandler(){
		// Velocity following stays off during the entry in views other than first person, and is
		// switched back on at the end for every view.
		if (LevelController.instance.carView != CarViewController.CarView.firstPerson) {
			LevelController.instance.camera3rd.smoothFollowSettings.followVelocity = false;
		}
		Coroutine YRoutine = null;
		
			YRoutine = StartCoroutine(EnterPlayerCameraYPositionHandler(false));
		

		float cameraSpeed = 0;
		float lerpSpeed = 0;
		float distance = 10;
		Transform playerPosTrans = playerCarPosition.transform;
		Transform carTrans = player.transform;

		// The anchor speeds up toward 8.33 until the car, coming from behind, is within 0.01 of
		// it or past it. Then it is parented to the car at zero offset.
		do{
			// Both speeds start at 0 and ease in per physics step: with fixedDeltaTime 0.02 the
			// first step gives lerpSpeed 0.026 and cameraSpeed about 0.0043, so the anchor starts
			// almost still and the car gains on it.
			lerpSpeed = Mathf.Lerp(lerpSpeed, 2, 0.65f * Time.fixedDeltaTime);
			cameraSpeed = Mathf.Lerp(cameraSpeed, 8.33f, lerpSpeed * Time.fixedDeltaTime);
			playerPosTrans.Translate(playerPosTrans.forward * cameraSpeed * Time.fixedDeltaTime);
			distance = playerPosTrans.position.z - carTrans.position.z;
			yield return new WaitForFixedUpdate();
		} while(distance > 0.01f);

		// The Y coroutine is stopped so it no longer writes a world height once the anchor sits at
		// the car's origin.
		if (YRoutine != null)
			StopCoroutine(YRoutine);
		
			playerPosTrans.SetParent(player.transform, false);
			playerPosTrans.localPosition = Vector3.zero;
			LevelController.instance.camera3rd.smoothFollowSettings.followVelocity = true;





	}
	IEnumerator EnterPlayerCameraRotationHandler(){
		// Starts the camera pitched XRot degrees and eases it toward level each physics step,
		// snapping to 0 once below 0.2; with XRot 45, speed 2.2 and a 0.02 step, the first step
		// gives about 43.0.
		Transform cameraTrans = LevelController.instance.camera3rd.GetComponentInChildren<Camera>().transform;
		float xRot = XRot;
		cameraTrans.localRotation = Quaternion.Euler(xRot, 0, 0);
		yield return null;

		while(xRot > 0.2f) {
			xRot = Mathf.Lerp(xRot,0, chageXRotSpeed * Time.fixedDeltaTime);
			cameraTrans.localRotation = Quaternion.Euler(xRot, 0, 0);
			yield return new WaitForFixedUpdate();
		}
		cameraTrans.localRotation = Quaternion.Euler(0, 0, 0);
	}

	public IEnumerator EnterPlayerCameraYPositionHandler(bool isActive){

		// A real-time wait, so it elapses even when Time.timeScale is 0; afterwards the anchor
		// height eases toward the car's until within 0.005, with its rate rising toward 4.
		yield return new WaitForSecondsRealtime(0.4f);

		float cameraYDistance = playerCarPosition.transform.position.y;
		float lerpSpeed = 0;
		Transform carTrans = player.transform;
		Transform playerPosTrans = playerCarPosition.transform;
	
		while (System.Math.Abs(cameraYDistance - carTrans.position.y) > 0.005f) {
			lerpSpeed = Mathf.Lerp (lerpSpeed, 4, 2.3f * Time.fixedDeltaTime);
			cameraYDistance = Mathf.Lerp(cameraYDistance, player.transform.position.y, lerpSpeed * Time.fixedDeltaTime);
			Vector3 playerPos = playerPosTrans.position;
			playerPos.y = cameraYDistance;
			playerPosTrans.position = playerPos;
			yield return new WaitForFixedUpdate ();
		}
	}

	public void ReBuildPlayerCar(bool needWait){
		StartCoroutine(ReBuildPlayerCarHandler(needWait));
	}

	IEnumerator ReBuildPlayerCarHandler(bool needWait){
		// Counters are read before the old car is destroyed and written back after BuildCar, so
		// the new car keeps the same lives, keys, strikes, crash time and end state.
		int lifeNo = PlayerStrikeDetection.instance.lifeNo;
		int keyNo = PlayerStrikeDetection.instance.keyNo;
		int strikeNo = PlayerStrikeDetection.instance.strikeNo;
		float crashTime = PlayerStrikeDetection.instance.crashTime;
		bool gameEnded = PlayerStrikeDetection.instance.gameEnded;

		// The camera targets are detached first because Unity destroys children along with their
		// parent; the anchor keeps its world position.
		playerCarPosition.transform.SetParent(null, true);
		LevelController.instance.firstPersonCameraPosition.SetParent(null,false);
		LevelController.instance.frontCameraTarget.SetParent(null,false);

		yield return null;

		// Destroy takes effect at the end of the frame, so the following yield lets the old car
		// disappear before the new one is built.
		Destroy(player);
		yield return null;
		Vector3 carPos = playerCarPosition.transform.position;
		// The new car is placed 1000 units back and 10000 units below the anchor, and built with
		// reloadCar false, so the already loaded playerCar is reused.
		carPos.z -= 1000;
		carPos.y -= 10000;
		if (carPosObject == null)
			carPosObject = new GameObject("tempPos");
		BuildCar(carPosObject, carPos, Quaternion.Euler(Vector3.zero),false);

		PlayerStrikeDetection.instance.lifeNo = lifeNo;
		PlayerStrikeDetection.instance.strikeNo = strikeNo;
		PlayerStrikeDetection.instance.keyNo = keyNo;
		PlayerStrikeDetection.instance.crashTime        = crashTime;
		PlayerStrikeDetection.instance.gameEnded        = gameEnded;

		yield return null;

		CarViewController.instance.SetCarView(LevelController.instance.carView);

		PlayerStrikeDetection.instance.ExecuteReturnPlayerTaskOnNewCar(needWait);
	}

	void BuildCar(GameObject carPosObject,Vector3 position,Quaternion rotation,bool reloadCar = true){
		// Daily bonus uses the mission's car, the tutorial always loads car id 21, and other modes
		// load the selected car from the database; without reloadCar the previous playerCar object
		// is reused.
		if (StaticValues.gameMode == StaticValues.GameMode.dailyBonus) {
			playerCar = GameManager.dailyBonusManager.activeMission.car;
		} else {
			int selectedId = -1;
			if(StaticValues.gameMode == StaticValues.GameMode.tutorial){
				selectedId = 21;
			}else {
				selectedId = ExecDbQuery.GetSelectedCarId();
			}

			if (reloadCar) {
				playerCar = new Car (selectedId);
				playerCar.LoadCar (true);
			}
		}
		SharedMenuData.ingameCar = playerCar;
		player = playerCar.InstanciateRaceCar(carPosObject, position, rotation);
		// Moved into the scene named by StaticValues.GetSceneName, so it belongs there whatever
		// scene is active.
		SceneManager.MoveGameObjectToScene (player, SceneManager.GetSceneByName (StaticValues.GetSceneName ()));
		player.tag = "PlayerCar";
		playerCar.SetPlate (player,false);
		playerDriveTrain = player.GetComponent<CarDriveTrain>();

		StartCoroutine (CarViewControllerSetter());
	}
	IEnumerator CarViewControllerSetter(){
		// Waits one frame before applying the current camera view to the new car.
		yield return null;
		CarViewController.instance.SetCarView(LevelController.instance.carView);
	}

    public void DeletePlayerCar()
    {
	    if (player != null)
		    Destroy(player);
		if (carPosObject != null)
			Destroy(carPosObject);
    }
    public static Component CopyComponent(Component original, GameObject destination)
    {
        // Adds a component of the same runtime type and copies the values of its public fields;
        // properties and non-public fields keep the new component's defaults, and reference fields
        // point at the same objects as the original's.
        System.Type type = original.GetType();
        Component copy = destination.AddComponent(type);
        // Copied fields can be restricted with BindingFlags
        System.Reflection.FieldInfo[] fields = type.GetFields();
        foreach (System.Reflection.FieldInfo field in fields)
        {
            field.SetValue(copy, field.GetValue(original));
        }
        return copy;
    }
}
