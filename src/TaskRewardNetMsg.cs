using System.Collections.Generic;

/// <summary>
/// Task reward net message.
/// </summary>
public class TaskRewardNetMsg
{
    private int id;
    private int playerid;
    /// <summary>
    /// A TaskProgress rather than a Task, so progress and status are included with the reward.
    /// </summary>
    private TaskProgress targetTask;
    /// <summary>
    /// Starts empty, and is null only if replaced through RewardList.
    /// </summary>
    private List<RewardData> rewardList = new List<RewardData>();

	/// <summary>
	/// Initializes a new instance of the <see cref="TaskRewardNetMsg"/> class.
	/// </summary>
	public TaskRewardNetMsg ()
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

    public TaskProgress TargetTask{
        get {
            return targetTask;
        } 
        set {
            targetTask = value;
        }
    }

    public List<RewardData> RewardList {
        get {
            return rewardList;
        }

        set {
            rewardList = value;
        }
    }
}
