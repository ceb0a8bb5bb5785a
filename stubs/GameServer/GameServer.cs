// Stand-in for the game's HTTP server (the real one can't be had). It answers every action that
// HttpSender posts (a form to <BaseUrl><action>) in the JSON form HttpHandler reads, and keeps the
// accounts, characters, their save chunks, coin and diamond balances and the rank table in one
// file of the folder it is given (written after each action, read back at start); without a
// folder, in memory only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;

namespace GameServerStub
{
    /// <summary>
    /// Listens on http://127.0.0.1:port/. Every answer is HTTP 200 with {"code":200,...} on
    /// success or {"code":other,"msg":"..."} on a refusal; an unknown action is HTTP 404.
    /// </summary>
    public sealed class GameServer : IDisposable
    {
        /// <summary>
        /// A new character's balances: the values the game gives a new role in
        /// CreatePlayerRoleFrame.InitPlayerDynamicData (cash = 1000.0, mana = 0). The createChar
        /// reply overwrites the local ones with these, so the two must agree.
        /// </summary>
        public const int StartingCoin = 1000;
        public const int StartingDiamond = 0;

        /// <summary>
        /// addMoney/addDiamond with this wayId spend the count: DataSysUser.TryUseMoney and
        /// TryUseMana post the positive cost with wayId 213. Every other wayId (GameConfig.ManaWay
        /// 212-217, GameConfig.CoinWay 312-318) grants it. GameConfig.ManaWay.mw_adv is 213 too, but
        /// nothing sends it.
        /// </summary>
        public const int SpendWayId = 213;

        /// <summary>
        /// Coins that diamond2Money gives for one diamond. The request carries only the diamond
        /// count and the server decides the coins, so the bank's rows (GameDesignHolder.mana2Item of
        /// category 1, mana -> coins) use this rate.
        /// </summary>
        public const int CoinsPerDiamond = 100;

        /// <summary>The file in the server's folder.</summary>
        public const string FileName = "gameserver.json";

        /// <summary>Slots per account, numbered 1 to 3 as SaveSlotItem and SaveLoadMgr.slotName1..3 number them.</summary>
        public const int SlotCount = 3;

        /// <summary>The guest channel: its platformUid is the device id, which is also the guestCode.</summary>
        public const string GuestChannel = "1";

        public const int CodeOk = 200;
        public const int CodeBadRequest = 400;
        public const int CodeNoSession = 401;
        /// <summary>A spend past the balance, and closing an order that was never paid.</summary>
        public const int CodeNotEnough = 402;
        /// <summary>An empty slot, an unknown order, or no character selected.</summary>
        public const int CodeNotFound = 404;
        /// <summary>createChar on a used slot without force.</summary>
        public const int CodeSlotTaken = 409;

        /// <summary>The version getVersion answers; the client's Application.version is "1.0.0".</summary>
        public const string Version = "1.0.0";

        /// <summary>"http://127.0.0.1:port/", ending in a slash: HttpSender appends the action name.</summary>
        public string BaseUrl;

        public class Account
        {
            public Character[] slots = new Character[SlotCount + 1];
            /// <summary>The character that the currency and rank actions apply to: set by createChar and selectChar.</summary>
            [JsonIgnore]
            public Character current;
        }

        public class Character
        {
            public string charId;
            public int charIndex;
            public string charName;
            public long coin;
            public long diamond;
            /// <summary>The cloud save, null until updateChar.</summary>
            public string chunk;
        }

        public class RankEntry
        {
            public long income;
            public string chunk;
        }

        /// <summary>What the file keeps.</summary>
        class Saved
        {
            public Dictionary<string, Account> accounts;
            public Dictionary<string, RankEntry> ranks;
            public int nextCharId;
        }

        class Refusal : Exception
        {
            public int code;

            public Refusal(int code, string msg) : base(msg)
            {
                this.code = code;
            }
        }

        readonly object gate = new object();
        // Accounts by channel + "/" + platformUid; a bound guest account is found under both keys.
        Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        readonly Dictionary<string, Account> sessions = new Dictionary<string, Account>();
        // The latest record each character uploaded, by charId.
        Dictionary<string, RankEntry> ranks = new Dictionary<string, RankEntry>();
        // Open orders by orderId; none is ever paid.
        readonly Dictionary<string, Account> orders = new Dictionary<string, Account>();
        int nextCharId;
        int nextOrderId;

        // The saved file, or null.
        string file;
        HttpListener listener;
        Thread thread;

