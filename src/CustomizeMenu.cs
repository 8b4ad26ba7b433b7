/*
 * Runs the hub screen of car customization. On Start it records its menu name, lifts the click
 * block and aims the camera at the car body, picking a preset from the previous menu. Most button
 * handlers block clicks briefly, play a click, load their sub-menu scene additively and unload
 * this one. Camera changes that must finish after that unload run on the shared SharedMenuData.rm
 * runner. Screens pass state to each other through SharedMenuData fields such as menuName and
 * previousMenuName, and through the camera's minDistance and tempMinDistance.
 */
#region

using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

#endregion

public class CustomizeMenu : BaseMenu
{
    public GameObject suspensionBlockedWindow;
    public GameObject changePlate;
    /// <summary>
    /// Set in Awake from the object tagged CarBody. Awake runs before Start, so the value is ready
    /// when the camera coroutine uses it as the target for the default and window views.
    /// </summary>
    Vector3 centerPosition = new Vector3();
    private CameraManager cameraManager;
    public GameObject menuParent;
    string positionName;

    void Awake()
    {
        // Needs an object tagged CarBody to be loaded when this menu wakes.
        centerPosition = GameObject.FindGameObjectWithTag("CarBody").transform.position;
    }

    private void Start()
    {
        // CustomizeTopMenu.btnBack_Click reads this value. "CustomizeMenu" there means a back
        // press leaves customization instead of reopening this hub.
        SharedMenuData.menuName = "CustomizeMenu";
        // Releases the ForceBlockClick that CustomizeTopMenu.OpenCustomizeMwnu sets before it
        // reloads this scene.
        GameManager.blockClickManager.StopBlockClick();
        StartCoroutine(SetCameraPosition());
    }

    IEnumerator SetCameraPosition()
    {
        // CustomizeTopMenu.OpenCustomizeMwnu sets "CustomizeDefault" when it returns here from a
        // sub-menu. Any other value selects the "CustomizeMenu" preset.
        if (SharedMenuData.previousMenuName.Equals("CustomizeDefault"))
            SharedMenuData.cameraManager.SetCameraPosition("CustomizeDefault", centerPosition, false);
        else
            SharedMenuData.cameraManager.SetCameraPosition("CustomizeMenu", centerPosition, false);

        // After one scaled second, max zoom dampening goes back to 5, the value the window and
        // suspension handlers also restore. previousMenuName is then reset so the next entry uses
        // the "CustomizeMenu" preset unless the top menu sets it again.
        yield return new WaitForSeconds(1f);
        SharedMenuData.camRotate.maxZoomDampening = 5;
        SharedMenuData.previousMenuName = "CustomizeTopMenu";
    }

    /// <summary>
    /// Unlike the other handlers, this one neither blocks clicks nor plays a sound, and it unloads
    /// this scene before loading the body kit scene.
    /// </summary>
    public void btnCustomizeBodyKit_Click(CustomizeArrowPosCurrection position)
    {
        SceneManagerPro.UnloadScene(SharedMenuData.menuName);
        SceneManagerPro.LoadScene("CustomizeBodyKitMenu", LoadSceneMode.Additive);
    }

    public void btnCustomizeRim_Click(CustomizeArrowPosCurrection position)
    {
        // A 0.3 s click block covers the scene switch. Any coroutine on this component stops once
        // this scene is unloaded.
        GameManager.blockClickManager.StartBlockClick_WithTime(.3f);
        GameManager.soundManager.PlayClick1();
        SceneManagerPro.LoadSceneAsync("CustomizeRimMenu", LoadSceneMode.Additive);
        SceneManagerPro.UnloadScene("CustomizeMenu");
    }

