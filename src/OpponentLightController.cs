/*
 * Switches an opponent car's light objects. Awake reads isDark from the object tagged
 * LevelController and shows the front and rear light groups only at night; if none is found they
 * stay off. Other code sets the signal flags and the brake and head lights. Update blinks each
 * enabled signal on a one-second cycle.
 */
using UnityEngine;

public class OpponentLightController : MonoBehaviour
{

    public GameObject headLight;
    public GameObject brakeLight;
    public GameObject rightSignalLight;
    public GameObject leftSignalLight;
    public GameObject frontLights;
    public GameObject rearLights;

    bool rightSignalEnabled;
    bool leftSignalEnabled;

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
        }

        if (frontLights)
        {
            frontLights.SetActive(isNight);
        }

        if (rearLights)
        {
            rearLights.SetActive(isNight);
        }

    }

    /// <summary>
    /// Enables both signals so they blink together as hazards. Only TurnOffSignalLight clears them.
    /// </summary>
    public void TurnOnFlusher()
    {
        rightSignalEnabled = true;
        leftSignalEnabled = true;
    }

    public void SetBrakeLight(float brakeFactor)
    {
        // Any positive brake factor lights the brake light. The player's controller uses a 0.5
        // threshold instead.
        if (brakeFactor > 0)
        {
            brakeLight.SetActive(true);
        }
        else
        {
            brakeLight.SetActive(false);
        }
    }

    /// <summary>
    /// Picks a side from lane indices. On one-way roads, or for lanes above 1 on two-way roads,
    /// moving to a lower index signals left and otherwise right; lanes 0 and 1 of a two-way road
    /// use the opposite mapping. For example, one-way lane 2 to 1 gives left, and two-way lane 1 to
    /// 0 gives right. It only sets a flag, so a side set earlier stays on.
    /// </summary>
    public void SetSignalLight(int lineIndex, int destLineIndex, bool isBidirectionalRoad)
    {
        if (!isBidirectionalRoad || lineIndex > 1)
        {
            if (lineIndex > destLineIndex)
            {
                leftSignalEnabled = true;
            }
            else
            {
                rightSignalEnabled = true;
            }
        }
        else
        {
            if (lineIndex > destLineIndex)
            {
                rightSignalEnabled = true;
            }
            else
            {
                leftSignalEnabled = true;
            }
        }

    }

    public void TurnOffSignalLight()
    {
        leftSignalEnabled = false;
        rightSignalEnabled = false;
    }

    public void TurnOnUpLight()
    {
        headLight.SetActive(true);
    }
    public void TurnOffUpLight()
    {
        headLight.SetActive(false);
    }

    void Update()
    {
        if (leftSignalLight)
        {
            if (leftSignalEnabled)
            {
                // Time.time % 1 is the fraction of the current second, so the light is on for the
                // first half and off for the rest. Both signals share this clock and blink in
                // step.
                leftSignalLight.SetActive(Time.time % 1 <= .5f ? true : false);
            }
            else
            {
                leftSignalLight.SetActive(false);
            }
        }

        if (rightSignalLight)
        {
            if (rightSignalEnabled)
            {
                rightSignalLight.SetActive(Time.time % 1 <= .5f ? true : false);
            }
            else
            {
                rightSignalLight.SetActive(false);
            }
        }

    }
}
