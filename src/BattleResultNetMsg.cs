/*
 * Carries the outcome of one battle: win flag, rewards, stamina spent, boss and guild fight
 * levels, quest and book progress, player and friend data, and a battle record. Each value sits in
 * a field behind a plain get/set property. Only AddCharacterList does more than store a value: it
 * turns Character objects into TeamCharacter entries on the reward card list. Callers fill the
 * object through the setters and read it back through the getters, with no required order.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class BattleResultNetMsg
{
	#region override Method
	#endregion 
	int id;
	bool iswin;
	int playerId;
	/// <summary>
	/// Nullable, so an unset boss liveness can be told apart from a liveness of zero.
	/// </summary>
	int? bossLiveness;
	/// <summary>
	/// Starts as an empty list so AddCharacterList can append right after construction.
	/// </summary>
	List<TeamCharacter> rewardCardList = new List<TeamCharacter>();
	int rewardExp;
	int rewardGold;
	int staminaConsume;
	PlayerLevel levelInfo;
	string packetString;
	int curDefenseBossLevel;
	int curAttackBossLevel;
	/// <summary>
	/// Set to the current UTC time when the object is built; the TimeStamp setter can overwrite it.
	/// </summary>
	System.DateTime timpStamp = System.DateTime.UtcNow;
	QuestProgress curentQuest;
	QuestProgress nextQuest;
	Player player;
	public Friend friend;
	int liveness;
	int loginTimeStamp;
	string guidstr = string.Empty;
	BookProgress bookprogress_;
	BattlePlayerRecord battlerecord;
	WordMemoryTable wordmemory;
	#region json string
	#endregion
	#region MyRegion
	
	public int Id
	{
		get {
			return id;
		}
		set {
			id = value;
		}
	}

	public bool IsWin
	{
		get {
			return iswin;
		}
		set {
			iswin = value;
		}
	}

	public int PlayerId
	{
		get {
			return playerId;
		}
		set {
			playerId = value;
		}
	}

	public int? BossLiveness
	{
		get {
			return bossLiveness;
		}
		set {
			bossLiveness = value;
		}
	}

	/// <summary>
	/// The setter replaces the list itself, so later AddCharacterList calls append to the assigned
	/// list rather than to the original one.
	/// </summary>
	public List<TeamCharacter> RewardCardList
	{
		get {
			return rewardCardList;
		}
		set {
			rewardCardList = value;
		}
	}

	/// <summary>
	/// Null entries are skipped, and each non-null Character is wrapped in a new TeamCharacter and
	/// appended. Calling it twice with the same list adds duplicates. For a list of three with the
	/// middle entry null, two cards are added.
	/// </summary>
	public void AddCharacterList(List<Character> cards)
	{
		for (int i = 0;i < cards.Count; i++) 
		{
			if(cards[i] != null)
			{
				TeamCharacter card = new TeamCharacter(cards[i]);
				rewardCardList.Add(card);
			}
		}
	}

	public int RewardExp
	{
		get {
			return rewardExp;
		}
		set {
			rewardExp = value;
		}
	}

	public int RewardGold
	{
		get {
			return rewardGold;
		}
		set {
			rewardGold = value;
		}
	}

	public int StamainaConsume
	{
		get {
			return staminaConsume;
		}
		set {
			staminaConsume = value;
		}
	}

	public PlayerLevel LevelInfo
	{
		get {
			return levelInfo;
		}
		set {
			levelInfo = value;
		}
	}

	/// <summary>
	/// Private, so only code inside this class reads or writes packetString through it.
	/// </summary>
	string PacketString
	{
		get {
			return packetString;
		}
		set {
			packetString = value;
		}
	}
	public int CurDefenseBossLevel
	{
		get {
			return curDefenseBossLevel;
		}
		set {
			curDefenseBossLevel = value;
		}
	}
	public int CurAttackBossLevel
	{
		get {
			return curAttackBossLevel;
		}
		set {
			curAttackBossLevel = value;
		}
	}

	public int CurGuildDefenseFight{ get; set; }
	public int CurGuildAttackFight{ get; set; }

	public System.DateTime TimeStamp
	{
		get {
			return timpStamp;
		}
		set {
			timpStamp = value;
		}
	}

	public QuestProgress CurentQuest
	{
		get {
			return curentQuest;
		}
		set {
			curentQuest = value;
		}
	}

	public QuestProgress NextQuest
	{
		get {
			return nextQuest;
		}
		set {
			nextQuest = value;
		}
	}

	public Player PlayerStuff
	{
		get {
			return player;
		}
		set {
			player = value;
		}
	}

	public Friend FriendBattle
	{
		get {
			return friend;
		}
		set {
			friend = value;
		}
	}

	public int Liveness
	{
		get {
			return liveness;
		}
		set {
			liveness = value;
		}
	}

	public int LoginTimeStamp
	{
		get {
			return loginTimeStamp;
		}
		set {
			loginTimeStamp = value;
		}
	}

	public string GuidStr
	{
		get {
			return guidstr;
		}
		set {
			guidstr = value;
		}
	}

	public BookProgress BookProgress_
	{
		get {
			return bookprogress_;
		}
		set {
			bookprogress_ = value;
		}
	}

	public BattlePlayerRecord BattleRecord
	{
		get {
			return battlerecord;
		}
		set {
			battlerecord = value;
		}
	}

	public WordMemoryTable WordMemory
	{
		get {
			return wordmemory;
		}
		set {
			wordmemory = value;
		}
	}
	#endregion
}