        static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        // A guest account bound to a third-party login stays one account under both keys.
        static readonly JsonSerializerOptions fileOptions = new JsonSerializerOptions { IncludeFields = true, ReferenceHandler = ReferenceHandler.Preserve };

        /// <summary>A loopback port where nothing listens now.</summary>
        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Starts serving on 127.0.0.1; port 0 takes a free port. With a folder, what its file holds
        /// is read back, and the file is written after each action.
        /// </summary>
        public static GameServer Start(int port = 0, string folder = null)
        {
            GameServer server = new GameServer();
            if (folder != null)
            {
                Directory.CreateDirectory(folder);
                server.file = Path.Combine(folder, FileName);
                if (File.Exists(server.file))
                {
                    Saved saved = JsonSerializer.Deserialize<Saved>(File.ReadAllText(server.file), fileOptions);
                    server.accounts = saved.accounts;
                    server.ranks = saved.ranks;
                    server.nextCharId = saved.nextCharId;
                }
            }
            server.BaseUrl = "http://127.0.0.1:" + (port == 0 ? FreePort() : port) + "/";
            server.listener = new HttpListener();
            server.listener.Prefixes.Add(server.BaseUrl);
            server.listener.Start();
            server.thread = new Thread(server.Serve);
            server.thread.IsBackground = true;
            server.thread.Name = "GameServer";
            server.thread.Start();
            return server;
        }

        /// <summary>Forgets every account, session, character, rank record and order.</summary>
        public void Reset()
        {
            lock (gate)
            {
                accounts.Clear();
                sessions.Clear();
                ranks.Clear();
                orders.Clear();
                nextCharId = 0;
                nextOrderId = 0;
            }
        }

        public void Dispose()
        {
            if (listener != null)
            {
                listener.Close();
                listener = null;
                thread.Join(1000);
            }
        }

        void Serve()
        {
            HttpListener l = listener;
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = l.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }
                Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            string action = context.Request.Url.AbsolutePath.Trim('/');
            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            Dictionary<string, string> form = ParseForm(body);

            int status = 200;
            Dictionary<string, object> reply;
            lock (gate)
            {
                try
                {
                    reply = Handle(action, form);
                    if (file != null)
                    {
                        Saved saved = new Saved();
                        saved.accounts = accounts;
                        saved.ranks = ranks;
                        saved.nextCharId = nextCharId;
                        File.WriteAllText(file, JsonSerializer.Serialize(saved, fileOptions));
                    }
                }
                catch (Refusal r)
                {
                    reply = Failure(r.code, r.Message);
                }
            }
            if (reply == null)
            {
                status = 404;
                reply = Failure(404, "unknown action: " + action);
            }

            byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(reply, jsonOptions));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            try
            {
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (HttpListenerException)
            {
                // The client went away; nothing is waiting for this answer.
            }
        }

