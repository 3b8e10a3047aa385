// Stand-in for the game's server: answers the endpoints of ENDPOINTS.md on 127.0.0.1 in the game's wire format, over an in-memory Store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class GameServerHost : IDisposable
    {
        public const int DefaultPort = 5080;
        public readonly Store Store;
        public Func<DateTime> Clock = () => DateTime.Now;   // the server's clock: /values/0 and every stamp it writes
        public Random Random = new Random();                 // picks drawn cards
        public string Version = Utils.GetClientVersion();    // answered on /SystemSettings/0
        public string ResourcesDir = FindResources();        // where character.* is read from
        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port; } }

        HttpListener listener;
        Thread thread;
        CharacterContainer characters;
        PurchaseTable products;
        TaskContainer tasks;
        readonly Dictionary<string, Func<Req, Reply>> routes;

        public GameServerHost(int port = 0, string seedFile = null)
        {
            Port = port != 0 ? port : FreePort();
            Store = seedFile == null ? new Store() : Store.FromJson(File.ReadAllText(seedFile));
            FillSeedCards();
            routes = Routes();
        }

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        public void Dispose()
        {
            if (listener == null) return;
            try { listener.Close(); } catch (Exception) { }
            listener = null;
            thread?.Join(2000);
        }

        DateTime Now { get { return Clock(); } }

        static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        // Same search as the Unity stand-in's Resources: env UNITY_RESOURCES, <app>/Resources, else src/Resources above the working directory.
        public static string FindResources()
        {
            string dir = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
            if (!string.IsNullOrEmpty(dir) && Directory.Exists(dir)) return dir;
            dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); !Directory.Exists(dir) && d != null; d = d.Parent)
                dir = Path.Combine(d.FullName, "src", "Resources");
            return Directory.Exists(dir) ? dir : null;
        }

        // A table of ResourcesDir read once as the game reads it (Utils.LoadEncryptTable, then the table's own loader); null while absent.
        T Table<T>(ref T table, string name, Func<string, T> load) where T : class
        {
            if (table != null || ResourcesDir == null || !Directory.Exists(ResourcesDir)) return table;
            string file = Directory.GetFiles(ResourcesDir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta"));
            if (file != null) table = load(Utils.FastDecryptString(File.ReadAllBytes(file)));
            return table;
        }

        // The game's character table as GameManager.LoadData reads it (CharacterContainer.LoadFromText).
        public CharacterContainer Characters { get { return Table(ref characters, "character", CharacterContainer.LoadFromText); } }

        // The game's purchase table, read as PurchaseTable.LoadTable reads it.
        public PurchaseTable Products { get { return Table(ref products, "purchase_table", t => { PurchaseTable p = new PurchaseTable(); p.LoadFromText(t); return p; }); } }

        // The game's task table as GameManager.LoadData reads it (TaskContainer.LoadFromText).
        public TaskContainer Tasks { get { return Table(ref tasks, "task", TaskContainer.LoadFromText); } }

        // A seeded card that names only CharacterId (and Level) takes the rest from the character table.
        void FillSeedCards()
        {
            for (int i = 0; i < Store.Cards.Count; i++)
            {
                TeamCharacter c = Store.Cards[i];
                if (!string.IsNullOrEmpty(c.Name) || c.CharacterId == 0 || Characters == null) continue;
                Character ch = Characters.GetCharacter(c.CharacterId, Math.Max(1, c.Level));
                if (ch != null)
                    Store.Cards[i] = new TeamCharacter(ch) { Id = c.Id, PlayerId = c.PlayerId, ObtainDate = c.ObtainDate, Exp = c.Exp, Status = c.Status, TeamPos = c.TeamPos, TeamIndex = c.TeamIndex, TeamOrder = c.TeamOrder };
            }
        }

        // ---- HTTP ----
        class Req
        {
            public string Verb, Path;
            public string[] Segs;
            public Dictionary<string, string> Query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public byte[] Body;
            public T Read<T>() { return Utils.FastDecryptJsonObject<T>(Body); }
            public bool Has(string k) { return Query.ContainsKey(k); }
            public string Str(string k) { return Query.TryGetValue(k, out string v) ? v : null; }
            public int Int(string k) { return int.TryParse(Str(k), out int i) ? i : 0; }
        }

        class Reply
        {
            public int Status = 200;
            public string Type = "text/plain";
            public byte[] Body = new byte[0];
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }
                Reply reply;
                try { reply = Dispatch(ctx.Request); }
                catch (Exception e) { reply = Fail(500, e.GetType().Name + ": " + e.Message); }
                try
                {
                    ctx.Response.StatusCode = reply.Status;
                    ctx.Response.ContentType = reply.Type;
                    ctx.Response.ContentLength64 = reply.Body.Length;
                    ctx.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                    ctx.Response.Close();
                }
                catch (Exception) { }
            }
        }

        Reply Dispatch(HttpListenerRequest rq)
        {
            Req r = new Req { Verb = rq.Headers["X-HTTP-Method-Override"] ?? rq.HttpMethod };
            string path = rq.Url.AbsolutePath.Trim('/');
            r.Segs = path.Split('/');
            r.Path = r.Segs[0];
            foreach (string kv in rq.Url.Query.TrimStart('?').Split('&'))
            {
                int eq = kv.IndexOf('=');
                if (eq > 0) r.Query[Uri.UnescapeDataString(kv.Substring(0, eq).TrimStart('?'))] = Uri.UnescapeDataString(kv.Substring(eq + 1));
            }
            using (MemoryStream ms = new MemoryStream()) { rq.InputStream.CopyTo(ms); r.Body = ms.ToArray(); }
            if (!routes.TryGetValue(r.Verb + " " + r.Path, out Func<Req, Reply> handler) &&
                !(r.Verb == "PUT" && routes.TryGetValue("POST " + r.Path, out handler)))
                return Fail(404, "no endpoint " + r.Verb + " /" + path);
            lock (Store) return handler(r);
        }

        // Encrypted reply (Utils.FastEncryptJsonObject); null is the JSON null under an empty type name.
        static Reply Enc(object o)
        {
            if (o != null) return new Reply { Body = Utils.FastEncryptJsonObject(o) };
            byte[] packet = new byte[128 + 4];
            Encoding.UTF8.GetBytes("null").CopyTo(packet, 128);
            return new Reply { Body = Utils.FastEncrypt(packet) };
        }

        static Reply Plain(object o) { return new Reply { Type = "application/json", Body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(o)) }; }
        static Reply Err(MNEErrorCode code) { return Plain(new { Error = code.ToString(), Code = (int)code }); }
        static Reply Fail(int status, string text) { return new Reply { Status = status, Body = Encoding.UTF8.GetBytes(text) }; }
        static Reply Empty() { return new Reply(); }

        // ---- routing table: "VERB FirstPathSegment" (case-insensitive) → handler ----
        Dictionary<string, Func<Req, Reply>> Routes()
        {
            return new Dictionary<string, Func<Req, Reply>>(StringComparer.OrdinalIgnoreCase)
            {
                ["GET SystemSettings"] = r => Plain(new { Id = 0, Version = Version }),
                ["GET values"] = r => Enc(Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)),
                ["GET player"] = GetPlayer,
                ["POST player"] = SavePlayer,
                ["GET WordMemory"] = r => { WordMemoryTable m = Store.WordMemories.FindLast(x => x.PlayerId == r.Int("playerid")); return m == null ? Empty() : Enc(m); },
                ["POST UnknownFriend"] = UnknownFriends,
                ["GET QuestProgress"] = r => Enc(Store.Quests.FindAll(q => q.PlayerId == r.Int("playerid")).ToArray()),
                ["POST QuestProgress"] = r => Enc(UpsertQuest(r.Read<QuestProgress>())),
                ["GET TeamCharacter"] = r => r.Str("action") == "draw" ? Draw(r) : Enc(Store.CardsOf(r.Int("playerid")).ToArray()),
                ["POST TeamCharacter"] = SaveCard,
                ["GET Friend"] = r => Enc(Store.Friends.FindAll(f => f.PlayerId == r.Int("playerid")).Select(FillFriend).ToArray()),
                ["POST Friend"] = r => r.Has("playerid") ? DeleteFriend(r) : SaveFriend(r),
                ["POST LoadFriendsLoveMe"] = FriendsLoveMe,
                ["GET Task"] = r => Enc(Store.Tasks.FindAll(t => t.PlayerId == r.Int("playerid")).ToArray()),
                ["POST CheckReward"] = CheckReward,
                ["POST TaskReward"] = TaskReward,
                ["GET GameSurvey"] = r => Enc(Store.Surveys.FindAll(s => s.PlayerId == r.Int("playerid")).ToArray()),
                ["POST GameSurvey"] = SaveSurvey,
                ["POST BookConsume"] = BookConsume,
                ["GET WordTable"] = LoadWordTable,
                ["POST WordTable"] = SaveWordTable,
                ["POST Shopping"] = Shopping,
                ["GET BattleScene"] = r => Enc(PlayerOut(Store.FindPlayer(r.Int("id")))),
                ["POST BattleScene"] = BattleScene,
                ["POST BattleEndResult"] = BattleResult,
                ["POST ChangeTeam"] = ChangeTeam,
                ["POST SellCard"] = r => { SellCardNetMsg m = r.Read<SellCardNetMsg>(); AddCoins(m.PlayerId, DeleteCards(m.Cards, c => c.PriceOnSell())); return Enc(m); },
                ["POST LevelUp"] = r => { LevelUpNetMsg m = r.Read<LevelUpNetMsg>(); AddCoins(m.PlayerId, -DeleteCards(m.MaterialCardList, c => c.GetFeedPoint())); if (m.TargetCard != null) Store.AddCard(m.TargetCard); return Enc(m); },
                ["POST Evolution"] = Evolution,
                ["POST ChangeNickName"] = ChangeNickName,
                ["POST ChangeSchedule"] = ChangeSchedule,
                ["POST GuildLoad"] = GuildLoad,
                ["GET GuildLoad"] = r => Enc(Store.BossKills.FindAll(k => k.BossType == r.Int("bosstype")).ToArray()),
                ["POST GuildCreate"] = GuildCreate,
                ["POST GuildRecommend"] = r => { GuildRecommendNetMsg m = r.Read<GuildRecommendNetMsg>(); m.GuildList = new List<GuildModel>(Store.Guilds); return Enc(m); },
                ["POST GuildRank"] = r => { GuildRankNetMsg m = r.Read<GuildRankNetMsg>(); m.GuildList = new List<GuildModel>(Store.Guilds); return Enc(m); },
                ["POST GuildSearch"] = r => { GuildSearchNetMsg m = r.Read<GuildSearchNetMsg>(); m.TargetGuild = Store.FindGuild(m.GuildId); return m.TargetGuild == null ? Err(MNEErrorCode.GuildDontExist) : Enc(m); },
                ["POST GuildJoin"] = GuildJoin,
                ["POST GuildNotice"] = GuildNotice,
                ["POST GuildKickOut"] = GuildKickOut,
                ["POST GuildPromote"] = GuildPromote,
                ["POST GuildChangeName"] = GuildChangeName,
                ["POST GuildQuit"] = GuildQuit,
                ["GET GuildMember"] = r => r.Has("donatetype") ? Donate(r) : DonateRank(r),
                ["GET GuildDefenseBossRank"] = r => Enc(Store.DefenseRanks.FindAll(x => x.GuildModelId == r.Int("modelid") && x.BossLevel == r.Int("bosslevel")).OrderByDescending(x => x.Damage).ToArray()),
                ["GET GuildAttackBossRank"] = r => Enc(Store.AttackRanks.FindAll(x => x.GuildModelId == r.Int("modelid") && x.BossLevel == r.Int("bosslevel")).OrderByDescending(x => x.Damage).ToArray()),
                ["POST GuildOpenBoss"] = OpenBoss,
                ["GET GuildOpenBoss"] = r => { GuildModel g = Store.FindGuild(r.Int("modelid")); if (g != null) OpenGuildBoss(g, r.Int("bosstype")); return Enc(g); },
                ["POST GuildReward"] = GuildReward,
                ["GET LoadGuildTask"] = r => Enc(Store.GuildTasks.FindAll(t => t.PlayerId == r.Int("playerid")).ToArray()),
                ["GET GuildBuyHero"] = BuyGuildHero,
                ["GET Invite"] = r => r.Has("sid") ? CreateInvite(r) : r.Has("iid") ? Enc(Store.Invitees.FindAll(f => f.PlayerId == r.Int("iid")).Select(FillFriend).ToArray()) : Apply(r),
                ["GET Reward"] = r => Enc(Store.Invitees.Count(f => f.PlayerId == r.Int("id"))),
            };
        }

        // ---- players ----
        // Cards live in Store.Cards; a player goes out with MyCharacter = his stored cards.
        Player PlayerOut(Player p)
        {
            if (p != null) p.MyCharacter = Store.CardsOf(p.PlayerId);
            return p;
        }

        bool NameTaken(string name, int playerId)
        {
            return !string.IsNullOrEmpty(name) && Store.Players.Exists(p => p.Name == name && p.PlayerId != playerId);
        }

        TeamCharacter LeaderCard(Player p)
        {
            if (p == null) return null;
            List<TeamCharacter> cards = Store.CardsOf(p.PlayerId);
            return cards.Find(c => c.Id == p.Leader) ?? cards.FirstOrDefault();
        }

        Reply GetPlayer(Req r)
        {
            Player p;
            if (r.Segs.Length > 1) p = Store.FindPlayer(int.TryParse(r.Segs[1], out int id) ? id : 0);
            else if (r.Has("id")) p = Store.FindPlayer(r.Int("id"));
            else if (!r.Has("pwd")) p = Store.Players.Find(x => x.Email == r.Str("email"));
            else
            {
                p = Store.Players.Find(x => x.Email == r.Str("email") && string.Equals(x.Password, r.Str("pwd"), StringComparison.OrdinalIgnoreCase));
                if (p == null) return Err(MNEErrorCode.NoPlayerFound);
            }
            if (p != null && r.Has("logintimestamp"))
            {
                // A login on a new server day starts the meal-time stamina flags and the guild donation counts again (the client only ever sets them).
                if (p.LoginTime.Date != Now.Date)
                {
                    p.ReceivePS = "0-0";
                    Store.GuildMembers.FindAll(x => x.PlayerId == p.PlayerId).ForEach(x => x.AttackDonateCount = x.DefenseDonateCount = 0);
                }
                p.LoginTimeStamp = r.Int("logintimestamp");
                p.LoginTime = Now;
            }
            return Enc(PlayerOut(p));
        }

        Reply SavePlayer(Req r)
        {
            Player p = r.Read<Player>();
            string action = r.Str("action");
            if (action == "add" || action == "create" || p.PlayerId == 0) Store.AddPlayer(p);
            else
            {
                Store.TakeCards(p);
                Store.Players.RemoveAll(x => x.PlayerId == p.PlayerId);
                Store.Players.Add(p);
            }
            return Enc(PlayerOut(p));
        }

        // The rename's price (20 diamonds, MainMenu.SCREEN_POCKETWINDOW as OnUpdateUsername checks it) is charged here: the client re-reads diamonds from /player/{id} right after.
        Reply ChangeNickName(Req r)
        {
            ChangeNickNameNetMsg m = r.Read<ChangeNickNameNetMsg>();
            if (NameTaken(m.NewNickName, m.PlayerId)) return Err(MNEErrorCode.DuplicatePlayerName);
            Player p = Store.FindPlayer(m.PlayerId);
            if (p != null) { p.Name = m.NewNickName; p.Gender = m.NewGender; p.Diamond -= MainMenu.SCREEN_POCKETWINDOW; }
            return Enc(m);
        }

        // The new plan's price (20 diamonds, WordScheduleUI.COST_DIAMOND) is charged here: the client re-reads diamonds from /player/{id} after the progress save.
        Reply ChangeSchedule(Req r)
        {
            ChangeScheduleNetMsg m = r.Read<ChangeScheduleNetMsg>();
            Store.Schedules.RemoveAll(x => x.PlayerId == m.PlayerId);
            Store.Schedules.Add(m);
            Player p = Store.FindPlayer(m.PlayerId);
            if (p != null) p.Diamond -= 20;
            return Enc(m);
        }

        // ---- cards ----
        Reply SaveCard(Req r)
        {
            TeamCharacter c = r.Read<TeamCharacter>();
            if (r.Str("action") == "delete") Store.Cards.RemoveAll(x => x.Id == c.Id);
            else Store.AddCard(c);
            return Enc(c);
        }

        // Deletes the cards and gives the sum of their worth (the client's rule for them: sell price, feed points).
        int DeleteCards(List<TeamCharacter> cards, Func<TeamCharacter, int> worth)
        {
            int sum = 0;
            if (cards != null) foreach (TeamCharacter c in cards) if (c != null) { Store.Cards.RemoveAll(x => x.Id == c.Id); sum += worth(c); }
            return sum;
        }

        // The coins a card sale, feeding or evolution moves, as the client moves them on its side.
        void AddCoins(int playerId, int coins)
        {
            Player p = Store.FindPlayer(playerId);
            if (p != null) p.Coin += coins;
        }

        // New cards from the character table: 10 for the ten-draws (drawType 3, 4, 5), else count; each draw kind picks among the rows the table marks for it.
        Reply Draw(Req r)
        {
            CharacterContainer table = Characters;
            if (table == null || table.characters.Count == 0) return Fail(500, "character table not found under " + ResourcesDir);
            int type = r.Has("drawType") ? r.Int("drawType") : -1;
            int n = type >= (int)DrawType.FriendDraw10 ? 10 : Math.Max(1, r.Int("count"));
            List<Character> pool = table.characters.FindAll(c => type < 0 || (type % 3 == 0 ? c.FriendPointDraw : type % 3 == 1 ? c.DiamondDraw : c.BigDraw));
            if (pool.Count == 0) pool = table.characters;
            List<TeamCharacter> drawn = new List<TeamCharacter>();
            for (int i = 0; i < n; i++) drawn.Add(NewCard(r.Int("playerid"), pool[Random.Next(pool.Count)].CharacterId));
            Player owner = Store.FindPlayer(r.Int("playerid"));
            if (owner != null && type >= 0 && type < DrawPrices.Length)
            {
                if (type % 3 == 0) owner.FriendPoint -= DrawPrices[type];
                else owner.Diamond -= DrawPrices[type];
            }
            return Enc(drawn.ToArray());
        }

        // The draw's price, as ShopMenu.OnDrawCard checks it before asking: friend points for kinds 0 and 3, diamonds for the others.
        static readonly int[] DrawPrices = { 50, 60, 300, 500, 560, 2880 };

        // ---- shop ----
        // A paid order is credited to the buyer: a time card (its kind, from now) or the diamonds; the special offer's rewards come as a task.
        Reply Shopping(Req r)
        {
            ShoppingMsg s = r.Read<ShoppingMsg>();
            s.Id = Store.NewId();
            Store.Orders.Add(s);
            Player p = Store.FindPlayer(s.PlayerId);
            if (p != null && PurchaseTable.Instance.IsTimeCardReward(s.InternalId))
            {
                p.MonthTaskType = PurchaseTable.Instance.GetTaskCategoryById(s.InternalId);
                p.MonthCardStartDate = Now;
            }
            else if (p != null && !PurchaseTable.Instance.IsExpeditionProduct(s.InternalId)) p.Diamond += s.diamond;
            return Enc(s);
        }

        // A bought book is charged at its shop price (internal id 100003 + book id) and unlocked for the buyer.
        Reply BookConsume(Req r)
        {
            BookConsumeRecord b = r.Read<BookConsumeRecord>();
            b.Id = Store.NewId();
            Store.BooksBought.Add(b);
            Player p = Store.FindPlayer(b.PlayerId);
            ProductItem book = Products?.GetProductByInteralId(b.BookId + 100003, "all");
            if (p != null && book != null)
            {
                p.Diamond -= book.diamond_value;
                p.UnlockedBookIds = BookShelf.ToBookIds(BookShelf.GetBookIds(p.UnlockedBookIds).Union(new[] { b.BookId }).ToArray());
            }
            return Enc(b);
        }

        Reply ChangeTeam(Req r)
        {
            ChangeTeamNetMsg m = r.Read<ChangeTeamNetMsg>();
            List<TeamCharacter> team = m.CardsInBattle ?? new List<TeamCharacter>();
            foreach (TeamCharacter c in Store.CardsOf(m.PlayerId))
            {
                TeamCharacter t = team.Find(x => x != null && x.Id == c.Id);
                c.TeamPos = t != null ? t.TeamPos : -1;
                c.TeamIndex = t != null ? t.TeamIndex : -1;
                c.TeamOrder = t != null ? t.TeamOrder : -1;
            }
            return Enc(m);
        }

        Reply Evolution(Req r)
        {
            EvolutionNetMsg m = r.Read<EvolutionNetMsg>();
            DeleteCards(m.MaterialCardList, c => 0);
            if (m.SourceCard != null) { Store.Cards.RemoveAll(x => x.Id == m.SourceCard.Id); AddCoins(m.PlayerId, -m.SourceCard.EvolutionCost); }
            if (m.TargetCard != null)
            {
                if (m.SourceCard != null && m.TargetCard.Id == m.SourceCard.Id) m.TargetCard.Id = 0;
                m.TargetCard.PlayerId = m.PlayerId;
                Store.AddCard(m.TargetCard);
            }
            return Enc(m);
        }

        // ---- quests, tasks, rewards ----
        QuestProgress UpsertQuest(QuestProgress q)
        {
            QuestProgress old = Store.Quests.Find(x => x.PlayerId == q.PlayerId && x.SceneId == q.SceneId && x.QuestId == q.QuestId);
            q.Id = old != null ? old.Id : Store.NewId();
            Store.Quests.Remove(old);
            Store.Quests.Add(q);
            return q;
        }

        void CloseTask(List<TaskProgress> list, TaskProgress t, int playerId)
        {
            if (t == null) return;
            t.PlayerId = playerId;
            t.Status = TaskStatus.Close;
            t.UpdateDate = Now;
            TaskProgress old = list.Find(x => x.PlayerId == playerId && x.TaskId == t.TaskId);
            t.Id = old != null ? old.Id : (t.Id != 0 ? t.Id : Store.NewId());
            list.Remove(old);
            list.Add(t);
        }

        // The invitee (iid) is recorded once under his inviter (sid) and gets the task table's Invitee tasks, complete,
        // as his own tasks: /CheckReward and /TaskReward pay each once.
        Reply CreateInvite(Req r)
        {
            int iid = r.Int("iid");
            if (Store.FindPlayer(r.Int("sid")) == null) return Err(MNEErrorCode.NoPlayerFound);
            if (!Store.Invitees.Exists(f => f.FriendId == iid)) Store.Invitees.Add(new Friend { Id = Store.NewId(), PlayerId = r.Int("sid"), FriendId = iid });
            List<TaskProgress> gifts = Store.Tasks.FindAll(t => t.PlayerId == iid && t.Category == TaskCategory.Invitee);
            if (gifts.Count == 0) Store.Tasks.AddRange(gifts = Tasks.tasks.FindAll(t => t.Category == TaskCategory.Invitee).Select(t => new TaskProgress(t) { Id = Store.NewId(), PlayerId = iid, Status = TaskStatus.Complete, UpdateDate = Now }).ToList());
            return Enc(gifts.ToArray());
        }

        Reply CheckReward(Req r)
        {
            CheckTaskMsg m = r.Read<CheckTaskMsg>();
            // A claim holds for good, but a daily task's (login, sign-up day, time-card dailies: offered again each day with the same RewardUUID) only for its server day.
            TaskProgress t = Store.Tasks.Find(x => x.PlayerId == m.PlayerId && x.RewardUUID == m.RewardId);
            bool daily = t != null && (t.Category == TaskCategory.Login || t.Category == TaskCategory.SignUpDay || t.IsTimeRewardTask());
            if (Store.ClaimedRewards.Exists(x => x.PlayerId == m.PlayerId && x.RewardId == m.RewardId && (!daily || x.TimeStamp.Date == Now.Date))) m.RewardId = -1;
            return Enc(m);
        }

        Reply TaskReward(Req r)
        {
            TaskRewardNetMsg m = r.Read<TaskRewardNetMsg>();
            // A guild boss-rank task (from /LoadGuildTask) is closed among the guild tasks, any other among the player's tasks.
            bool guildTask = m.TargetTask != null && Store.GuildTasks.Exists(x => x.PlayerId == m.PlayerId && x.Id == m.TargetTask.Id);
            CloseTask(guildTask ? Store.GuildTasks : Store.Tasks, m.TargetTask, m.PlayerId);
            if (m.TargetTask != null) Store.ClaimedRewards.Add(new CheckTaskMsg { PlayerId = m.PlayerId, RewardId = m.TargetTask.RewardUUID, TimeStamp = Now });
            Player p = Store.FindPlayer(m.PlayerId);
            // As TaskItemUI.SendTaskRewardAfter does on the client: the time card's claim (a first card counted, an ended card
            // cleared) is kept on the player, the sign-up day's in his sign-up record.
            if (p != null && m.TargetTask != null)
            {
                p.CheckAndSaveTimeCard(m.TargetTask.Category);
                if (m.TargetTask.Category == TaskCategory.SignUpDay) p.SaveDailyTaskFlag(Now);
            }
            Grant(p, m.RewardList);
            return Enc(m);
        }

        // The claimed rewards go onto the stored player (the client reads Diamond back right after); a card reward becomes a
        // stored card, told to the client as RecieveDta "uid-cardid" (a random card picks one of the reward's items).
        void Grant(Player p, List<RewardData> rewards)
        {
            if (p == null || rewards == null) return;
            foreach (RewardData d in rewards)
            {
                if (d == null) continue;
                if (d.RewardType == RewardType.Gold) p.Coin += d.GetCountByItemId(900001);
                else if (d.RewardType == RewardType.Diamond) p.Diamond += d.GetCountByItemId(900002);
                else if (d.RewardType == RewardType.GuildCoin) p.GuildCoin += d.GetCountByItemId(900003);
                else if (d.IsCard() && d.items.Count > 0)
                {
                    int cid = d.items[d.RewardType == RewardType.RandomCard ? Random.Next(d.items.Count) : 0].ItemId;
                    TeamCharacter c = NewCard(p.PlayerId, cid);
                    if (c != null) d.RecieveDta = c.Id + "-" + cid;
                }
            }
        }

        // A new level-1 card of that character, stored as the player's; null when the character table lacks it.
        TeamCharacter NewCard(int playerId, int characterId)
        {
            Character ch = Characters?.GetCharacter(characterId, 1);
            return ch == null ? null : Store.AddCard(new TeamCharacter(ch) { PlayerId = playerId, ObtainDate = Now });
        }

        // The survey's 100 diamonds (SurveySystemUI.CommitedAfter adds them) are credited here: the header re-reads diamonds right after.
        Reply SaveSurvey(Req r)
        {
            GameSurvey s = r.Read<GameSurvey>();
            s.Id = Store.NewId();
            s.CreateTime = Now;
            Store.Surveys.Add(s);
            Player p = Store.FindPlayer(s.PlayerId);
            if (p != null) p.Diamond += 100;
            return Enc(s);
        }

        // ---- word books ----
        Reply LoadWordTable(Req r)
        {
            WordHistory h = Store.WordTables.Find(x => x.PlayerId == r.Int("playerid") && x.BookId == r.Int("bookid"));
            return h == null ? Err(MNEErrorCode.BookProgressNotFound) : Enc(h);
        }

        // WordJson is ZipHelper.CompressString(JSON of BookProgress): the book is the BookId inside it.
        Reply SaveWordTable(Req r)
        {
            WordHistory h = r.Read<WordHistory>();
            string json = h.WordJson.StartsWith("[") || h.WordJson.StartsWith("{") ? h.WordJson : ZipHelper.DecompressString(h.WordJson);
            JObject o = string.IsNullOrEmpty(json) ? null : JObject.Parse(json);
            if (o != null && o["BookId"] != null) h.BookId = (int)o["BookId"];
            if (h.PlayerId == 0) h.PlayerId = r.Int("playerid");
            Store.WordTables.RemoveAll(x => x.PlayerId == h.PlayerId && x.BookId == h.BookId);
            Store.WordTables.Add(h);
            return Enc(h);
        }

        // ---- friends ----
        // A friend row goes out with the other player's current name, level, gender and leader card.
        Friend FillFriend(Friend f)
        {
            Player p = Store.FindPlayer(f.FriendId);
            if (p == null) return f;
            f.FriendName = p.Name;
            f.FriendLevel = p.Level;
            f.FriendGender = p.Gender;
            f.FriendHero = LeaderCard(p);
            f.FriendHeroId = f.FriendHero != null ? f.FriendHero.Id : 0;
            return f;
        }

        // Other players as helpers: the requester's friends as their stored rows (accepted once added), the others as strangers.
        Reply UnknownFriends(Req r)
        {
            UnknownFriendNetMsg m = r.Read<UnknownFriendNetMsg>();
            m.FriendList = Store.Players.FindAll(p => p.PlayerId != m.PlayerId)
                .Select(p => FillFriend(Store.Friends.Find(f => f.PlayerId == m.PlayerId && f.FriendId == p.PlayerId) ?? new Friend { PlayerId = m.PlayerId, FriendId = p.PlayerId, LastLoginDate = Now })).ToList();
            return Enc(m);
        }

        Reply SaveFriend(Req r)
        {
            Friend f = r.Read<Friend>();
            Friend old = Store.Friends.Find(x => x.PlayerId == f.PlayerId && x.FriendId == f.FriendId);
            f.Id = old != null ? old.Id : Store.NewId();
            Store.Friends.Remove(old);
            Store.Friends.Add(f);
            return Enc(f);
        }

        Reply DeleteFriend(Req r)
        {
            Friend f = r.Read<Friend>();
            Friend old = Store.Friends.Find(x => x.PlayerId == r.Int("playerid") && x.FriendId == f.FriendId);
            Store.Friends.Remove(old);
            return Enc(old ?? f);
        }

        // A follower row (PlayerId added me) goes out as a copy that shows the follower: his name, level, gender and leader card.
        Friend Follower(Friend row)
        {
            Friend f = JsonConvert.DeserializeObject<Friend>(JsonConvert.SerializeObject(row));
            Player p = Store.FindPlayer(f.PlayerId);
            if (p == null) return f;
            f.PlayerName = f.FriendName = p.Name;
            f.PlayerLevel = f.FriendLevel = p.Level;
            f.PlayerGender = f.FriendGender = p.Gender;
            f.FriendHero = LeaderCard(p);
            f.FriendHeroId = f.FriendHero != null ? f.FriendHero.Id : 0;
            return f;
        }

        Reply FriendsLoveMe(Req r)
        {
            FriendsLoveMeNetMsg m = r.Read<FriendsLoveMeNetMsg>();
            m.FriendList = Store.Friends.FindAll(f => f.FriendId == m.FriendId).Select(Follower).ToList();
            return Enc(m);
        }

        // The player applies to invite: he is an inviter from now on (GameManager.SendApply sets IsInviter = 1 on the client), and gets his invite tasks.
        Reply Apply(Req r)
        {
            Player p = Store.FindPlayer(r.Int("playerid"));
            if (p != null) p.IsInviter = 1;
            return Enc(Store.InviteTasks.FindAll(t => t.PlayerId == r.Int("playerid")).ToArray());
        }

        // ---- battles ----
        BattlePlayerRecord TodayRecord(int playerId, string locate, int sceneId, int questId)
        {
            BattlePlayerRecord rec = Store.BattleRecords.Find(x => x.PlayerId == playerId && x.LocateName == locate);
            if (rec == null) Store.BattleRecords.Add(rec = new BattlePlayerRecord { Id = Store.NewId(), PlayerId = playerId, LocateName = locate, SceneId = sceneId, QuestId = questId, UpdateTime = Now });
            if (rec.UpdateTime.Date != Now.Date) { rec.FightCount = 0; rec.UpdateTime = Now; }
            return rec;
        }

        Reply BattleScene(Req r)
        {
            BattleSceneMsg m = r.Read<BattleSceneMsg>();
            string locate = m.LocateName ?? string.Empty;
            if (locate == "ExpeditionGlobalBoss" && !Store.Monsters.Exists(x => x.LocateName == locate))
            {
                MonsterBattleInfo boss = new MonsterBattleInfo();
                boss.SetExpeditionGlobalBoss();
                boss.Id = Store.NewId();
                Store.Monsters.Add(boss);
            }
            m.Monsters = Store.Monsters.FindAll(x => x.LocateName == locate);
            Player p = Store.FindPlayer(m.PlayerId);
            GuildModel g = p != null ? Store.FindGuild(p.GuildId) : null;
            if (g != null)
            {
                GuildBoss(g.Id, 1900, "GuildAttackBoss", g.CurAttackBossLevel);
                GuildBoss(g.Id, 1901, "GuildDefenseBoss", g.CurDefenseBossLevel);
            }
            m.GuildbossList = Store.GuildBosses.FindAll(b => g != null && b.GuildModelId == g.Id);
            m.Record = TodayRecord(m.PlayerId, locate, m.SceneId, m.QuestId);
            m.RankList = new BattlePlayerRecordRankList();
            List<BattlePlayerRecord> recs = Store.BattleRecords.FindAll(x => x.LocateName == locate).OrderByDescending(x => x.Damage).ToList();
            m.RankList.totalCount = recs.Count;
            for (int i = 0; i < recs.Count; i++)
            {
                Player rp = Store.FindPlayer(recs[i].PlayerId);
                m.RankList.ranklist.Add(new BattlePlayerRecordRankItem { record = recs[i], rank = i + 1, name = rp?.Name ?? string.Empty, level = rp?.Level ?? 0, gender = rp?.Gender ?? Gender.Unknow, leader = LeaderCard(rp) });
            }
            return Enc(m);
        }

        // A guild's boss for its current level (20000 hp, the figure the client refills a dead boss to).
        void GuildBoss(int guildId, int sceneId, string locate, int level)
        {
            GuildBossInfo b = Store.GuildBosses.Find(x => x.GuildModelId == guildId && x.SceneId == sceneId);
            if (b == null) Store.GuildBosses.Add(b = new GuildBossInfo { Id = Store.NewId(), GuildModelId = guildId, SceneId = sceneId, LocateName = locate, BossLevel = -1 });
            if (b.BossLevel != level) { b.BossLevel = level; b.CurrentHp = 20000; }
        }

        Reply BattleResult(Req r)
        {
            BattleResultNetMsg m = r.Read<BattleResultNetMsg>();
            if (m.PlayerStuff != null && m.PlayerStuff.PlayerId == 0)
            {
                if (NameTaken(m.PlayerStuff.Name, 0)) return Err(MNEErrorCode.DuplicatePlayerName);
                // A new player's cards carry the client's own numbers: they get server ids, and the team and leader follow them.
                List<TeamCharacter> cards = m.PlayerStuff.MyCharacter ?? new List<TeamCharacter>();
                int[] local = cards.Select(c => c.Id).ToArray();
                foreach (TeamCharacter c in cards) c.Id = 0;
                Store.AddPlayer(m.PlayerStuff);
                for (int i = 0; i < cards.Count; i++)
                {
                    if (m.PlayerStuff.Leader == local[i]) m.PlayerStuff.Leader = cards[i].Id;
                    if (m.PlayerStuff.Team != null)
                        for (int k = 0; k < m.PlayerStuff.Team.Length; k++) if (m.PlayerStuff.Team[k] == local[i]) m.PlayerStuff.Team[k] = cards[i].Id;
                }
                m.PlayerId = m.PlayerStuff.PlayerId;
            }
            if (m.PlayerId == 0) m.PlayerId = r.Int("playerid");
            if (m.RewardCardList != null) foreach (TeamCharacter c in m.RewardCardList) { c.PlayerId = m.PlayerId; Store.AddCard(c); }
            // A won quest is kept as cleared and the next one as open: the client sends them as they stood before its own
            // UpdateQuestProgress, and reads them back from /QuestProgress on the next start.
            if (m.IsWin && m.CurentQuest != null) m.CurentQuest.Status = GameStatus.Complete;
            if (m.IsWin && m.NextQuest != null && m.NextQuest.Status < GameStatus.Unlocked) m.NextQuest.Status = GameStatus.Unlocked;
            foreach (QuestProgress q in new[] { m.CurentQuest, m.NextQuest })
                if (q != null) { q.PlayerId = m.PlayerId; UpsertQuest(q); }
            if (m.WordMemory != null)
            {
                m.WordMemory.PlayerId = m.PlayerId;
                Store.WordMemories.RemoveAll(x => x.PlayerId == m.PlayerId);
                Store.WordMemories.Add(m.WordMemory);
            }
            if (m.BattleRecord != null) Fought(m);
            Reward(m.PlayerStuff ?? Store.FindPlayer(m.PlayerId), m);
            PlayerOut(m.PlayerStuff);
            return Enc(m);
        }

        // The battle's rewards go onto the stored player (a new player's is the echoed PlayerStuff, which replaces the client's
        // own) as BattleEnd.SendResultAfter gives them to the client's: a win's level bonus (GameManager.LevelupByBonus), gold,
        // exp and the helper's friend points, and the stamina cost unless the player levelled up. The cost comes off the stamina
        // that came back from the stored clock up to the client's (TimeStamp: the client moves it to now as it adds points), as
        // Player.CalcStaminaByTime counts them, over the time between the two clocks to the nearest second (the client's frame
        // timer lands a fraction of a millisecond short of the whole periods it counted). The clock kept is the client's, or a
        // level-up's now: the server's, as ServerTime in this process stays at its first use.
        void Reward(Player p, BattleResultNetMsg m)
        {
            if (p == null) return;
            p.CalcStaminaByTime(p.LastRecoverTime.AddSeconds(Math.Round((m.TimeStamp - p.LastRecoverTime).TotalSeconds)));
            if (m.IsWin)
            {
                GameManager gm = (GameManager)Activator.CreateInstance(typeof(GameManager), true);
                gm.CurrentPlayer = p;
                gm.LevelupByBonus(m.LevelInfo);
                p.Coin += m.RewardGold;
                p.Exp += m.RewardExp;
                if (m.FriendBattle != null) p.FriendPoint += m.FriendBattle.IsAcceptFriend() ? 20 : 5;
            }
            if (!m.IsWin || m.LevelInfo.Level == 0) p.CurrentStamina = Math.Max(p.CurrentStamina - m.StamainaConsume, 0);
            p.LastRecoverTime = m.IsWin && m.LevelInfo.Level > 0 ? Now : m.TimeStamp;
        }

        // A boss fight: the client counts only this fight's damage (DamagePerBattle, from 0 on the record it was given); it adds
        // to the player's total on the day's record and comes off the boss fought (the expedition's shared boss or the player's
        // guild boss). A guild boss's fight count goes back as the member's count that GuildBossWindow checks.
        void Fought(BattleResultNetMsg m)
        {
            string locate = m.BattleRecord.LocateName ?? string.Empty;
            BattlePlayerRecord rec = TodayRecord(m.PlayerId, locate, m.BattleRecord.SceneId, m.BattleRecord.QuestId);
            int damage = m.BattleRecord.DamagePerBattle;
            rec.Damage += damage;
            rec.FightCount++;
            rec.UpdateTime = Now;
            m.BattleRecord = rec;
            Player p = Store.FindPlayer(m.PlayerId);
            MonsterBattleInfo boss = Store.Monsters.Find(x => x.LocateName == locate);
            GuildBossInfo guildBoss = Store.GuildBosses.Find(b => b.LocateName == locate && p != null && b.GuildModelId == p.GuildId);
            if (boss != null) boss.CurrentHp -= damage;
            if (guildBoss != null) guildBoss.CurrentHp -= damage;
            if (locate == "GuildDefenseBoss") m.CurGuildDefenseFight = rec.FightCount;
            if (locate == "GuildAttackBoss") m.CurGuildAttackFight = rec.FightCount;
            // The fight's damage also goes onto the fighter's row of that boss's damage ranking (his guild, the boss level the
            // client sends as fought; a new row the first time), which /GuildDefenseBossRank and /GuildAttackBossRank answer.
            if (p != null && locate == "GuildDefenseBoss")
            {
                GuildDefenseBossRank d = Store.DefenseRanks.Find(x => x.GuildModelId == p.GuildId && x.BossLevel == m.CurDefenseBossLevel && x.PlayerId == p.PlayerId);
                if (d == null) Store.DefenseRanks.Add(d = new GuildDefenseBossRank { GuildDefenseBossRankId = Store.NewId(), GuildModelId = p.GuildId, BossLevel = m.CurDefenseBossLevel, PlayerId = p.PlayerId });
                d.Damage += damage; d.PlayerName = p.Name; d.PlayerLevel = p.Level; d.MonthTaskType = p.MonthTaskType; d.Hero = LeaderCard(p); d.UpdateDate = Now;
            }
            if (p != null && locate == "GuildAttackBoss")
            {
                GuildAttackBossRank a = Store.AttackRanks.Find(x => x.GuildModelId == p.GuildId && x.BossLevel == m.CurAttackBossLevel && x.PlayerId == p.PlayerId);
                if (a == null) Store.AttackRanks.Add(a = new GuildAttackBossRank { GuildAttackBossRankId = Store.NewId(), GuildModelId = p.GuildId, BossLevel = m.CurAttackBossLevel, PlayerId = p.PlayerId });
                a.Damage += damage; a.PlayerName = p.Name; a.PlayerLevel = p.Level; a.MonthTaskType = p.MonthTaskType; a.Hero = LeaderCard(p); a.UpdateDate = Now;
            }
        }

        // ---- guilds ----
        void CountMembers(GuildModel g) { g.Count = Store.GuildMembers.Count(x => x.GuildId == g.Id); }

        void SetPlayerGuild(int playerId, int guildId)
        {
            Player p = Store.FindPlayer(playerId);
            if (p != null) p.GuildId = guildId;
        }

        Reply GuildLoad(Req r)
        {
            GuildLoadNetMsg m = r.Read<GuildLoadNetMsg>();
            m.GuildData = Store.FindGuild(m.GuildId);
            if (m.GuildData == null) return Err(MNEErrorCode.GuildDontExist);
            if (Store.FindMember(m.GuildId, m.PlayerId) == null) return Err(MNEErrorCode.GuildYouAreKickOut);
            m.MemberList = Store.GuildMembers.FindAll(x => x.GuildId == m.GuildId);
            return Enc(m);
        }

        Reply GuildCreate(Req r)
        {
            GuildCreateNetMsg m = r.Read<GuildCreateNetMsg>();
            GuildModel g = m.GuildData;
            if (Store.GuildMembers.Exists(x => x.PlayerId == g.MasterId)) return Err(MNEErrorCode.GuildHaveCreated);
            if (Store.Guilds.Exists(x => x.Name == g.Name)) return Err(MNEErrorCode.GuildDuplicateName);
            g.Id = Store.NewId();
            g.CreateDate = Now;
            Store.Guilds.Add(g);
            Player p = Store.FindPlayer(g.MasterId);
            // The founding cost GuildCreateWindow checks (500 diamonds, 100 000 coins) is charged here: the client re-reads diamonds right after.
            if (p != null) { p.Diamond -= 500; p.Coin -= 100000; }
            m.Member = new GuildMember { Id = Store.NewId(), GuildId = g.Id, PlayerId = g.MasterId, Title = EGuildTitle.Master, Name = p?.Name, Level = p?.Level ?? 1, Leader = LeaderCard(p), JoinDate = Now };
            Store.GuildMembers.Add(m.Member);
            CountMembers(g);
            SetPlayerGuild(g.MasterId, g.Id);
            return Enc(m);
        }

        Reply GuildJoin(Req r)
        {
            GuildJoinNetMsg m = r.Read<GuildJoinNetMsg>();
            GuildModel g = Store.FindGuild(m.GuildId);
            if (g == null) return Err(MNEErrorCode.GuildDontExist);
            if (Store.GuildMembers.Exists(x => x.PlayerId == m.PlayerId)) return Err(MNEErrorCode.GuildMemberExist);
            if (g.Count >= g.GetMaxMember()) return Err(MNEErrorCode.GuildMemberCountReachMax);
            Player p = Store.FindPlayer(m.PlayerId);
            GuildMember newbie = m.MemberList?.FirstOrDefault() ?? new GuildMember { PlayerId = m.PlayerId, Title = EGuildTitle.Newbie, Name = p?.Name, Level = p?.Level ?? 1 };
            newbie.Id = Store.NewId();
            newbie.Leader = LeaderCard(p);
            newbie.GuildId = g.Id;
            newbie.PlayerId = m.PlayerId;
            newbie.JoinDate = Now;
            Store.GuildMembers.Add(newbie);
            CountMembers(g);
            SetPlayerGuild(m.PlayerId, g.Id);
            m.GuildData = g;
            m.MemberList = Store.GuildMembers.FindAll(x => x.GuildId == g.Id);
            return Enc(m);
        }

        Reply GuildNotice(Req r)
        {
            GuildNoticeNetMsg m = r.Read<GuildNoticeNetMsg>();
            GuildModel g = Store.FindGuild(m.GuildId);
            if (g == null) return Err(MNEErrorCode.GuildDontExist);
            g.Notice = m.Notice;
            return Enc(m);
        }

        Reply GuildKickOut(Req r)
        {
            GuildKickOutNetMsg m = r.Read<GuildKickOutNetMsg>();
            int guildId = m.Ruler != null ? m.Ruler.GuildId : m.Loser.GuildId;
            GuildModel g = Store.FindGuild(guildId);
            if (g == null) return Err(MNEErrorCode.GuildDontExist);
            if (Store.GuildMembers.RemoveAll(x => x.GuildId == g.Id && x.PlayerId == m.Loser.PlayerId) == 0) return Err(MNEErrorCode.GuildMemberDontExist);
            SetPlayerGuild(m.Loser.PlayerId, 0);
            CountMembers(g);
            m.GuildData = g;
            return Enc(m);
        }

        Reply GuildPromote(Req r)
        {
            GuildPromoteNetMsg m = r.Read<GuildPromoteNetMsg>();
            GuildMember member = Store.GuildMembers.Find(x => x.PlayerId == m.Member.PlayerId && (m.Ruler == null || x.GuildId == m.Ruler.GuildId));
            if (member == null) return Err(MNEErrorCode.GuildMemberDontExist);
            member.Title = m.NewTitle;
            m.Member = member;
            m.GuildData = Store.FindGuild(member.GuildId);
            return Enc(m);
        }

        Reply GuildChangeName(Req r)
        {
            GuildChangeNameNetMsg m = r.Read<GuildChangeNameNetMsg>();
            if (Store.Guilds.Exists(x => x.Name == m.NewName && x.Id != m.GuildId)) return Err(MNEErrorCode.GuildDuplicateName);
            GuildModel g = Store.FindGuild(m.GuildId);
            if (g == null) return Err(MNEErrorCode.GuildDontExist);
            g.Name = m.NewName;
            // The rename's price (20 diamonds, as GuildConfigPanel checks it) is charged here: the client re-reads diamonds right after.
            Player p = Store.FindPlayer(m.PlayerId);
            if (p != null) p.Diamond -= 20;
            return Enc(m);
        }

        Reply GuildQuit(Req r)
        {
            GuildQuitNetMsg m = r.Read<GuildQuitNetMsg>();
            GuildModel g = Store.FindGuild(m.GuildId);
            if (g == null) return Err(MNEErrorCode.GuildDontExist);
            if (Store.GuildMembers.RemoveAll(x => x.GuildId == g.Id && x.PlayerId == m.PlayerId) == 0) return Err(MNEErrorCode.GuildMemberDontExist);
            SetPlayerGuild(m.PlayerId, 0);
            CountMembers(g);
            return Enc(m);
        }

        // A donation is the 50 diamonds GuildFlagWindow asks for: refused as full once that flag's level (AttackIncrease / DefenseIncrease)
        // has reached the boss's current level, as nodiamond when the stored player has fewer; else taken from him and added to the
        // member's donated diamonds of that type (this week's and total) and his count. When the guild's sum of that type reaches the
        // 2000 + 1000 × level the window shows, the level goes up by one (LevelUp = 10) and the members' sum starts again from 0.
        Reply Donate(Req r)
        {
            GuildMember member = Store.FindMember(r.Int("guildid"), r.Int("playerid"));
            GuildModel g = Store.FindGuild(r.Int("guildid"));
            Player p = Store.FindPlayer(r.Int("playerid"));
            if (member == null || g == null || p == null) return Enc(new GuildDonateNetMsg { DStatus = DonateStatus.failed });
            bool attack = r.Int("donatetype") == 1;
            List<GuildMember> all = Store.GuildMembers.FindAll(x => x.GuildId == g.Id);
            DonateStatus status = (attack ? g.AttackIncrease >= g.CurAttackBossLevel : g.DefenseIncrease >= g.CurDefenseBossLevel) ? DonateStatus.full
                : p.Diamond < 50 ? DonateStatus.nodiamond : DonateStatus.success;
            int levelUp = 0;
            if (status == DonateStatus.success)
            {
                p.Diamond -= 50;
                if (attack) { member.AttackDonateCount++; member.DonateAttackDiamonds += 50; member.DonateTotalAttackDiamonds += 50; }
                else { member.DefenseDonateCount++; member.DonateDefenseDiamonds += 50; member.DonateTotalDefenseDiamonds += 50; }
                if (attack && all.Sum(x => x.DonateAttackDiamonds) >= 2000 + 1000 * g.AttackIncrease) { g.AttackIncrease++; all.ForEach(x => x.DonateAttackDiamonds = 0); levelUp = 10; }
                if (!attack && all.Sum(x => x.DonateDefenseDiamonds) >= 2000 + 1000 * g.DefenseIncrease) { g.DefenseIncrease++; all.ForEach(x => x.DonateDefenseDiamonds = 0); levelUp = 10; }
            }
            return Enc(new GuildDonateNetMsg
            {
                DStatus = status, AttackDonateCount = member.AttackDonateCount, DefenseDonateCount = member.DefenseDonateCount,
                AllAttackDonateDiamonds = all.Sum(x => x.DonateAttackDiamonds), AllDefenseDonateDiamonds = all.Sum(x => x.DonateDefenseDiamonds),
                AttackIncrease = g.AttackIncrease, DefenseIncrease = g.DefenseIncrease, LevelUp = levelUp
            });
        }

        // Members of the guild, highest first by the asked ranking (rankType 1 attack, 2 defense; identi 1 single, 2 total).
        Reply DonateRank(Req r)
        {
            bool attack = r.Int("rankType") == 1, total = r.Int("identi") == 2;
            Func<GuildMember, int> key = x => attack ? (total ? x.DonateTotalAttackDiamonds : x.DonateAttackDiamonds) : (total ? x.DonateTotalDefenseDiamonds : x.DonateDefenseDiamonds);
            return Enc(Store.GuildMembers.FindAll(x => x.GuildId == r.Int("guildid")).OrderByDescending(key).ToArray());
        }

        Reply OpenBoss(Req r)
        {
            GuildOpenBossNetMsg m = r.Read<GuildOpenBossNetMsg>();
            GuildModel g = Store.FindGuild(m.GuildId);
            if (g == null) return Err(MNEErrorCode.GuildDontExist);
            // The price GuildBossWindow asks (20000 + 2000 for each level of that boss so far) comes off the guild's boss liveness; none set is not enough.
            int cost = 20000 + Math.Max(0, m.BossType == 2 ? g.CurAttackBossLevel : g.CurDefenseBossLevel) * 2000;
            if (!(g.BossLiveness >= cost)) return Err(MNEErrorCode.GuildNoBossLiveness);
            g.BossLiveness -= cost;
            g.CurDefenseBossLevel = m.CurDefenseBossLevel;
            g.CurAttackBossLevel = m.CurAttackBossLevel;
            if (m.BossType == 2) g.ABStatus = m.ABStatus != BossStatus.UnStart ? m.ABStatus : m.BStatus;
            else g.BStatus = m.BStatus;
            OpenGuildBoss(g, m.BossType);
            return Enc(g);
        }

        // The boss of that type (2 attack, else defense) is open, for a day from now.
        void OpenGuildBoss(GuildModel g, int bossType)
        {
            if (bossType == 2) { g.ABossOpened = 1; g.ABossEndTime = Now.AddDays(1); }
            else { g.DBossOpened = 1; g.DBossEndTime = Now.AddDays(1); }
        }

        Reply GuildReward(Req r)
        {
            GuildRewardNetMsg m = r.Read<GuildRewardNetMsg>();
            GuildMember member = m.Member != null ? Store.FindMember(m.Member.GuildId, m.Member.PlayerId) : null;
            if (member != null)
            {
                // The claimed rank reward is no longer offered: GuildRewardWindow builds it from these flags, not from a guild task.
                if (m.TargetTask != null && m.TargetTask.Category == TaskCategory.GuildRank) member.HaveGuildRankReward = 0;
                else member.HaveGuildRankMemberReward = 0;
                m.Member = member;
                Grant(Store.FindPlayer(member.PlayerId), m.RewardList);
            }
            return Enc(m);
        }

        Reply BuyGuildHero(Req r)
        {
            Player p = Store.FindPlayer(r.Int("playerid"));
            int price = r.Int("type") == 2 ? 500 : 100;
            if (p == null || p.GuildCoin < price) return Enc(new BuyGuildHeroNetMsg { GuildHeroStatus = BuyGuildHeroStatus.NoGuildCoin, GuildCoin = p?.GuildCoin ?? 0 });
            p.GuildCoin -= price;
            NewCard(p.PlayerId, r.Int("cid"));
            return Enc(new BuyGuildHeroNetMsg { GuildHeroStatus = BuyGuildHeroStatus.Success, GuildCoin = p.GuildCoin });
        }
    }
}
