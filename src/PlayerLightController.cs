/*
 * Drives the player car's lights. Awake sets the night light groups from LevelController.isDark
 * and hides carLights when no LevelController is found. It also fills the drive train and horn
 * from the root object if they are unset. Update then mirrors brakeFactor onto the brake light and
 * the horn state onto the headlight on every frame.
 */
using UnityEngine;

public class PlayerLightController : MonoBehaviour
{
    public GameObject carLights;
    public GameObject headLight;
    public GameObject brakeLight;
    public GameObject frontLights;
    public GameObject rearLights;


    public CarDriveTrain drivetrain;
    public PlayerHornController horn;

    bool isNight;
    private void Awake()
    {
        GameObject levelControllerObj = GameObject.FindGameObjectWithTag("LevelController");
        if (levelControllerObj)
        {
            LevelController levelController = levelControllerObj.GetComponent<LevelController>();
            if (levelController)
            {
                isNight = levelController.isDark;
            }
            else
            {
                if (carLights)
                {
                    carLights.SetActive(false);
                }
            }
        }
        else
        {
            if (carLights)
            {
                carLights.SetActive(false);
            }
        }


        if (frontLights)
        {
            frontLights.SetActive(isNight);
        }

        if (rearLights)
        {
            rearLights.SetActive(isNight);
        }

        // References assigned in the Inspector are kept; the root lookup only fills empty ones.
        if (!drivetrain)
        {
            drivetrain = transform.root.GetComponent<CarDriveTrain>();
        }
        if (!horn)
        {
            horn = transform.root.GetComponent<PlayerHornController>();
        }

    }

    public void SetBrakeLight(float brakeFactor)
    {
        if (!brakeLight)
        {
            return;
        }

        // The brake light needs brakeFactor above 0.5, so a value of exactly 0.5 or lighter
        // braking leaves it off.
        if (brakeFactor > .5f)
        {
            brakeLight.SetActive(true);
        }
        else
        {
            brakeLight.SetActive(false);
        }
    }

    /// <summary>
    /// The headlight flashes with the horn, staying on only while the horn is active.
    /// </summary>
    public void SetHorn(bool horning)
    {
        if (headLight)
        {
            headLight.SetActive(horning);
        }
    }

    private void Update()
    {
        if (drivetrain)
        {
            SetBrakeLight(drivetrain.brakeFactor);
        }

        if (horn)
        {
            SetHorn(horn.isActive);
        }
    }
}
