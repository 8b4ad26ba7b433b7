/*
 * Boots the app by initializing the database and managers, then loading the garage scene in the
 * background with activation held back. Meanwhile it makes sure a large enough data file exists in
 * persistent storage, then waits on Google sign-in and the cloud load before marking IO complete.
 * Update then shows a message box, and pressing OK lets the garage activate, plus the tutorial map
 * if the tutorial is unfinished.
 */
using System.Collections; 
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using System.Collections.Generic;

public class SplashScreen : MonoBehaviour
{
    /// <summary>
    /// filePath is the bundled source in streaming assets and path is the writable copy in
    /// persistent data; Start sets both before CopyData runs.
    /// </summary>
    string filePath,path;

    public Image splashScreen;
    public GameObject messageBox;
    public Animator messageBoxAnim;

    /// <summary>
    /// Kept so Update can poll its progress and MessageBoxOk can release activation.
    /// </summary>
    AsyncOperation nextScene;


    bool messageBoxActivated;

    IEnumerator Start()
    {
        // The screen stays on during the long first-run copy and cloud sync.
        Screen.sleepTimeout =SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;
        ExecDbQuery.Init();
        ExecDbQuery.dbAccess.Connect();
        yield return new WaitForSeconds(0.5f);
        SharedMenuData.InitIndex();
        GameManager.Init();

        yield return new WaitForSeconds(0.5f);
  

        filePath = Application.streamingAssetsPath + "/torberix.jam";
        path = Application.persistentDataPath + "/torberix.jam";
        // Not awaited, so the scene loads while the file copy and cloud sync proceed.
        StartCoroutine(LoadNextScene());


        Debug.Log("after connecting google");
        // A file of 200000 bytes or less counts as incomplete, so it is deleted and copied again
        // until it is larger.
        if (File.Exists(path) && new FileInfo(path).Length > 200000)
            StaticValues.LoadData();
        else
            while (!File.Exists(path) || new FileInfo(path).Length <= 200000)
            {
                 if (File.Exists(path))
                    File.Delete(path);
                yield return StartCoroutine(CopyData());
                StaticValues.LoadData();
            }

        // Start waits here up to 30 seconds for sign-in and, if signed in, up to about 50 more for
        // the cloud read.
        yield return StartCoroutine(TryConnectGoogle());   

        if (StaticValues.currentVersion > StaticValues.GetVersion())
            GameUpdate.GameUpdates();
        Debug.Log("create car parents");
        GameObject carsParent = new GameObject("CarsParent");
        DontDestroyOnLoad(carsParent);


        StartCoroutine(DangerTasks());
        yield return new WaitForSeconds(0.5f);



        // Must come last, because Update shows the message box only once this flag is set.
        StaticValues.IOcompleted = true;
        Debug.Log("io completed");


    }

    void Update()
    {
        // Progress stops at 0.9 while activation is held, so a value above 0.8 means loading is
        // effectively done.
        if (nextScene != null  && StaticValues.IOcompleted && nextScene.progress > 0.8f && !messageBoxActivated)
        {
            messageBoxActivated = true;
            messageBox.SetActive(true);
        }

    }
    public void MessageBoxOk()
    {
        StartCoroutine(CloseMessageBox());
        // Once this is set, the garage scene takes over; a start whose tutorial is not done goes on
        // from it into the tutorial, whose end brings the garage back.
        nextScene.allowSceneActivation = true;
        if (!StaticValues.tutorialCompleted)
            LoadTutorial();
    }
    IEnumerator CloseMessageBox()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        GameManager.soundManager.PlayClick1();

        messageBoxAnim.SetTrigger("deactive");
        yield return new WaitForSeconds(0.25f);
        messageBox.SetActive(false);
    }

    /// <summary>
    /// Fires the server requests without waiting on them, and picks a graphics level only the first
    /// time.
    /// </summary>
    IEnumerator DangerTasks()
    {
        yield return new WaitForSeconds(0.1f);

        StaticValues.LoadData();
        GameManager.internetTaskExecuter.RegisterUser();
        GameManager.internetTaskExecuter.Get_Update_Analitics();
        GameManager.internetTaskExecuter.GetNotification();
        GameManager.internetTaskExecuter.GetPlayerPrizes();
        GameManager.internetTaskExecuter.GetQuery();

        if (StaticValues.graphicLevel == Setting.GraphicLevel.unknown)
        {
            // Measured in megabytes, so 2048 gives medium; the saved level plus 6 becomes the
            // quality index.
            float ram = SystemInfo.systemMemorySize;
            if (ram < 1200)
                StaticValues.graphicLevel = Setting.GraphicLevel.low;
            else if (ram < 2200)
                StaticValues.graphicLevel = Setting.GraphicLevel.medium;
            else
                StaticValues.graphicLevel = Setting.GraphicLevel.high;

            StaticValues.UpdateData("a1", ((int)StaticValues.graphicLevel).ToString());
        }
        QualitySettings.SetQualityLevel((int)StaticValues.graphicLevel + 6);



        yield return null;
    }


    IEnumerator TryConnectGoogle()
    {
        yield return null;
       CloudSave.instance.AuthenticateGoogle();
       float connectTime = Time.time;
       // Polls each frame and gives up after 30 seconds whether or not sign-in has finished.
       while (!CloudSave.instance.authenticated && connectTime + 30 > Time.time)
            yield return null;
     Debug.Log("authenticatiog " + CloudSave.instance.authenticated);

        if (CloudSave.instance.authenticated)
        {
            CloudSave.instance.Load();
            connectTime = Time.time;
            yield return new WaitForSeconds(0.2f);
            while (CloudSave.instance.reading && connectTime + 50 > Time.time)
                yield return null;

            // Runs after the cloud read ends or times out.
            StaticValues.LoadData();
        }
        Debug.Log("google loading completed");
        yield return null;
    }

    IEnumerator CopyData()
    {
    
        // On Android the streaming assets path is a URL inside the package, so it is read through
        // WWW rather than File.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (filePath.Contains("://"))
            {
                WWW www = new WWW(filePath);
                yield return www;
                File.WriteAllBytes(path, www.bytes);
                PlayerPrefs.SetString("cdb", "true");
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            WWW www = new WWW(filePath);
            yield return www;
            File.WriteAllBytes(path, www.bytes);
        }
        else
            File.Copy(filePath, path);

        yield return new WaitForSeconds(0.1f);
    }
    IEnumerator LoadNextScene()
    {
        string sceneName = "CarGarage";
        nextScene = SceneManager.LoadSceneAsync(sceneName);
        // Keeps the garage from replacing this scene until MessageBoxOk releases it.
        nextScene.allowSceneActivation = false;
        yield return nextScene;
    }


    void SetResolution()
    {
    }

    void LoadTutorial()
    {
        SharedMenuData.InitEssentialVariable();
        StaticValues.gameMode = StaticValues.GameMode.tutorial;
        string scName = "map1-day-normal";
        StaticValues.mapName = SceneLoading.Map.map1;
        StaticValues.light = SceneLoading.Light.day;
        StaticValues.weather = SceneLoading.Weather.normal;
        SceneManager.LoadScene(scName);
    }
}
