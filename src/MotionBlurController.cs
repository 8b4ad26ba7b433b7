/*
 * Sets the strength of the MotionBlur image effect on this object from the player car's speed.
 * Until a car tagged "PlayerCar" with a CarDriveTrain is found, it searches for one on every
 * frame.
 */
using UnityEngine;
using System.Collections;


public class MotionBlurController : MonoBehaviour
{

    UnityStandardAssets.ImageEffects.MotionBlur motionBlur;
    CarDriveTrain drivetrain;
    IEnumerator Start()
    {
        motionBlur = GetComponent<UnityStandardAssets.ImageEffects.MotionBlur>();
        yield return new WaitForSeconds(0.2f);



    }

    void Update()
    {
        if (drivetrain)
        {

            // The blur amount is m_speed divided by 130 and is not clamped here, so higher speeds
            // give proportionally stronger blur.
            motionBlur.blurAmount = drivetrain.m_speed / 130;
        }
        else
        {
            FindPlayerCar();
        }

    }

    void FindPlayerCar()
    {

        GameObject carObj = GameObject.FindGameObjectWithTag("PlayerCar");
        if (carObj != null)
        {
            drivetrain = carObj.GetComponent<CarDriveTrain>();

        }
    }


}
