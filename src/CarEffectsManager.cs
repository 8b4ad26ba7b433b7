/*
 * When the nitro smoke or car light objects are unassigned, finds them by tag among this object
 * and its active children and switches off the ones it finds.
 */
using UnityEngine;

public class CarEffectsManager : MonoBehaviour
{
    public GameObject nitroSmoke;
    public GameObject carLights;

    void Start()
    {
        var transforms = GetComponentsInChildren<Transform>();

        if (!nitroSmoke)
        {
            // Only the first match is used; objects assigned in the Inspector keep their active
            // state.
            foreach (var t in transforms)
            {
                if (t.tag == "NitroSmoke")
                {
                    nitroSmoke = t.gameObject;
                    nitroSmoke.SetActive(false);
                    break;
                }
            }
        }

        if (!carLights)
        {
            foreach (var t in transforms)
            {
                if (t.tag == "CarLights")
                {
                    carLights = t.gameObject;
                    carLights.SetActive(false);
                    break;
                }
            }
        }
    }

    void Update()
    {

    }
}
