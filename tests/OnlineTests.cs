extern alias server;
using System;
using System.Linq;
using System.Threading;
using Soomla.Store;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using GameServer = server::GameServer;

/// <summary>
/// J46-J49, the online menus (coin store, leaderboard, clubs, profile) against the server stand-in,
/// started here on a free port with a fixed clock; the game is pointed at it through its setting.
/// The player is registered on the server from the first start. These tests register the menus'
/// scenes with the inspector fields their code reads.
/// </summary>
public class OnlineTests : ServerTest
{
    /// <summary>
    /// A single fixed instant, so offer ends and day records compare against a known time instead
    /// of the wall clock.
    /// </summary>
    DateTime now = new DateTime(2024, 5, 1, 12, 0, 0);

    public OnlineTests()
    {
        // The lambda reads the field on every call, so later assignments to now (as in J46) move
        // the server's time without replacing the clock.
        server.Clock = () => now;
    }

    /// <summary>
    /// Group separators follow the current culture, as the game's own number texts do, so expected
    /// texts stay in step on any machine.
    /// </summary>
    static string N(int value) => value.ToString("N0");

    /// <summary>
    /// Returns every logged request whose command equals the given one, in the order it was sent;
    /// the trailing comma keeps a command from also matching a longer one that starts with the same
    /// letters.
    /// </summary>
    string[] Requests(string command)
    {
        // The lock is needed because the server appends to its log on its own thread while the
        // test reads it.
        lock (server) return server.Requests.Where(r => r.StartsWith(command + ",")).ToArray();
    }

    /// <summary>The garage of a player the server has registered (user 1).</summary>
    GameServer.User Garage()
    {
        // The scene builders must be registered before the garage loads, so that any later load of
        // these scene names finds a builder.
        StartGame();
        UnityHost.RegisterScene("StoreMenu", BuildStore);
        UnityHost.RegisterScene("LeaderBoardMenu", BuildLeaderBoardMenu);
        UnityHost.RegisterScene("ClubMenu", BuildClubMenu);
        UnityHost.RegisterScene("ProfileMenu", () => UnityHost.Build<ProfileMenu>().editProfileWindow = GameScenes.EditProfileWindow());
        UnityHost.RegisterScene("CreateAccountMenu", () => UnityHost.Build<CreateAccountMenu>());
        // Entering the garage is what triggers registration; the test then waits until the id the
        // server handed out (1) reaches StaticValues.
        EnterGarage();
        Assert.True(RunReal(() => StaticValues.userId == "1"));
        // The registered player is always the first user in this server's list, because the tests
        // add other users only after this point.
        return server.Users[0];
    }

    static T Open<T>(string scene) where T : MonoBehaviour
    {
        // The menu is loaded additively, so the garage stays loaded underneath it, as in the game.
        SceneManagerPro.LoadSceneAsync(scene, LoadSceneMode.Additive);
        // Fails with the scene's name if its component has not appeared within the limit.
        Assert.True(UnityHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<T>() != null, 5), scene + " opens");
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    // ---- the scenes ----

    static readonly string[] PrizeKeys = { "m13", "m14", "m15" };

    /// <summary>
    /// Builds the store the way CoinStore expects: its item ids match the server's pack ids
    /// (CoinPack1, KeyPack1), so the packs the server sends can be matched to the items.
    /// </summary>
    static void BuildStore()
    {
        CoinStore store = UnityHost.Build<CoinStore>("StoreMenu");
        // Each item's id is set to its object's name, which is how the test later tells the coin
        // item (index 0) from the key item (index 1).
        store.StoreItems = new[] { "CoinPack1", "KeyPack1" }.Select(id => { StoreItem item = UnityHost.Build<StoreItem>(id); item.id = id; return item; }).ToList();
        // The popups start hidden, so each later activeSelf check shows that the store itself
        // opened the popup.
        foreach (GameObject popup in new[] { store.waitMenu, store.purchaseOkMenu, store.purchaseNotOkMenu, store.canNotConnectWindow }) popup.SetActive(false);
        // One prize enabler per social prize key; J46 later shows that these objects are removed
        // once their keys are stored as true.
        foreach (string key in PrizeKeys) UnityHost.Build<SocialNetworkPrizeEnabler>("New prize " + key).key = key;
    }

