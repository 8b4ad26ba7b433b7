// Stand-in for the game's server (not rebuilt): plain. It answers the POST field "data" that
// InternetManager, InternetTaskExecuter and CoinStore send (Security.Encrypt of "Cmd,f1,f2,...";
// CreateClub's is plain) in the reply formats their parsers read (encrypted; GetNotification's is
// plain). It keeps what it is sent (users, records, analytics, clubs) and answers from that; what
// an operator would put on it is public state the host sets: there is no notification ("NONE"),
// prize, SQL, pack, offer or paid purchase until the host sets one; the gift schedule has defaults
// (a gift every 24 hours from day 1 of 15, key base 1, coin bases 500 and 1000), and the boards
// show the top 10. Nothing else is canned.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace GameServer
{
    public class User
    {
        public int Id;
        public string StringId, DeviceId;
        /// <summary>From UpdateAnalytic and ClubLogin.</summary>
        public string Name = "";
        public int Level = 1, ClubId;
        /// <summary>The last UpdateAnalytic's fields ([0] the user id, [1] the name, ...).</summary>
        public string[] Analytics;
        /// <summary>Operator flag for GetAnalytic: the account is blocked (the kept analytics go back to the device).</summary>
        public bool Blocked;
        /// <summary>Bests as UpdateRecords sends them: endless one way, endless two way, time trial one way, time trial two way, near-miss combo, distance.</summary>
        public int[] Records = new int[6];
        /// <summary>The "today" bests sent on each server day, in the same order.</summary>
        public readonly SortedDictionary<DateTime, int[]> DayRecords = new SortedDictionary<DateTime, int[]>();
        /// <summary>Held for this user, each handed out once: a prize (GetPlayerPrizes) and SQL (GetQuery).</summary>
        public Prize Prize;
        public readonly List<string> Queries = new List<string>();
        public DateTime NextGift;
        public int DailyIndex;
        /// <summary>The gift of day DailyIndex was received: the day moves on when the next gift comes.</summary>
        public bool GiftTaken;
    }

    public class Prize
    {
        /// <summary>Silver coins, gold coins ("key" in the game's reply), keys ("primaryKey").</summary>
        public int Coin, Gold, Keys;
        public bool ShowOffer;
    }

    public class Pack
    {
        public string Id;
        public int Coin, Gold, Keys, Cost, Free;
        public float OffAmount = 1, OffCost = 1;
    }

    public class Club
    {
        public int Id, AdminId, LogoId, MinLevel, Level = 1;
        public string Name, Description;
        public bool IsPublic;
        public readonly List<int> Members = new List<int>();
    }

    /// <summary>
    /// One server: Start listens, Dispose stops. Requests are handled one at a time, under
    /// lock (server), so a host that changes the state while the game runs locks it too.
    /// </summary>
    public sealed class Server : IDisposable
    {
        public const string PortVariable = "GAME_SERVER_PORT";
        public const int DefaultPort = 5080;

        /// <summary>LeaderBoardMenu.RecordType names, mapped to the order of User.Records.</summary>
        static readonly string[] RecordTypes = { "endlessOneWay", "endlessTwoWay", "timeTrialOneWay", "timeTrialTwoWay", "maxOvertakeCombo", "maxDistance" };
        /// <summary>GetAnalytic's 23 fields taken from UpdateAnalytic's (-1: the Blocked flag).</summary>
        static readonly int[] AnalyticOrder = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 17, 18, 19, 20, 21, 22, -1, 15, 16 };

        public readonly List<User> Users = new List<User>();
        public readonly List<Club> Clubs = new List<Club>();
        /// <summary>Every request read, decrypted, in order.</summary>
        public readonly List<string> Requests = new List<string>();

        /// <summary>GetNotification's reply: "NONE" or "text,url,buttonText,force".</summary>
        public string Notification = "NONE";
        public readonly List<Pack> Packs = new List<Pack>();
        /// <summary>The store offer's end: GetPackInfos answers the seconds left.</summary>
        public DateTime OfferEnd;
        /// <summary>A user's gift comes at registration, then GiftIntervalSeconds after each one received.</summary>
        public int GiftIntervalSeconds = 24 * 3600, GiftKeyBase = 1, GiftCoinBase1 = 500, GiftCoinBase2 = 1000, GiftFirstDailyIndex = 1, GiftDailyMax = 15;
        public int TopCount = 10;
        /// <summary>Purchase validation answers unpaid unless the host marks the token, or the next validation, paid.</summary>
        public readonly HashSet<string> PaidTokens = new HashSet<string>();
        public bool PayNextPurchase;
        /// <summary>The server's time (gifts, the offer, the days of records); a host may set another.</summary>
        public Func<DateTime> Clock = () => DateTime.Now;

        readonly HttpListener listener;
        readonly Action<string> log;

        public int Port { get; }
        public string Url => "http://127.0.0.1:" + Port + "/";

        Server(HttpListener listener, int port, Action<string> log)
        {
            this.listener = listener;
            Port = port;
            this.log = log;
            new Thread(Serve) { IsBackground = true, Name = "GameServer" }.Start();
        }

        /// <summary>Listens on 127.0.0.1 at the port; 0 takes a free one.</summary>
        public static Server Start(int port, Action<string> log = null)
        {
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                HttpListener listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try
                {
                    listener.Start();
                    return new Server(listener, p, log);
                }
                catch (HttpListenerException) when (port == 0 && attempt < 5)
                {
                    listener.Close();
                }
            }
        }

        static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose() => listener.Close();

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try
                {
                    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    string data = HttpUtility.ParseQueryString(body)["data"];
                    byte[] reply = Encoding.UTF8.GetBytes(data == null ? "Game server stand-in" : Answer(data));
                    context.Response.ContentType = "text/plain; charset=utf-8";
                    context.Response.ContentLength64 = reply.Length;
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                }
                catch (Exception ex)
                {
                    log?.Invoke("error: " + ex.Message);
                    context.Response.Abort();
                }
            }
        }

        /// <summary>The reply text to one "data" field.</summary>
        string Answer(string data)
        {
            bool plainRequest = data.StartsWith("CreateClub,", StringComparison.Ordinal);
            string request = plainRequest ? data : data.Length >= 16 ? Security.Decrypt(data) : "";
            string[] f = request.Split(',');
            string reply;
            lock (this)
            {
                Requests.Add(request);
                reply = Handle(f[0], f);
            }
            log?.Invoke(request + "  ->  " + reply);
            return f[0] == "GetNotification" ? reply : Security.Encrypt(reply);
        }

        /// <summary>f[0] is the command, f[1..] its fields.</summary>
        string Handle(string command, string[] f)
        {
            User user = f.Length > 1 ? Users.Find(u => u.Id.ToString() == f[1]) : null;
            switch (command)
            {
                case "RegisterNewUser": return Register(f);
                case "GetNotification": return Notification;
                case "GetPackInfos": return PackInfos();
                case "SearchClub": return SearchClub(Field(f, 1));
                case "GetClubInfo": return ClubInfo(Field(f, 1));
                case "ValidateInAppPurchase": return Validate(Field(f, 2));
            }
            if (user == null)
                return command == "GetPlayerPrizes" ? "0,0,False,0" : command == "GetQuery" ? "NONE" : "FAIL";
            switch (command)
            {
                case "UpdateRecords": return UpdateRecords(user, f);
                case "GetAnalytic": return GetAnalytic(user);
                case "UpdateAnalytic": return UpdateAnalytic(user, f);
                case "GetPlayerPrizes": return TakePrize(user);
                case "GetQuery": return TakeQueries(user);
                case "GetTimeToNextGift": return TimeToNextGift(user);
                case "GiftRecieved": return GiftReceived(user);
                case "GetTopRecores": return TopRecords(user, Field(f, 2), Field(f, 3));
                case "ClubLogin": return ClubLogin(user, f);
                case "CreateClub": return CreateClub(user, f);
                default: return "FAIL";
            }
        }

        static string Field(string[] f, int i) => i < f.Length ? f[i] : "";

        static int Int(string[] f, int i) => int.TryParse(Field(f, i), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : 0;

        /// <summary>'*' and '#' separate rows in the board replies.</summary>
        static string Clean(string s) => s.Replace('*', ' ').Replace('#', ' ');

        string Register(string[] f)
        {
            // A device already registered gets its account back.
            User user = Users.Find(u => u.DeviceId == Field(f, 1));
            if (user == null)
            {
                user = new User { Id = Users.Count + 1, DeviceId = Field(f, 1), NextGift = Clock(), DailyIndex = GiftFirstDailyIndex };
                user.StringId = "P" + user.Id.ToString("D6");
                Users.Add(user);
            }
            return user.Id + "," + user.StringId;
        }

        string UpdateRecords(User user, string[] f)
        {
            for (int i = 0; i < 6; i++) user.Records[i] = Int(f, 2 + i);
            int[] today = new int[6];
            for (int i = 0; i < 6; i++) today[i] = Int(f, 8 + i);
            user.DayRecords[Clock().Date] = today;
            return "OK";
        }

        /// <summary>
        /// "OK" leaves the device's data as it is; the kept analytics go back only when the operator
        /// blocked the account (nothing kept yet: "OK").
        /// </summary>
        string GetAnalytic(User user)
        {
            if (!user.Blocked || user.Analytics == null || user.Analytics.Length < 23)
                return "OK";
            return string.Join(",", AnalyticOrder.Select(i => i < 0 ? user.Blocked.ToString() : user.Analytics[i]));
        }

        string UpdateAnalytic(User user, string[] f)
        {
            user.Analytics = f.Skip(1).ToArray();
            user.Name = Clean(Field(f, 2));
            user.Level = Int(f, 10);
            return "OK";
        }

        string TakePrize(User user)
        {
            Prize p = user.Prize ?? new Prize();
            user.Prize = null;
            return p.Coin + "," + p.Gold + "," + p.ShowOffer + "," + p.Keys;
        }

        string TakeQueries(User user)
        {
            if (user.Queries.Count == 0) return "NONE";
            string sql = string.Join("#", user.Queries);
            user.Queries.Clear();
            return sql;
        }

        string PackInfos()
        {
            int secondsLeft = Math.Max(0, (int)(OfferEnd - Clock()).TotalSeconds);
            return secondsLeft + string.Concat(Packs.Select(p => "*" + string.Join(",", p.Id, p.Coin, p.Gold, p.Keys, p.Cost,
                p.OffAmount.ToString(CultureInfo.InvariantCulture), p.OffCost.ToString(CultureInfo.InvariantCulture), p.Free)));
        }

        /// <summary>
        /// The day stays the day of the last gift until the next one comes: the game reads today's
        /// prize again at the end of the daily race, after the claim has fetched the time anew.
        /// </summary>
        void NextGiftDay(User user)
        {
            if (user.GiftTaken && Clock() >= user.NextGift)
            {
                user.DailyIndex++;
                user.GiftTaken = false;
            }
        }

        string TimeToNextGift(User user)
        {
            NextGiftDay(user);
            int seconds = Math.Max(0, (int)Math.Ceiling((user.NextGift - Clock()).TotalSeconds));
            return string.Join(",", seconds, GiftKeyBase, GiftCoinBase1, GiftCoinBase2, user.DailyIndex, GiftDailyMax);
        }

        string GiftReceived(User user)
        {
            NextGiftDay(user);
            user.NextGift = Clock().AddSeconds(GiftIntervalSeconds);
            user.GiftTaken = true;
            return "OK";
        }

        /// <summary>
        /// Rows "rank,name,record", best first, then '#' and the player's row. The game sends its
        /// all-time bests and its bests of the day, so "totally" ranks the all-time bests, "daily"
        /// the bests sent today, "weekly"/"monthly" the best of the days sent in the last 7/30 days.
        /// </summary>
        string TopRecords(User player, string type, string period)
        {
            int t = Array.IndexOf(RecordTypes, type);
            int days = period == "daily" ? 1 : period == "weekly" ? 7 : period == "monthly" ? 30 : 0;
            if (t < 0 || days == 0 && period != "totally") return "FAIL";
            DateTime from = Clock().Date.AddDays(1 - days);
            Func<User, int> record = u => days == 0 ? u.Records[t]
                : u.DayRecords.Where(d => d.Key >= from).Select(d => d.Value[t]).DefaultIfEmpty(0).Max();
            var ranked = Users.Select(u => new { u, value = record(u) }).Where(r => r.value > 0)
                .OrderByDescending(r => r.value).ThenBy(r => r.u.Id).ToList();
            if (ranked.Count == 0) return "NONE";
            int rank = ranked.FindIndex(r => r.u == player);
            string playerRow = rank < 0 ? "-," + Name(player) + ",-" : (rank + 1) + "," + Name(player) + "," + ranked[rank].value;
            return string.Join("*", ranked.Take(TopCount).Select((r, i) => (i + 1) + "," + Name(r.u) + "," + r.value)) + "#" + playerRow;
        }

        static string Name(User user) => user.Name.Length > 0 ? user.Name : user.StringId;

        string SearchClub(string name)
        {
            List<Club> found = Clubs.Where(c => c.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            if (found.Count == 0) return "NONE";
            return string.Join("*", found.Select(c => string.Join(",", c.Id, c.Name, c.IsPublic, c.Members.Count, c.MinLevel, c.Level)));
        }

        /// <summary>Answers the user's club id, or "NONE".</summary>
        string ClubLogin(User user, string[] f)
        {
            user.Name = Clean(Field(f, 2));
            user.Level = Int(f, 5);
            return user.ClubId != 0 ? user.ClubId.ToString() : "NONE";
        }

        /// <summary>The user founds the club and is its admin and first member; answers the club's id.</summary>
        string CreateClub(User user, string[] f)
        {
            if (user.ClubId != 0) return "FAIL";
            Club club = new Club { Id = Clubs.Count + 1, AdminId = user.Id, Name = Clean(Field(f, 2)), Description = Clean(Field(f, 3)),
                LogoId = Int(f, 4), MinLevel = Int(f, 5), IsPublic = bool.TryParse(Field(f, 6), out bool isPublic) && isPublic };
            club.Members.Add(user.Id);
            Clubs.Add(club);
            user.ClubId = club.Id;
            return club.Id.ToString();
        }

        string ClubInfo(string clubId)
        {
            Club c = Clubs.Find(x => x.Id.ToString() == clubId);
            if (c == null) return "NOMATCHFOUND";
            return string.Join(",", c.Id, c.AdminId, c.Name, c.Description, c.LogoId, c.MinLevel, c.Level, c.IsPublic, c.Members.Count)
                + "#" + string.Join("*", c.Members.Select(id => Users.Find(u => u.Id == id)).Select(u => u.Id + "," + Name(u) + "," + u.Level));
        }

        string Validate(string purchaseToken)
        {
            bool paid = PaidTokens.Contains(purchaseToken) || PayNextPurchase;
            PayNextPurchase = false;
            return paid ? "PURCHASED" : "NOTPURCHASED";
        }
    }
}
