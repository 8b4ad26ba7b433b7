/*
 * Handles reaching a check point. It plays the sound and, unless this is the finish line, gives
 * the active career its check point reward. It then hides itself so it fires only once.
 */
using UnityEngine;

public class CareerCheckPoint : MonoBehaviour {
    public bool isFinalCkeckPoint;
    // Use this for initialization
    void Start() {
    }

    public void ExecuteCheckPointTask() {
        Debug.Log("Check Point applied");
        GameManager.soundManager.PlayCheckPointSound();
        if (!isFinalCkeckPoint) {
            if (StaticValues.gameMode == StaticValues.GameMode.career) {
                SharedMenuData.activeCareer.ExecuteCheckPointTask();
            }
            else {
                SharedMenuData.activeCareer.ExecuteCheckPointTask();
            }
        }
        gameObject.SetActive(false);
    }

}
