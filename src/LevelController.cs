/*
 * Manages the player's camera view for a driving level. It restores the saved view in Awake,
 * cycles and applies views on request, and saves the choice in PlayerPrefs under "CarView". Each
 * view switch toggles between the third-person and first-person camera rigs, tunes the follow
 * settings, and moves the lens-flare batch onto the game and flare cameras that are now active. It
 * also runs short animator sequences for a crash shake and a fading black screen. Other scripts
 * reach it through the static instance set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using EVP;
using UnityEngine;
using UnityEngine.UI;
using System;

public class LevelController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other objects can use it from their own Start.
    /// </summary>
    public static LevelController instance;
    public VehicleCameraController camera3rd;
    public VehicleCameraController camera1st;
    public Transform frontCameraTarget;
    public Transform playerPos;
    public CameraMoveStrike cameraMove;
    public CarViewController.CarView carView;
    public CarViewController carViewController;
    public Transform firstPersonCameraPosition;
    public Animator blackScreenAnim;
    public Canvas blackScreenCanvas;
    public Animator vibrateCarAnim;


    [Header("▼ Proflare Property")]
    public Transform proflareTrans;
    public ProFlareBatch proflareScript;
    [Space(5f)] //----------3rd

	public Camera gameCamera_3rd;
	public Camera flareCamera_3rd;

    [Space(5f)] //----------1st

    public Camera gameCamera_1st;
	public Camera flareCamera_1st;

    /// <summary>
    /// Set true when the time-trial fade-in starts and false by HideBlackScreen.
    /// </summary>
    public bool blackScreenActived;
    public bool isDark = true;
    public bool dayShadow = true;

    private void Awake()
    {
        instance = this;
        // Restores the last chosen view from PlayerPrefs, defaulting to third person on first run;
        // runs in Awake so Start sees it.
        carView = (CarViewController.CarView)(PlayerPrefs.GetInt("CarView", (int)CarViewController.CarView.thirdPerson));
    }

    void Start()
    {
        // Keeps the device screen from dimming during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // A saved first-person view starts behind the black overlay and fades it out.
        if (carView == CarViewController.CarView.firstPerson)
        {
            blackScreenAnim.gameObject.SetActive(true);
            blackScreenAnim.SetTrigger("FadeOut");
        }

    }

    public void StartCrashVibrateAnim()
    {
        // Disabled here so that the re-enable a frame later starts the animator before the trigger
        // is set.
        vibrateCarAnim.enabled = false;
        StartCoroutine(CrashVibrateAnimHandler());
    }
    IEnumerator CrashVibrateAnimHandler()
    {
        yield return null;
        vibrateCarAnim.enabled = true;
        yield return null;
        vibrateCarAnim.SetTrigger("CrashVibrate");
        // This is a real-time wait, so the half-second shake ends on schedule even when
        // Time.timeScale is slowed or zero.
        yield return new WaitForSecondsRealtime(0.5f);
        vibrateCarAnim.enabled = false;

    }

    IEnumerator FindCarViewController()
    {
        // Polls every 0.1 seconds of scaled time until an object tagged "PlayerCar" exists, then
        // takes the first CarViewController in its hierarchy.
        while (carViewController == null)
        {
            GameObject playerCar = GameObject.FindGameObjectWithTag("PlayerCar");
            if (playerCar)
            {
                carViewController = playerCar.GetComponentInChildren<CarViewController>();
            }
            else
                yield return new WaitForSeconds(0.1f);
        }
    }

    public void ChangeView()
    {
        int viewNumber = (int)carView;
        viewNumber += 1;
        // Wraps past the last enum name to 0, and the clamp then lifts 0 to 1, so cycling never
        // lands on value 0. Example: with three names, value 2 becomes 3 % 3 = 0, then 1.
        viewNumber = viewNumber % (Enum.GetNames(typeof(CarViewController.CarView)).Length);
        carView = (CarViewController.CarView)Mathf.Clamp(viewNumber, 1, 100);
        SetViewController(carView);
    }

    public void SetTimeTrailBlackScreen(){
        StartCoroutine(TimeTrailBlackScreen());
    }

    private IEnumerator TimeTrailBlackScreen()
    {
        yield return null;

        blackScreenActived = true;

        // Toggling the object off and on restarts the overlay's Animator before the fade-in
        // trigger. Speed 3 plays the fade at triple rate.
        blackScreenAnim.gameObject.SetActive(false);
        blackScreenAnim.gameObject.SetActive(true);
        blackScreenAnim.speed = 3f;
        blackScreenAnim.SetTrigger("FadeIn");
    }

    public void HideBlackScreen(){
        blackScreenActived = false;
        blackScreenAnim.SetTrigger("FadeOut");
    }

    public void SetViewController(CarViewController.CarView view)
    {
        // Applies the camera rig first, then calls carViewController, which must already be
        // assigned. Last, it stores the view argument so Awake restores it on the next run.
        SetView(carView);
        carViewController.SetCarView(carView);
        PlayerPrefs.SetInt("CarView", (int)view);
    }

    public void SetView(CarViewController.CarView view)
    {
        // A value without a case leaves the cameras unchanged.
        switch (view)
        {
            case CarViewController.CarView.thirdPerson:
                SwitchToThirdPersonView();
                break;
            case CarViewController.CarView.top:
                SwitchToTopView();
                break;
            case CarViewController.CarView.firstPerson:
                SwitchToFirstPersonView();
                break;
        }
    }

    private void SwitchToThirdPersonView()
    {
        camera3rd.gameObject.SetActive(true);
        camera1st.gameObject.SetActive(false);
        // Third-person framing. The top view uses the same rig with a farther, higher offset.
        camera3rd.smoothFollowSettings.distance = 6.18f;
        camera3rd.smoothFollowSettings.height = 1.04f;
        camera3rd.smoothFollowSettings.viewHeightRatio = 0.57f;

		Transform parent = gameCamera_3rd.transform;
        if (parent != null)
        {
            // Passing false keeps the flare's local layout, so it ends up one unit ahead of the
            // camera along its forward axis.
            proflareTrans.SetParent(parent, false);
            proflareTrans.localPosition = new Vector3(0, 0, 1);
        }

        // Points the flare batch at the third-person camera pair, which the third-person and top
        // views share.
        proflareScript.GameCamera = gameCamera_3rd;
		proflareScript.GameCameraTrans = gameCamera_3rd.transform;
		proflareScript.FlareCamera = flareCamera_3rd;
        proflareScript.FlareCameraTrans = flareCamera_3rd.transform;
    }

    private void SwitchToTopView()
    {
        camera3rd.gameObject.SetActive(true);
        camera1st.gameObject.SetActive(false);
        camera3rd.smoothFollowSettings.distance = 7.08f;
        camera3rd.smoothFollowSettings.height = 2.55f;
        camera3rd.smoothFollowSettings.viewHeightRatio = -0.04f;

		Transform parent = gameCamera_3rd.transform;
        if (parent != null)
        {
            proflareTrans.SetParent(parent, false);
            proflareTrans.localPosition = new Vector3(0, 0, 1);
        }

        proflareScript.GameCamera = gameCamera_3rd;
        proflareScript.GameCameraTrans = gameCamera_3rd.transform;
        proflareScript.FlareCamera = flareCamera_3rd;
        proflareScript.FlareCameraTrans = flareCamera_3rd.transform;
    }

    private void SwitchToFrontView()
    {
        // Front view reuses the first-person rig aimed at frontCameraTarget and leaves the flare
        // cameras as they were.
        camera3rd.gameObject.SetActive(false);
        camera1st.gameObject.SetActive(true);
        camera1st.targetFixedPosition = frontCameraTarget;
    }

    private void SwitchToFirstPersonView()
    {
        camera3rd.gameObject.SetActive(false);
        camera1st.gameObject.SetActive(true);
        // Anchors the first-person rig at firstPersonCameraPosition.
        camera1st.targetFixedPosition = firstPersonCameraPosition;

        Transform parent = gameCamera_1st.transform;
        if (parent != null)
        {
            proflareTrans.SetParent(parent, false);
            proflareTrans.localPosition = new Vector3(0, 0, 1);
        }

        // Same flare handoff as the third-person views, but to the first-person camera pair.
        proflareScript.GameCamera = gameCamera_1st;
        proflareScript.GameCameraTrans = gameCamera_1st.transform;
        proflareScript.FlareCamera = flareCamera_1st;
        proflareScript.FlareCameraTrans = flareCamera_1st.transform;
    }

}
