// The start: the shortest host, doing the Unity player's part. It loads the boot scene as the
// device would, runs frames, taps OK on the message box when it shows, and prints what the player
// sees once the garage is up (or that a first start went into the tutorial).
using System;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        GameScenes.Start();
        if (!UnityHost.RunUntil(() => SplashScreenBox() != null && SplashScreenBox().activeSelf, 120))
        {
            Console.Error.WriteLine("The message box did not show.");
            return 1;
        }
        // The player registers with the server in the background (a real request): frames go at
        // about the player's pace until the reply stores the id (at most 10 s, as when no server runs).
        UnityHost.RunUntil(() => { Thread.Sleep(5); return StaticValues.userId != "0"; }, 10);
        UnityEngine.Object.FindObjectOfType<SplashScreen>().MessageBoxOk();
        // A device whose tutorial is not done (a new one) goes into the tutorial's race instead. The
        // race scenes' content is not the start's, so it tells where the player is and ends there.
        if (StaticValues.gameMode == StaticValues.GameMode.tutorial)
        {
            UnityHost.RunFrames(2);
            Console.WriteLine("Tutorial: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Console.WriteLine("Player: " + StaticValues.userId);
            Console.WriteLine("Errors: " + UnityHost.exceptions.Count);
            return 0;
        }
        if (!UnityHost.RunUntil(() => SharedMenuData.topMenu != null && SharedMenuData.selectedCar != null, 30))
        {
            Console.Error.WriteLine("The garage did not come up.");
            return 1;
        }
        UnityHost.RunFrames(2);
        TopMenu top = SharedMenuData.topMenu;
        Console.WriteLine("Silver: " + top.txtSilverCoinNumber.text);
        Console.WriteLine("Gold:   " + top.txtGoldCoinNumber.text);
        Console.WriteLine("Level:  " + top.txtLevelNumber.text);
        Console.WriteLine("Car:    " + SharedMenuData.selectedCar.name);
        Console.WriteLine("Player: " + StaticValues.userId);
        Console.WriteLine("Errors: " + UnityHost.exceptions.Count);
        return 0;
    }

    static GameObject SplashScreenBox() => UnityEngine.Object.FindObjectOfType<SplashScreen>()?.messageBox;
}
