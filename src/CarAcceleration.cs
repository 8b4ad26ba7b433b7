/*
 * Runs a 0–100 acceleration and braking test on a spawned car and shows the results in UI text.
 * CreateNewCar builds the car from carId, publishes it through SharedMenuData.ingameCar and caches
 * its CarDriveTrain. StartTest applies full power and ForceStop applies full brake, and each
 * switches Update into its own mode. Update does nothing until a drive train exists.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CarAcceleration : MonoBehaviour {
    [Header("Main Property")]
    public int carId = -1;

    [Header("Needed Property")]
    public GameObject playerPos;
    public Text txtSpeed;
    public Text txtTimer;

    public Text txtSpeed2;
    public Text txtTimer2;
    public Text txtBrakeDistance;
    public Text txtBrakeTime;

    public CarDriveTrain driveTrain;
    public float timer;
    float speed;
    bool started;

    GameObject car;
    bool speedOver100, stoped;
    float brakeStartZ;
    float distance;

    float brakeTimer;

	// Update is called once per frame
	void Update () {
        if (driveTrain == null)
            return;

        // The drive train's speed is scaled by 3.6, so a reading of 27.8 becomes about 100 and
        // crosses the threshold tested below.
        speed = driveTrain.GetSpeed() * 3.6f;
        if (started)
        {
            timer += Time.deltaTime;
            // txtSpeed and txtTimer stop updating once speedOver100 is set, which leaves the 0–100
            // time on screen, while the second pair keeps running.
            if (!speedOver100)
            {
                txtSpeed.text = speed.ToString("F1");
                txtTimer.text = timer.ToString("F2");
            }

            txtSpeed2.text = speed.ToString("F1");
            txtTimer2.text = timer.ToString("F2");

            if (speed >= 100)
                speedOver100 = true;
        }

        if (stoped)
        {
            timer += Time.deltaTime;
            txtSpeed2.text = speed.ToString("F1");
            txtTimer2.text = timer.ToString("F2");

            // If braking began above 100, the start point moves to where speed first drops to 100,
            // so distance and time are measured from 100 down. If braking began below 100, the
            // point recorded by ForceStop stays.
            if (speed <= 100 && speedOver100)
            {
                brakeStartZ = playerPos.transform.position.z;
                speedOver100 = false;
            }

            if (speed <= 100 && speed > 0)
            {
                brakeTimer += Time.deltaTime;
                distance = playerPos.transform.position.z - brakeStartZ;
                txtBrakeTime.text = brakeTimer.ToString("F2");
                txtBrakeDistance.text = distance.ToString("F1");
            }

            // Below 0.1 the car counts as stopped and both pedals are released.
            if (speed <= 0.1f)
            {
                stoped = false;
                driveTrain.brakeFactor = 0;
                driveTrain.powerFactor = 0;
            }
        }
	}

    public void CreateNewCar()
    {
        if (carId < 0)
            return;

        // Unparenting playerPos before Destroy keeps it from being destroyed together with the old
        // car's hierarchy.
        if (car != null)
        {
            playerPos.transform.parent = null;
            Destroy(car);
        }

        Car c = new Car(carId);
        c.isTestCar = true;
        c.LoadCar(true);
        SharedMenuData.ingameCar = c;
        
        car = c.InstanciateRaceCar(playerPos, playerPos.transform.position, playerPos.transform.rotation);
        

        car.tag = "PlayerCar";

        c.SetPlate(car);

        driveTrain = car.transform.root.GetComponent<CarDriveTrain>();
        driveTrain.SetDriveTrainVariables(c);
    }

    public void StartTest()
    {
        if (driveTrain != null)
        {
            driveTrain.powerFactor = 1;
            driveTrain.brakeFactor = 0;

            timer = 0;
            started = true;
            stoped = false;
            speedOver100 = false;
        }
    }

    public void ForceStop()
    {
        driveTrain.brakeFactor = 1;
        driveTrain.powerFactor = 0;
        brakeStartZ = playerPos.transform.position.z;

        distance = 0;
        brakeTimer = 0;

        started = false;
        stoped = true;
    }

    public void btn_Garage_Click()
    {
        SceneManagerPro.LoadSceneAsync("GarageSceneLoading", UnityEngine.SceneManagement.LoadSceneMode.Single);
    }
}
