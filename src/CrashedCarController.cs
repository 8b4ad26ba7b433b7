/*
 * Moves every listed object between the CrashedCar and Opponent layers, looked up by name, to
 * switch a car between crashed and live states.
 */
using UnityEngine;

public class CrashedCarController : MonoBehaviour
{
    public GameObject[] objectToBeCrashedCar;

    public void SetCrashCarLayer()
    {
        foreach (GameObject go in objectToBeCrashedCar)
        {
            go.layer = LayerMask.NameToLayer("CrashedCar");
        }
    }
    public void SetLiveLayer()
    {
        foreach (GameObject go in objectToBeCrashedCar)
        {
            go.layer = LayerMask.NameToLayer("Opponent");
        }
    }
}
