/*
 * Holds one shared reference to each manager component in static fields, so any script can reach
 * them through the class name. The fields stay null until Init runs, because Start only marks the
 * object as persistent. Init looks up the object tagged "GameManager" and takes each manager from
 * that object or its children. If a child lacks a given component, only that field becomes null
 * and the others are still filled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{

	/// <summary>
	/// Shared across all scenes through the class. Assigned only in Init, so it is null before the
	/// first successful Init call.
	/// </summary>
	public static ResourceManager resourceManager;
	public static LockManager lockManager;
	public static CameraManager cameraManager;
	public static MissionManager missionManager;
	public static WindowManager windowManager;
	public static InternetManager internetManager;
	public static InternetTaskExecuter internetTaskExecuter;
	public static GameSoundController soundManager;
	public static BlockClickManager blockClickManager;
	public static CostManager costManager;
	public static DailyBonusManager dailyBonusManager;
	public static TutorialManager tutorialManager;

	void Start ()
	{
		// Keeps this object alive when a new scene is loaded in Single mode, so the manager
		// children found by Init are not destroyed on scene changes.
		DontDestroyOnLoad (this.gameObject);
	}

	/// <summary>
	/// Fills the static fields from children of the tagged object. If no object has the tag, every
	/// field keeps its previous value, which is null on first use.
	/// </summary>
	public static void Init ()
	{

		// Returns one active object with this tag, or null when none exists, which is the case
		// that leaves the fields unchanged.
		GameObject gameManagerObject = GameObject.FindGameObjectWithTag ("GameManager");
		if (gameManagerObject != null) {
			// GetComponentInChildren checks the object itself first, then its descendants. It
			// returns the first match, or null when there is none.
			resourceManager = gameManagerObject.GetComponentInChildren<ResourceManager> ();
			lockManager = gameManagerObject.GetComponentInChildren<LockManager> ();
			cameraManager = gameManagerObject.GetComponentInChildren<CameraManager> ();
			missionManager = gameManagerObject.GetComponentInChildren<MissionManager> ();
			windowManager = gameManagerObject.GetComponentInChildren<WindowManager> ();
			internetManager = gameManagerObject.GetComponentInChildren<InternetManager> ();
			internetTaskExecuter = gameManagerObject.GetComponentInChildren<InternetTaskExecuter> ();
			soundManager = gameManagerObject.GetComponentInChildren<GameSoundController> ();
			blockClickManager = gameManagerObject.GetComponentInChildren<BlockClickManager> ();
			costManager = gameManagerObject.GetComponentInChildren<CostManager> ();
			tutorialManager = gameManagerObject.GetComponentInChildren<TutorialManager> ();
			dailyBonusManager = gameManagerObject.GetComponentInChildren<DailyBonusManager> ();

		}
	}

}