    /// <summary>The menu's scripts sit on its root; the panels are its children; the boards fill their panels.</summary>
    static void BuildClubMenu()
    {
        // All four scripts share a single object, so each GetComponent below wires them to each
        // other.
        GameObject go = UnityHost.Build("ClubMenu", typeof(ClubMenu), typeof(ClubItemBoard), typeof(MyClubPanel), typeof(ClubMemberBoard));
        ClubMenu menu = go.GetComponent<ClubMenu>();
        menu.itemBoard = go.GetComponent<ClubItemBoard>();
        menu.myClubScript = go.GetComponent<MyClubPanel>();
        menu.myClubScript.boardController = go.GetComponent<ClubMemberBoard>();
        // Member rows are created under the Members child of the my-club panel, which is where J48
        // reads them from.
        menu.myClubScript.boardController.content = GameScenes.Child(menu.myClubPanel, "Members").transform;
        menu.myClubScript.boardController.itemPrefab = UnityHost.Prefab("MemberRow", typeof(ClubMemberItem));

        // The search panel carries its own board, whose rows are built from the ClubRow prefab.
        SearchClubPanel search = UnityHost.Build("SearchClubPanel", typeof(SearchClubPanel), typeof(ClubSearchBoard)).GetComponent<SearchClubPanel>();
        search.boardController = search.GetComponent<ClubSearchBoard>();
        search.boardController.itemPrefab = UnityHost.Prefab("ClubRow", typeof(ClubDataItem));
        menu.searchClubPanel = search.gameObject;

        CreateClubPanel create = UnityHost.Build<CreateClubPanel>("CreateClubPanel");
        // The logo pack starts hidden, as J48 opens it through btnChangeLogo_Click before a logo
        // is picked.
        create.clubLogoPack.SetActive(false);
        create.ppm = GameScenes.PictureScroller(create.clubLogoPack);
        create.noCoinWindow = UnityHost.Prefab("NoCoinWindow", typeof(NoCoins));
        NoCoins texts = create.noCoinWindow.GetComponent<NoCoins>();
        // The no-coins window only needs non-empty texts here, so all three get a placeholder.
        texts.txtHeader.persianText = texts.description.persianText = texts.txtBtnText.persianText = "X";
        menu.createClubPanel = create.gameObject;
        // Passing false keeps each panel's local layout when it is made a child of the menu root.
        foreach (Transform panel in new[] { search.transform, create.transform }) panel.SetParent(go.transform, false);
        // The club info tab item shows only once a club's info is asked for.
        foreach (GameObject hidden in new[] { menu.clubInfoItem, menu.myClubPanel, menu.chatPanel }) hidden.SetActive(false);
    }

    // ---- the jobs ----

