/*
 * Each physics step, shows an alarm image while a box cast around the car hits any collider on
 * layermask, and hides the image when the component is disabled.
 */
using UnityEngine;

public class CarSensorController : MonoBehaviour
{
    public GameObject imgAlarm;
    public BoxCollider carCollider;
    public LayerMask layermask;
    public float width = 0.9f;

    void FixedUpdate()
    {
        if (IsOpponentNearMe())
        {
            imgAlarm.SetActive(true);
        }
        else
        {
            imgAlarm.SetActive(false);
        }
    }

    bool IsOpponentNearMe()
    {
        // These are half extents: the box is width wide, 1 tall and as long as the collider's
        // unscaled Z size.
        Vector3 boxSize = new Vector3(width / 2f, 0.5f, carCollider.size.z / 2f);
        RaycastHit[] hits;
        hits = Physics.BoxCastAll(transform.position, boxSize, transform.forward, transform.rotation, 0, layermask);

        if (hits.Length > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private void OnDisable()
    {
        imgAlarm.SetActive(false);
    }
}
