// Stand-in for the game server's database: the records the server stand-in keeps in memory; its JSON is the seed file (ENDPOINTS.md "Seed file").
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace GameServer
{
    public class Store
    {
        public List<Player> Players = new List<Player>();
        public List<TeamCharacter> Cards = new List<TeamCharacter>();
        public List<Friend> Friends = new List<Friend>();
        public List<QuestProgress> Quests = new List<QuestProgress>();
        public List<TaskProgress> Tasks = new List<TaskProgress>();
        public List<TaskProgress> GuildTasks = new List<TaskProgress>();
        public List<TaskProgress> InviteTasks = new List<TaskProgress>();
        public List<Friend> Invitees = new List<Friend>();
        public List<CheckTaskMsg> ClaimedRewards = new List<CheckTaskMsg>();
        public List<WordHistory> WordTables = new List<WordHistory>();
        public List<WordMemoryTable> WordMemories = new List<WordMemoryTable>();
        public List<GameSurvey> Surveys = new List<GameSurvey>();
        public List<BookConsumeRecord> BooksBought = new List<BookConsumeRecord>();
        public List<ShoppingMsg> Orders = new List<ShoppingMsg>();
        public List<ChangeScheduleNetMsg> Schedules = new List<ChangeScheduleNetMsg>();
        public List<GuildModel> Guilds = new List<GuildModel>();
        public List<GuildMember> GuildMembers = new List<GuildMember>();
        public List<MonsterBattleInfo> Monsters = new List<MonsterBattleInfo>();
        public List<GuildBossInfo> GuildBosses = new List<GuildBossInfo>();
        public List<BattlePlayerRecord> BattleRecords = new List<BattlePlayerRecord>();
        public List<GuildDefenseBossRank> DefenseRanks = new List<GuildDefenseBossRank>();
        public List<GuildAttackBossRank> AttackRanks = new List<GuildAttackBossRank>();
        public List<BossKillRankNetMsg> BossKills = new List<BossKillRankNetMsg>();
        public int NextPlayerId = 1001;
        public int NextId = 1;

        public static Store FromJson(string json)
        {
            Store s = JsonConvert.DeserializeObject<Store>(json, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }) ?? new Store();
            s.Settle();
            return s;
        }

        public Player FindPlayer(int id) { return Players.Find(p => p.PlayerId == id); }
        public GuildModel FindGuild(int id) { return Guilds.Find(g => g.Id == id); }
        public GuildMember FindMember(int guildId, int playerId) { return GuildMembers.Find(m => m.GuildId == guildId && m.PlayerId == playerId); }
        public List<TeamCharacter> CardsOf(int playerId) { return Cards.FindAll(c => c.PlayerId == playerId); }
        public int NewId() { return NextId++; }

        public TeamCharacter AddCard(TeamCharacter c)
        {
            if (c.Id == 0) c.Id = NewId();
            Cards.RemoveAll(x => x.Id == c.Id);
            Cards.Add(c);
            return c;
        }

        public Player AddPlayer(Player p)
        {
            p.PlayerId = NextPlayerId++;
            Players.Add(p);
            TakeCards(p);
            return p;
        }

        // Cards a posted player carries that the server has not given an id yet become stored cards.
        public void TakeCards(Player p)
        {
            if (p.MyCharacter == null) return;
            foreach (TeamCharacter c in p.MyCharacter)
                if (c != null && c.Id == 0) { c.PlayerId = p.PlayerId; AddCard(c); }
        }

        // After a seed: counters past every id, ids for records that have none, players' MyCharacter cards into Cards.
        void Settle()
        {
            foreach (Player p in Players) if (p.PlayerId >= NextPlayerId) NextPlayerId = p.PlayerId + 1;
            foreach (Player p in Players) if (p.PlayerId == 0) p.PlayerId = NextPlayerId++;
            foreach (object o in Records()) if (GetId(o) >= NextId) NextId = GetId(o) + 1;
            foreach (Player p in Players)
            {
                if (p.MyCharacter != null) foreach (TeamCharacter c in p.MyCharacter) if (c != null) { c.PlayerId = p.PlayerId; AddCard(c); }
                p.MyCharacter = new List<TeamCharacter>();
            }
            foreach (object o in Records()) if (GetId(o) == 0) SetId(o, NewId());
        }

        IEnumerable<object> Records()
        {
            foreach (FieldInfo f in GetType().GetFields())
                if (f.FieldType.IsGenericType && f.GetValue(this) is IList l) foreach (object o in l.Cast<object>().ToList()) yield return o;
        }

        static MemberInfo IdMember(object o) { return (MemberInfo)o.GetType().GetProperty("Id") ?? o.GetType().GetField("Id"); }
        static int GetId(object o)
        {
            MemberInfo m = IdMember(o);
            object v = m is PropertyInfo p ? p.GetValue(o) : m is FieldInfo f ? f.GetValue(o) : null;
            return v is int i ? i : -1;
        }
        static void SetId(object o, int id)
        {
            MemberInfo m = IdMember(o);
            if (m is PropertyInfo p && p.CanWrite) p.SetValue(o, id); else if (m is FieldInfo f) f.SetValue(o, id);
        }
    }
}
