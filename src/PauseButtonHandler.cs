using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the pause menu additively so the race scene stays loaded under it.
/// </summary>
public class PauseButtonHandler : MonoBehaviour {

     
    // Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void btnPause_Clicked()
    {
        StartCoroutine(showPauseGameMenu());
    }

    IEnumerator showPauseGameMenu()
    {
        // Each click loads another copy; nothing here checks whether the pause menu is already
        // open.
        SceneManagerPro.LoadSceneAsync("PauseGameMenu", LoadSceneMode.Additive);
        yield return null;
    }

}
