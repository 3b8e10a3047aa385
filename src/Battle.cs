/*
 * Plain data holders for battles. Battle keeps scene, quest and battle ids, a monster count, four
 * six-element monster arrays and a coin amount that starts at 100. MonsterBattleInfo keeps one
 * monster's place and current hit points. Every property reads and writes its backing field
 * directly, with no checks. The only behaviour is in MonsterBattleInfo: the LocateName
 * "ExpeditionGlobalBoss" marks the expedition boss, which SetExpeditionGlobalBoss assigns and
 * which IsExpeditionBoss and Reset test.
 */
using System;

public class Battle
{
    /// <summary>
    /// These are two-argument format strings: string.Format(SCENE_SCENARIO_PREFIX, 2, 5) gives
    /// "l2s5", and the topic form gives "l2t5".
    /// </summary>
    public const string SCENE_SCENARIO_PREFIX = "l{0}s{1}";
    public const string SCENE_TOPIC_PREFIX = "l{0}t{1}";
    public const string DESC_PREFIX = "desc";
    public const float DIFFICULTY_MAX = 5.0f;
    private int sceneId;
    public int SceneId
    {
        get { return sceneId; }
        set { sceneId = value; }
    }
    private int questId;
    public int QuestId
    {
        get { return questId;}
        set { questId = value; }
    }
    private int battleId;
    public int BattleId
    {
        get { return battleId; }
        set {  battleId = value;}
    }

    private int monsterCount;

    public int MonsterCount
    {
        get { return monsterCount; }
        set { monsterCount = value; }
    }

    /// <summary>
    /// Arrays are reference types, so this getter and the three array getters below hand out the
    /// stored array itself, and callers can change its elements. Each setter can replace the array
    /// with one of any length, so six is only the starting size.
    /// </summary>
    private int[] monsters = new int[6];

    public int[] Monsters
    {
        get { return monsters; }
        set { monsters = value; }
    }

    private float[] monsterProbability = new float[6];

    public float[] MonsterProbability
    {
        get { return monsterProbability; }
        set { monsterProbability = value; }
    }



    private int[] monsterHP = new int[6];

    public int[] MonsterHP
    {
        get { return monsterHP; }
        set { monsterHP = value; }
    }

    private int[] monsterAttack = new int[6];

    public int[] MonsterAttack
    {
        get { return monsterAttack; }
        set { monsterAttack = value; }
    }


    private int coin= 100;
    public int Coin
    {
        get { return coin; }
        set { coin = value; }
    }

}


public class MonsterBattleInfo
{
    private int id;
    public int Id { 
        get { return id; }
        set { id = value; }
    }
    private string locatename = String.Empty;
    public string LocateName { 
        get { return locatename; }
        set { locatename = value; }
    }
    private int sceneId;
    public int SceneId { 
        get { return sceneId; }
        set { sceneId = value; }
    }
    private int questId;
    public int QuestId { 
        get { return questId; }
        set { questId = value; }            
    }
    private int groupIndex;
    public int GroupIndex { 
        get { return groupIndex; }
        set { groupIndex = value; }
    }
    private int teamIndex;        
    public int TeamIndex {
        get { return teamIndex; }
        set { teamIndex = value; }
    }
    private int characterId;
    public int CharacterId { 
        get { return characterId; }
        set { characterId = value; }
    }
    private int currentHp;
    public int CurrentHp { 
        get { return currentHp; }
        set { currentHp = value; }
    }
    public void Reset()
    {
        // Only the boss is touched; any other monster keeps its CurrentHp and every other field.
        if (locatename == "ExpeditionGlobalBoss")
        {
            // the bossvalue init
            CurrentHp = 1500000;
        }
    }

    public bool IsExpeditionBoss()
    {
        return locatename.Equals("ExpeditionGlobalBoss");
    }
    /// <summary>
    /// Overwrites every field except Id, so IsExpeditionBoss returns true afterwards; a later Reset
    /// assigns its own starting hit points.
    /// </summary>
    public void SetExpeditionGlobalBoss()
    {
        locatename = "ExpeditionGlobalBoss";
        SceneId = 1600;
        QuestId = 0;
        currentHp = 1000000;
        groupIndex = 0;
        teamIndex = 1;
        characterId = 361;
    }
    
}
