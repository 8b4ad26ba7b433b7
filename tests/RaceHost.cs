// A race for the tests: the menus' choice, then the race scenes that GameScenes.Start registers
// (example/RaceScenes.cs).
//
// How to use it (in a GameTest):
//     StartGame(); EnterGarage();        // the garage is up: selected car, mission pack loaded
//     GameObject car = RaceHost.StartRace(StaticValues.GameMode.endless);  // the menus' choice, then "SceneLoading"
//     ... RaceHost.Car, LevelController.instance, PlayerScore.instance, IngameMenu.instance ...
// StartRace sets what the mode and map menus leave in StaticValues (mode, direction, map, light,
// weather normal as MainMenu.StartRace sets it), loads "SceneLoading" as SelectMap does, and runs
// until the car is on the road, the HUD is up and the loading scene is gone. Career and daily
// bonus races need what their menus set first (SharedMenuData.activeCareer; the daily mission).
// Without input the car holds the race's floor speed (8.33 m/s) and traffic comes from ahead. The
// race ends back in the garage by loading "GarageSceneLoading", as the pause and finish menus do.
// To add to a scene, wrap its builder: UnityHost.RegisterScene(RaceScenes.SceneName(map, light),
// () => { RaceScenes.BuildRaceScene(); ...yours... }); RaceScenes.Level is the level object it just
// built (to set, say, PlayerScore.timeTrailTime).
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class RaceHost
{
    /// <summary>The player's race car (tagged "PlayerCar" by SceneLoader).</summary>
    public static GameObject Car => GameObject.FindGameObjectWithTag("PlayerCar");

    /// <summary>
    /// Today's daily-bonus mission, as DailyBonusManager's list holds it: a distance stage on map 1 by
    /// day, one minute long, with the second car.
    /// </summary>
    public static CareerDistance SetDailyMission(float neededDistance)
    {
        GameObject daily = UnityHost.Prefab("Daily", typeof(CareerDistance));
        CareerDistance career = daily.GetComponent<CareerDistance>();
        career.isDailyBonusCareer = true;
        career.careerTime = 60;
        career.neededDistance = neededDistance;
        career.map = SceneLoading.Map.map1;
        career.light = SceneLoading.Light.day;
        GameManager.dailyBonusManager.dailyBonusMissions = new System.Collections.Generic.List<DailyBonusManager.DailyBonusMissionDef> { new DailyBonusManager.DailyBonusMissionDef {
            missionName = "Daily", mission = new AssetLoader { name = "Daily", asset = daily },
            car = new DailyBonusManager.DailyBonusCar { carId = 2, colors = new() { 1 }, windows = new() { 14 }, intriorColors = new() { 1 } } } };
        return career;
    }

    /// <summary>From the menus' choice to the car on the road (see the top of the file).</summary>
    public static GameObject StartRace(StaticValues.GameMode mode, StaticValues.GameModeDirection direction = StaticValues.GameModeDirection.oneWay,
        SceneLoading.Map map = SceneLoading.Map.map1, SceneLoading.Light light = SceneLoading.Light.day)
    {
        StaticValues.gameMode = mode;
        StaticValues.gameModeDirection = direction;
        StaticValues.mapName = map;
        StaticValues.light = light;
        StaticValues.weather = SceneLoading.Weather.normal;
        SceneManagerPro.LoadScene("SceneLoading", LoadSceneMode.Single);
        if (!UnityHost.RunUntil(() => Car != null && IngameMenu.instance != null && !SceneManager.GetSceneByName("SceneLoading").isLoaded, 20))
            throw new InvalidOperationException("The race did not start: " + string.Join("\n", UnityHost.exceptions));
        return Car;
    }
}