    [Fact]
    public void J46_TheStoreSellsTheServersPacksCreditsOnlyValidatedPurchasesAndGivesEachSocialPrizeOnce()
    {
        lock (server)
        {
            // With OffAmount 1.5 the 56000 coins show as 84000; with OffCost 0.8 the cost of 5000
            // shows as 4000; Free is the 3 shown as the free amount.
            server.Packs.Add(new GameServer.Pack { Id = "CoinPack1", Coin = 56000, Cost = 5000, OffAmount = 1.5f, OffCost = 0.8f, Free = 3 });
            // This pack has no offer fields, so its offer markers must stay hidden.
            server.Packs.Add(new GameServer.Pack { Id = "KeyPack1", Gold = 250, Cost = 10000 });
            // The offer ends 25 seconds after now, which sets the first countdown text.
            server.OfferEnd = now.AddSeconds(25);
        }
        Garage();
        SharedMenuData.topMenu.btnStore_Click();
        CoinStore store = null;
        // CoinStore.instance is read again on each pass until the store exists and its gold tab
        // button is shown.
        Assert.True(RunReal(() => (store = CoinStore.instance) != null && store.btnCoinStore.activeSelf));
        StoreItem coins = store.StoreItems[0], gold = store.StoreItems[1];
        Assert.Equal(new[] { N(56000), N(84000), "3", N(5000), N(4000) },
            new[] { coins.txtPrize.text, coins.txtPrizeAfterOff.text, coins.txtFreePrizeAmount.text, coins.txtPrice.text, coins.txtPriceAfterOff.text });
        Assert.True(coins.offerPrize.activeSelf && coins.offerStar.activeSelf && coins.offerPrice.activeSelf);
        Assert.Equal(N(250), gold.txtPrize.text);
        Assert.False(gold.offerPrize.activeSelf || gold.offerStar.activeSelf || gold.offerPrice.activeSelf);
        Assert.True(store.silverCoinStorePanel.activeSelf && !store.CoinStorePanel.activeSelf && !store.wait.activeSelf);
        Assert.All(PrizeKeys, key => Assert.NotNull(GameObject.Find("New prize " + key)));

        // Tabs: the gold tab shows its panel; the silver tab goes to "Disabled".
        Assert.False(store.silverCoinStoreAnim.IsTriggerSet("Disabled"));
        // Switching to the gold tab after one frame hides the silver panel and sets the Disabled
        // trigger on the silver tab.
        store.btnCoinStore_Clicked();
        UnityHost.RunFrames(1);
        Assert.True(store.CoinStorePanel.activeSelf && !store.silverCoinStorePanel.activeSelf);
        Assert.True(store.silverCoinStoreAnim.IsTriggerSet("Disabled"));

        // The offer counts down each second; at its end the packs are asked for again (a new offer).
        Assert.True(store.OfferTimePanel.activeSelf);
        // The asserted countdown is 24 seconds, one second below the 25 seconds set for the
        // offer's end.
        Assert.Equal("24 ثانیه مانده تا پایان تخفیف", store.txtOfferTime.text);
        lock (server)
        {
            // Server time moves to the old offer end, and a new offer ends 3725 s (1 h 2 min 5 s)
            // later; the game's own timer keeps running on.
            now = now.AddSeconds(25);
            server.OfferEnd = now.AddSeconds(3725);
        }
        // After 23.5 more seconds the local countdown reaches one second left; once it ends, the
        // store requests the packs a second time.
        UnityHost.RunSeconds(23.5f);
        Assert.Equal("1 ثانیه مانده تا پایان تخفیف", store.txtOfferTime.text);
        Assert.True(RunReal(() => Requests("GetPackInfos").Length == 2 && store.OfferTimePanel.activeSelf));
        // The new end of 3725 s reads one second less, as with the first offer.
        Assert.Equal("1 ساعت و 2 دقیقه و 4 ثانیه مانده تا پایان تخفیف", store.txtOfferTime.text);

        // The market answers unpaid: nothing is validated or credited. A purchase the server does not
        // confirm fails after 10 tries; a confirmed one credits the pack times its offer.
        int silver = StaticValues.silverCoinNo;
        // No payment has been queued for the market, so the purchase gets no token and nothing is
        // sent to the server.
        store.BuyBtn_Clicked(coins);
        UnityHost.RunFrames(5);
        Assert.Empty(Requests("ValidateInAppPurchase"));
        // This token is not among the server's paid tokens, so each validation reply is a refusal.
        StoreInventory.PayNextPurchase("token-unknown");
        store.BuyBtn_Clicked(coins);
        Assert.True(RunReal(() => store.purchaseNotOkMenu.activeSelf));
        // The store gives up after exactly 10 validation requests and shows the failure popup; the
        // silver under b7 stays unchanged.
        Assert.Equal(10, Requests("ValidateInAppPurchase").Length);
        Assert.Equal(silver.ToString(), Stored("b7"));
        store.btnOK_PurchaseNotComplete();
        // The token is added to the server's paid list before the purchase, so the very first
        // validation succeeds.
        lock (server) server.PaidTokens.Add("token-paid");
        StoreInventory.PayNextPurchase("token-paid");
        store.BuyBtn_Clicked(coins);
        Assert.True(RunReal(() => store.purchaseOkMenu.activeSelf));
        // The request carries the pack id, the token, user 1, the pack's full cost of 5000 and the
        // name of the market.
        Assert.Equal("ValidateInAppPurchase,CoinPack1,token-paid,1,5000,CafeBazaar", Requests("ValidateInAppPurchase").Last());
        // The credit is the offer amount, 56000 × 1.5 = 84000, not the pack's base 56000.
        Assert.Equal((silver + 84000).ToString(), Stored("b7"));
        Assert.Equal(N(silver + 84000), store.txtCurrentCoinNumber.text);
        store.btnOK_PurchaseComplete();

        // Social prizes: 2 gold each, kept under m13-m15; the other app's prize only once it is installed.
        int goldCoins = StaticValues.goldCoinNo;
        // Opening the free-prize panel shows the social join buttons.
        store.btnFreePrize_Clicked();
        Assert.True(store.freePrizePanel.activeSelf && store.joinTelegramBtn.activeSelf);
        store.RegisterTelegram();
        store.RegisterInsta();
        store.InstallSecondGear();
        // Telegram and Instagram give 2 gold each (+4). The other app is not installed yet, so
        // that call gives nothing.
        Assert.Equal((goldCoins + 4).ToString(), Stored("b12"));
        UnityHost.installedApps.Add("ir.brasator.jalsanex.SecondGear");
        // Once the app is in installedApps, the same call gives its 2 gold, for +6 in all.
        store.InstallSecondGear();
        UnityHost.RunSeconds(0.2f);
        // Exactly these three links were opened, in this order.
        Assert.Equal(new[] { "https://telegram.me/example_channel", "https://i.instagram.com/example.channel/", "https://cafebazaar.ir/app/ir.brasator.jalsanex.SecondGear/?l=fa" }, UnityHost.openedUrls);
        Assert.Equal((goldCoins + 6).ToString(), Stored("b12"));
        // Every prize key is now stored as true; J46 then shows that these values hide the prizes.
        Assert.All(PrizeKeys, key => Assert.Equal("true", Stored(key)));
        Assert.False(store.joinTelegramBtn.activeSelf || store.joinInstaBtn.activeSelf || store.download2ndGearBtn.activeSelf);
        Assert.True(store.joinTelegramPrizeGotten.activeSelf && store.joinInstaPrizeGotten.activeSelf && store.download2ndGearPrizeGotton.activeSelf);

        // Opened again, the store no longer offers the prizes taken.
        store.CloseWindow();
        // Closing unloads the store scene, so the reopen below builds fresh enabler objects.
        Assert.True(UnityHost.RunUntil(() => !Loaded("StoreMenu"), 2));
        SharedMenuData.topMenu.btnStore_Click();
        Assert.True(RunReal(() => CoinStore.instance != null && CoinStore.instance.btnCoinStore.activeSelf));
        // On reopening, each enabler whose key is stored as true removes itself, so none can be
        // found.
        Assert.All(PrizeKeys, key => Assert.Null(GameObject.Find("New prize " + key)));
        NoErrors();
    }

