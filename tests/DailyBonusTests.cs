extern alias server;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using GameServer = server::GameServer;

/// <summary>
/// J43 daily bonus, J44 video gift, J45 the windows the server's replies open. The server stand-in
/// runs in-process on a free port and the game is pointed at it (as in OnlineStartTests); the gift
/// button, the daily menu and the windows are built here with the inspector fields their code reads.
/// </summary>
public class DailyBonusTests : ServerTest
{



    static void BuildSelectGameModeMenu()
    {
        SelectGameMode menu = UnityHost.Build<SelectGameMode>();
        foreach (StaticValues.GameModeDirection direction in new[] { StaticValues.GameModeDirection.oneWay, StaticValues.GameModeDirection.twoWay })
        {
            GameModeLockController l = UnityHost.Build<GameModeLockController>(direction + "Lock");
            l.lockType = LockManager.LockType.gameMode;
            l.direction = direction;
            l.transform.SetParent(menu.transform, false);
            if (direction == StaticValues.GameModeDirection.oneWay) menu.oneWayLockController = l; else menu.twoWayLockController = l;
        }
    }

    /// <summary>Five day tiles and the icons of the first fifteen days.</summary>
    static void BuildDailyBonusMenu()
    {
        DailyBonusMenu menu = UnityHost.Build<DailyBonusMenu>();
        for (int i = 0; i < 5; i++)
        {
            DailyBonusItem item = UnityHost.Build<DailyBonusItem>("Day" + i);
            item.transform.SetParent(menu.transform, false);
            menu.dailyBonusItems.Add(item);
        }
        for (int i = 0; i < 15; i++) menu.itemsProperty.Add(new DailyBonusMenu.DailyBonusItemProperty { iconSize = new Vector2(100, 100), icon = new Sprite() });
    }

    static void BuildFinishGameMenu()
    {
        FinishGameMenu menu = UnityHost.Build("FinishGameMenu", typeof(FinishGameMenu), typeof(FinishGameBoard)).GetComponent<FinishGameMenu>();
        menu.finishGameBoard = menu.GetComponent<FinishGameBoard>();
        menu.finishGameBoard.itemPrefab = UnityHost.Prefab("ScoreRow", typeof(FinishGameScoreItem));
    }

    /// <summary>
    /// The mode menu over the garage (opened by the garage's start button, which sets the weather
    /// normal, MainMenu.StartRace): daily bonus chosen, next opens the daily menu.
    /// </summary>
    static DailyBonusMenu OpenDailyBonusMenu()
    {
        StaticValues.weather = SceneLoading.Weather.normal;
        SceneManagerPro.LoadSceneAsync("SelectGameModeMenu", LoadSceneMode.Additive);
        Assert.True(UnityHost.RunUntil(() => SelectGameMode.instance != null && Loaded("SelectGameModeMenu"), 5));
        UnityHost.RunSeconds(1.1f);
        SelectGameModeEnum daily = new GameObject("DailyButton").AddComponent<SelectGameModeEnum>();
        daily.gameMode = StaticValues.GameMode.dailyBonus;
        SelectGameMode.instance.btnGameMode_Click(daily);
        UnityHost.RunSeconds(1.1f);
        Assert.True(SelectGameMode.instance.btnNextStep.activeSelf);
        SelectGameMode.instance.btnNextStep_Click();
        DailyBonusMenu menu = null;
        Assert.True(UnityHost.RunUntil(() => (menu = UnityEngine.Object.FindObjectOfType<DailyBonusMenu>()) != null && !Loaded("SelectGameModeMenu"), 5));
        UnityHost.RunSeconds(1.1f);
        return menu;
    }

