/*
 * TaskProgress extends a Task definition with one player's state: record id, player id, progress,
 * status, update time and finish count. The Task constructor copies the definition's category,
 * count, text, ids, parameters, reward id and reward.
 */
using System;

public class TaskProgress:Task
{	
	private int id;
	private int playerId;
	private int progress;
	private TaskStatus status;
	private DateTime updateDate=DateTime.Now;
    private int finishCount = 0;//任务完成次数
    /// <summary>
    /// These two fields and their properties hide Task's members of the same names, so a
    /// TaskProgress seen through a Task reference reads Task's values instead.
    /// </summary>
    private int rewardUUID;
    private int rewardCount = 1;//获得礼包数量

    public TaskProgress ()
	{
			
	}

    /// <summary>
    /// RewardCount and InviteCount are not copied, so they keep their defaults of 1 and 0.
    /// </summary>
    public TaskProgress(Task task)
    {
        Category = task.Category;
        Count = task.Count;
        Description = task.Description;
        TaskId = task.TaskId;
        Name = task.Name;
        Param1 = task.Param1;
        Param2 = task.Param2;
        RewardUUID = task.RewardUUID;
        Reward = task.Reward;
    }


	public int Id{
		get{ 
			return id ; 
		}
		set {
			id = value;
		}
	}
	
	public int PlayerId{
		get{ 
			return playerId ; 
		}
		set {
			playerId = value; 
		}
	}
	
	public int Progress{
		get{ 
			return progress ; 
		}
		set {
			progress = value ; 
		}
	}

	public TaskStatus Status{
		get{ 
			return status ; 
		}
		set {
			status=value;
		}
	}

	public DateTime UpdateDate{
		get{
			return updateDate;
		}
		set {
			updateDate=value;
		}
	}

    /// <summary>
    /// 任务完成次数
    /// </summary>
    public int FinishCount{
        get{
            return finishCount;
        }
        set{
            finishCount = value;
        }
    }

    public bool FirstFinished() {
        // True only when finishCount is exactly 1, not 2 or more.
        return (finishCount == 1);
    }

    /// <summary>
    /// 获得礼包数量
    /// </summary>
    public int RewardCount{
        get{
            return rewardCount;
        }
        set {
            rewardCount = value;
        }
    }

    /// <summary>
    /// 邮件获得的体力礼包的uuid
    /// </summary>
    /// <value>The reward UUI.</value>
    public int RewardUUID{
        get { 
            return rewardUUID;
        }
        set {
            rewardUUID = value;
        }
    }
}