    /// <summary>
    /// Rank, name and record joined by spaces; an empty player row reads "- Player -".
    /// </summary>
    static string Row(LeaderBoardItem item) => item.txtNumber.text + " " + item.txtUserName.text + " " + item.txtRecord.text;

    /// <summary>
    /// Reads the rows in the order the board holds them, which is rank order.
    /// </summary>
    static string[] Rows(LeaderBoardMenu menu) => menu.leaderBoardController.boardItems.Select(i => Row(i.GetComponent<LeaderBoardItem>())).ToArray();

    /// <summary>Taps a board button and waits for its list.</summary>
    static void Show(LeaderBoardMenu menu, Action tap)
    {
        // A null tap only waits for the list the menu requests when it opens.
        tap?.Invoke();
        // The wait panel is hidden once the list has arrived; the two frames then let the board
        // build its rows.
        Assert.True(RunReal(() => !menu.wait.activeSelf));
        UnityHost.RunFrames(2);
    }

    [Fact]
    public void J47_TheLeaderBoardSendsTheRecordsAndListsTheBestByTypeAndPeriodWithThePlayersRow()
    {
        // Rival's only day record is three days old, so it is missing from today's list; Slow has
        // no day records at all.
        GameServer.User player = Garage();
        // Two other players: one played three days ago, one has no record of the days sent.
        GameServer.User rival = new GameServer.User { Id = 2, StringId = "P000002", Name = "Rival" }, slow = new GameServer.User { Id = 3, StringId = "P000003", Name = "Slow" };
        rival.Records[0] = 2000;
        rival.DayRecords[now.Date.AddDays(-3)] = new[] { 2000, 0, 0, 0, 0, 0 };
        slow.Records[0] = 900;
        lock (server) server.Users.AddRange(new[] { rival, slow });
        // The player's bests: 1500 in all, 1200 today (endless one way).
        StaticValues.UpdateData("c3", "1500");
        StaticValues.UpdateData("n1", UnbiasedTime.Instance.Now().ToString());
        StaticValues.UpdateData("n2", "1200");

        LeaderBoardMenu menu = Open<LeaderBoardMenu>("LeaderBoardMenu");
        Show(menu, null);
        // Opening the board sends the local bests first, so the server already holds 1500 overall
        // and 1200 for today.
        Assert.Equal(1500, player.Records[0]);
        Assert.Equal(1200, player.DayRecords[now.Date][0]);
        // Sorted by record in descending order (2000, 1500, 900); the player's row shows its
        // string id as the name.
        Assert.Equal(new[] { "1 Rival 2000", "2 P000001 1500", "3 Slow 900" }, Rows(menu));
        Assert.Equal("2 P000001 1500", Row(menu.playerScore));

        // Only the player has a record dated today, so the daily list has that single row.
        Show(menu, menu.btnDaily_Click);
        Assert.Equal(new[] { "1 P000001 1200" }, Rows(menu));
        Assert.Equal("1 P000001 1200", Row(menu.playerScore));

        // Each type and period button asks for its own list; no one has a two-way time trial record.
        foreach (var (tap, list) in new (Action, string)[]
        {
            (menu.btnWeekly_Click, "endlessOneWay,weekly"), (menu.btnMonthly_Click, "endlessOneWay,monthly"), (menu.btnTotally_Click, "endlessOneWay,totally"),
            (menu.btnTwoWayScore_Click, "endlessTwoWay,totally"), (menu.btnTimeTrailOneWayScore_Click, "timeTrialOneWay,totally"),
            (menu.btnMaxDistance_Click, "maxDistance,totally"), (menu.btnMaxOvertakeCombo_Click, "maxOvertakeCombo,totally"),
            (menu.btnOneWayScore_Click, "endlessOneWay,totally"), (menu.btnTimeTrailTwoWayScore_Click, "timeTrialTwoWay,totally"),
        })
        {
            Show(menu, tap);
            // Each request names user 1, then the record type and the period; the last button's
            // type has no records.
            Assert.Equal("GetTopRecores,1," + list, Requests("GetTopRecores").Last());
        }
        // With no rows at all, the player's row also falls back to its empty form.
        Assert.Empty(Rows(menu));
        Assert.Equal("- Player -", Row(menu.playerScore));
        NoErrors();
    }

