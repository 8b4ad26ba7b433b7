/*
 * Opens the upgrade menu through the garage's button, using a builder registered for the
 * "UpgradeMenu" scene, then drives upgrade items and checks the database row, labels, coins,
 * windows and local notifications. The tests follow the order StartGame, register the scene,
 * EnterGarage, press the button. Row reads an upgrade's stored columns back decrypted. Buy presses
 * the silver coin button and then runs a second of frames.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// J22-J24, upgrades. The garage's upgrade button (MainMenu.btnUpgradeMenu_Click) opens the
/// "UpgradeMenu" scene; the test registers what that scene holds (the garage's MainMenu, with its
/// car stat panel and the UpgradeCompleteManager it enables, comes with the start).
/// </summary>
public class UpgradeTests : GameTest
{
    /// <summary>
    /// Builds one GameObject per UpgradeType, named type + "Item", which carries the item, its
    /// Upgrade and its timer, all wired to one another.
    /// </summary>
    static void BuildUpgradeMenu()
    {
        UpgradeMenu menu = UnityHost.Build<UpgradeMenu>();
        menu.noCoinWindow = GameScenes.NoCoinWindow();
        menu.levelUpWindow = UnityHost.Prefab("LevelUpWindow", typeof(LevelUp));
        menu.delayUpgradeWindow = UnityHost.Prefab("DelayUpgradeWindow", typeof(DelayUpgradeWindow));
        foreach (Upgrade.UpgradeType type in Enum.GetValues(typeof(Upgrade.UpgradeType)))
        {
            GameObject go = UnityHost.Build(type + "Item", typeof(UpgradeItem), typeof(Upgrade), typeof(TimeToUpgradeCalculate));
            UpgradeItem item = go.GetComponent<UpgradeItem>();
            item.upgradeMenuScript = menu;
            item.upgradeScript = go.GetComponent<Upgrade>();
            item.upgradeScript.type = type;
            item.timeToUpgradeCalc = go.GetComponent<TimeToUpgradeCalculate>();
            item.timeToUpgradeCalc.upgrade = item.upgradeScript;
            // Star1 to Star5 are child Images; the tests count levels by comparing each sprite
            // with filledStar.
            item.stars = Enumerable.Range(1, 5).Select(i => GameScenes.Child(go, "Star" + i, "Untagged", typeof(Image)).GetComponent<Image>()).ToArray();
            item.maxBarWidth = 400;
            // Sets the menu field named after the type plus "Upgrade"; if a type had no such
            // field, GetField would return null and SetValue would throw.
            typeof(UpgradeMenu).GetField(type + "Upgrade").SetValue(menu, item.upgradeScript); // maxSpeedUpgrade, ...
        }
    }

    void StartInGarage()
    {
        StartGame();
        // The builder is registered after StartGame, before the garage button can load the scene.
        UnityHost.RegisterScene("UpgradeMenu", BuildUpgradeMenu);
        EnterGarage();
        Assert.True(UnityHost.RunUntil(() => MainMenu.instance != null, 5));
    }

    /// <summary>The garage, then its upgrade button.</summary>
    void OpenUpgradeMenu()
    {
        StartInGarage();
        UnityHost.RunSeconds(0.5f);
        MainMenu.instance.btnUpgradeMenu_Click();
        // The menu is taken as open only when the new menu exists and the garage's MainMenu is
        // gone. On failure, the message lists the exceptions UnityHost collected.
        Assert.True(UnityHost.RunUntil(() => UpgradeMenu.instance != null && MainMenu.instance == null, 5), "the upgrade menu opens " + string.Join("\n", UnityHost.exceptions));
        UnityHost.RunSeconds(0.5f);
    }

    /// <summary>
    /// Single throws unless exactly one item has that type.
    /// </summary>
    static UpgradeItem Item(Upgrade.UpgradeType type) => UnityEngine.Object.FindObjectsOfType<UpgradeItem>().Single(i => i.upgradeScript.type == type);

    static string[] Row(int id)
    {
        ArrayList row = (ArrayList)ExecDbQuery.LoadUpgradeById(id)[0];
        // Index 2 of the result is a date string, which the tests parse with DateTime.Parse.
        return new[] { 3, 5, 7, 8 }.Select(i => Security.Decrypt((string)row[i])).ToArray(); // level, cost, done time, done
    }

    static void Buy(UpgradeItem item, int times)
    {
        for (int i = 0; i < times; i++)
        {
            item.UpgradeWithSilverCoins();
            // One second of frames lets each purchase's database write and label updates finish
            // before the next press.
            UnityHost.RunSeconds(1);
        }
    }

    [Fact]
    public void BuyingAnUpgradeRaisesItsLevelCostAndStatsAndTooFewCoinsShowTheNoCoinWindow()
    {
        OpenUpgradeMenu();
        UpgradeItem speed = Item(Upgrade.UpgradeType.maxSpeed);
        Assert.Equal("400", speed.txtUpgradeCost.text);
        Assert.Equal("180 K m h", speed.txtCurrentValue.text);
        Assert.Equal("190 K m h", speed.txtUpgradedValue.text);
        string power = UpgradeMenu.instance.txtPower.text;

        Buy(speed, 1);
        // Where drops index 2, the due time. Level 1 now costs 800, double 400, and "True" shows
        // the first level finished without a wait.
        Assert.Equal(new[] { "1", "800", "True" }, Row(1).Where((v, i) => i != 2));
        Assert.Equal("800", speed.txtUpgradeCost.text);
        Assert.Equal("190 K m h", speed.txtCurrentValue.text);
        Assert.Equal(new[] { true, false }, speed.stars.Take(2).Select(s => s.sprite == speed.filledStar));
        // 5000 - 400 leaves 4600 coins, and the purchase gives 100 xp.
        Assert.Equal(4600.ToString("N0"), SharedMenuData.topMenu.txtSilverCoinNumber.text);
        Assert.Equal(100, (int)StaticValues.xp);
        Assert.Equal((float.Parse(power) + 17).ToString("F0"), UpgradeMenu.instance.txtPower.text); // 10 km/h × 1.66

        // 700 coins is below the 800 cost, so the level and the coins stay unchanged.
        StaticValues.UpdateData("b7", "700");
        Buy(speed, 1);
        Assert.Equal("سکه کافی نداری", UnityEngine.Object.FindObjectOfType<NoCoins>().description.text);
        Assert.Equal("1", Row(1)[0]);
        Assert.Equal(700, (int)StaticValues.silverCoinNo);
        NoErrors();
    }

    [Fact]
    public void AThirdLevelWaitsItsTimeThenCompletesWithAWindowAndANotification()
    {
        OpenUpgradeMenu();
        UpgradeItem speed = Item(Upgrade.UpgradeType.maxSpeed);
        Buy(speed, 3);
        string[] row = Row(1);
        // The costs run 400, 800, 1600 and then 3200, yet the level stays 2 with done "False",
        // because the third purchase waits.
        Assert.Equal(new[] { "2", "3200", "False" }, row.Where((v, i) => i != 2));
        // The wait is measured on UnbiasedTime, the clock the test later shifts with offset.
        double wait = (DateTime.Parse(row[2]) - UnbiasedTime.Instance.Now()).TotalMinutes;
        Assert.InRange(wait, 14.9, 15); // class D: (3 - 2) * 3 * 5 minutes
        DelayUpgradeWindow window = UnityEngine.Object.FindObjectOfType<DelayUpgradeWindow>();
        Assert.Equal("14  دقیقه صبر کن", window.timeToUpTXT.text);
        Assert.Equal("X3", window.cost.text);
        Assert.True(speed.delayPanel.activeSelf);
        Assert.Equal("×3", speed.txtUpNowCost.text);
        // Exactly one notification is due within 1000 seconds, about 900 s (15 minutes), matching
        // the wait.
        Pushwoosh.LocalNotification note = Pushwoosh.Instance.LocalNotifications.Single(n => n.Seconds < 1000);
        Assert.Equal("ارتقا سرعت برای ماشین Alpha Coupe انجام شد!", note.Message);
        Assert.InRange(note.Seconds, 890, 900);

        window.CloseWindow();
        UpgradeMenu.instance.btnBack_Click();
        Assert.True(UnityHost.RunUntil(() => MainMenu.instance != null && UpgradeMenu.instance == null, 5));
        UnityHost.RunSeconds(3);
        Assert.Equal("2", Row(1)[0]);
        // Level 2 shows 200 in the garage's stat panel, 10 above level 1.
        Assert.Equal("200  K m h", MainMenu.instance.carStatPanel.speedAmount.text);

        // The wait outlasts a restart of the game.
        StartInGarage();
        UnityHost.RunSeconds(3);
        // After the restart the row is still pending until the clock passes its due time.
        Assert.Equal("False", Row(1)[3]);
        // Moving UnbiasedTime 15 minutes ahead puts it past the due time, so completion happens in
        // the garage.
        UnbiasedTime.Instance.offset = TimeSpan.FromMinutes(15);
        Assert.True(UnityHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<UpgradeCompletedWindow>() != null, 3));
        UnityHost.RunFrames(2);
        UpgradeCompletedWindow done = UnityEngine.Object.FindObjectOfType<UpgradeCompletedWindow>();
        Assert.Equal("Alpha Coupe", done.txtCarName.text);
        Assert.Equal("ارتقا سرعت انجام شد", done.description.text);
        Assert.Equal(new[] { "3", "3200", "True" }, Row(1).Where((v, i) => i != 2));
        Assert.Equal("210  K m h", MainMenu.instance.carStatPanel.speedAmount.text);
        // The completed upgrades list is emptied once the window is shown.
        Assert.Empty(SharedMenuData.rm.completedUpgrades);
        NoErrors();
    }

    [Fact]
    public void AWaitingUpgradeIsShortenedByAVideoOrFinishedAtOnceWithGold()
    {
        OpenUpgradeMenu();
        // 10000 coins cover both items: speed costs 400+800+1600 = 2800 and steering 500+1000+2000
        // = 3500.
        StaticValues.UpdateData("b7", "10000");
        UpgradeItem speed = Item(Upgrade.UpgradeType.maxSpeed), steering = Item(Upgrade.UpgradeType.steering);
        Buy(speed, 3);
        DateTime due = DateTime.Parse(Row(1)[2]);
        // The shortening path needs a video reported as available.
        Assert.Equal(InternetTaskExecuter.TapsellVideoState.videoAvailable, GameManager.internetTaskExecuter.tapsellVideoState);
        UnityEngine.Object.FindObjectOfType<DelayUpgradeWindow>().ShorterTime();
        UnityHost.RunSeconds(1);
        // ShorterTime pulls the due time 5 minutes earlier, so the price drops from ×3 to ×2 and
        // the notification moves to about 600 s.
        Assert.Equal(due.AddMinutes(-5), DateTime.Parse(Row(1)[2]));
        Assert.Equal("False", Row(1)[3]);
        Assert.Equal("×2", speed.txtUpNowCost.text);
        Assert.InRange(Pushwoosh.Instance.LocalNotifications.Single(n => n.Seconds < 1000).Seconds, 590, 600);

        Buy(steering, 3);
        DelayUpgradeWindow window = UnityEngine.Object.FindObjectOfType<DelayUpgradeWindow>();
        Assert.Equal("X3", window.cost.text);
        // UpgradeNow finishes steering's third level at once with gold, leaving 17 gold.
        window.UpgradeNow();
        UnityHost.RunSeconds(1);
        Assert.Equal(new[] { "3", "4000", "True" }, Row(3).Where((v, i) => i != 2));
        Assert.Equal(17.ToString("N0"), SharedMenuData.topMenu.txtGoldCoinNumber.text);
        Assert.False(steering.delayPanel.activeSelf);
        Assert.Equal("4000", steering.txtUpgradeCost.text);
        Assert.Equal(3, steering.stars.Count(s => s.sprite == steering.filledStar));
        Assert.Equal("0.49 G", steering.txtCurrentValue.text);
        Assert.Null(UnityEngine.Object.FindObjectOfType<DelayUpgradeWindow>());
        // Only speed's notification is still due soon, so steering's finished wait has no
        // notification left behind.
        Assert.Single(Pushwoosh.Instance.LocalNotifications, n => n.Seconds < 1000);
        NoErrors();
    }
}
