/*
 * Holds one player's battle results for a location, scene and quest, with a fight count and damage
 * values, plus the wrapper types that return ranked lists of such records. The four-argument
 * constructor fills the identity fields and leaves Id at 0. Reset clears only the three counters.
 * A LocateName of "ExpeditionGlobalBoss" marks an expedition record, as it does in
 * MonsterBattleInfo.
 */
using System;
using System.Collections.Generic;

public class BattlePlayerRecord
{

    public BattlePlayerRecord()
    {

    }
    public BattlePlayerRecord(int playerid_, string locatename_, int sceneid_, int questid_)
    {
        locatename = locatename_;
        playerId = playerid_;
        SceneId = sceneid_;
        questId = questid_;
    }
    private int id;
    public int Id { 
        get { return id; }
        set { id = value; }
    }

    private int playerId;
    public int PlayerId { 
        get { return playerId; }
        set { playerId = value; }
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
    /// <summary>
    /// Set to the local time when the object is created, whichever constructor runs; Reset leaves
    /// it unchanged.
    /// </summary>
    private DateTime updateTime = DateTime.Now;
    public DateTime UpdateTime { 
        get { return updateTime; }
        set { updateTime = value; }
    }
    private int fightCount;
    public int FightCount { 
        get { return fightCount; }
        set { fightCount = value; }
    }
    private int damage;
    public int Damage { 
        get { return damage; }
        set { damage = value; }
    }

    private int damagePerBattle;
    public int DamagePerBattle
    {
        get { return damagePerBattle; }
        set { damagePerBattle = value; }
    }

    public void Reset()
    {
        damage = 0;
        fightCount = 0;
        damagePerBattle = 0;
    }
    public bool IsExpeditionScene()
    {
        return locatename == "ExpeditionGlobalBoss";
    }
}


public class BattlePlayerRecordRankItem
{
    public BattlePlayerRecord record;
    public int rank;
    public string name = String.Empty;
    public int level;
    public Gender gender = Gender.Unknow;
    public TeamCharacter leader;
}
public class BattlePlayerRecordRankList
{
    /// <summary>
    /// Set independently of ranklist and not derived from its length.
    /// </summary>
    public int totalCount;
    public List<BattlePlayerRecordRankItem> ranklist = new List<BattlePlayerRecordRankItem>();
}