    [Fact]
    public void J43_TheDailyRaceTakesTheServersGiftPaysTodaysPrizeAndTheMenuCountsDownToTheNext()
    {
        StartGame();
        EnterGarage();
        StaticValues.UpdateData("m5", "2");
        StaticValues.LoadData();
        UnityHost.RegisterScene("SelectGameModeMenu", BuildSelectGameModeMenu);
        UnityHost.RegisterScene("DailyBonusMenu", BuildDailyBonusMenu);
        UnityHost.RegisterScene("FinishGameMenu", BuildFinishGameMenu);
        // Today's mission: 50 m in a minute with the second car, on map 1 by day.
        RaceHost.SetDailyMission(0.05f).careerDescription = "Drive 50 m in 60 s";

        // A new player's first gift is due: the server's time and prizes reach the time manager.
        DailyBonusTimeManager time = GameManager.dailyBonusManager.timeManager;
        Assert.True(RunReal(() => time.giftState == DailyBonusTimeManager.GiftState.GiftAvailable));
        Assert.Equal(1, time.giftData.dailyIndex);

        // Day 1 of 15: tiles for days 1-3 (coins, coins, keys), today's prize in the silver box, the mission.
        DailyBonusMenu menu = OpenDailyBonusMenu();
        DailyBonusItem[] shown = menu.dailyBonusItems.Where(d => d.gameObject.activeSelf).ToArray();
        Assert.Equal(new[] { "روز 1", "روز 2", "روز 3" }, shown.Select(d => d.txtHeader.text));
        Assert.Equal(new[] { "500", 1000.ToString("N0"), "" }, shown.Select(d => d.coinPrizeObject.activeSelf ? d.txtCoinPrize.text : ""));
        Assert.Equal("2", shown[2].txtKeyPrize.text);
        Assert.True(menu.silverCoinPrizeObject.activeSelf && !menu.goldCoinPrizeObject.activeSelf);
        Assert.Equal("×500", menu.txtDailyBonusPrize_silver.text);
        Assert.Equal("Drive 50 m in 60 s", menu.txtMissionDetail.text);
        Assert.Equal("Alpha Sedan", menu.carName.text);
        Assert.True(menu.btnStartRace.activeSelf && menu.dailyBonusGlow.activeSelf && !menu.btnCannotStart.activeSelf);

        // The race takes the gift: the server hears of it (m1 stored once it has) and the time is
        // fetched anew; the finish pays today's prize.
        int silver = StaticValues.silverCoinNo;
        menu.btnStart_Click();
        Assert.True(UnityHost.RunUntil(() => RaceHost.Car != null && IngameMenu.instance != null, 20), string.Join("\n", UnityHost.exceptions));
        Assert.Equal("Alpha Sedan(Clone)", RaceHost.Car.name);
        Assert.True(RunReal(() => time.giftState == DailyBonusTimeManager.GiftState.TimerOn));
        Assert.Contains("GiftRecieved,1", server.Requests);
        Assert.Equal("True", Stored("m1"));
        FinishGameMenu finish = null;
        Assert.True(UnityHost.RunUntil(() => (finish = UnityEngine.Object.FindObjectOfType<FinishGameMenu>()) != null && !finish.btnSkip.activeSelf, 60));
        FinishGameScoreItem prize = finish.finishGameBoard.boardItems.Select(r => r.GetComponent<FinishGameScoreItem>()).Single(r => r.txtTitle.text == "جایزه برد");
        Assert.Equal("500", prize.txtScore.text);
        Assert.Equal(silver + int.Parse(finish.txtTotalCash.text, NumberStyles.AllowThousands), (int)StaticValues.silverCoinNo);
        Assert.True(int.Parse(finish.txtTotalCash.text, NumberStyles.AllowThousands) >= 500);

        // Back in the garage the daily menu counts down to tomorrow's gift, and cannot start.
        finish.btnGarage_Click();
        Assert.True(UnityHost.RunUntil(() => Loaded("CarGarage") && SharedMenuData.selectedCar.activeSelf, 10));
        menu = OpenDailyBonusMenu();
        Assert.True(menu.btnCannotStart.activeSelf && !menu.btnStartRace.activeSelf);
        Assert.InRange(TimeSpan.ParseExact(menu.txtLeftTimer.text, @"hh\:mm\:ss", CultureInfo.InvariantCulture).TotalHours, 23.9, 24);

        // A day later the player comes back to the game: the time is fetched anew and the race opens.
        lock (server) server.Clock = () => DateTime.Now.AddDays(1);
        UnityHost.Pause(true);
        UnityHost.Pause(false);
        Assert.True(RunReal(() => menu.btnStartRace.activeSelf));
        Assert.Equal(2, time.giftData.dailyIndex);
        Assert.Equal(string.Empty, menu.txtLeftTimer.text);
        NoErrors();
    }

