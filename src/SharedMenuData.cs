/*
 * Holds menu-wide state as static members: manager references, the available cars read through
 * ExecDbQuery, the shown car's GameObject and index counters. InitVariable runs first to find the
 * CarsParent and CarCenter scene objects. LoadDefaultCar then loads the car list, builds or
 * activates the selected car, and sets the inited flag once. After that, InitVariable only
 * refreshes scene references, while InitEssentialVariable always re-reads the managers from
 * GameManager. The selected and owned flags live on the Car objects in cars, whereas selectedCar
 * is the GameObject shown in the scene.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public static class SharedMenuData
{
    public static CameraManager cameraManager;
    public static GameObject levelUpWindow;
    
    public static string menuName;
    public static string topMenuName = string.Empty;
    public static string previousMenuName = string.Empty;

    public static Canvas currentMenu;
    
    public static TopMenu topMenu;
    public static TopMenu_Buttons topMenu_Buttons;
    public static GraffitiMenu graffitiMenu;
    public static Car ingameCar;
    public static CareerBase activeCareer;

    public static float freeRideTraphicDensity;
    public static float freeRideTraphicSpeed;

    public static GameSoundController gameSoundController { get; private set; }
    public static CameraRotate camRotate { get; private set; }

    public static List<Car> cars { get; private set; }
    public static List<Car> myCars { get; private set; }
    
    public static GameObject selectedCar { get; private set; }
    public static Transform carCenter { get; private set; }
    public static GameObject carsParent { get; private set; }
    public static ResourceManager rm { get; private set; }
    
    public static int selectedCarIndex { get; private set; }
    public static int selectedMyCarIndex { get; private set; }

    /// <summary>
    /// Set by LoadDefaultCar. It guards both the manager fetch in InitVariable and the one-time
    /// default car load.
    /// </summary>
    private static bool inited = false;
    
    /// <summary>
    /// Incremented for each available car that BackToMainMenu_Clicked adds; that method never
    /// resets it.
    /// </summary>
    public static int carIndex;
    
    public static void InitVariable()
    {
        carsParent = GameObject.Find("CarsParent");
        carCenter = GameObject.Find("CarCenter").transform;
        camRotate = CameraRotate.instance;

        if (!inited)
        {
            rm = GameManager.resourceManager;
            cameraManager = GameManager.cameraManager;
            gameSoundController = GameManager.soundManager;
        }
    }

    public static void InitEssentialVariable()
    {
        rm = GameManager.resourceManager;
        cameraManager = GameManager.cameraManager;
        gameSoundController = GameManager.soundManager;
    }

    public static void InitIndex()
    {
        selectedCarIndex = 0;
        selectedMyCarIndex = 0;
    }

    public static void UpdateSelectedCarIndex(int No)
    {
        // Adds No as a signed step, for example -1 to move back; the result is neither wrapped nor
        // clamped here.
        selectedCarIndex += No;
    }

    public static void UpdateSelectedMyCarIndex(int No)
    {
        selectedMyCarIndex += No;
    }
    
    public static Car GetSelectedCar()
    {
        if (selectedCar == null) return null;
        // Matches on GetCarName against the GameObject's name; FirstOrDefault yields null when no
        // car matches.
        return cars.Where(car => car.GetCarName() == selectedCar.name).FirstOrDefault();
    }

    public static void LoadDefaultCar()
    {        
        if (!inited)
        {
            BackToMainMenu_Clicked();
            // Falls back to the first car by order when none was flagged selected, which needs at
            // least one available car.
            if (GetSelectedCar() == null)
            {
                BuildCar(cars[0]);
            }
            inited = true;
        }
    }
    
    public static void BackToMainMenu_Clicked()
    {
        int[] cars_Id = ExecDbQuery.GetCarListId();
        
        
        // Rebuilds the list from the database, keeping only available cars, and sorts it by order
        // before choosing one.
        cars = new List<Car>();
        for (int i = 0; i < cars_Id.Length; i++)
        {
            Car c = new Car(cars_Id[i]);
            c.LoadCar(true);
            if (c.available)
            {
                cars.Add(c);
                carIndex++;
            }
        }
        cars = cars.OrderBy(o => o.order).ToList();
        for (int i = 0; i < cars.Count; i++)
        {
            // A flagged car is built only while selectedCar is still null.
            if (cars[i].selected && selectedCar == null)
            {
                SetSelectedCar_ByIndex(i);
                selectedCarIndex = i;
                BuildCar(cars[i]);
            }
        }
    }

    public static void BuildCar(Car c)
    {
        // If CarsParent already has children, the car's object is found by name among its direct
        // children and activated. Otherwise the Car builds itself at high quality under CarsParent
        // at CarCenter.
        if (carsParent.transform.childCount >= 1)
        {
            selectedCar = carsParent.transform.FindChild(c.GetCarName()).gameObject;
            selectedCar.SetActive(true);
        }
        else
        {
            c.BuildCar(carCenter, carsParent, Car.CarQuality.high);
        }
    }

    public static void LoadCars()
    {
        int[] cars_Id = ExecDbQuery.GetCarListId();
        int i = 0;

        cars = new List<Car>();

        for (i = 0; i < cars_Id.Length; i++)
        {
            Car c = new Car(cars_Id[i]);
            c.LoadCar(true);
            if (c.available)
            {
                cars.Add(c);
            }
        }

        cars = cars.OrderBy(o => o.order).ToList();
    }

    public static void SetCarOrder()
    {
        cars = cars.OrderBy(o => o.order).ToList();
    }
    
    public static void SetSelectedCar_ByIndex(int index)
    {
        // Clears every flag first so that exactly one car ends up selected; index must be within
        // cars.
        for (int i = 0; i < cars.Count; i++)
        {
            cars[i].selected = false;
        }
        
        cars[index].selected = true;
    }

    public static void SetOwnedCar_ByIndex(int index)
    {
        for (int i = 0; i < cars.Count; i++)
        {
            cars[i].selected = false;
        }
        
        cars[index].selected = true;
        cars[index].owned = true;
    }

    public static void SetOwnedCar_ById(int carId)
    {
        // The matching car becomes selected and owned. The others are deselected but keep their
        // owned flag, and an unknown id leaves no car selected.
        for (int i = 0; i < cars.Count; i++)
        {
            if (cars[i].id == carId)
            {
                cars[i].selected = true;
                cars[i].owned = true;
            }
            else
            {
                cars[i].selected = false;
            }
        }
    }

    public static void SetSelectedCar_ById(int carId)
    {
        for (int i = 0; i < cars.Count; i++)
        {
            if (cars[i].id == carId)
            {
                cars[i].selected = true;
            }
            else
            {
                cars[i].selected = false;
            }
        }
    }

    public static void SetSelectedCar(GameObject car)
    {
        selectedCar = car;
    }

    public static void SetCamera(Vector3 position)
    {
        // Turns off touch rotation, then copies x and y to the camera's x and y and uses z as its
        // distance.
        camRotate.touchEnabled = false;
        camRotate.x = position.x;
        camRotate.y = position.y;
        camRotate.distance = position.z;
    }
}
