/*
 * Adds the in-game menu scene to the current scene. In tutorial mode it also adds the tutorial
 * scene. Both loads are asynchronous.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InGameMenuLoader : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        SceneManagerPro.LoadSceneAsync("InGameMenu", LoadSceneMode.Additive);
        if (StaticValues.gameMode == StaticValues.GameMode.tutorial) {
            SceneManagerPro.LoadSceneAsync("Tutorial", LoadSceneMode.Additive);
        }
    }
}