    /// <summary>The garage's gift button with its timer, animator and gift window (off until a gift comes).</summary>
    static GiftController BuildGift()
    {
        GiftController gift = UnityHost.Build<GiftController>("Gift");
        gift.giftObject.SetActive(false);
        gift.giftWindow = UnityHost.Build<GiftWindow>("GiftWindow");
        gift.giftWindow.txtDesc.persianText = "X";
        gift.gameObject.SetActive(true);
        UnityHost.RunFrames(2);
        return gift;
    }

    static double TimerSeconds(GiftController gift) => TimeSpan.ParseExact(gift.txtTimer.text, @"hh\:mm\:ss", CultureInfo.InvariantCulture).TotalSeconds;

    [Fact]
    public void J44_TheGarageGiftGivesAGoldCoinForAVideoThenCountsDownToTheNext()
    {
        StartGame();
        EnterGarage();
        GiftController early = BuildGift();
        Assert.False(early.enabled || early.giftObject.activeSelf || early.txtTimer.gameObject.activeSelf);

        // From the third career on, the gift shows while a video is offered; the last gift is long past.
        StaticValues.UpdateData("m5", "3");
        StaticValues.LoadData();
        GiftController gift = BuildGift();
        Assert.True(gift.giftObject.activeSelf);
        Assert.False(gift.txtTimer.gameObject.activeSelf);
        Assert.True(gift.giftAnim.ConsumeTrigger("active"));
        gift.giftAnim.Play("active");

        int gold = StaticValues.goldCoinNo;
        gift.btnGift_Click();
        Assert.Equal((gold + 1).ToString(), Stored("b12"));
        Assert.True(gift.giftWindow.gameObject.activeSelf);
        Assert.Equal("1 سکه طلا", gift.giftWindow.txtDesc.text);
        Assert.True(gift.giftAnim.ConsumeTrigger("deactive"));
        gift.giftAnim.Play("deactive");
        Assert.InRange((DateTime.Parse(Stored("m4")) - UnbiasedTime.Instance.Now()).TotalSeconds, 495, 500);
        gift.giftWindow.btnOK_Click();
        UnityHost.RunSeconds(0.5f);
        Assert.False(gift.giftWindow.gameObject.activeSelf);
        Assert.True(gift.txtTimer.gameObject.activeSelf);
        Assert.InRange(TimerSeconds(gift), 495, 500);
        Assert.Equal((gold + 1).ToString("N0"), SharedMenuData.topMenu.txtGoldCoinNumber.text);
        NoErrors();

        // The next start keeps the wait: the timer counts down, and when it ends the gift is active again.
        StartGame();
        EnterGarage();
        gift = BuildGift();
        Assert.True(gift.txtTimer.gameObject.activeSelf);
        Assert.InRange(TimerSeconds(gift), 490, 500);
        UnbiasedTime.Instance.offset = TimeSpan.FromSeconds(200);
        UnityHost.RunSeconds(1.1f);
        Assert.InRange(TimerSeconds(gift), 290, 300);
        Assert.False(gift.giftAnim.IsTriggerSet("active"));
        UnbiasedTime.Instance.offset = TimeSpan.FromSeconds(500);
        UnityHost.RunSeconds(1.1f);
        Assert.True(gift.giftAnim.IsTriggerSet("active"));
        NoErrors();
    }

