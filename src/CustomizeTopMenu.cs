/*
 * Runs the top bar shown over the customization screens, and its back button decides where to go
 * from SharedMenuData.menuName. From the upgrade menu it returns to the main menu. From a sub-menu
 * it reopens the customization hub. From the hub it leaves for the main menu. After leaving, the
 * car is reloaded and its color, rims, spoiler, plate and interior are reapplied from the selected
 * car data.
 */
#region

using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

#endregion

public class CustomizeTopMenu : BaseMenu
{
    public Animator menuAnim;
    Car car;
    /// <summary>
    /// Carries a value from one back press to the next; see btnBack_Click.
    /// </summary>
    string lastMenuName = string.Empty;

    private void Start()
    {
        menuAnim.SetTrigger("active");
        SetMenuName("CustomizeTopMenu", false);
        car = SharedMenuData.GetSelectedCar();
        SetMenu();
    }

    /// <summary>
    /// The parameter is stored in the field at the end. A later press made while on the hub, with
    /// the field holding "CustomizePlateMenu", only clears the field and returns. For example,
    /// pressing back from the plate with "CustomizePlateMenu" reopens the hub, the next press is
    /// absorbed, and the third returns to the main menu.
    /// </summary>
    public void btnBack_Click(string lastMenuName = "")
    {
        GameManager.soundManager.PlayClick1();
        if (SharedMenuData.menuName.Equals("UpgradeCarMenu"))
        {
            SceneManagerPro.UnloadScene(SharedMenuData.menuName);
            SceneManagerPro.UnloadScene("CustomizeTopMenu");
            SceneManagerPro.LoadSceneAsync("MainMenu", LoadSceneMode.Additive);
        }
        else if (!SharedMenuData.menuName.Equals("CustomizeMenu"))
        {
            OpenCustomizeMwnu();
        }
        else if (!this.lastMenuName.Equals("CustomizePlateMenu"))
        {
            StartCoroutine(LoadMainMenu());
        }
        else
        {
            this.lastMenuName = string.Empty;
            return;
        }
        // Runs after each of the first three branches, not after the absorbed press.
        car.LoadCar(true);
        car.RefreshColor(SharedMenuData.selectedCar, false);
        car.RefreshRims(SharedMenuData.selectedCar, car.tireName);
        car.RefreshSpoiler(SharedMenuData.selectedCar, car.spoilerName);
        car.SetPlate(SharedMenuData.selectedCar, true);
        if (car.intriorColorManager != null) car.intriorColorManager.RefreshIntriorColor();

        this.lastMenuName = lastMenuName;
    }

    /// <summary>
    /// Forces a click block, requests the top buttons and main menu scenes, waits one frame, and
    /// then unloads both customization scenes.
    /// </summary>
    IEnumerator LoadMainMenu()
    {
        menuAnim.SetTrigger("deactive");
        GameManager.blockClickManager.ForceBlockClick();
        SceneManagerPro.LoadSceneAsync("TopMenu_Buttons", LoadSceneMode.Additive);
        SceneManagerPro.LoadSceneAsync("MainMenu", LoadSceneMode.Additive);
        yield return null;
        SceneManagerPro.UnloadScene("CustomizeMenu");
        SceneManagerPro.UnloadScene("CustomizeTopMenu");
    }

    /// <summary>
    /// Closing acts as a back press with an empty lastMenuName.
    /// </summary>
    public override void CloseMenu()
    {
        btnBack_Click();
    }

    void OpenCustomizeMwnu()
    {
        // Restores the camera's saved minimum distance when leaving the interior or suspension
        // menu. It unloads the current sub-menu and sets previousMenuName so the hub's camera
        // coroutine picks the "CustomizeDefault" preset.
        if (!SceneManager.GetSceneByName("CustomizeMenu").isLoaded)
        {
            GameManager.blockClickManager.ForceBlockClick();
            if (SharedMenuData.menuName.Equals("CustomizeIntriorMenu") || SharedMenuData.menuName.Equals("CustomizeSuspentionMenu"))
                SharedMenuData.camRotate.minDistance = SharedMenuData.camRotate.tempMinDistance;

            SceneManagerPro.UnloadScene(SharedMenuData.menuName);
            SharedMenuData.cameraManager.SetCameraPosition("CustomizeDefault", false);
            SharedMenuData.previousMenuName = "CustomizeDefault";
            SceneManagerPro.LoadSceneAsync("CustomizeMenu", LoadSceneMode.Additive);
            // Puts the car back to its stored height, dropping any uncommitted suspension preview.
            if (SharedMenuData.menuName.Equals("CustomizeSuspentionMenu"))
                car.ChangeCarHeight(car.carHeight, false);
        }
        else
        {
            // If the hub is still loaded, it is unloaded directly and the method runs again,
            // taking the first branch once the scene reports as unloaded.
            SceneManager.UnloadScene("CustomizeMenu");
            OpenCustomizeMwnu();
        }
    }

    public void SetMenu()
    {
    }
}
