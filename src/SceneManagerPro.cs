/*
 * Wraps Unity scene loading so callers pass a base name: names not found among build scenes get an
 * aspect-ratio suffix, loads are skipped when a scene of that name is already open, and each load
 * or unload runs as a short delayed coroutine on GameManager.resourceManager. FindSceneNames must
 * run before the others, or the list is empty and every name gets the suffix.
 */
using System.Collections;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class SceneManagerPro : MonoBehaviour
{
    static System.Collections.ArrayList sceneNames = new System.Collections.ArrayList();

    public static void FindSceneNames()
    {
        int sceneSCount = SceneManager.sceneCountInBuildSettings;

        for (int i = 0; i < sceneSCount; i++)
        {
            string sceneName = SceneUtility.GetScenePathByBuildIndex(i);
            string[] sceneNameArray = sceneName.Split('/');
            // Keeps only the file name from the build path, so Assets/Scenes/MainMenu.unity adds
            // MainMenu; calling this method twice adds each name again.
            sceneName = sceneNameArray[sceneNameArray.Length - 1].Replace(".unity", string.Empty);
            sceneNames.Add(sceneName);
        }
    }

    static bool isSceneOpen(string sceneName)
    {
        for (int i = 0; i < SceneManager.sceneCount; ++i)
        {
            Scene scene = SceneManager.GetSceneAt(i);
            string loadedSceneName = scene.name;

            if (loadedSceneName.Equals(sceneName))
                return true;
        }

        return false;
    }

    public static void LoadScene(string sceneName, LoadSceneMode loadSceneMode = LoadSceneMode.Single)
    {
        sceneName = GetValidSceneName(sceneName);

        if (!isSceneOpen(sceneName))
        {
            // Static code has no MonoBehaviour of its own to run a coroutine, so it uses
            // resourceManager's.
            GameManager.resourceManager.StartCoroutine(LoadSceneRoutine(sceneName, loadSceneMode));
        }
    }

    static IEnumerator LoadSceneRoutine(string name, LoadSceneMode loadSceneMode)
    {
        // Multiplying by timeScale makes the wait about 0.01 real seconds at any positive scale;
        // at the pause menu's 0.000001 the scaled wait is 0.00000001 s.
        yield return new WaitForSeconds(0.01f * Time.timeScale);

        SceneManager.LoadScene(name, loadSceneMode);

        yield return new WaitForSeconds(0.01f * Time.timeScale);
    }

    public static void LoadSceneAsync(string sceneName, LoadSceneMode loadSceneMode = LoadSceneMode.Single)
    {
        sceneName = GetValidSceneName(sceneName);

        if (!isSceneOpen(sceneName))
        {
            GameManager.resourceManager.StartCoroutine(LoadSceneAsyncRoutine(sceneName, loadSceneMode));
        }
    }

    static IEnumerator LoadSceneAsyncRoutine(string name, LoadSceneMode loadSceneMode)
    {
        yield return new WaitForSeconds(0.01f * Time.timeScale);

        SceneManager.LoadSceneAsync(name, loadSceneMode);

        yield return new WaitForSeconds(0.01f * Time.timeScale);
    }

    public static void UnloadScene(string sceneName)
    {
        sceneName = GetValidSceneName(sceneName);
        GameManager.resourceManager.StartCoroutine(UnloadSceneRoutine(sceneName));
    }

    static IEnumerator UnloadSceneRoutine(string name)
    {
        yield return new WaitForSeconds(0.01f * Time.timeScale);

        // A scene that isn't loaded is skipped here, since UnloadScene itself does no open check.
        if (SceneManager.GetSceneByName(name).isLoaded)
        {
            SceneManager.UnloadSceneAsync(name);
        }

        yield return new WaitForSeconds(0.01f * Time.timeScale);
    }

    static string GetValidSceneName(string sceneName)
    {
        if (sceneNames.Contains(sceneName))
        {
            return sceneName;
        }
        else
        {
            // For example PauseGameMenu, if absent from the build list, becomes PauseGameMenu_
            // followed by StaticValues.aspectRatio.
            return sceneName + "_" + StaticValues.aspectRatio;
        }
    }
}