    /// <summary>A start into the garage, whose main menu is the first menu (the server's windows wait for it).</summary>
    void StartInGarage()
    {
        StartGame();
        // Registered before the garage (the first start registers while the splash screen shows).
        Assert.True(RunReal(() => server.Users.Count == 1 && StaticValues.userId == server.Users[0].Id.ToString()));
        EnterGarage();
    }

    static T Window<T>() where T : Component
    {
        T window = null;
        Assert.True(RunReal(() => (window = UnityEngine.Object.FindObjectOfType<T>()) != null), typeof(T).Name + " shows");
        UnityHost.RunFrames(2);
        return window;
    }

    static void Closes(Component window) => Assert.True(UnityHost.RunUntil(() => window == null, 2));

    [Fact]
    public void J45_LinkAndForcedNotificationsTheBlockWindowAndTheReviewEvery15thPlay()
    {
        server.Notification = "New-cars_inside,http://news.example/cars,Look-now,false";
        StartInGarage();
        NotificationWindow note = Window<NotificationWindow>();
        Assert.Equal("New cars\ninside", note.notificationTXT.text);
        Assert.Equal("Look now", note.infoButtonTXT.text);
        Assert.True(note.notificationWithUrl.activeSelf && note.closeButton.activeSelf);
        Assert.False(note.notificationWithoutUrl.activeSelf || note.notificationWithUrlForce.activeSelf);
        note.OpenUrl();
        Assert.Contains("http://news.example/cars", UnityHost.openedUrls);
        Closes(note);
        NoErrors();

        // The 15th play: the next menu asks for a review; Never stores the answer. A forced notice has no close button.
        StaticValues.UpdateData("c1", "15");
        server.Notification = "Please-update,http://store.example/app,Update,true";
        StartInGarage();
        AppReviewWindow review = Window<AppReviewWindow>();
        review.Never();
        Closes(review);
        Assert.Equal("true", Stored("a5"));
        note = Window<NotificationWindow>();
        Assert.False(note.closeButton.activeSelf || note.notificationWithUrl.activeSelf);
        Assert.True(note.notificationWithUrlForce.activeSelf);
        Assert.Equal("Update", note.forceInfoButtonTXT.text);
        note.OpenUrl();
        Assert.Equal(new[] { "http://store.example/app" }, UnityHost.openedUrls);
        GameServer.User user = server.Users[0];
        Assert.True(RunReal(() => user.Analytics != null));
        NoErrors();

        // The operator blocks the account: the next start's analytics sync opens the block window
        // (kept across scenes); no review at the 30th play once answered.
        StaticValues.UpdateData("c1", "30");
        lock (server) { user.Blocked = true; server.Notification = "NONE"; }
        StartInGarage();
        BlockWindow block = Window<BlockWindow>();
        Assert.Equal("True", Stored("b4"));
        Assert.Null(UnityEngine.Object.FindObjectOfType<AppReviewWindow>());
        block.ChatInTelegram();
        Assert.Contains("https://telegram.me/ExampleSupport", UnityHost.openedUrls);
        block.ExitGame();
        Assert.True(UnityHost.quitRequested);
        NoErrors();

        // Unanswered again (the stored answer cleared), the 45th play asks; Ok opens the store page and stores the answer.
        StaticValues.UpdateData("a5", "false");
        StaticValues.UpdateData("c1", "45");
        lock (server) user.Blocked = false;
        StartInGarage();
        review = Window<AppReviewWindow>();
        review.Ok();
        Closes(review);
        Assert.Equal(new[] { "https://cafebazaar.ir/app/com.example.trafficgame/?l=fa" }, UnityHost.openedUrls);
        Assert.Equal("true", Stored("a5"));
        Assert.True(StaticValues.appReviewed);
        NoErrors();
    }
}
