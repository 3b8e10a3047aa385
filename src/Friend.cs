/*
 * Links a player to another player and stores both sides' names, levels and genders, plus the
 * friend's hero, request state and status. The request state and the date of the last meeting sort
 * each record into one of four groups, accepted or not by met today or not. For a given date,
 * exactly one of the four group checks is true.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[Serializable]
public class Friend : NetSystem.NetRecord
{
    private int id;
    private int playerId;
	private string playerNm = string.Empty;
	private int playerLevel = 1;
    private Gender playerGender;
    private int friendId;
	private string friendName = string.Empty;
	private int friendLevel = 1;
	private Gender friendGender;
    private int friendHeroId;
    private TeamCharacter friendHero;
    private StateType state;
    private PlayerStatus playerStatus;
	private TaskCategory monthTaskType = TaskCategory.Unknown;
    private DateTime lastLoginDate = DateTime.UtcNow;
    /// <summary>
    /// The default is the earliest DateTime, so HaveMeetToday is false until UpdateDate is set.
    /// </summary>
    private DateTime updateDate = new DateTime(1, 1, 1);

    public Friend()
    {
    }
    public int Id
    {
        get { return id; }
        set { id = value; }
    }
    public int PlayerId
    {
        get { return playerId; }
        set { playerId = value; }
    }
    public string PlayerName
    {
        get { return playerNm; }
        set { playerNm = value; }
    }

	public int PlayerLevel
	{
        get { return playerLevel; }
        set { playerLevel = value; }
    }

    public Gender PlayerGender
    {
        get { return playerGender; }
        set { playerGender = value; }
    }
    public int FriendId
    {
        get { return friendId; }
        set { friendId = value; }
    }
    public string FriendName
    {
        get { return friendName; }
        set { friendName = value; }
    }
	public int FriendLevel
	{
        get { return friendLevel; }
        set { friendLevel = value; }
    }
    public Gender FriendGender
    {
        get { return friendGender; }
        set { friendGender = value; }
    }
    public int FriendHeroId
    {
        get {return friendHeroId; }
        set { friendHeroId = value; }
    }
    public TeamCharacter FriendHero
    {
        get { return friendHero; }
        set { friendHero = value; }
    }
    public StateType RequestState
    {
        get { return state; }
        set { state = value; }
    }
    public PlayerStatus Status
    {
        get { return playerStatus; }
        set { playerStatus = value; }
    }

	public TaskCategory MonthTaskType
    {
        get { return monthTaskType; }
        set { monthTaskType = value; }
    }

    public DateTime LastLoginDate
    {
        get { return lastLoginDate; }
        set { lastLoginDate = value; }
    }

    public DateTime UpdateDate
    {
        get { return updateDate; }
        set { updateDate = value; }
    }

	public bool HaveMeetToday( DateTime curdate )
	{
        // Only calendar dates are compared: any time on the same day gives 0 days. A curdate
        // earlier than the update date gives a negative count and counts as not met.
        TimeSpan dif = curdate.Date.Subtract( this.updateDate.Date);
        return dif.Days == 0;
	}

	/// <summary>
	/// 好友
	/// </summary>
	/// <returns></returns>
	public bool IsAcceptFriend()
	{
		// Only the Accepted state counts as a friend; every other request state is treated as a
		// system match.
		return this.RequestState == StateType.Accepted;
	}

    /// <summary>
    /// 非好友，隔天
    /// </summary>
    /// <param name="curdate"></param>
    /// <returns></returns>
    public bool IsOldSystemFriend(DateTime curdate)
	{
		// A system match from an earlier day: the request is not accepted and the last meeting was
		// not on curdate.
		return this.RequestState != StateType.Accepted && (! this.HaveMeetToday(curdate));
	}

    /// <summary>
    /// 今天匹配，非好友
    /// </summary>
    /// <param name="curdate"></param>
    /// <returns></returns>
    public bool IsTodaySystemFriend(DateTime curdate)
    {
        return this.RequestState != StateType.Accepted && this.HaveMeetToday(curdate);
    }

    /// <summary>
    /// 好友列表，在房间过夜的玩家
    /// </summary>
    /// <param name="curdate"></param>
    /// <returns></returns>
    public bool IsOldAcceptFriend(DateTime curdate)
	{
		// An accepted friend whose last meeting date is not curdate.
		return this.RequestState == StateType.Accepted && !this.HaveMeetToday(curdate);
	}

	/// <summary>
	/// 好友列表，今天匹配，
	/// </summary>
	/// <param name="curdate"></param>
	/// <returns></returns>
	public bool IsTodayAcceptFriend(DateTime curdate)
	{
		return this.RequestState == StateType.Accepted && this.HaveMeetToday(curdate);
	}
}
