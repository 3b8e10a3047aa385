/*
 * Holds one record of a player's progress on a quest: its own id, the player, the scene and quest
 * ids, the status and the last update time. These are plain get/set properties on a
 * NetSystem.NetRecord.
 */
using System;

public class QuestProgress : NetSystem.NetRecord
{	
	private int id;
	private int playerId;
	private int sceneId;
	private int questId;
    private GameStatus status;
	/// <summary>
	/// Holds DateTime.MinValue until it is set.
	/// </summary>
	private DateTime updateDate;
	
	public int Id
	{
		get
		{
			return this.id;
		}
		set
		{
			this.id = value;
		}
	}

	public int PlayerId
	{
		get
		{
			return this.playerId;
		}
		set
		{
			this.playerId = value;
		}
	}

	public int SceneId
	{
		get
		{
			return this.sceneId;
		}
		set
		{
			this.sceneId = value;
		}
	}

	public int QuestId
	{
		get
		{
			return this.questId;
		}
		set
		{
			this.questId = value;
		}
	}

	public GameStatus Status
	{
		get
		{
			return this.status;
		}
		set
		{
			this.status = value;
		}
	}

	public DateTime UpdateDate
	{
		get
		{
			return this.updateDate;
		}
		set
		{
			this.updateDate = value;
		}
	}
}