        /// <summary>application/x-www-form-urlencoded, as WWWForm sends it.</summary>
        static Dictionary<string, string> ParseForm(string body)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                form[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
            }
            return form;
        }

        /// <summary>One action; null when the action is unknown.</summary>
        Dictionary<string, object> Handle(string action, Dictionary<string, string> form)
        {
            if (action == "tryLogin")
            {
                return TryLogin(form);
            }
            if (action == "cooksubmit")
            {
                // The survey (QueryWrapper.Upload) posts its answers without a session; nothing reads them back.
                return Success();
            }

            Account account;
            switch (action)
            {
                case "getAllChars":
                case "getCharBin":
                case "updateChar":
                case "createChar":
                case "deleteChar":
                case "selectChar":
                case "getVersion":
                case "getUnixTime":
                case "uploadPlayerLog":
                case "newRankData":
                case "getRank":
                case "orderOpen":
                case "orderClose":
                case "useDiamond":
                case "addDiamond":
                case "useMoney":
                case "addMoney":
                case "diamond2Money":
                case "useMoneyAndDiamond":
                case "migrate":
                    string sessionId;
                    if (!form.TryGetValue("sessionId", out sessionId) || !sessions.TryGetValue(sessionId, out account))
                    {
                        throw new Refusal(CodeNoSession, "not logged in");
                    }
                    break;
                default:
                    return null;
            }

            Dictionary<string, object> reply = Success();
            Character ch;
            switch (action)
            {
                case "getAllChars":
                    List<object> chars = new List<object>();
                    for (int i = 1; i <= SlotCount; i++)
                    {
                        ch = account.slots[i];
                        if (ch == null)
                        {
                            continue;
                        }
                        Dictionary<string, object> item = new Dictionary<string, object>();
                        item["charIndex"] = ch.charIndex;
                        item["charName"] = ch.charName;
                        item["charId"] = ch.charId;
                        item["hasBin"] = ch.chunk != null ? 1 : 0;
                        item["coinData"] = CoinData(ch);
                        chars.Add(item);
                    }
                    reply["chars"] = chars;
                    break;

                case "getCharBin":
                    ch = Slot(account, form);
                    if (ch.chunk == null)
                    {
                        throw new Refusal(CodeNotFound, "no cloud save in slot " + ch.charIndex);
                    }
                    reply["charIndex"] = ch.charIndex;
                    reply["chunk"] = ch.chunk;
                    break;

                case "updateChar":
                    ch = Slot(account, form);
                    ch.chunk = Text(form, "chunk");
                    reply["charIndex"] = ch.charIndex;
                    break;

                case "createChar":
                    ch = CreateChar(account, form);
                    reply["charIndex"] = ch.charIndex;
                    reply["charId"] = ch.charId;
                    reply["coinData"] = CoinData(ch);
                    break;

                case "deleteChar":
                    ch = Slot(account, form);
                    Remove(account, ch);
                    reply["charIndex"] = ch.charIndex;
                    break;

                case "selectChar":
                    ch = Slot(account, form);
                    account.current = ch;
                    reply["charIndex"] = ch.charIndex;
                    break;

                case "getVersion":
                    reply["version"] = Version;
                    break;

                case "getUnixTime":
                    reply["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                    break;

                case "uploadPlayerLog":
                    // Nothing reads a player's log back.
                    break;

                case "newRankData":
                    ch = Current(account);
                    RankEntry entry = new RankEntry();
                    entry.income = Number(form, "income");
                    entry.chunk = Text(form, "chunk");
                    ranks[ch.charId] = entry;
                    break;

                case "getRank":
                    List<RankEntry> sorted = new List<RankEntry>(ranks.Values);
                    // Highest income first; List.Sort is not stable, so equal incomes keep no order.
                    sorted.Sort(delegate(RankEntry a, RankEntry b) { return b.income.CompareTo(a.income); });
                    List<object> rankData = new List<object>();
                    foreach (RankEntry r in sorted)
                    {
                        Dictionary<string, object> item = new Dictionary<string, object>();
                        item["income"] = r.income;
                        item["chunk"] = r.chunk;
                        rankData.Add(item);
                    }
                    reply["rankData"] = rankData;
                    break;

                case "orderOpen":
                    Text(form, "productId");
                    nextOrderId++;
                    string orderId = "order" + nextOrderId;
                    orders[orderId] = account;
                    reply["orderId"] = orderId;
                    break;

                case "orderClose":
                    Account owner;
                    if (!orders.TryGetValue(Text(form, "orderId"), out owner) || owner != account)
                    {
                        throw new Refusal(CodeNotFound, "no such order");
                    }
                    // The store answers unpaid, so no order is ever paid and no diamond is credited.
                    throw new Refusal(CodeNotEnough, "order not paid");

                case "useDiamond":
                    ch = Change(account, 0, -Number(form, "count"));
                    reply["coinData"] = CoinData(ch);
                    break;

                case "addDiamond":
                    ch = Change(account, 0, Grant(form));
                    reply["coinData"] = CoinData(ch);
                    break;

                case "useMoney":
                    ch = Change(account, -Number(form, "count"), 0);
                    reply["coinData"] = CoinData(ch);
                    break;

                case "addMoney":
                    ch = Change(account, Grant(form), 0);
                    reply["coinData"] = CoinData(ch);
                    break;

                case "diamond2Money":
                    long diamonds = Number(form, "diamondCount");
                    ch = Change(account, diamonds * CoinsPerDiamond, -diamonds);
                    reply["coinData"] = CoinData(ch);
                    break;

                case "useMoneyAndDiamond":
                    ch = Change(account, -Number(form, "money"), -Number(form, "diamond"));
                    reply["coinData"] = CoinData(ch);
                    break;

                case "migrate":
                    // The client's totals replace the server's (DataSysUser.bShouldMigrate).
                    ch = Current(account);
                    ch.coin = Number(form, "coin");
                    ch.diamond = Number(form, "diamond");
                    reply["coinData"] = CoinData(ch);
                    break;
            }
            return reply;
        }

        Dictionary<string, object> TryLogin(Dictionary<string, string> form)
        {
            string channel = Text(form, "channel");
            string platformUid;
            form.TryGetValue("platformUid", out platformUid);
            if (string.IsNullOrEmpty(platformUid))
            {
                throw new Refusal(CodeBadRequest, "no platformUid for channel " + channel);
            }

            string key = channel + "/" + platformUid;
            Account account;
            if (!accounts.TryGetValue(key, out account))
            {
                // A third-party login that names a guest account (guestCode = the device id) takes
                // that account over; otherwise the first login makes a new account.
                string guestCode;
                if (!form.TryGetValue("guestCode", out guestCode) || !accounts.TryGetValue(GuestChannel + "/" + guestCode, out account))
                {
                    account = new Account();
                }
                accounts[key] = account;
            }

            string sessionId = Guid.NewGuid().ToString("N");
            sessions[sessionId] = account;
            Dictionary<string, object> reply = Success();
            reply["sessionId"] = sessionId;
            return reply;
        }

        Character CreateChar(Account account, Dictionary<string, string> form)
        {
            int index = SlotIndex(form);
            string name = Text(form, "charName");
            string force;
            form.TryGetValue("force", out force);
            Character old = account.slots[index];
            if (old != null)
            {
                if (force != "1")
                {
                    throw new Refusal(CodeSlotTaken, "slot " + index + " is taken");
                }
                Remove(account, old);
            }

            nextCharId++;
            Character ch = new Character();
            ch.charId = nextCharId.ToString();
            ch.charIndex = index;
            ch.charName = name;
            ch.coin = StartingCoin;
            ch.diamond = StartingDiamond;
            account.slots[index] = ch;
            account.current = ch;
            return ch;
        }

        void Remove(Account account, Character ch)
        {
            account.slots[ch.charIndex] = null;
            if (account.current == ch)
            {
                account.current = null;
            }
            ranks.Remove(ch.charId);
        }

        /// <summary>The count of addMoney/addDiamond as a change of the balance.</summary>
        static long Grant(Dictionary<string, string> form)
        {
            long count = Number(form, "count");
            return Number(form, "wayId") == SpendWayId ? -count : count;
        }

        /// <summary>Changes both balances of the current character, or neither if one would go below zero.</summary>
        Character Change(Account account, long coinDelta, long diamondDelta)
        {
            Character ch = Current(account);
            if (ch.coin + coinDelta < 0)
            {
                throw new Refusal(CodeNotEnough, "not enough coin: " + ch.coin + " < " + (-coinDelta));
            }
            if (ch.diamond + diamondDelta < 0)
            {
                throw new Refusal(CodeNotEnough, "not enough diamond: " + ch.diamond + " < " + (-diamondDelta));
            }
            ch.coin += coinDelta;
            ch.diamond += diamondDelta;
            return ch;
        }

        static Character Current(Account account)
        {
            if (account.current == null)
            {
                throw new Refusal(CodeNotFound, "no character selected");
            }
            return account.current;
        }

        static Character Slot(Account account, Dictionary<string, string> form)
        {
            int index = SlotIndex(form);
            Character ch = account.slots[index];
            if (ch == null)
            {
                throw new Refusal(CodeNotFound, "slot " + index + " is empty");
            }
            return ch;
        }

        static int SlotIndex(Dictionary<string, string> form)
        {
            long index = Number(form, "charIndex");
            if (index < 1 || index > SlotCount)
            {
                throw new Refusal(CodeBadRequest, "charIndex must be 1 to " + SlotCount);
            }
            return (int)index;
        }

        static string Text(Dictionary<string, string> form, string name)
        {
            string value;
            if (!form.TryGetValue(name, out value))
            {
                throw new Refusal(CodeBadRequest, "missing " + name);
            }
            return value;
        }

        static long Number(Dictionary<string, string> form, string name)
        {
            long value;
            if (!long.TryParse(Text(form, name), out value))
            {
                throw new Refusal(CodeBadRequest, name + " is not a number");
            }
            return value;
        }

        static Dictionary<string, object> CoinData(Character ch)
        {
            Dictionary<string, object> coinData = new Dictionary<string, object>();
            coinData["c"] = ch.coin;
            coinData["d"] = ch.diamond;
            return coinData;
        }

        static Dictionary<string, object> Success()
        {
            Dictionary<string, object> reply = new Dictionary<string, object>();
            reply["code"] = CodeOk;
            return reply;
        }

        static Dictionary<string, object> Failure(int code, string msg)
        {
            Dictionary<string, object> reply = new Dictionary<string, object>();
            reply["code"] = code;
            reply["msg"] = msg;
            return reply;
        }
    }
}
