using UnityEngine;

/// <summary>
/// Removes the cars that EndBridgeTrigger hands to it at the end of the bridge.
/// </summary>
public class LightCarManager : MonoBehaviour
{
    public void DestroyCar(GameObject car)
    {
        Destroy(car);
    }
}
