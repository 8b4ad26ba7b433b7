/*
 * Destroys this object once the flag stored under key reads true, so an already claimed prize
 * stays hidden.
 */
using UnityEngine;

public class SocialNetworkPrizeEnabler : MonoBehaviour {

    public string key;

    private void OnEnable()
    {
        bool prizeReceived = bool.Parse(StaticValues.GetString(key, "false"));

        if (prizeReceived)
            Destroy(gameObject);
    }
}
