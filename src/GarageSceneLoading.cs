/*
 * Runs once when the transition scene starts. It restores normal time, advances the mission pack
 * if the current one is done, and tears down career or daily-bonus state. For daily bonus it also
 * rebuilds the selected car's look. It then loads the garage. Some career returns stack the
 * garage, background and career menu scenes on top of this one and unload it afterwards; every
 * other case does a single scene load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GarageSceneLoading : MonoBehaviour
{
    private void Start()
    {
        // LoadGarageScene waits with scaled WaitForSeconds, which would never finish if a paused
        // game had left timeScale at 0.
        Time.timeScale = 1;

        if (GameManager.missionManager.IsMissionPackCompleted() &&
            GameManager.missionManager.ExistAnotherMissionPack())
            GameManager.missionManager.LoadNextMissionPack();

        if (StaticValues.gameMode == StaticValues.GameMode.career) SharedMenuData.activeCareer.DeactiveCareer();
        if (StaticValues.gameMode == StaticValues.GameMode.dailyBonus)
        {
            GameManager.dailyBonusManager.RealeseDailyBonusMissionData();
            Car selectedCar = SharedMenuData.GetSelectedCar();
            // SceneLoading hid the garage car, and the refresh below only reaches an active one.
            SharedMenuData.selectedCar.SetActive(true);
            selectedCar.LoadCar(true);
            selectedCar.RefreshColor(SharedMenuData.selectedCar, false);
            selectedCar.RefreshRims(SharedMenuData.selectedCar, selectedCar.tireName);
            selectedCar.RefreshSpoiler(SharedMenuData.selectedCar, selectedCar.spoilerName);
            if (selectedCar.intriorColorManager != null) selectedCar.intriorColorManager.RefreshIntriorColor();
        }

        StartCoroutine(LoadGarageScene());
    }

    private System.Collections.IEnumerator LoadGarageScene()
    {
        // The stacked-scene path needs career mode, a career number above 1, a return that is not
        // from the pause menu, and no game mode just unlocked.
        if (StaticValues.gameMode == StaticValues.GameMode.career &&
            (int)StaticValues.careerNumber > 1 &&
            !SharedMenuData.topMenuName.Equals("PauseGameMenu") &&
            !GameManager.lockManager.gameModeUnlocked)
        {
            yield return SceneManager.LoadSceneAsync("CarGarage", LoadSceneMode.Additive);
            // The scene is made active once it is loaded.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName("CarGarage"));

            yield return SceneManager.LoadSceneAsync("BackgroundMenu", LoadSceneMode.Additive);

            yield return SceneManager.LoadSceneAsync("CareerMenu", LoadSceneMode.Additive);

            yield return new WaitForSeconds(0.1f);

            // Unloaded last, after the garage is the active scene and both menus are loaded.
            SceneManager.UnloadSceneAsync("GarageSceneLoading");
        }
        else
            yield return SceneManager.LoadSceneAsync("CarGarage");
    }
}
