/*
 * Runs the loading screen shown before a race. Awake makes sure the career object for the current
 * game mode is assigned and active. Start fills the screen from StaticValues: the background for
 * the map, the mode, map, light and score factor, a random tip, and the first three missions'
 * ticks and descriptions. It then starts a coroutine that loads the race scene additively and
 * unloads this scene. The static Persian name arrays are indexed by enum value minus one, because
 * each enum uses 0 for random.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SceneLoading : MonoBehaviour
{
    /// <summary>
    /// One row of the mission list. Start fills missionData[0..2] by position, so the array needs
    /// at least three entries.
    /// </summary>
    [System.Serializable]
    public class MissionData
    {
        public GameObject tick;
        public PersianText txtDescription;
    }

    public GameObject map1Image;
    public GameObject map2Image;
    public GameObject map3Image;

    public PersianText txtGameMode;
    public PersianText txtTip;
    public PersianText txtMapName;
    public PersianText txtLight;
    public PersianText txtScoreFactor;
    public MissionData[] missionData;

    /// <summary>
    /// Start shows one entry chosen at random. With an empty array, Random.Range(0, 0) returns 0
    /// and the index throws.
    /// </summary>
    public string[] tips;

    AsyncOperation sceneToLoad;

    public enum Map
    {
        random,
        map1,
        map2,
        map3
    }

    public enum Weather
    {
        random,
        normal,
        rainy
    }

    public enum Light
    {
        random,
        day,
        night
    }

    public static string[] persianMapName = new string[]
    {
        "جنگلی",
        "شهری",
        "کوهستانی"
    };

    public static string[] persianWeatherName = new string[]
    {
        "آفتابی",
        "بارانی"
    };

    public static string[] persianLightName = new string[]
    {
        "روز",
        "شب"
    };

    void Awake()
    {
        // Career mode reloads the career that is already assigned, so it must be set before this
        // scene starts.
        if (StaticValues.gameMode == StaticValues.GameMode.career)
        {
            SharedMenuData.activeCareer.ReloadData();
        }

        // In daily bonus mode with no career assigned, the career comes from the bonus manager's
        // active mission, or else from the mission it fetches. The career's object is then
        // activated.
        if (StaticValues.gameMode == StaticValues.GameMode.dailyBonus)
        {
            if (SharedMenuData.activeCareer == null)
            {
                if (GameManager.dailyBonusManager.activeMission != null)
                {
                    SharedMenuData.activeCareer = GameManager.dailyBonusManager.activeMission.career;
                }
                else
                {
                    SharedMenuData.activeCareer = GameManager.dailyBonusManager.GetActiveDailyBonusMission().career;
                }
            }

            SharedMenuData.activeCareer.gameObject.SetActive(true);
        }
    }
    // Use this for initialization
    IEnumerator Start()
    {
        // WaitForSeconds below runs on scaled time, so a time scale of zero would stall this
        // coroutine.
        Time.timeScale = 1;

        // Moves to the next mission pack before the missions are read below, so the list shows the
        // new pack.
        if (GameManager.missionManager.IsMissionPackCompleted()
            && GameManager.missionManager.ExistAnotherMissionPack())
        {
            GameManager.missionManager.LoadNextMissionPack();
        }

        // Set Background Image
        if (StaticValues.mapName == SceneLoading.Map.map1)
        {
            map1Image.SetActive(true);
        }
        else if (StaticValues.mapName == SceneLoading.Map.map2)
        {
            map2Image.SetActive(true);
        }
        else
        {
            map3Image.SetActive(true);
        }

        // Set Text
        txtGameMode.SetPersianText("مسابقه " + StaticValues.persianGameModeName[(int)StaticValues.gameMode - 1]);
        txtTip.SetPersianText(this.tips[Random.Range(0, this.tips.Length)]);
        // Minus one skips the random value, so map2 gives index 1. An unresolved random map or
        // light would give index -1.
        txtMapName.SetPersianText(persianMapName[(int)StaticValues.mapName - 1]);
        txtLight.SetPersianText(persianLightName[(int)StaticValues.light - 1]);
        txtScoreFactor.SetPersianText(((int)StaticValues.missionNumber + 1).ToString());

        var missions = GameManager.missionManager.GetCurrentMissions();
        for (int i = 0; i < 3; i++)
        {
            missions[i].ReloadMission();
            float neededValue = missions[i].GetMissionNeededValue();
            float remainValue = neededValue;
            if (!missions[i].IsMissionCompleted())
            {
                // The shown value is needed minus the reported value: needed 10 and reported 6.5
                // give 3.5. Fractions are cut to two decimals by truncation, so 3.456 becomes
                // (int)345.6 / 100 = 3.45.
                remainValue = neededValue - missions[i].GetMissionRemainValue();

                if (remainValue != (int)remainValue)
                {
                    remainValue = (int)(remainValue * 100) / 100.0f;
                }              
            }

            var txt = remainValue + "/" + neededValue;
            txt = txt.Replace(".", ",");

            missionData[i].tick.SetActive(missions[i].IsMissionCompleted());
            missionData[i].txtDescription.SetPersianText(missions[i].GetMissionDescription());
        }	     

        // The short wait lets the filled screen render before the selected car is hidden and
        // loading starts.
        yield return new WaitForSeconds(0.1f);
        SharedMenuData.selectedCar.SetActive(false);
        StartCoroutine(LoadScene());
    }

    // Update is called once per frame
    void Update()
    {
	
    }

    public void SetSceneToLoad(Map map, Light light, Weather weather)
    {
        Debug.Log("Scene Loading: " + map.ToString());
    }
		
    IEnumerator LoadScene()
    {
        // Loading additively keeps this screen up while the race loads. The race scene can only
        // become the active scene once loading has finished.
        yield return SceneManager.LoadSceneAsync(StaticValues.GetSceneName(), LoadSceneMode.Additive);
        // The race scene is made active once it has finished loading.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(StaticValues.GetSceneName()));
        // Ten frames pass before the loading scene is unloaded.
        for (int i = 0; i < 10; i++)
        {
            yield return null;
        }
        yield return SceneManager.UnloadSceneAsync("SceneLoading");
    }

    public static Map GetRandomMap()
    {
        // The int overload of Random.Range excludes its maximum, so four names give Range(1, 4),
        // which returns 1..3 and never random.
        return (Map)Random.Range(1, System.Enum.GetNames(typeof(Map)).Length);
    }

    public static Light GetRandomLight()
    {

        return (Light)Random.Range(1, System.Enum.GetNames(typeof(Light)).Length);
    }

    public static string GetMapName(Map mapName)
    {
        return "جاده " + persianMapName[(int)mapName - 1];
    }

    internal static string GetLightName(Light light)
    {
        return persianLightName[(int)light - 1];
    }
}
