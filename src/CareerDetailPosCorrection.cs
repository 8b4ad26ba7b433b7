using UnityEngine;

/// <summary>
/// Sits under a career on the career map; the career menu enables the one of the selected career.
/// Its sunshine is the pin's, so it hands SetSunShineActive on to the career's CareerPin.
/// </summary>
public class CareerDetailPosCorrection : MonoBehaviour
{
    public void SetSunShineActive(bool active)
    {
        GetComponentInParent<CareerBase>().GetComponentInChildren<CareerPin>().SetSunShineActive(active);
    }
}
