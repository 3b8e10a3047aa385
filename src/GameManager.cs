/*
 * Holds one shared game state object: battle rosters and turn indices, quest and scene progress,
 * player level math, and settings stored in Unity's PlayerPrefs. The battle, quest and level
 * methods read the containers that LoadData fills, so LoadData must run before them. A battle is
 * set up by InitHero, which builds Heroes from CardsOnBattle, and by InitMonster, which rolls
 * Monsters from a quest's battle table. The turn and target methods then index into those two
 * lists, and the death methods shrink the lists and adjust the indices. Quest completion walks
 * SceneContainer to find and unlock what follows, and experience gains become a level bonus that
 * LevelupByBonus applies to CurrentPlayer.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Object = UnityEngine.Object;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using StackTrace = System.Diagnostics.StackTrace;

public partial class GameManager
{
    private static string TOKEN = "encrypt";
    private string SERVER_URL = PlatformDefine.GetServerUrl();


    /// <summary>
    /// Created once per instance through ServerTime.GetNewTime; LevelUp and LevelupByBonus ask for
    /// their own fresh ServerTime instead of reading this field.
    /// </summary>
    public ServerTime serverTime = ServerTime.GetNewTime();

    private string SERVER_ID = PlatformDefine.GetAgent();
    public string errorStr = "firsetStr";
    private static GameManager instance;
    public int ExpeditionFightCount;
    public int CRC_MESSAGE2_SHOW_TIME;
    public int CRC_MESSAGE1_SHOW_TIME;
    public List<TaskProgress> TaskHistory = new List<TaskProgress>();
    public List<TaskProgress> TaskInvite = new List<TaskProgress>();
    public List<TaskProgress> TaskInvitee = new List<TaskProgress>();
    public List<TaskProgress> GetTaskInvitee = new List<TaskProgress>();
    public List<Friend> TaskMyInvitee = new List<Friend>();
    public List<GuildDefenseBossRank> GuildDefenseRankList = new List<GuildDefenseBossRank>();
    public List<BossKillRankNetMsg> BossKillRankList = new List<BossKillRankNetMsg>();
    public List<GuildAttackBossRank> GuildAttackRankList = new List<GuildAttackBossRank>();
    public List<GuildMember> GuildDonateList = new List<GuildMember>();
    public List<TaskProgress> TodayTask = new List<TaskProgress>();
    public List<TaskProgress> DailyTaskList = new List<TaskProgress>();
    /// <summary>
    /// -1 means no borrowed friend hero; SaveWarTeam compares each slot against this value and
    /// stores a matching slot as 0 instead of the id.
    /// </summary>
    public int friendHeroId = -1;

    public List<Friend> MyFriends = new List<Friend>();
    public List<Friend> MyFriendRequest = new List<Friend>();

    public float battleSpeed = 1.5f;

    /// <summary>
    /// Defaults to 2; the property below stores any value without a range check.
    /// </summary>
    private int chooseHeroIndex = 2;
    public BuyGuildHeroNetMsg buyGuildHeroNetMsg { get; set; }
    public SceneContainer SceneContainer { get; set; }
    public int ChooseHeroIndex
    {
        get { return chooseHeroIndex; }
        set { chooseHeroIndex = value; }
    }

    public CharacterContainer CharacterContainer { get; set; }
    public PlayerLevelContainer PlayerLevelContainer { get; set; }
    public SkillContainer SkillContainer { get; set; }
    public TaskContainer TaskContainer { get; set; }

    private Player currentPlayer;
    private int coin;
    /// <summary>
    /// Reward items collected for the current battle; ResetReward empties this list along with Exp
    /// and Coin.
    /// </summary>
    private List<Character> items = new List<Character>();
    private int itemCount;
    private int exp;
    private int musicFlag;
    private int finalLoginTimeStamp;
    /// <summary>
    /// Starts at 1, while the music and sound flags start at 0.
    /// </summary>
    private int sentenseFlag = 1;
    private int soundFlag;
    /// <summary>
    /// These volumes default to 0.5 in memory, but the matching Load methods return 0 when nothing
    /// has been saved, so a value loaded from PlayerPrefs replaces this default.
    /// </summary>
    private float musicVolum = 0.5f;
    private float soundVolum = 0.5f;
    private float soundWord = 0.5f;

    //单角色共有
    public bool hasLoadTask;
    /// <summary>
    /// Index into Heroes of the hero whose turn it is; InitHero resets it to 0 and UpdateHeroTurn
    /// cycles it.
    /// </summary>
    private int heroTurn;

    /// <summary>
    /// Index into Heroes of the hero being attacked, read by GetAttackHero, HeroUnderAttack and the
    /// no-argument HeroDead.
    /// </summary>
    private int attackHeroTarget;

    //单角色共有
    private int monsterTurn;
    /// <summary>
    /// Index into Monsters of the monster the heroes attack, advanced round-robin by
    /// UpdateAttackTarget; monsterTurn above plays the same role for whose turn it is on the
    /// monster side.
    /// </summary>
    private int attackTarget;


    private List<Character> heroes = new List<Character>();
    private List<Character> monsters = new List<Character>();

    private Scene currentScene;
    private Quest currentQuest;

    private List<QuestProgress> gameProgress = new List<QuestProgress>();


    #region runtime game status
    public Player TempPlayer { get; set; }
    public Player ValiPlayer { get; set; }
    public TeamCharacter TempCharacter { get; set; }
    public BookProgress TempBookProgress { get; set; }
    public TaskProgress TempTaskProgress { get; set; }
    public Friend TempFriend { get; set; }
    public Friend friend { get; set; }
    public DrawType CommonDrawType { get; set; }
    public List<TeamCharacter> DrawTenCharacter { get; set; }

    #endregion

    /// <summary>
    /// WWW requests kept in a list that is exposed through Process; this class only stores them.
    /// </summary>
    private List<WWW> process = new List<WWW>();
    public List<WWW> Process
    {
        get { return process; }
        set { process = value; }
    }

    int __errorcount = 0;

    /// <summary>
    /// The setter logs on every assignment above zero, including repeated assignments of the same
    /// value.
    /// </summary>
    public int errorCount
    {
        get { return __errorcount; }
        set 
        {
            
            __errorcount = value;
            if (value > 0)
            {
                UnityEngine.Debug.Log("errorcout > 0 =======");
                
            }
        }
    }
    private List<int> elementHeroes = new List<int>();
    public List<int> ElementHeroes
    {
        get { return elementHeroes; }
        set
        {
            elementHeroes = value;
        }
    }

    public bool islastBattleWin = false;

    public bool IsLastBattleWin
    {
        get { return islastBattleWin; }
        set {
            islastBattleWin = value;
        }
    }

    public bool IsTimeout { get; set; }
    public bool SyncDataInMainMenu { get; set; }


    public int totalCost = 0;
    public int totalExp = 0;

    public TeamCharacter targetHero;

    public bool HasBeenChangedTeamUnion = false;

    /// <summary>
    /// Six slots, the same count LoadWarTeam reads from the KEY_WARTEAM keys.
    /// </summary>
    private int[] warTeam = new int[6];
    public int[] WarTeam
    {
        get { return warTeam; }
        set { warTeam = value; }
    }


    //-------------------------------------------
    private List<TeamCharacter> cardsOnBattle = new List<TeamCharacter>();
    public List<TeamCharacter> CardsOnBattle
    {
        get { return cardsOnBattle; }
        set
        {
            cardsOnBattle = value;
        }
    }

    private TutorialStep loaclTutorialStep = TutorialStep.none;
    public TutorialStep LoaclTutorialStep
    {
        get { return loaclTutorialStep; }
        set
        {
            loaclTutorialStep = value;
        }
    }
    private TutorialStep_1 loaclTutorialStep_1 = TutorialStep_1.none;
    public TutorialStep_1 LoaclTutorialStep_1
    {
        get { return loaclTutorialStep_1; }
        set
        {
            loaclTutorialStep_1 = value;
        }
    }

    private GuildDonateNetMsg guildDonateNetMsg = new GuildDonateNetMsg();
    public GuildDonateNetMsg GDonateNetMsg
    {
        get { return guildDonateNetMsg; }
        set
        {
            guildDonateNetMsg = value;
        }
    }

    private List<TaskProgress> guildBossTaskList = new List<TaskProgress>();
    public List<TaskProgress> GuildBossTaskList
    {
        get { return guildBossTaskList; }
        set
        {
            guildBossTaskList = value;
        }
    }

    public bool hasInitSyncTeamData = false;
    public bool hasInitSyncPlayerData = false;

    // Use this for initialization
    private GameManager()
    {
    }

    /// <summary>
    /// Creates the instance lazily on first call; because the constructor is private, this is the
    /// only way to get one, so every caller shares the same lists and indices.
    /// </summary>
    public static GameManager GetInstance()
    {
        if (instance == null)
        {
            instance = new GameManager();
        }

        return instance;
    }


    public string serverVersion = string.Empty;
    //掉落金币
    public int DropCoin()
    {
        // Example: Coins 100 with DoubleCoin gives 200 and delta (int)(200 * 0.15) = 30, so
        // Random.Next(170, 230) yields 170 to 229 because the upper bound is exclusive. Math.Max
        // keeps the result at least 10, which is what a zero-coin quest returns.
        int coin = CurrentQuest.Coins;
        if (CurrentQuest.DoubleCoin)
        {
            coin *= 2;
        }

        int delta = (int)(coin * 0.15);
        System.Random r = new System.Random();

        return Math.Max(10, r.Next(coin - delta, coin + delta));
    }


    /// <summary>
    /// Rebuilds Heroes from CardsOnBattle. Each card's fighting properties are recalculated first.
    /// Guild attack and defense increases are then applied, but only when GetMyGuild returns a
    /// guild, and card union bonuses are applied last. Cards are sorted by TeamOrder, which also
    /// becomes each card's PosIndex, and the hero turn restarts at 0.
    /// </summary>
    public void InitHero()
    {
        Heroes.Clear();

        for (int i = 0; i < CardsOnBattle.Count; i++)
        {
            CardsOnBattle[i].RecalcFightingProperty();
        }

        GuildModel guildModel = GuildSystem.Instance.GetMyGuild();

        if (guildModel != null)
        {
            CardUnionTable.Instance.ApplyGuildAddtion(CardsOnBattle, guildModel.DefenseIncrease, guildModel.AttackIncrease);
        }

        CardUnionTable.Instance.ApplyBonus(CardsOnBattle);

        // Ascending TeamOrder by subtraction: for orders 3 and 1 the comparison gives 2, which
        // puts 1 first. The sort is in place, so CardsOnBattle itself keeps the new order for
        // later readers.
        CardsOnBattle.Sort((TeamCharacter a, TeamCharacter b) =>
        {
            return a.TeamOrder - b.TeamOrder;
        });

        for (int i = 0; i < CardsOnBattle.Count; i++)
        {
            CardsOnBattle[i].PosIndex = CardsOnBattle[i].TeamOrder;
            Heroes.Add(CardsOnBattle[i]);
        }


        HeroTurn = 0;
    }




    /// <summary>
    /// Fills Monsters for one battle of a quest. A boss battle is one whose BattleId + 1 equals the
    /// quest's battle count; there every slot that yields a monster is placed. Otherwise each slot
    /// is rolled against its MonsterProbability and each slot index is used at most once. Passes
    /// over the slots repeat until MonsterCount monsters are placed.
    /// </summary>
    public void InitMonster(Quest quest, int battleId)
    {
        Battle battle = quest.BattleList[battleId];
        Monsters.Clear();
        int count = battle.MonsterCount;
        bool bossbattle = quest.BattleList.Count == battle.BattleId + 1;
        List<int> posId = new List<int>();
        Character monster = null;

        while (count > 0)
        {
            for (int i = 0; i < battle.Monsters.Length; i++)
            {
                int monsterId = battle.Monsters[i];

                // The guild is only dereferenced for scene 1900 and 1901 quests, so those quests
                // need the player to belong to a guild.
                GuildModel guildModel = GuildSystem.Instance.GetMyGuild();

                float probability = battle.MonsterProbability[i];
                int monsterhp = battle.MonsterHP[i];
                int monstermp = battle.MonsterHP[i];

                //小怪 boss fixed super monster relate to total fight  
                //boss monster increase by guild defense
                if (quest.SceneId == 1900)//guild attack boss
                {
                    // Each boss level above 1 adds 5% HP, with integer truncation: level 3 gives
                    // addp 10, so 1000 HP becomes 1000 + 1000 * 10 / 100 = 1100.
                    if (guildModel.CurAttackBossLevel > 1)
                    {
                        int addp = (guildModel.CurAttackBossLevel - 1) * 5;
                        monsterhp += (monsterhp * addp / 100);
                        monstermp += (monstermp * addp / 100);
                    }
                }
                else if (quest.SceneId == 1901)//guild defense boss
                {
                    if (guildModel.CurDefenseBossLevel > 1)
                    {
                        int addp = (guildModel.CurDefenseBossLevel - 1) * 5;
                        monsterhp += (monsterhp * addp / 100);
                        monstermp += (monstermp * addp / 100);
                    }
                }


                // When the server record names the same character and has a non-empty LocateName,
                // its CurrentHp replaces the table and level-scaled HP computed above.
                MonsterBattleInfo monsterbattleinfo = BattleSystem.Instance.GetMonsterBattleInfo(quest.SceneId, quest.QuestId, battleId, i);

                if (monsterbattleinfo != null && monsterbattleinfo.LocateName != string.Empty && monsterbattleinfo.CharacterId == monsterId)
                {
                    UnityEngine.Debug.Log("reset monster hp from server");
                    UnityEngine.Debug.Log(string.Format("characterid:{0}, groupid:{1}, teamindex:{2}, hp:{3}", monsterbattleinfo.CharacterId, monsterbattleinfo.GroupIndex, monsterbattleinfo.TeamIndex, monsterbattleinfo.CurrentHp));

                    monsterhp = monsterbattleinfo.CurrentHp;
                    monstermp = 1000000;
                }



                //小怪 boss fixed super monster relate to total fight  
                //boss monster increase by guild defense
                int monsterAttackFix = battle.MonsterAttack[i];
                // Attack grows by only 1% per level above 1, not 5%: level 3 turns attack 500 into
                // 500 + 500 * 2 / 100 = 510.
                if (quest.SceneId == 1900)
                {
                    if (guildModel.CurAttackBossLevel > 1)
                    {
                        int addp = guildModel.CurAttackBossLevel - 1;
                        monsterAttackFix += monsterAttackFix * addp / 100;
                    }
                }
                else if (quest.SceneId == 1901)
                {
                    if (guildModel.CurDefenseBossLevel > 1)
                    {
                        int addp = guildModel.CurDefenseBossLevel - 1;
                        monsterAttackFix += monsterAttackFix * addp / 100;
                    }
                }
///////////////////////attack base fix === end ////////////////////////////////////////////
                monster = CharacterContainer.GetMonsterCharacter(monsterId, monsterhp, monstermp, monsterAttackFix);
                if (monster != null)
                {
                    // For non-boss battles, posId remembers the slots already used, so a later
                    // pass over the slots cannot place a second monster at the same PosIndex.
                    if (!bossbattle && Utils.RandomRate(probability))
                    {
                        if (!posId.Contains(i))
                        {
                            monster.PosIndex = i;
                            Monsters.Add(monster);
                            count--;
                            posId.Add(i); //use to filter
                        }
                    }
                    else if (bossbattle)
                    {
                        monster.PosIndex = i;
                        Monsters.Add(monster);
                        count--;
                    }
                    //else nothing
                }
                // Ends the pass as soon as enough monsters are placed, so the remaining slots are
                // not rolled.
                if (count <= 0)
                {
                    break;
                }
            }
        }

        // Insertion pass that orders Monsters by ascending PosIndex, because repeated passes can
        // add slots out of order. Trace for PosIndex [3,0,1]: at i=1 the 0 is inserted before the
        // 3 and its old copy removed, giving [0,3,1]. At i=2 the 1 moves before the 3, giving
        // [0,1,3], and the inner search finds no earlier entry that is larger.
        count = Monsters.Count;
        if (count > 1)
        {
            for (int i = 1; i < count; i++)
            {
                monster = Monsters[i];
                if (monster.PosIndex < Monsters[i - 1].PosIndex)
                {
                    Monsters.Insert(i - 1, monster);
                    Monsters.RemoveAt(i + 1);
                    //search 
                    for (int j = 0; j < i - 1; j++)
                    {
                        if (monster.PosIndex < Monsters[j].PosIndex)
                        {
                            Monsters.Insert(j, monster);
                            Monsters.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads the five data tables in a fixed order through Utils.LoadEncryptTable and each
    /// container's LoadFromText, asserting after each step that the container was built.
    /// </summary>
    public void LoadData()
    {
        string table = null;
        //scene
        table = Utils.LoadEncryptTable("scene");
        SceneContainer = global::SceneContainer.LoadFromText(table);
        Utils.ASSERT(SceneContainer != null, "Can't read scene.xml");
        //character
        table = Utils.LoadEncryptTable("character");
        CharacterContainer = global::CharacterContainer.LoadFromText(table);
        Utils.ASSERT(CharacterContainer != null, "Can't read character.xml");
        //player level
        table = Utils.LoadEncryptTable("playerLevel");
        PlayerLevelContainer = global::PlayerLevelContainer.LoadFromText(table);
        Utils.ASSERT(PlayerLevelContainer != null, "Can't read playerLevel.xml");
        //skill
        table = Utils.LoadEncryptTable("skill");
        SkillContainer = global::SkillContainer.LoadFromText(table);
        Utils.ASSERT(SkillContainer != null, "Can't read skill.xml");
        //task
        table = Utils.LoadEncryptTable("task");
        this.TaskContainer = global::TaskContainer.LoadFromText(table);
        Utils.ASSERT(this.TaskContainer != null, "Can't read task.xml");
    }



    #region For Online GamePay, refacting later

    public Quest CurrentQuest
    {
        get { return currentQuest; }
        set { currentQuest = value; }
    }

    public Scene CurrentScene
    {
        get { return currentScene; }
        set { currentScene = value; }
    }

    public Player CurrentPlayer
    {
        get
        {
            return currentPlayer;
        }
        set
        {
            currentPlayer = value;
        }
    }

    public int Coin
    {
        get { return coin; }
        set
        {
            coin = value;
        }
    }

    public List<Character> Items
    {
        get { return items; }
        set
        {
            items = value;
        }
    }

    public int ItemCount
    {
        get { return itemCount; }
        set
        {
            itemCount = value;
        }
    }

    public int Exp
    {
        get { return exp; }
        set
        {
            exp = value;
        }
    }

    public int MusicFlag
    {
        get { return musicFlag; }
        set
        {
            musicFlag = value;
        }
    }
    public int SentenseFlag
    {
        get { return sentenseFlag; }
        set
        {
            sentenseFlag = value;
        }
    }

    public int FinalLoginTimeStamp
    {
        get { return finalLoginTimeStamp; }
        set
        {
            finalLoginTimeStamp = value;
        }
    }


    public float MusicVolum
    {
        get { return musicVolum; }
        set
        {
            musicVolum = value;
        }
    }

    public int SoundFlag
    {
        get { return soundFlag; }
        set
        {
            soundFlag = value;
        }
    }
    public float SoundVolum
    {
        get { return soundVolum; }
        set
        {
            soundVolum = value;
        }
    }
    public float SoundWord
    {
        get { return soundWord; }
        set
        {
            soundWord = value;
        }
    }

    public int HeroTurn
    {
        get { return heroTurn; }
        set
        {
            heroTurn = value;
        }
    }

    public int AttackHeroTarget
    {
        get { return attackHeroTarget; }
        set
        {
            attackHeroTarget = value;
        }
    }

    public int MonsterTurn
    {
        get { return monsterTurn; }
        set
        {
            monsterTurn = value;
        }
    }

    public int AttackTarget
    {
        get { return attackTarget; }
        set { attackTarget = value; }
    }

    public List<Character> Heroes
    {
        get { return heroes; }
        set
        {
            heroes = value;
        }
    }

    public List<Character> Monsters
    {
        get { return monsters; }
        set
        {
            monsters = value;
        }
    }

    public List<QuestProgress> GameProgress
    {
        get { return gameProgress; }
        set { gameProgress = value; }
    }

    //获得角色状态
    public Character GetCurrentMonster()
    {
        // Indexes the list directly, so an out-of-range MonsterTurn throws
        // ArgumentOutOfRangeException; the turn and death methods adjust it as the list changes.
        return Monsters[MonsterTurn];
    }

    //获得要进攻怪物状态
    public Character GetAttackMonster()
    {
        return Monsters[AttackTarget];
    }

    //获得当前英雄状态
    public Character GetCurrentHero()
    {
        return Heroes[HeroTurn];
    }

    //获得要进攻的角色状态
    public Character GetAttackHero()
    {
        return Heroes[AttackHeroTarget];
    }

    //怪物死掉以后，调整nexttarget et current monster ,remove monster from 怪物 list
    public void MonsterDead()
    {
        // Removes the current attack target and steps the turn index back by one when it is above
        // 0; AttackTarget itself is left as it is.
        Monsters.Remove(GetAttackMonster());
        if (MonsterTurn > 0)
        {
            MonsterTurn -= 1;
        }
    }

    /// <summary>
    /// Keeps MonsterTurn aligned after a removal; when the removed monster sat at or before the
    /// turn index, the index steps back. With [A,B,C] and turn 2, removing B leaves turn 1, still
    /// on C. Removing C instead leaves turn 1 on B, so the next UpdateMonsterTurn gives (1+1) % 2 =
    /// 0, the monster that followed C in the cycle.
    /// </summary>
    public void MonsterDead(Character monster)
    {
        int index = Monsters.IndexOf(monster);
        Monsters.Remove(monster);
        if (MonsterTurn > 0 && index <= MonsterTurn)
        {
            MonsterTurn -= 1;
        }
        else if (MonsterTurn == Monsters.Count)
        {
            MonsterTurn = 0;
        }
        UnityEngine.Debug.Log("MonsterTurn:" + MonsterTurn);
    }

    public void UpdateAttackTarget()
    {
        if (Monsters.Count > 0)
        {
            // Round-robin: with 3 monsters, target 2 becomes (2+1) % 3 = 0. An empty list leaves
            // the target unchanged, which avoids an integer modulo by zero.
            AttackTarget = (AttackTarget + 1) % Monsters.Count;
            UnityEngine.Debug.Log(AttackTarget);
        }
    }

    public void UpdateMonsterTurn()
    {
        if (Monsters.Count > 0)
        {
            // Same wrap-around as UpdateAttackTarget, applied to the monster whose turn it is.
            MonsterTurn = (MonsterTurn + 1) % Monsters.Count;
        }
    }

    public void MonsterUnderAttack(int damage)
    {
        // Damage goes to whatever GetAttackMonster returns, so AttackTarget must index a monster
        // that is still in the list.
        GetAttackMonster().UnderAttack(damage);
    }

    public void HeroUnderAttack(int damage)
    {
        GetAttackHero().UnderAttack(damage);
    }

    public void UpdateHeroTurn()
    {
        if (Heroes.Count > 0)
        {
            HeroTurn = (HeroTurn + 1) % Heroes.Count;
            UnityEngine.Debug.Log(MonsterTurn);
        }
    }

    public void HeroDead()
    {
        Heroes.Remove(GetAttackHero());
        if (HeroTurn > 0)
        {
            HeroTurn -= 1;
        }
    }

    /// <summary>
    /// Same index adjustment as MonsterDead(Character), applied to Heroes and HeroTurn.
    /// </summary>
    public void HeroDead(Character hero)
    {
        int index = Heroes.IndexOf(hero);
        Heroes.Remove(hero);
        if (HeroTurn > 0 && index <= HeroTurn)
        {
            HeroTurn -= 1;
        }
        else if (HeroTurn == Heroes.Count)
        {
            HeroTurn = 0;
        }
        UnityEngine.Debug.Log("HeroTurn:" + HeroTurn);
    }

    /// <summary>
    /// Returns every index of the chosen side, heroes when isHero is true and monsters otherwise.
    /// type and target do not change the result, so with 3 monsters left the result is [0,1,2].
    /// </summary>
    public List<int> GetAttackTarget(SkillType type, int target, bool isHero)
    {
        List<int> targets = new List<int>();
        List<Character> chars = Monsters;
        if (isHero)
        {
            chars = heroes;
        }

        for (int i = 0; i < chars.Count; i++ )
        {
            targets.Add(i);
        }

        return targets;
    }

    /// <summary>
    /// Marks the quest complete and returns the quest that follows it, unlocking that quest. Inside
    /// a scene the next QuestList entry follows. After a scene's last quest, the scene is marked
    /// complete, the next scene in SceneContainer.scenes is raised to at least Unlocked, and its
    /// first quest follows. Statuses already at or above Unlocked are left untouched. Returns null
    /// after the last quest of the last scene.
    /// </summary>
    public Quest UpdateQuestProgress( Quest quest)
    {
        Quest nextQuest = null;
        quest.Status = GameStatus.Complete;

        //update current scene
        Scene currentScene = SceneContainer.GetScene(quest.SceneId);
        int index = currentScene.QuestList.FindIndex(q => q.QuestId == quest.QuestId);

        if (index != currentScene.QuestList.Count - 1)
        {//update next quest
            nextQuest = currentScene.QuestList[index + 1];
        }
        else
        {//update next scene
            currentScene.Status = GameStatus.Complete;
            int index2 = SceneContainer.scenes.FindIndex(s => s.SceneId == currentScene.SceneId);
            if (index2 != SceneContainer.scenes.Count - 1)
            {
                if (SceneContainer.scenes[index2 + 1].Status < GameStatus.Unlocked)
                {
                    SceneContainer.scenes[index2 + 1].Status = GameStatus.Unlocked;
                }
                nextQuest = SceneContainer.scenes[index2 + 1].QuestList[0];
            }
        }

        if (nextQuest != null && nextQuest.Status < GameStatus.Unlocked)
        {
            nextQuest.Status = GameStatus.Unlocked;
        }
        return nextQuest;
    }

    /// <summary>
    /// Finds the same following quest as UpdateQuestProgress but changes state only when it crosses
    /// into a new scene, raising that scene to at least Unlocked. The given quest, its scene and
    /// the returned quest keep their statuses.
    /// </summary>
    public Quest NextQuestProgress(Quest quest)
    {
        Quest nextQuest = null;

        //update current scene
        Scene currentScene = SceneContainer.GetScene(quest.SceneId);
        int index = currentScene.QuestList.FindIndex(q => q.QuestId == quest.QuestId);

        if (index != currentScene.QuestList.Count - 1)
        {//update next quest
            nextQuest = currentScene.QuestList[index + 1];
        }
        else
        {//update next scene
            int index2 = SceneContainer.scenes.FindIndex(s => s.SceneId == currentScene.SceneId);
            if (index2 != SceneContainer.scenes.Count - 1)
            {
                if (SceneContainer.scenes[index2 + 1].Status < GameStatus.Unlocked)
                {
                    SceneContainer.scenes[index2 + 1].Status = GameStatus.Unlocked;
                }
                nextQuest = SceneContainer.scenes[index2 + 1].QuestList[0];
            }
        }
        return nextQuest;
    }

    /// <summary>
    /// Copies a saved progress record's status onto its quest. The last-quest test compares QuestId
    /// with QuestList.Count - 1, so quest ids are treated as zero-based positions: in a three-quest
    /// scene only QuestId 2 counts. Completing that quest completes the scene and passes the unlock
    /// of what follows to SceneContainer.UnlockNextQuest. Any other record only raises the scene to
    /// at least Unlocked.
    /// </summary>
    public void UnlockNextQuest(QuestProgress questprogress)
    {
        Scene scene = SceneContainer.GetScene(questprogress.SceneId);
        Quest quest = SceneContainer.GetQuest(questprogress.SceneId, questprogress.QuestId);

        quest.Status = questprogress.Status;

        if (quest.QuestId == scene.QuestList.Count - 1 && quest.Status == GameStatus.Complete)
        {
            scene.Status = GameStatus.Complete;
            this.SceneContainer.UnlockNextQuest(questprogress.SceneId, questprogress.QuestId);
        }
        else if (scene.Status < GameStatus.Unlocked)
        {
            scene.Status = GameStatus.Unlocked;
        }
    }
    #endregion

    /// <summary>
    /// Writes the card's id into CurrentPlayer.Team when it has a slot, where a TeamPos of -1 means
    /// none, and makes it Leader when IsLeader says so. It then copies EvolutionItem from the
    /// level-1 character template; an unknown CharacterId leaves EvolutionItem unchanged.
    /// </summary>
    public void FixNewTeamCard(TeamCharacter card)
    {
        if (card.TeamPos > -1)
        {
            CurrentPlayer.Team[card.TeamPos] = card.Id;
        }
        if (card.IsLeader())
        {
            CurrentPlayer.Leader = card.Id;
        }
        Character c = CharacterContainer.GetCharacter(card.CharacterId, 1);
        if (c != null)
        {
            card.EvolutionItem = c.EvolutionItem;
        }
    }


    public string GetStatusString(GameStatus status)
    {
        // The localization key is the enum name in lower case, so GameStatus.Complete looks up
        // complete.
        return LocalizationX.instance.Get(status.ToString().ToLower());
    }

    /// <summary>
    /// Items is cleared in place, so anything else holding the same list sees it emptied.
    /// </summary>
    public void ResetReward()
    {
        Exp = 0;
        Coin = 0;
        Items.Clear();
    }

    //等级和经验相关
    public float GetExpRatio(int nextLevelExp)
    {
        // Measures progress inside the current level from that level's threshold: threshold 100,
        // player exp 150 and nextLevelExp 200 give 50 / 100 = 0.5.
        var player = PlayerLevelContainer;
        PlayerLevel currentLevel = player.GetPlayerLevel(CurrentPlayer.Level);
        int currExp = CurrentPlayer.Exp - currentLevel.Exp;
        int nextExp = nextLevelExp - currentLevel.Exp;

        return (float)currExp / (float)nextExp;
    }

    //等级和经验相关
    public int GetNeedExp(int nextLevelExp)
    {
        var player = PlayerLevelContainer;
        PlayerLevel currentLevel = player.GetPlayerLevel(CurrentPlayer.Level);
        int currExp = CurrentPlayer.Exp - currentLevel.Exp;
        int nextExp = nextLevelExp - currentLevel.Exp;

        // Works out to nextLevelExp - CurrentPlayer.Exp, because the current threshold cancels;
        // with the numbers above, 200 - 150 = 50.
        return nextExp - currExp;
    }

    /// <summary>
    /// Level & Exp
    /// </summary>
    public void LevelUp(PlayerLevel level)
    {
        // Adds exactly one level with the bonuses of the given row, refills CurrentStamina to the
        // new maximum and restarts the stamina recovery time from the server time.
        var player = CurrentPlayer;
        player.Level++;
        player.Stamina += level.StaminaBonus;
        //stamina
        player.CurrentStamina = player.Stamina;
        player.MaxFriendCount += level.MaxfriendBonus;
        //friend count
        player.Leadership += level.LeadershipBonus;
        //leadership
        player.LastRecoverTime = ServerTime.GetNewTime().Now;
    }

    /// <summary>
    /// Applies a combined bonus from GetLevelUpBonus in one step. A null bonus or one with Level 0
    /// changes nothing, so callers can pass the result without checking whether a level was gained.
    /// </summary>
    public void LevelupByBonus(PlayerLevel levelBonus)
    {
        if (levelBonus != null && levelBonus.Level > 0)
        {
            var player = CurrentPlayer;
            player.Level += levelBonus.Level;
            player.Stamina += levelBonus.StaminaBonus;

            player.CurrentStamina = player.Stamina;
            player.MaxFriendCount += levelBonus.MaxfriendBonus;
            player.Leadership += levelBonus.LeadershipBonus;

            player.LastRecoverTime = ServerTime.GetNewTime().Now;
            string stat = string.Format("level up! level: {0}, stamina: {1}", CurrentPlayer.Level, CurrentPlayer.Stamina);
            UnityEngine.Debug.Log(stat);
        }
    }

    /// <summary>
    /// Computes, without changing CurrentPlayer, how many levels a gain of exp reaches, summing the
    /// stamina, friend and leadership bonuses of each level reached; LevelupByBonus applies the
    /// result. Trace: exp 150, next thresholds 200, 300 and 450, gain 200. The total 350 reaches
    /// 200 (150 exp left) and 300 (50 left) but not 450, so Level is 2.
    /// </summary>
    public PlayerLevel GetLevelUpBonus(int exp)
    {
        PlayerLevel levelBonus = new PlayerLevel();
        int currentExp = CurrentPlayer.Exp;
        int currentLevel = CurrentPlayer.Level;

        PlayerLevel nextLevel = PlayerLevelContainer.NextLevel(currentLevel);
        PlayerLevel lastLevel = PlayerLevelContainer.GetPlayerLevel(currentLevel);

        // Each pass takes one more level, subtracts what that threshold still needed from the
        // remaining exp, then moves nextLevel to the following threshold. The loop ends when exp
        // runs out or the next threshold is out of reach.
        while (currentExp + exp >= nextLevel.Exp)
        {
            levelBonus.Level++;
            levelBonus.StaminaBonus += nextLevel.StaminaBonus;
            levelBonus.MaxfriendBonus += nextLevel.MaxfriendBonus;
            levelBonus.LeadershipBonus += nextLevel.LeadershipBonus;

            //exp出去当前等级的经验
            int needExp = nextLevel.Exp - currentExp;
            exp -= needExp;

            nextLevel = PlayerLevelContainer.NextLevel(currentLevel + levelBonus.Level);

            // Reaching exactly 0 still counts the level just gained, because the while test uses
            // >=.
            if (exp <= 0)
                break;

            currentExp += needExp;
        }

        return levelBonus;
    }
    //local settings
    public int LoadLocalPlayerId()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so 0 means no player id was saved.
        int playerid = PlayerPrefs.GetInt("KEY_PLAYER_ID");
        return playerid;
    }

    public void RemoveLocalPlayer()
    {
        // DeleteAll removes every PlayerPrefs key, including the war team, the audio settings and
        // the tutorial steps, not only the player id.
        PlayerPrefs.DeleteKey("KEY_PLAYER_ID");
        PlayerPrefs.DeleteAll();
    }

    public void SaveLocalPlayer(Player player)
    {
        PlayerPrefs.SetInt("KEY_PLAYER_ID", player.PlayerId);
        PlayerPrefs.Save();
    }

    public int[] LoadWarTeam()
    {
        // A slot key that was never saved reads as 0, the same value SaveWarTeam writes for a
        // friend's hero.
        int[] team = new int[6];
        for (var i = 0; i < team.Length; i++)
        {
            team[i] = PlayerPrefs.GetInt(Constants.KEY_WARTEAM[i]);
        }
        return team;
    }

    public void SaveWarTeam(int[] goTeam)
    {
        for (var i = 0; i < goTeam.Length; i++)
        {
            // A borrowed friend hero is stored as 0, so it is not restored into the team by
            // LoadWarTeam. The friend id is read through the singleton, which is this same object.
            if (goTeam[i] == GameManager.GetInstance().friendHeroId)
            {
                UnityEngine.Debug.LogError("found friend in team " + goTeam[i]);
                PlayerPrefs.SetInt(Constants.KEY_WARTEAM[i], 0);
                PlayerPrefs.Save();
            }
            else
            {
                PlayerPrefs.SetInt(Constants.KEY_WARTEAM[i], goTeam[i]);
                PlayerPrefs.Save();    
            }
        }
    }

    public void SaveMusicFlag(int flag)
    {
        PlayerPrefs.SetInt("INIT_MUSICFLAG", flag);
        PlayerPrefs.Save();
    }

    public void SetSentenseDisplay(int flag)
    {
        PlayerPrefs.SetInt("SHOW_SENTENSE", flag);
        PlayerPrefs.Save();
    }

    public int LoadMusicFlag()
    {
        // Each Load method here returns 0 when its key was never saved.
        int flag = PlayerPrefs.GetInt("INIT_MUSICFLAG");
        return flag;
    }

    public float LoadMusicVolum()
    {
        float flag = PlayerPrefs.GetFloat("INIT_MUSICVOLUM");
        return flag;
    }

    public void SaveMusicVolum(float flag)
    {
        PlayerPrefs.SetFloat("INIT_MUSICVOLUM", flag);
        PlayerPrefs.Save();
    }


    public void SaveSoundFlag(int flag)
    {
        PlayerPrefs.SetInt("INIT_SOUNDFLAG", flag);
        PlayerPrefs.Save();
    }

    public int LoadSoundFlag()
    {
        int flag = PlayerPrefs.GetInt("INIT_SOUNDFLAG");
        return flag;
    }

    public float LoadSoundVolum()
    {
        float flag = PlayerPrefs.GetFloat("INIT_SOUNDVOLUM");
        return flag;
    }

    public void SaveSoundWord(float flag)
    {
        PlayerPrefs.SetFloat("INIT_SOUNDWORD", flag);
        PlayerPrefs.Save();
    }

    public float LoadSoundWord()
    {
        float flag = PlayerPrefs.GetFloat("INIT_SOUNDWORD");
        return flag;
    }

    public void SaveSoundVolum(float flag)
    {
        PlayerPrefs.SetFloat("INIT_SOUNDVOLUM", flag);
        PlayerPrefs.Save();
    }

    public void SaveComments(int comment)
    {
        PlayerPrefs.SetInt(Constants.KEY_COMMENTS, comment);
        PlayerPrefs.Save();
    }

    public int LoadComments()
    {
        int comment = PlayerPrefs.GetInt(Constants.KEY_COMMENTS);
        return comment;
    }

    public void SaveCommentsCount(int commentindex)
    {
        PlayerPrefs.SetInt(Constants.KEY_COMMENTSCOUNT, commentindex);
        PlayerPrefs.Save();
    }

    public int LoadCommentsCount()
    {
        int count = PlayerPrefs.GetInt(Constants.KEY_COMMENTSCOUNT);
        return count;
    }

    public void SaveIndex(int index)
    {
        PlayerPrefs.SetInt(Constants.KEY_SPRITE, index);
        PlayerPrefs.Save();
    }

    public int LoadIndex()
    {
        int index = PlayerPrefs.GetInt(Constants.KEY_SPRITE);
        return index;
    }

    public void TutorialSaveStep()
    {
        // Both tutorial tracks are stored as their integer enum values under separate keys.
        PlayerPrefs.SetInt("turKey", (int)loaclTutorialStep);
        PlayerPrefs.SetInt("turKey_1", (int)loaclTutorialStep_1);
        PlayerPrefs.Save();
    }

    public bool TutorialLoadStep()
    {
        // A missing key reads as -1 before the cast. The result is true unless the main step
        // equals TutorialStep.none; the second track does not affect it.
        loaclTutorialStep = (TutorialStep)PlayerPrefs.GetInt("turKey", -1);
        loaclTutorialStep_1 = (TutorialStep_1)PlayerPrefs.GetInt("turKey_1", -1);
        if (loaclTutorialStep == TutorialStep.none)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Returns the team slot that holds this id, or -1 when no slot does; IsInTeam below runs the
    /// same search and returns only whether a slot matched.
    /// </summary>
    public int GetHeroOrder(int id)
    {
        for (int i = 0; i < CurrentPlayer.Team.Length; i++)
        {
            if (id == CurrentPlayer.Team[i])
            {
                return i;
            }
        }
        return -1;
    }

    public bool IsInTeam(int heroid)
    {
        for (int i = 0; i < CurrentPlayer.Team.Length; i++)
        {
            if (heroid == CurrentPlayer.Team[i])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The result depends only on dropRate; doubleRate is not read.
    /// </summary>
    public bool DropItem(float dropRate, bool doubleRate)
    {
        return Utils.RandomRate(dropRate);
    }

    /// <summary>
    /// For GroupAttack and Once, the scaled value is split evenly over the enemies and truncated
    /// twice: base 1000, factor 1.5 and 3 enemies give (int)1500 / 3 = 500. Every other skill type
    /// returns 0. For the two handled types, enemyCount must be above 0, or the integer division
    /// throws.
    /// </summary>
    public int CalcBaseDamage(int baseValue, float factor, int enemyCount, SkillType skillType)
    {
        int damage = 0;

        //修改：英雄产生攻击，先计算定义攻击伤害，然后再分配到多个怪物,在此基础上计算技能伤害
        if (skillType == SkillType.GroupAttack || skillType == SkillType.Once)
        {
            damage = (int)(baseValue * factor) / enemyCount;
        }
        return damage;
    }

    /// <summary>
    /// Only Diamond rewards change the player here, adding task.Count to Diamond; Coin and every
    /// other reward type leave CurrentPlayer unchanged.
    /// </summary>
    public void GetTaskReward(TaskProgress task)
    {
        switch (task.Reward)
        {
            case TaskReward.Coin:
                break;
            case TaskReward.Diamond:
                CurrentPlayer.Diamond += task.Count;
                break;
        }
    }



    /// <summary>
    /// Card rewards show the level-1 name of the character whose id is Param1, or an empty string
    /// when none is found. Other rewards use the lower-case enum name as a localization key.
    /// </summary>
    public string GetRewardString(TaskProgress record)
    {
        #region codes
        string rewardString = string.Empty;
        if (record.Reward == TaskReward.Card)
        {
            Character c = CharacterContainer.GetCharacter(record.Param1, 1);
            if (c != null)
            {
                rewardString = c.Name;
            }
        }
        else
        {
            rewardString = LocalizationX.instance.Get(record.Reward.ToString().ToLower());
        }
        return rewardString;
        #endregion
    }
}