    /// <summary>
    /// Counts the logins already sent, so that on a reopen the wait is for a new login and not an
    /// earlier one.
    /// </summary>
    ClubMenu OpenClubMenu()
    {
        int logins = Requests("ClubLogin").Length;
        ClubMenu menu = Open<ClubMenu>("ClubMenu");
        Assert.True(RunReal(() => Requests("ClubLogin").Length > logins));
        // The short run lets the login's reply be applied to the panels.
        UnityHost.RunSeconds(0.2f);
        return menu;
    }

    [Fact]
    public void J48_AClubCreatedForGoldIsFoundBySearchAndShowsItsMembers()
    {
        Garage();
        ClubMenu menu = OpenClubMenu();
        // The first login carries user 1 and the name Player; a club id of NONE in the reply means
        // the player has no club yet.
        Assert.StartsWith("ClubLogin,1,Player,none,1,", Requests("ClubLogin")[0]);
        Assert.Equal("NONE", menu.myClubScript.clubData.clubId);

        // Create: the name filter drops what it does not allow, a logo is picked, 10 gold is spent.
        menu.btnClubItem_Click((int)ClubMenu.ClubItem.createClub);
        CreateClubPanel create = menu.createClubPanel.GetComponent<CreateClubPanel>();
        Assert.True(create.gameObject.activeSelf && !menu.searchClubPanel.activeSelf && menu.createClubItemBorder.activeSelf);
        // ValidateName keeps all of these characters.
        create.txtClubName.text = "a-b@c|d/e";
        create.ValidateName();
        Assert.Equal("a-b@c|d/e", create.txtClubName.text);
        // Ending the edit drops the comma, the separator that every request string here uses
        // between fields; the description's comma becomes a space instead.
        create.txtClubName.text = "Road,Kings";
        create.txtClubName_ChangeFinished();
        Assert.Equal("RoadKings", create.txtClubName.text);
        Assert.True(create.btnCreateClub.interactable);
        create.txtDescription.text = "Fast,friends";
        // Two level-up taps give the minimum level of 2 that the server stores.
        create.btnLevelUp_Click();
        create.btnLevelUp_Click();
        // The club is created as private, so the server stores it as not public.
        create.btnPrivate_Click();
        create.btnChangeLogo_Click();
        UnityHost.RunFrames(2);
        // Picture index 2 is the sprite named PROFILE PICS_3, which is sent as logo 3.
        create.ppm.GetComponent<HorizontalScrollSnap>().SetTarget(2);
        create.btnSubmitLogo_Click();
        Assert.Equal("PROFILE PICS_3", create.imgClubImg.sprite.name);
        create.btnCreateClub_Click();
        // Creating the club spends 10 gold from b12.
        Assert.Equal("10", Stored("b12"));
        // Read under the lock, because the server adds the club on its own thread.
        Assert.True(RunReal(() => { lock (server) return server.Clubs.Count == 1; }));
        GameServer.Club club = server.Clubs[0];
        Assert.Equal(("RoadKings", "Fast friends", 3, 2, false, 1), (club.Name, club.Description, club.LogoId, club.MinLevel, club.IsPublic, club.AdminId));
        // Without the gold, nothing is sent and the no-coins window shows.
        StaticValues.UpdateData("b12", "5");
        // With 5 gold, which is below the cost of 10, nothing is sent and the stored gold is left
        // as it was.
        create.btnCreateClub_Click();
        UnityHost.RunFrames(5);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<NoCoins>());
        Assert.Single(Requests("CreateClub"));
        Assert.Equal("5", Stored("b12"));
        // With no logo picked, the club is asked for with logo 0 (the server refuses a second club).
        StaticValues.UpdateData("b12", "10");
        // With an empty image name, the logo is sent as 0.
        create.clubImageName = "";
        create.btnCreateClub_Click();
        // The request is sent, but this admin already has a club, so the server refuses it.
        Assert.True(RunReal(() => Requests("CreateClub").Length == 2));
        Assert.StartsWith("CreateClub,1,RoadKings,Fast friends,0,2,False,", Requests("CreateClub")[1]);

