/*
 * Captures the screen and hands it to Android's share chooser. ShootingCoroutine fixes the order:
 * delete any old temporary file, capture at end of frame, play a shutter sound, poll until the
 * file exists and can be opened exclusively, move it to a timestamped name under
 * androidStoragePath, ask the media scanner to index it, then send it with text through
 * ACTION_SEND. The Share entry points differ only in their text and a file-name argument;
 * ShareRecord and ShareProfile start one frame later than ShareGarage. Native calls go through
 * AndroidJavaObject.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections;

#pragma warning disable 0219
/// <summary>
/// گرفتن اسکرین شات و ارسال به نقاط اشتراک گذاری
/// </summary>
public class ScreenShot : MonoBehaviour {

    /// <summary>
    /// Passed to CaptureScreenshot as a relative name, which on mobile Unity writes into
    /// persistentDataPath; TemporaryScreenshotPath combines the same two parts, so they stay in
    /// step.
    /// </summary>
    public string temporaryFileName = "2ndGearTraffic.png";
    /// <summary>
    /// Destination folder, created on first use.
    /// </summary>
    public string androidStoragePath = "/mnt/sdcard/Pictures/2ndGearTraffic";
    public void ShareRecord()
    {        
        StartCoroutine(StartShootingHandler("record.png", "رکورد جدید من در بازی دنده دو : ترافیک رو ببین" + "\n" + "لینک دانلود بازی:" + "\n" + "http://game-downloads.example/traffic/getSecondGearTraffic.php?ad=ShareRecord"));
    }

    /// <summary>
    /// shotPath carries a file name that is not used; shareText is the text shared with the shot.
    /// </summary>
    private IEnumerator StartShootingHandler(string shotPath,string shareText)
    {
        yield return null;
        StartShooting(shotPath, shareText);
    }

    public void ShareProfile()
    {
        StartCoroutine(StartShootingHandler("profile.png", "پروفایل من در بازی دنده دو : ترافیک رو ببین" + "\n" + "لینک دانلود بازی:" + "\n" + "http://game-downloads.example/traffic/getSecondGearTraffic.php?ad=ShareProfile"));
    }

    public void ShareGarage()
    {
        StartShooting("garage.png", "ماشین جدید من در بازی دنده دو : ترافیک رو ببین" + "\n" + "لینک دانلود بازی:" + "\n" + "http://game-downloads.example/traffic/getSecondGearTraffic.php?ad=ShareGarage");
    }

    public void StartShooting(string shotPath,string shareText)
    {
        StartCoroutine(ShootingCoroutine(shotPath,shareText));
    }

    private IEnumerator CaptureShot(string shotName)
    {
        yield return new WaitForEndOfFrame();
        
        Application.CaptureScreenshot(shotName);
    }

    private IEnumerator ShootingCoroutine(string shotPath, string shareText)
    {
        // CaptureScreenshot returns before the file is written, so the completion wait must sit
        // between capture and move, or File.Move would find no file.
        yield return StartCoroutine(TakeTemporaryScreenshot(shotPath));

        PlayShutterSound();
        yield return StartCoroutine(WaitCaptureCompletion());

        string destPath = "";
        destPath = MoveToExternalStorage();
        AddToAlbum(destPath);
        // The url and subject are empty; subject becomes the chooser title.
        Share(shareText, destPath, "", "");
    }

    /// <summary>
    /// Local time with one-second resolution; two shots within the same second get the same name,
    /// and File.Move throws if the destination already exists.
    /// </summary>
    private string Timestamp
    {
        get
        {
            return System.DateTime.Now.ToString("yyyy-MMdd-HHmm-ss");
        }
    }

    private string TemporaryScreenshotPath
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, temporaryFileName);
        }
    }

    /// <summary>
    /// Opens with FileShare.None, which fails while the writer still holds the file.
    /// FileNotFoundException derives from IOException, so a missing file also reports true; other
    /// exceptions propagate.
    /// </summary>
    private bool CheckFileInUse(string filePath)
    {
        FileStream stream = null;
        try
        {
            stream = File.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
        }
        catch (IOException)
        {
            return true;
        }
        finally
        {
            if (stream != null)
            {
                stream.Close();
            }
        }
        return false;
    }

    private IEnumerator TakeTemporaryScreenshot(string shotPath)
    {
        // Deleting the previous file first keeps WaitCaptureCompletion's Exists check from passing
        // on a stale shot.
        if (System.IO.File.Exists(TemporaryScreenshotPath))
        {
            System.IO.File.Delete(TemporaryScreenshotPath);
        }
        yield return new WaitForEndOfFrame();
        Application.CaptureScreenshot(temporaryFileName);

        
    }

    private void PlayShutterSound()
    {

        AndroidJavaObject mediaActionSound = new AndroidJavaObject("android.media.MediaActionSound");

        mediaActionSound.Call("play", new object[] { mediaActionSound.GetStatic<int>("SHUTTER_CLICK") });
    }

    /// <summary>
    /// Waits 0.1 s, polls until the file appears, waits another 0.1 s, then polls until an
    /// exclusive open succeeds. There is no time limit; it keeps polling until both hold.
    /// </summary>
    private IEnumerator WaitCaptureCompletion()
    {
        yield return new WaitForSeconds(0.1f);
        while (!System.IO.File.Exists(TemporaryScreenshotPath))
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.1f);
        while (CheckFileInUse(TemporaryScreenshotPath))
        {
            yield return null;
        }
    }

    /// <summary>
    /// Throws if the temporary file is missing or the timestamped destination already exists.
    /// </summary>
    private string MoveToExternalStorage()
    {
        if (!System.IO.Directory.Exists(androidStoragePath))
        {
            System.IO.Directory.CreateDirectory(androidStoragePath);
        }
        string destPath = Path.Combine(androidStoragePath, "2ndGearTraffic" + Timestamp + ".png");
        System.IO.File.Move(TemporaryScreenshotPath, destPath);
        return destPath;
    }

    /// <summary>
    /// Broadcasts ACTION_MEDIA_SCANNER_SCAN_FILE with a file: URI so the moved image is indexed for
    /// gallery apps.
    /// </summary>
    private void AddToAlbum(string filePath)
    {
        AndroidJavaClass scannerClass = new AndroidJavaClass("android.content.Intent");
        string scannerAction = scannerClass.GetStatic<string>("ACTION_MEDIA_SCANNER_SCAN_FILE");
        AndroidJavaObject scanIntent = new AndroidJavaObject("android.content.Intent", scannerAction);
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject fileUri = uriClass.CallStatic<AndroidJavaObject>("parse", "file:" + filePath);
        scanIntent.Call<AndroidJavaObject>("setData", fileUri);
        AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("sendBroadcast", scanIntent);
    }

    public void Share(string shareText, string imagePath, string url, string subject = "")
    {
        // Create intent for ACTION_SEND action
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        // Create image Uri that will be sent to sharing app
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + imagePath);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        intentObject.Call<AndroidJavaObject>("setType", "image/png");

        // Put text extra
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);

        // Get current activity
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        // Init chooser
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, subject);
        currentActivity.Call("startActivity", chooser);
    }
}
