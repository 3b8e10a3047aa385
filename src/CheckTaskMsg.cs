/*
 * Holds a task-check message for one player: a message id, the player id, a reward id and a
 * timestamp. IsOK reports whether a reward id was filled in.
 */
using System;

public class CheckTaskMsg {
	private int id;
	private int playerid;
    /// <summary>
    /// -1 means no reward; IsOK compares against exactly this value.
    /// </summary>
    private int rewardid = -1;
	private DateTime timestamp= DateTime.Now;

	public CheckTaskMsg ()
	{
	}

	/// <summary>
	/// 消息id
	/// </summary>
	/// <value>The identifier.</value>
	public int Id {
		get {
			return id;
		}
		set {
			id = value;
		}
	}

	/// <summary>
	/// 玩家id
	/// </summary>
	/// <value>The player identifier.</value>
	public int PlayerId {
		get {
			return playerid;
		}

		set {
			playerid = value;
		}
	}

    public int RewardId{
        get {
            return rewardid;
        }
        set {
            rewardid = value;
        }
    }

    public DateTime TimeStamp{
        get { 
            return timestamp;
        }
        set {
            timestamp = value;
        }
    }

    public bool IsOK() {
        return RewardId != -1;
    }
}
