extern alias server;
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;
using GameServer = server::GameServer;

/// <summary>
/// The startup's online tasks against the server stand-in (started here on a free port, the game
/// pointed at it through its setting), and the cloud save through the saved-games stand-in.
/// </summary>
public class OnlineStartTests : ServerTest
{
    [Fact]
    public void J02_TheFirstStartRegistersAndTheServersNotificationPrizeAndSqlReachThePlayer()
    {
        server.Notification = "Welcome-back_driver,none,OK,false";
        StartGame();
        Assert.True(RunReal(() => server.Users.Count == 1 && StaticValues.userId == server.Users[0].Id.ToString()));
        GameServer.User user = server.Users[0];
        Assert.Equal(user.Id.ToString(), ExecDbQuery.GetString("G", "b2", ""));
        Assert.Equal(user.StringId, ExecDbQuery.GetString("G", "b9", ""));
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, user.DeviceId);

        // The operator gives the player a prize and two cars (SQL is sent to registered players).
        string owned = Security.Encrypt("true");
        lock (server)
        {
            user.Prize = new GameServer.Prize { Coin = 100, Gold = 2, Keys = 1 };
            user.Queries.Add("UPDATE A SET s = '" + owned + "' WHERE a = 2");
            user.Queries.Add("UPDATE A SET s = '" + owned + "' WHERE a = 3");
        }
        GameObject notification = UnityHost.Prefab("NotificationWindow", typeof(NotificationWindow));
        notification.GetComponent<NotificationWindow>().notificationWithoutUrl.SetActive(false);
        GameManager.resourceManager.notificationWindow = notification;
        GameManager.resourceManager.prizeWindow = UnityHost.Prefab("PrizeWindow", typeof(PrizeWindow));
        EnterGarage();

        // The windows show one at a time, in the order the replies come; the player closes each.
        string shown = null;
        bool prizeShown = false;
        Assert.True(RunReal(() =>
        {
            PrizeWindow prize = UnityEngine.Object.FindObjectOfType<PrizeWindow>();
            NotificationWindow note = UnityEngine.Object.FindObjectOfType<NotificationWindow>();
            if (prize != null && !prizeShown) { prizeShown = true; prize.CloseWindow(); }
            if (note != null && shown == null && !string.IsNullOrEmpty(note.notificationTXT.persianText))
            {
                shown = note.notificationTXT.persianText;
                Assert.True(note.notificationWithoutUrl.activeSelf);
                note.CloseWindow();
            }
            return shown != null && prizeShown;
        }));
        Assert.Equal("Welcome back\ndriver", shown);
        Assert.Equal("5100", ExecDbQuery.GetString("G", "b7", ""));
        Assert.Equal("22", ExecDbQuery.GetString("G", "b12", ""));
        Assert.Equal("6", ExecDbQuery.GetString("G", "b10", ""));
        Assert.Equal(5100.ToString("N0"), SharedMenuData.topMenu.txtSilverCoinNumber.text);

        // Started registered, the game runs the server's SQL and syncs its analytics (silver is [22]).
        StartGame();
        Assert.True(RunReal(() => StaticValues.IOcompleted && ExecDbQuery.GetOwnedCarNumber() == 3 && user.Analytics != null));
        Assert.Equal("5100", user.Analytics[22]);

        // A reply that does not decrypt (the plain notification "NONE") ends as a failed request.
        server.Notification = "NONE";
        NetResponse<string> reply = null;
        GameManager.internetManager.ExecuteRequestAsync<string>(new NetRequest("GetNotification," + user.Id + ",1", 1, 0.1f), r => reply = r);
        Assert.True(RunReal(() => reply != null));
        Assert.False(reply.Successful);
        NoErrors();
    }

    [Fact]
    public void J04_ASavedGameWithMorePlayedTimeReplacesTheLocalDatabase()
    {
        StartGame();
        EnterGarage();
        StaticValues.UpdateData("b7", "4321");
        // A run ends: the game adds its time to the player's profile and saves the database.
        StaticValues.UpdatePlayerProfile(new PlayerScore { totalPlayTime = 90 });

        // The device's data is lost (a new install): the shipped database, with no played time.
        File.Delete(Path.Combine(dataPath, "torberix.jam"));
        StartGame();
        EnterGarage();
        Assert.Equal("4321", ExecDbQuery.GetString("G", "b7", ""));
        Assert.Equal(4321.ToString("N0"), SharedMenuData.topMenu.txtSilverCoinNumber.text);
        Assert.Equal(90, StaticValues.GetTotalGamingTime());
        NoErrors();
    }
}
