/*
 * Component declaring an IngameMenu field, whose Start and FindInGameMenuHandler run no code.
 */
using DG.Tweening;
using UnityEngine;


public class CarSensorManager : MonoBehaviour
{
    IngameMenu inGameMenuHandler;

    // Use this for initialization
    void Start()
    {

    }

    void FindInGameMenuHandler()
    {
    }
}