        // Search finds it; its info lists the founder as admin.
        menu.btnClubItem_Click((int)ClubMenu.ClubItem.searchClub);
        SearchClubPanel search = menu.searchClubPanel.GetComponent<SearchClubPanel>();
        // The lower-case search text is enough to find RoadKings.
        search.txtClubName.text = "kings";
        search.txtClubName_ValueChange();
        Assert.True(search.btnSearchClub.interactable);
        search.btnSearchClub_Click();
        Assert.True(RunReal(() => search.boardController.boardItems.Count == 1));
        ClubDataItem row = search.boardController.boardItems[0].GetComponent<ClubDataItem>();
        // The row holds rank, name, private type, member count 1, minimum level 2 and club level
        // 1.
        Assert.Equal(new[] { "1", "RoadKings", "خصوصی", "1", "2", "1" },
            new[] { row.txtNumber.text, row.txtClubName.text, row.txtClubType.text, row.txtUserNumber.text, row.txtMinLevel.text, row.txtClubLevel.text });
        row.btnShowClubInfo_Click();
        // Asking for the club's info shows the info tab and the my-club panel, and hides the
        // search panel.
        Assert.True(menu.clubInfoItem.activeSelf && menu.myClubPanel.activeSelf && menu.clubInfoItemBorder.activeSelf && !menu.searchClubPanel.activeSelf);
        MyClubPanel info = menu.myClubScript;
        Assert.True(RunReal(() => info.boardController.boardItems.Count == 1));
        // The member count is shown against a capacity of 20; the logo sprite is the one picked at
        // creation.
        Assert.Equal(new[] { "1", "RoadKings", "خصوصی", "1/20", "2", "1", "PROFILE PICS_3" },
            new[] { info.txtClubId.text, info.txtClubName.text, info.txtClubType.text, info.txtUserNumber.text, info.txtMinLevel.text, info.txtClubLevel.text, info.imgClubLogo.sprite.name });
        ClubMemberItem member = info.boardController.boardItems[0].GetComponent<ClubMemberItem>();
        Assert.Equal(new[] { "1", "Player", "1", "مدیر" }, new[] { member.txtNumber.text, member.txtUserName.text, member.txtUserLevel.text, member.txtUserType.text });
        // The founder's row is in user mode; its admin controls stay hidden.
        Assert.True(member.userModeObject.activeSelf && !member.adminModeObject.activeSelf);

