/*
 * Drives a car's dashboard from a DashboardHandController: the speed and RPM needles, steering
 * wheel, digital speed, wall clock and odometers. After Start, SetDashboardParams eases each
 * needle toward its target with Quaternion.Slerp every frame, so the needles lag behind the car.
 * SetDashboardParamsImmidiately temporarily raises the easing factors so that one call snaps them
 * instead. The total odometer adds the car's odoMeter, read once from SharedMenuData.ingameCar, to
 * PlayerScore's running distance. SetGameEnded stops the updates and zeroes the needles and wheel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarDashboard : MonoBehaviour
{
    public DashboardHandController handController;

    public enum RotationType {X_Rotate, Y_Rotate, Z_Rotate }
    public RotationType rotationType;
    /// <summary>
    /// These are per-second easing rates for the Slerp calls. Multiplied by Time.deltaTime, they
    /// give the fraction of the remaining angle covered each frame.
    /// </summary>
    int speedNeedleFactor = 3, rpmNeedleFactor = 2, steeringWheelFactor = 5;

    [Header("Speed Needle")]
    public float maxSpeed;
    public float maxSpeedAngle;
    public Transform speedHand;
    public Text txtDigitalSpeed;

    [Header("RPM Needle")]
    public float maxRPMAngle;
    public Transform RPMHand;

    [Header("Steer")]
    public Transform steeringWheel;

    [Header("Dashboard Text")]
    public GameObject txtClock_Dot;
    public Text txtClock_Hour, txtClock_Minute;
    public Text txtTotalODO, txtCurrentODO;
    public GameObject lightUp;

    public bool started;
    public float carODO;
    PlayerScore playerScore;

    void OnEnable()
    {
        // started is set only at the end of Start, so this snap happens on re-enable and not on
        // the first enable, which Start covers.
        if (started)
            SetDashboardParamsImmidiately();
    }

    void SetDashboardParamsImmidiately()
    {
        // At 100 the Slerp fraction is 100 × deltaTime, e.g. 2 at 50 fps, which Quaternion.Slerp
        // clamps to 1, so the needles jump straight to their targets.
        speedNeedleFactor = 100;
        rpmNeedleFactor = 100;
        steeringWheelFactor = 100;

        SetDashboardParams();

        speedNeedleFactor = 3;
        rpmNeedleFactor = 2;
        steeringWheelFactor = 5;
    }


	void Start ()
    {
        carODO = SharedMenuData.ingameCar.odoMeter;

        handController = GetComponent<DashboardHandController>();
        playerScore = PlayerScore.instance;
        SetDashboardParamsImmidiately();

        started = true;
	}
	
	// Update is called once per frame
	void Update ()
    {
	    if(started)
        {
            SetDashboardParams();   
        }
	}

    void SetDashboardParams()
    {
        // Until PlayerScore.instance exists, the frame is skipped after fetching it again.
        if(playerScore == null)
        {
            playerScore = PlayerScore.instance;
            return;
        }

        //Speed
        float value = (handController.carSpeed / maxSpeed) * maxSpeedAngle;
        // The needle angle is linear in speed: carSpeed 25 with maxSpeed 50 and maxSpeedAngle 240
        // gives 120 degrees, applied on the axis chosen by rotationType.
        Vector3 normalAngle = Vector3.zero;
        if (rotationType == RotationType.X_Rotate)
            normalAngle.x = value;
        else if (rotationType == RotationType.Y_Rotate)
            normalAngle.y = value;
        else
            normalAngle.z = value;

        speedHand.localRotation = Quaternion.Slerp(speedHand.localRotation, Quaternion.Euler(normalAngle), speedNeedleFactor * Time.deltaTime);

        if(txtDigitalSpeed != null)
            txtDigitalSpeed.text = (handController.carSpeed * 3.6f).ToString("F0");

        value = (handController.currentRPM / handController.maxRPM) * maxRPMAngle;
        normalAngle = Vector3.zero;
        if (rotationType == RotationType.X_Rotate)
            normalAngle.x = value;
        else if (rotationType == RotationType.Y_Rotate)
            normalAngle.y = value;
        else
            normalAngle.z = value;

        RPMHand.localRotation = Quaternion.Slerp(RPMHand.localRotation, Quaternion.Euler(normalAngle), rpmNeedleFactor * Time.deltaTime);

        // The wheel angle is animateSteer × −30, scaled by a clamp that uses
        // handController.maxSpeed. At carSpeed up to 8.33 the factor is 1. With maxSpeed 50 it
        // falls to 0.5 at 33.33, since (50 − 25) / 50 = 0.5, and it stays at 0.5 above that.
        value = handController.driveTrain.animateSteer * -30.0f * Mathf.Clamp((handController.maxSpeed - (handController.carSpeed - 8.33f)) / handController.maxSpeed, 0.5f, 1f);
        steeringWheel.localRotation = Quaternion.Slerp(steeringWheel.localRotation, Quaternion.Euler(0, 0, value), steeringWheelFactor * Time.deltaTime);
        
        if(txtClock_Dot != null)
        {
            txtClock_Hour.text = System.DateTime.Now.Hour.ToString("00");
            txtClock_Minute.text = System.DateTime.Now.Minute.ToString("00");
            // The colon blinks: it is visible during even whole seconds of Time.time and hidden
            // during odd ones.
            txtClock_Dot.SetActive((int)(Time.time) % 2 == 0 ? true : false);
        }

        txtTotalODO.text = (carODO + playerScore.totalDistance).ToString("F1");
        if(txtCurrentODO != null)
            txtCurrentODO.text = (playerScore.totalDistance).ToString("F1");
    }

    public void EnableLightUp()
    {
        lightUp.SetActive(true);
    }

    public void DisableLightUp()
    {
        lightUp.SetActive(false);
    }

    public void SetGameEnded()
    {
        started = false;
        float value = 0;
        Vector3 normalAngle = Vector3.zero;
        if (rotationType == RotationType.X_Rotate)
            normalAngle.x = value;
        else if (rotationType == RotationType.Y_Rotate)
            normalAngle.y = value;
        else
            normalAngle.z = value;

        speedHand.localRotation = Quaternion.Euler(normalAngle);

        if (txtDigitalSpeed != null)
            txtDigitalSpeed.text = "0";

        value = 0;
        normalAngle = Vector3.zero;
        if (rotationType == RotationType.X_Rotate)
            normalAngle.x = value;
        else if (rotationType == RotationType.Y_Rotate)
            normalAngle.y = value;
        else
            normalAngle.z = value;

        RPMHand.localRotation = Quaternion.Euler(normalAngle);

        value = 0;
        steeringWheel.localRotation = Quaternion.Euler(0, 0, value);
    }
}
