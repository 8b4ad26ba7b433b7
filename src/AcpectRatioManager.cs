/*
 * On Start, reads the main camera's aspect ratio, finds the closest entry in the inspector-set
 * preset list, and stores that entry's name in StaticValues.aspectRatio.
 */
using UnityEngine;

public class AcpectRatioManager : MonoBehaviour {
    [System.Serializable]
    public class AspectRatio {
        public string name;
        public float ratio;
    }
    public float screenAspectRatio;
    public string deviceAspectRatioName;
    public AspectRatio[] aspectRatio;

    void Start() {
        SceneManagerPro.FindSceneNames();

        screenAspectRatio = Camera.main.aspect;
        FindAspectRatio();

        StaticValues.aspectRatio = deviceAspectRatioName;
    }

    void FindAspectRatio() {
        // The preset with the smallest absolute difference wins. A tie keeps the earlier entry
        // because the test is strict, and an empty array leaves deviceAspectRatioName unchanged.
        // For example, an aspect of 1.78 against presets 1.6 and 1.77 gives distances 0.18 and
        // 0.01, so the 1.77 preset is chosen.
        float bestDist = Mathf.Infinity;
        foreach (AspectRatio asp in aspectRatio) {
            float dist = GetRatioDistance(asp);
            if (dist < bestDist) {
                bestDist = dist;
                deviceAspectRatioName = asp.name;
            }
        }
    }

    float GetRatioDistance(AspectRatio aspect) {
        return Mathf.Abs(screenAspectRatio - aspect.ratio);
    }
}