        // No match empties the list.
        menu.btnClubItem_Click((int)ClubMenu.ClubItem.searchClub);
        search.txtClubName.text = "zzz";
        search.btnSearchClub_Click();
        // A search text matching no club empties the board.
        Assert.True(RunReal(() => search.boardController.boardItems.Count == 0));

        // Back in the club menu later, the login brings the player's own club. The server holds it with logo 0, as a
        // create with no logo picked stores it; the club shows its data and members with an empty logo.
        lock (server) club.LogoId = 0;
        menu.btnBack_Click();
        Assert.True(UnityHost.RunUntil(() => !Loaded("ClubMenu"), 2));
        menu = OpenClubMenu();
        info = menu.myClubScript;
        // The reopen's login finds the player's own club and fills in its members.
        Assert.True(RunReal(() => info.boardController.boardItems.Count == 1));
        Assert.Equal(new[] { "RoadKings", "خصوصی", "1/20", "2" }, new[] { info.txtClubName.text, info.txtClubType.text, info.txtUserNumber.text, info.txtMinLevel.text });
        Assert.Null(info.imgClubLogo.sprite);
        // Asking for the info of the player's own club leaves the info tab hidden.
        menu.ShowClubInfo("1");
        Assert.False(menu.clubInfoItem.activeSelf);
        NoErrors();
    }

    [Fact]
    public void J49_TheProfileShowsTheStatsTheEditedNameAndPictureAndANewAccountIsNamed()
    {
        Garage();
        // b8 is added to the silver total; c4 is 3725 seconds, shown as 01:02:05; c7 is the
        // distance, shown with two decimals.
        foreach (var (key, value) in new[] { ("b8", "1200"), ("c1", "7"), ("c3", "15000"), ("c4", "3725"), ("c7", "12.5"), ("b3", "") }) StaticValues.UpdateData(key, value); // b3: no picture chosen
        // Reloads StaticValues from the database, so that silverCoinNo and the stats match the
        // values just written.
        StaticValues.LoadData();
        ProfileMenu menu = Open<ProfileMenu>("ProfileMenu");
        Assert.Equal(new[] { "Player", "P000001", "1", N(StaticValues.silverCoinNo + 1200), "7", N(15000), "01:02:05", 12.5f.ToString("F2") + " KM" },
            new[] { menu.txtUserName.text, menu.txtUserId.text, menu.txtTotalOwnedCar.text, menu.txtTotalSilverCoin.text, menu.txtTotalOWPlayNumber.text, menu.txtMaxOWScore.text, menu.txtTotalOWTime.text, menu.txtMaxOWDistance.text });

        // Edit: the default name is cleared, characters not allowed are dropped, a picture is picked.
        menu.btnEditProfile_Click();
        EditProfile edit = null;
        Assert.True(UnityHost.RunUntil(() => (edit = UnityEngine.Object.FindObjectOfType<EditProfile>()) != null, 1));
        UnityHost.RunFrames(2);
        // The default name is cleared when the window opens, so submit starts disabled.
        Assert.Equal("", edit.insertName.text);
        Assert.False(edit.submitBtn.interactable);
        edit.insertName.text = "Ali,Reza";
        edit.ppm.GetComponent<HorizontalScrollSnap>().SetTarget(2);
        // A frame lets the field's change drop the comma and the picture choice apply.
        UnityHost.RunFrames(1);
        Assert.Equal("AliReza", edit.insertName.text);
        Assert.True(edit.submitBtn.interactable);
        ProfilePictureItem picked = edit.ppm.GetComponentsInChildren<ProfilePictureItem>().Single(p => p.index == 2);
        // The picked picture is highlighted in yellow.
        Assert.Equal(Color.yellow, picked.GetComponent<Image>().color);
        Assert.Equal("PROFILE PICS_3", picked.image.name);
        edit.SubmitBtn_Clicked();
        // The name is saved under b1 and the picture's sprite name under b3.
        Assert.Equal(new[] { "AliReza", "PROFILE PICS_3" }, new[] { Stored("b1"), Stored("b3") });
        Assert.Equal("AliReza", menu.txtUserName.text);
        Assert.Equal("PROFILE PICS_3", menu.profilePicture.sprite.name);
        // After submit the window is destroyed, which Unity's null check reports.
        Assert.True(UnityHost.RunUntil(() => edit == null, 1));

        // A new account (its scene is not in the build's list; nothing in the game loads it): a name
        // with a letter is submitted, and buying the car goes on to the next scene.
        SceneManager.LoadScene("CreateAccountMenu", LoadSceneMode.Additive);
        UnityHost.RunSeconds(0.3f);
        CreateAccountMenu account = UnityEngine.Object.FindObjectOfType<CreateAccountMenu>();
        // Sequence 1 means the name step is showing.
        Assert.Equal(1, account.usernameContentAnimator.GetInteger("animationSequence"));
        // A name made only of digits leaves submit disabled; it needs a letter.
        account.insertName.text = "1234";
        UnityHost.RunFrames(1);
        Assert.False(account.submitBtn.interactable);
        account.insertName.text = "Sara-";
        // ValidateName keeps the hyphen.
        account.ValidateName();
        Assert.Equal("Sara-", account.insertName.text);
        account.insertName.text = "Sara";
        UnityHost.RunFrames(1);
        Assert.True(account.submitBtn.interactable);
        account.SumbitName();
        Assert.Equal("Sara", Stored("b1"));
        // Submitting moves the name step to sequence 2 and starts the avatar step at sequence 1.
        Assert.Equal((2, 1), (account.usernameContentAnimator.GetInteger("animationSequence"), account.chooseAvatarContentAnimator.GetInteger("animationSequence")));
        account.ChooseAvatarOk();
        account.AvatarSelected();
        account.BuyCarOk();
        // Buying the car loads CarScene and unloads the garage.
        Assert.True(UnityHost.RunUntil(() => Loaded("CarScene") && !Loaded("CarGarage"), 2));
        NoErrors();
    }
}
