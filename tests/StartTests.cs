/*
 * Tests of game start. A first start leaves a database file of more than 200000 bytes under
 * dataPath and stays on the start screen until EnterGarage loads the garage. Values stored with
 * StaticValues.UpdateData survive a second start. An unknown graphic level is chosen from the
 * device memory on entering the garage, and an older data version loads the update data.
 */
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstStartCopiesTheDatabaseAndASecondStartKeepsItsData()
    {
        string db = Path.Combine(dataPath, "torberix.jam");
        StartGame();
        // An active splash message box marks the end of the first start, before any garage scene
        // is loaded.
        Assert.True(UnityHost.RunUntil(() => Splash != null && Splash.messageBox.activeSelf, 60));
        Assert.True(new FileInfo(db).Length > 200000);
        Assert.False(SceneManager.GetSceneByName("CarGarage").isLoaded);
        Assert.NotNull(GameObject.Find("CarsParent"));

        EnterGarage();
        // "N0" on both sides makes the check match the culture's group separator.
        Assert.Equal(5000.ToString("N0"), SharedMenuData.topMenu.txtSilverCoinNumber.text);
        Assert.Equal("Alpha Coupe", SharedMenuData.selectedCar.name);
        Assert.Same(GameObject.Find("CarsParent").transform, SharedMenuData.selectedCar.transform.parent);

        // "b7" is the key that silverCoinNo is read back from, as the next assertions show.
        StaticValues.UpdateData("b7", "1234");
        StartGame();
        EnterGarage();
        Assert.Equal(1234, (int)StaticValues.silverCoinNo);
        Assert.Equal(1234.ToString("N0"), SharedMenuData.topMenu.txtSilverCoinNumber.text);
        // The database opened is the checked file, whatever the process's folder.
        Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(dataPath, "elsewhere")).FullName);
        // Closing the connection before Stored reads "b7", with the current folder moved, shows
        // the value was written to the file under dataPath.
        ExecDbQuery.dbAccess.Close();
        Assert.Equal("1234", Stored("b7"));
        NoErrors();
    }

    [Fact]
    public void AnUnknownGraphicLevelIsChosenFromTheDevicesMemory()
    {
        StartGame();
        // Memory is set after StartGame and before EnterGarage, so the level is chosen on entering
        // the garage; 1024 gives low.
        SystemInfo.systemMemorySize = 1024;
        EnterGarage();
        Assert.Equal(Setting.GraphicLevel.low, StaticValues.graphicLevel);
        Assert.Equal(((int)Setting.GraphicLevel.low).ToString(), ExecDbQuery.GetString("G", "a1", ""));
        // The quality level is the graphic level plus 6.
        Assert.Equal((int)Setting.GraphicLevel.low + 6, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void AnOlderDataVersionGetsTheUpdateFile()
    {
        StartGame();
        EnterGarage();
        Assert.Equal(1, StaticValues.GetVersion());
        Assert.Contains(5, ExecDbQuery.GetCarListId());
        Assert.Contains(SharedMenuData.cars, c => c.GetCarName() == "Alpha Rally");
        // Column 5 of upgrade row 1 is its encrypted cost, 400.
        ArrayList upgrade = (ArrayList)ExecDbQuery.LoadUpgradeById(1)[0];
        Assert.Equal("400", Security.Decrypt((string)upgrade[5]));
    }
}
