/*
 * Unloads a scene by name through a coroutine hosted on SharedMenuData.rm, because a static class
 * cannot run one, and waits 0.01 s before unloading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public static class UnloadSceneManager
{
    public static void UnloadScene(string name)
    {
        SharedMenuData.rm.StartCoroutine(UnloadSceneRoutine(name));
    }

    static IEnumerator UnloadSceneRoutine(string name)
    {
        yield return new WaitForSeconds(0.01f);
        SceneManager.UnloadScene(name);
        yield return new WaitForSeconds(0.01f);
    }
}
