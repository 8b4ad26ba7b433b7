/*
 * Holds the map and light that a SelectMap button passes when clicked.
 */
using UnityEngine;

public class SelectMapEnum : MonoBehaviour
{
    public SceneLoading.Map mapName;
    public SceneLoading.Light light;
}
