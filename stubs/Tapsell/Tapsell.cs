// Stand-in for the Tapsell Unity SDK (video ads; global namespace as the game uses it).
// This is a stand-in: an ad is always offered, and showing an ad reports it watched to the end.
using System;
using UnityEngine;

public class TapsellAd
{
    public string adId;
    public string zoneId;
}

public class TapsellError
{
    public string error;
}

public class TapsellAdFinishedResult
{
    public string adId;
    public bool completed;
    public bool rewarded;
}

public class TapsellShowOptions
{
    public const int ROTATION_LOCKED_LANDSCAPE = 2;

    public bool backDisabled;
    public bool immersiveMode;
    public int rotationMode;
    public bool showDialog;
}

public static class Tapsell
{
    private static Action<TapsellAdFinishedResult> rewardListener;
    private static int adCounter;

    public static void initialize(string key)
    {
    }

    public static void setDebugMode(bool debug)
    {
    }

    public static void setAutoHandlePermissions(bool autoHandle)
    {
    }

    public static void setMaxAllowedBandwidthUsagePercentage(int maxPercentage)
    {
    }

    // Offers a new ad through onAdAvailableAction on the next frame, as a real SDK answers a request
    // later; the other callbacks are never called.
    public static void requestAd(string zoneId, bool cached, Action<TapsellAd> onAdAvailableAction,
        Action<string> onNoAdAvailableAction, Action<TapsellError> onErrorAction,
        Action<string> onNoNetworkAction, Action<TapsellAd> onExpiringAction)
    {
        adCounter++;
        TapsellAd ad = new TapsellAd();
        ad.adId = "stand-in-ad-" + adCounter;
        ad.zoneId = zoneId;
        if (onAdAvailableAction != null)
        {
            GameObject answer = new GameObject("Tapsell answer");
            UnityEngine.Object.DontDestroyOnLoad(answer);
            answer.AddComponent<Answer>().answer = () => onAdAvailableAction(ad);
        }
    }

    // The hidden object that answers a request in its first Update, then goes.
    class Answer : MonoBehaviour
    {
        public Action answer;

        void Update()
        {
            answer();
            Destroy(gameObject);
        }
    }

    public static void setRewardListener(Action<TapsellAdFinishedResult> listener)
    {
        rewardListener = listener;
    }

    // The ad is "watched to the end" at once: the reward listener hears rewarded and completed.
    public static void showAd(string adId, TapsellShowOptions showOptions)
    {
        TapsellAdFinishedResult result = new TapsellAdFinishedResult();
        result.adId = adId;
        result.completed = true;
        result.rewarded = true;
        if (rewardListener != null)
        {
            rewardListener(result);
        }
    }
}
