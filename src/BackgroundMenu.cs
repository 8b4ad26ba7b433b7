using UnityEngine;

/// <summary>
/// The backdrop scene "BackgroundMenu" loaded under the game mode, map and career menus.
/// </summary>
public class BackgroundMenu : MonoBehaviour
{
    public static BackgroundMenu instance;

    public GameObject backgroundImage;

    void Awake()
    {
        instance = this;
    }

    public void UnloadMenu()
    {
        SceneManagerPro.UnloadScene("BackgroundMenu");
    }
}
