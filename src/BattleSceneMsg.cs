/*
 * Holds the data for entering a battle scene: player, scene and quest ids, the monsters and guild
 * bosses to fight, a battle record with its rank list, and a boss level, all as plain get/set
 * properties.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class BattleSceneMsg
{
    public string LocateName = string.Empty;

	int id;
	int playerId;
	int sceneId;
	int questId;
	/// <summary>
	/// Both lists start empty so callers can add entries without a null check, unless a setter
	/// later replaces them.
	/// </summary>
	List<MonsterBattleInfo> monsters = new List<MonsterBattleInfo>();
	List<GuildBossInfo> guildbossList = new List<GuildBossInfo>();
    BattlePlayerRecord record;
    BattlePlayerRecordRankList rankList;
	#region override Method
	#endregion 
	#region MyRegion	
	public int Id
	{ 
		get{return id;} 
		set{id = value;}
	}

	public int PlayerId
	{ 
		get{return playerId;} 
		set{playerId = value;}
	}

	public int SceneId
	{ 
		get{return sceneId;} 
		set{sceneId = value;}
	}

	public int QuestId
	{ 
		get{return questId;} 
		set{questId = value;}
	}
	
	public List<MonsterBattleInfo> Monsters
	{ 
		get{return monsters;} 
		set{monsters = value;}
	}

	public List<GuildBossInfo> GuildbossList
	{ 
		get{
			return guildbossList;} 
		set{
			guildbossList = value;
		}
	}

	public BattlePlayerRecord Record
	{ 
		get{return record;} 
		set{record = value;}
	}
    public BattlePlayerRecordRankList RankList
    {
        get { return rankList; }
        set { rankList = value; }
    }
    public int BossLevel { get; set; }
    #endregion
}
