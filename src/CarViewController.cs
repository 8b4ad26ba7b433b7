/*
 * Switches a car between garage, first-person, third-person and top presentations by toggling
 * body, dashboard, window, sensor and collider objects and by changing window transparency. Awake
 * registers the car with a level controller when a tagged one is in the scene, takes its chosen
 * view and mounts that controller's camera transforms on the car's anchors. With no level
 * controller, the car starts in garage view. SetCarView first tells the score controller the view,
 * then applies the matching layout. On a crash, third-person or top car objects blink through a
 * coroutine that rechecks the current view at each step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CarViewController : MonoBehaviour
{
    public enum CarView { garage = 0, firstPerson = 1, top = 2,thirdPerson = 3 }
    /// <summary>
    /// Set in Awake, so the car that awakens last replaces any earlier one.
    /// </summary>
    public static CarViewController instance;

    public CarDashboard carDashboardController;
    public CarScoreController carScoreController;
    public CarView view;

    #region ~ Car Mesh renderer ~
    [Header("CarBody MeshRenderer")]
    public GameObject carExtraBody;

    [Header("Dashboard MeshRenderer")]
    public GameObject dashboardHigh;
    public GameObject dashboardParams;
    public GameObject dashboardHighExtra;
    public GameObject dashboardLow;

    [Header("Cheragh MeshRenderer")]
    public GameObject raceCheragh;

    [Header("Window")]
    public GameObject extriorWindow;
    public GameObject intriorWindow;
    #endregion

    #region ~ Other Properties ~
    [Header("Other Property")]
    public Transform firstPersonCameraPosition;
    public Transform frontCameraTargetPosition;

    public GameObject sideSensor;

    public GameObject collider3rd;
    public GameObject collider1st;
    public GameObject wheels;
    #endregion
    [Header("Mesh Renderer For Crash")]
    public List<GameObject> carObjects_3rd;
    public List<GameObject> carObjects_1st;
    private void Awake()
    {
        instance = this;
        // With no dashboard assigned, the component is taken from the root object of this car's
        // hierarchy.
        if (carDashboardController == null)
        {
            carDashboardController = transform.root.GetComponent<CarDashboard>();
        }
        // Falls back to the first-person anchor so the front camera target still has a parent when
        // it is reparented below.
        if (frontCameraTargetPosition == null)
        {
            frontCameraTargetPosition = firstPersonCameraPosition;
        }
        // The tag lookup only checks whether a level is present; the controller itself is read
        // through its static instance.
        GameObject go = GameObject.FindGameObjectWithTag("LevelController");
        if (go != null)
        {
            LevelController levelController = LevelController.instance;
            levelController.carViewController = this;
            levelController.SetViewController(levelController.carView);
            view = levelController.carView;
            Transform cameraFirstPerson = levelController.firstPersonCameraPosition;
            // Passing false keeps the camera's local transform rather than its world pose, and the
            // next two lines zero that transform so the camera sits exactly on the anchor.
            cameraFirstPerson.SetParent(firstPersonCameraPosition, false);
            cameraFirstPerson.localPosition = Vector3.zero;
            cameraFirstPerson.localRotation = Quaternion.Euler(Vector3.zero);
            Transform cameraFront = levelController.frontCameraTarget;
            cameraFront.SetParent(frontCameraTargetPosition, false);
            cameraFront.localPosition = Vector3.zero;
            cameraFront.localRotation = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            view = CarView.garage;
        }
        // Runs in both branches so the layout matches the chosen view at startup.
        SetCarView(view);
    }

    public void SetCarView(CarView viewName)
    {
        view = viewName;
        // The score controller is informed before any objects are toggled.
        carScoreController.SetCarView(view);
        switch (viewName)
        {
            case CarView.garage:
                SwitchToGarageView();
                break;
            case CarView.firstPerson:
                SwitchToFirstPersonView();
                break;
            case CarView.thirdPerson:
                SwitchToThirdPersonView();
                break;
            // Top view reuses the third-person object layout.
            case CarView.top:
                SwitchToThirdPersonView();
                break;
        }
    }

    private void SwitchToGarageView()
    {
        carExtraBody.SetActive(true);

        dashboardHigh.SetActive(true);
        dashboardHighExtra.SetActive(true);
        dashboardLow.SetActive(false);
        if (raceCheragh != null)
        {
            raceCheragh.SetActive(false);
        }
        dashboardParams.SetActive(false);
        sideSensor.SetActive(false);
        // Editing the shared material changes alpha for every renderer using that material, not
        // just this window. RGB is kept and only alpha is set, here to 110 of 255.
        Material windowMaterial = extriorWindow.GetComponent<MeshRenderer>().sharedMaterials[0];
        Color windowMaterialColor = windowMaterial.GetColor("_Color");
        windowMaterial.SetColor("_Color", new Color(windowMaterialColor.r, windowMaterialColor.g, windowMaterialColor.b, 110.0f / 255.0f));
        // The dashboard component runs only in first-person view.
        carDashboardController.enabled = false;
        // The collider pair is swapped only when both are assigned; Unity's object bool check is
        // false for missing or destroyed objects.
        if (collider1st && collider3rd)
        {
            collider1st.SetActive(false);
            collider3rd.SetActive(true);
        }
    }

    private void SwitchToFirstPersonView()
    {
        carExtraBody.SetActive(false);

        dashboardHigh.SetActive(true);
        dashboardHighExtra.SetActive(false);
        dashboardLow.SetActive(false);
        dashboardParams.SetActive(true);
        raceCheragh.SetActive(false);
        intriorWindow.SetActive(true);
        extriorWindow.SetActive(false);
        Material windowMaterial = intriorWindow.GetComponent<MeshRenderer>().sharedMaterials[0];
        Color windowMaterialColor = windowMaterial.GetColor("_Color");

        // First person uses the most transparent glass, alpha 50 of 255, compared with 110 in
        // garage and 195 in third person.
        windowMaterial.SetColor("_Color", new Color(windowMaterialColor.r, windowMaterialColor.g, windowMaterialColor.b, 50.0f / 255.0f));
        sideSensor.SetActive(true);
        carDashboardController.enabled = true;
        if (collider1st && collider3rd)
        {
            collider1st.SetActive(true);
            collider3rd.SetActive(false);
        }
    }

    private void SwitchToThirdPersonView()
    {
        carExtraBody.SetActive(true);

        dashboardHigh.SetActive(false);
        dashboardHighExtra.SetActive(false);
        dashboardLow.SetActive(true);
        raceCheragh.SetActive(true);
        intriorWindow.SetActive(false);
        extriorWindow.SetActive(true);
        Material windowMaterial = extriorWindow.GetComponent<MeshRenderer>().sharedMaterials[0];
        Color windowMaterialColor = windowMaterial.GetColor("_Color");

        windowMaterial.SetColor("_Color", new Color(windowMaterialColor.r, windowMaterialColor.g, windowMaterialColor.b, 195.0f / 255.0f));
        sideSensor.SetActive(false);
        carDashboardController.enabled = false;
        if (collider1st && collider3rd)
        {
            collider1st.SetActive(false);
            collider3rd.SetActive(true);
        }
    }

    /// <summary>
    /// Swaps between the two driving views: thirdPerson gives firstPerson, firstPerson gives
    /// thirdPerson, and garage or top also give firstPerson.
    /// </summary>
    internal void ChangeCarView(CarView view)
    {
        CarView intendedCarView = CarView.firstPerson;
        if (view == CarView.thirdPerson)
        {
            intendedCarView = CarView.firstPerson;
        }
        else if (view == CarView.firstPerson)
        {
            intendedCarView = CarView.thirdPerson;
        }
        SetCarView(intendedCarView);
    }

    public void StartCrashCarView()
    {
        if (view == CarView.firstPerson)
        {

        }
        else if (view == CarView.thirdPerson || view == CarView.top)
        {
            // Blinking needs at least one object; a null or empty list starts nothing.
            if (carObjects_3rd != null && carObjects_3rd.Count > 0)
            {
                StartCoroutine(StartCrashCarViewHandler(carObjects_3rd));
            }
        }
    }
    /// <summary>
    /// Runs 14 steps, showing the objects on even steps and hiding them on odd ones with 0.15 s
    /// between steps, so a full run takes about 2.1 s and ends on a hidden step at i = 13. If the
    /// view becomes first person, each remaining step shows the objects without waiting, and the
    /// loop finishes within that frame.
    /// </summary>
    IEnumerator StartCrashCarViewHandler(List<GameObject> carObjects)
    {
        //Blinking Handler
        for (int i = 0; i < 14; i++)
        {
            if (view != CarView.firstPerson)
            {
                foreach (var carObject in carObjects)
                {
                    carObject.SetActive(i % 2 == 0);
                }
                yield return new WaitForSeconds(0.15f);
            }
            else
            {
                foreach (var carObject in carObjects)
                {
                    carObject.SetActive(true);
                }
            }
        }
        // Makes every object visible again, since the last blinking step hides them.
        foreach (var carObject in carObjects)
        {
            carObject.SetActive(true);
        }
    }
}
