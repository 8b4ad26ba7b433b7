// The start: the shortest host, doing the Unity player's part. It loads the boot scene as the
// device would, runs frames, taps OK on the message box when it shows, and prints what the player
// sees once the garage is up (or, on a first start, the tutorial's first lesson).
using System;
using System.Linq;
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
        // A device whose tutorial is not done (a new one) goes into the tutorial's race instead: it
        // prints the first lesson once it shows (its text where the scene gives one).
        if (StaticValues.gameMode == StaticValues.GameMode.tutorial)
        {
            InGameTutorial.TrainParam lesson = null;
            if (!UnityHost.RunUntil(() => (lesson = UnityEngine.Object.FindObjectOfType<InGameTutorial>()?.trains.FirstOrDefault(t => t.UIGameObject.activeSelf)) != null, 30))
            {
                Console.Error.WriteLine("The tutorial did not start.");
                return 1;
            }
            string text = lesson.descriptionAnim.GetComponentInChildren<PersianText>().persianText;
            Console.WriteLine("Lesson: " + lesson.trainType + (string.IsNullOrEmpty(text) ? "" : " - " + text));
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