    public void btnCustomizeSpoiler_Click(CustomizeArrowPosCurrection position)
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(.3f);
        GameManager.soundManager.PlayClick1();
        SceneManagerPro.LoadSceneAsync("CustomizeSpoilerMenu", LoadSceneMode.Additive);
        SceneManagerPro.UnloadScene("CustomizeMenu");
    }

    void CustomizeMenuHandler()
    {
    }

    public void btnCustomizeColor_Click(CustomizeArrowPosCurrection position)
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(.3f);
        GameManager.soundManager.PlayClick1();
        SceneManagerPro.LoadSceneAsync("CustomizeColorMenu", LoadSceneMode.Additive);
        SceneManagerPro.UnloadScene("CustomizeMenu");
    }

    public void btnCustomizeDecal_Click(CustomizeArrowPosCurrection position)
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(.3f);
        GameManager.soundManager.PlayClick1();
        // Unloads before it loads, the reverse of the rim, spoiler and color handlers.
        SceneManagerPro.UnloadScene(SharedMenuData.menuName);
        SceneManagerPro.LoadSceneAsync("CustomizeDecalMenu", LoadSceneMode.Additive);
    }

    public void btnCustomizeWindow_Click(CustomizeArrowPosCurrection position)
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(.3f);
        GameManager.soundManager.PlayClick1();
        SceneManagerPro.LoadSceneAsync("CustomizeWindowMenu", LoadSceneMode.Additive);
        // Started on the shared runner, not on this component, because this scene is unloaded
        // while the coroutine waits to restore the dampening.
        SharedMenuData.rm.StartCoroutine(CustomizeWindowHandler());
        SceneManagerPro.UnloadScene("CustomizeMenu");
    }

    /// <summary>
    /// The camera calls before the first yield run at once inside StartCoroutine, before the caller
    /// unloads the scene. Only the restore of maxZoomDampening to 5 after one second depends on the
    /// shared runner. zoomDampening itself stays at 2.5.
    /// </summary>
    IEnumerator CustomizeWindowHandler()
    {
        SharedMenuData.cameraManager.cameraRotate.zoomDampening = 2.5f;
        SharedMenuData.cameraManager.cameraRotate.maxZoomDampening = 4.5f;
        SharedMenuData.cameraManager.SetCameraPosition("CustomizeWindow", centerPosition, true);
        yield return new WaitForSeconds(1f);
        SharedMenuData.cameraManager.cameraRotate.maxZoomDampening = 5f;
    }

    public void btnCustomizeSuspention_Click(CustomizeArrowPosCurrection position)
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(.3f);
        SharedMenuData.gameSoundController.PlayClick1();
        // Class "S" cars get only the blocked-notice window and stay on this screen. The click
        // block and sound have already fired.
        if (SharedMenuData.GetSelectedCar().carClass == "S")
        {
            Instantiate(suspensionBlockedWindow);
            return;
        }
        // Saves minDistance before CustomizeSuspentionHandler lowers it to 3. OpenCustomizeMwnu in
        // CustomizeTopMenu copies tempMinDistance back when leaving the suspension menu.
        GameManager.cameraManager.cameraRotate.tempMinDistance = GameManager.cameraManager.cameraRotate.minDistance;

        SceneManagerPro.LoadSceneAsync("CustomizeSuspentionMenu", LoadSceneMode.Additive);
        SharedMenuData.rm.StartCoroutine(CustomizeSuspentionHandler());
        SceneManagerPro.UnloadScene("CustomizeMenu");
    }

    IEnumerator CustomizeSuspentionHandler()
    {
        // Uses a very low dampening of 1.5 while the camera moves to the suspension preset, then
        // restores 5 after one second.
        SharedMenuData.cameraManager.cameraRotate.maxZoomDampening = 1.5f;
        SharedMenuData.cameraManager.cameraRotate.minDistance = 3;
        SharedMenuData.cameraManager.SetCameraPosition("CustomizeSuspenstion", true);
        yield return new WaitForSeconds(1f);
        SharedMenuData.cameraManager.cameraRotate.maxZoomDampening = 5f;
    }

    public void ChangePlateBtn_Clicked(CustomizeArrowPosCurrection position)
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(.3f);
        SharedMenuData.gameSoundController.PlayClick1();
        // Aims the camera 0.15 below the arrow's anchor. For example, an anchor at y 0.6 gives a
        // target at y 0.45.
        Vector3 plateStickerPosition = position.positionTrans.position;
        plateStickerPosition.y -= 0.15f;

        // Lets the camera get as close as 1 to the plate. Unlike the suspension path, this path
        // does not save the old minimum to tempMinDistance first.
        SharedMenuData.cameraManager.cameraRotate.minDistance = 1;

        SharedMenuData.menuName = "CustomizePlateMenu";

        SharedMenuData.cameraManager.SetCameraPosition("CustomizePlate", plateStickerPosition, true);

        SceneManagerPro.LoadSceneAsync("CustomizePlateMenu", LoadSceneMode.Additive);
        SceneManagerPro.UnloadScene("CustomizeMenu");
    }

    public void btnIntrior_Click(CustomizeArrowPosCurrection position)
    {
        SharedMenuData.gameSoundController.PlayClick1();
        // Runs on the shared runner, and the handler unloads this scene only after the camera move
        // ends.
        SharedMenuData.rm.StartCoroutine(IntriorHandler(position));
    }

    IEnumerator IntriorHandler(CustomizeArrowPosCurrection position)
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(.2f);
        // Without an object tagged CameraPosition, only the 0.2 s click block happens and this
        // menu stays open.
        GameObject temp = GameObject.FindGameObjectWithTag("CameraPosition");

        if (temp != null)
        {
            // Hides this menu's buttons during the camera move, before the scene itself is
            // unloaded.
            menuParent.SetActive(false);
            Transform intriorPosition = temp.transform.FindChild("IntriorCameraPosition");
            SharedMenuData.menuName = "CustomizeIntriorMenu";

            // Waits for the whole interior camera move to finish, so the unload happens only after
            // the camera arrives.
            yield return StartCoroutine(
                    SharedMenuData.cameraManager.SetIntriorCameraPosition("CustomizeIntrior", position.positionTrans.position, intriorPosition.position)
                );

            SceneManagerPro.UnloadScene("CustomizeMenu");
        }
    }
}
