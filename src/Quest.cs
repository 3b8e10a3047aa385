/*
 * Holds one quest's data: its scene and quest ids, difficulty, coin, exp and stamina rewards,
 * bonus flags, texts, status and the battles it contains. All values are plain get/set properties,
 * and BattleList is shaped for XmlSerializer as a BattleList element holding Battle items.
 * FoundCard reads the monster slots of those battles, and the two scene checks compare the stored
 * scene id with fixed values.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

public class Quest
{
	/// <summary>
	/// Format strings with two placeholders; for example, string.Format with 3 and 2 gives "l3s2"
	/// and "l3t2".
	/// </summary>
	public const string SCENE_SCENARIO_PREFIX = "l{0}s{1}";
	public const string SCENE_TOPIC_PREFIX = "l{0}t{1}";
	public const string DESC_PREFIX = "desc";
	public const float DIFFICULTY_MAX = 5.0f;

	/// <summary>
	/// Quest status names over GameStatus: a closed quest is a locked one.
	/// </summary>
	public static class QuestStatus
	{
		public const GameStatus Close = GameStatus.Locked;
	}

	int sceneId;
	int questId;
	short diff;
	int coins;
	int exp;
	int stamina;
	bool doubleDropRate;
	bool doubleCoin;
	bool doubleExp;
	bool halfStamina;
	string background = string.Empty;
	string name = string.Empty;
	string desc = string.Empty;
	string taskOwner = string.Empty;
	GameStatus status;

	/// <summary>
	/// Starts empty, so FoundCard on a freshly built quest returns false without touching a null
	/// list.
	/// </summary>
	List<Battle> battleList = new List<Battle>();

	public Quest()
	{}

	/// <summary>
	/// Sets only the quest id; the other fields keep their defaults of zero, false, empty strings
	/// and no battles.
	/// </summary>
	public Quest(int key)
	{
		QuestId = key;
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

	public string Background
	{
		get{return background;}
		set{background = value;}
	}

	public short Diff
	{
		get{return diff;}
		set{diff=value;}
	}

	public string Name
	{
		get{return name;}
		set{name = value;}
	}

	public string Description
	{
		get{return desc;}
		set{desc = value;}
	}

	public string TaskOwner
	{
		get{return taskOwner;}
		set{taskOwner = value;}
	}

	[XmlArray("BattleList"),XmlArrayItem("Battle")]
	public List<Battle> BattleList
	{
		get{return battleList;}
		set{battleList=value;}
	}

	/// <summary>
	/// Returns true at the first monster slot equal to cardid across the battles, in order. Zero
	/// slots are skipped, so FoundCard(0) is always false; Monsters {0, 12, 0} with cardid 12 gives
	/// true.
	/// </summary>
	public bool FoundCard(int cardid)
	{
		for (int i=0;i<BattleList.Count;i++)
		{
			Battle tmpbattle = BattleList[i];
			for (int j=0;j<tmpbattle.Monsters.Length;j++)
			{
				if (tmpbattle.Monsters[j] == 0)
				{
					continue;
				}
				if (tmpbattle.Monsters[j] != cardid)
				{
					continue;
				}
				return true;
			}
		}
		return false;
	}

	public int Coins
	{
		get{return coins;}
		set{coins=value;}
	}

	public int Exp
	{
		get{return exp;}
		set{exp=value;}
	}

	public int Stamina
	{
		get{return stamina;}
		set{stamina=value;}
	}

	public bool DoubleDropRate
	{
		get{return doubleDropRate;}
		set{doubleDropRate=value;}
	}

	public bool DoubleCoin
	{
		get{return doubleCoin;}
		set{doubleCoin=value;}
	}

	public bool DoubleExp
	{
		get{return doubleExp;}
		set{doubleExp=value;}
	}

	public bool HalfStamina
	{
		get{return halfStamina;}
		set{halfStamina=value;}
	}

	public GameStatus Status
	{
		get{return status;}
		set{status = value;}
	}
	/// <summary>
	/// Each of these two checks is true for only one scene id, 1500 here and 1600 below, so a quest
	/// never passes both.
	/// </summary>
	public bool IsHardReviewScene()
	{
		return (this.sceneId ==1500);
	}
	public bool IsExpeditionScene()
	{
		return (this.sceneId==1600);
	}
}
