/*
 * Task is one task definition whose Category selects its kind, with Param1 and Param2 carrying
 * kind-specific values. Param2 is a dash-separated string read in two ways: as "sceneId-questId"
 * by GetSceneIdAndQuestId, or as a list of reward ids by GetRewardIds. The card helpers then
 * resolve those reward ids through RewardConfigTable. TaskContainer holds the task list, loads and
 * saves it as XML, and finds tasks by id, category, scene and quest, signup index or expedition
 * rank.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;

public class Task
{	
	private int taskId;
	private string name = string.Empty;
	private string description = string.Empty;
	private TaskCategory category;
	private TaskReward reward;
	private int count;
	private int param1;
	private string param2;
    private int rewardUUID;
    private int rewardCount = 1;//获得礼包数量
    private int inviteCount = 0;//实际邀请人数

	public Task ()
	{
	}
	
	public int TaskId{
		get{ 
			return taskId ; 
		}
		set {
			taskId = value; 
		}
	}

	public string Name{
		get {
			return name;
		} 
		set {
			name = value;			
		}
	}

	public string Description{
		get {
			return description;			
		}
		set {
			description = value;
		} 
	}

	public TaskCategory Category{
		get {
			return category;
		} 
		set {
			category = value;
		}
	}

	public TaskReward Reward{
		get {
			return reward;			
		}
		set {
			reward = value;
		} 
	}

	public int Count{
		get{
			return count;
		} 
		
		set {
			this.count = value;
		}
	}

    public int Param1
    {
        get
        {
           return param1;
        } 

        set {
            this.param1 = value;
        }
    }

    public string Param2
    {
        get
        {
            return param2;
        }

        set {
            param2 = value;
        }
    }

    public int RewardCount{
        get{
            return rewardCount;
        }

        set {
            rewardCount = value;
        }
    }

    public int RewardUUID{
        get {
            return rewardUUID;
        }

        set {
            rewardUUID = value;
        }
    }

    /// <summary>
    /// invite task bonus factor
    /// </summary>
    /// <value>The invite count.</value>
    public int InviteCount {
        get {
            return inviteCount;
        }
        set {
            inviteCount = value;
        }
    }

    /// <summary>
    /// Gets the scene identifier and quest identifier.
    /// </summary>
    /// <returns>The scene identifier and quest identifier.</returns>
    /// <param name="sceneid">Sceneid.</param>
    /// <param name="questid">Questid.</param>
    public bool GetSceneIdAndQuestId(out int sceneid,out int questid){
        // Both outputs start at 0, but if only the quest part fails to parse, sceneid keeps its
        // parsed value while false is returned. For example "12-3" gives 12 and 3 with true, while
        // "12", "12-3-4" or "a-3" give false.
        sceneid =0;
        questid =0;
		if (param2==null||param2.Equals(string.Empty))
			return false;

		string[] parts=null;
		parts=Param2.Split(new char[]{'-'});
		if (parts.Length!=2){
			return false;
		}
		if (!Int32.TryParse(parts[0],out sceneid)){
			return false;
		}
		if (!Int32.TryParse(parts[1],out questid)){
			return false;
		}
		return true;
    }

    public bool IsMonthTask()
    {
        return category == TaskCategory.Month || category == TaskCategory.Month1 || category == TaskCategory.Month2 || category == TaskCategory.Month3;
    }

    public bool IsSeasonTask()
    {
        return category == TaskCategory.Season1 || category == TaskCategory.Season2 || category == TaskCategory.Season3;
    }

    public bool IsHalfYearTask()
    {
        return category == TaskCategory.HalfYear1 || category == TaskCategory.HalfYear2 || category == TaskCategory.HalfYear3;
    }

    public bool IsTimeRewardTask()
    {
        // True for any of the month, season or half-year categories listed in the three checks
        // above.
        return IsMonthTask() || IsSeasonTask() || IsHalfYearTask();
    }

    //处理多礼包逻辑-----获取奖励id数组
    public int[] GetRewardIds()
    {
        // Each dash-separated part must parse as an int or the whole result is null. So "101-102"
        // gives [101, 102], while "101--102" or "101-x" give null; a quest-style "12-3" also
        // parses, as [12, 3].
        if (param2 == null || param2.Equals(string.Empty))
            return null;

        string[] parts = null;
        parts = Param2.Split(new char[] { '-' });
        if (parts.Length < 1)
        {
            return null;
        }
        int[] resultIds = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            int temp = 0;
            if (!Int32.TryParse(parts[i], out temp))
            {
                return null;
            }
            resultIds[i] = temp;
        }
        return resultIds;
    }

    //处理多礼包逻辑-----获取奖励卡牌的ID,如果是邮件只返回第一个
    public int GetFirstRewardCardId()
    {
        // Walks the ids in order, skips non-card rewards, and returns the first item id of the
        // first card reward. It returns -1 when parsing fails, when an id before that card reward
        // has no entry in RewardConfigTable, or when the card reward has no items.
        int[] rewardids = GetRewardIds();
        if (rewardids == null)
        {
            return -1;
        }
        for (int i = 0; i < rewardids.Length; ++i)
        {
            RewardData reward = RewardConfigTable.Instance.GetRewardById(rewardids[i]);
            if(reward == null)
            {
                return -1;
            }
            if (reward.RewardType == RewardType.Card)
            {
                if (reward.items.Count == 0)
                    return -1;
                return reward.items[0].ItemId;
            }
        }
        return -1;
    }

    //处理多礼包逻辑-----获取奖励卡牌的ID,如果是邮件只返回第一个
    public int[] GetRewardCardIds()
    {
        // Unlike GetFirstRewardCardId, missing rewards and empty card rewards are skipped rather
        // than ending the search, and the result is an empty array rather than null when nothing
        // is found. Only the first item of each card reward is collected.
        int[] rewardids = GetRewardIds();
        List<int> resultlist = new List<int>();
        if (rewardids == null)
        {
            return resultlist.ToArray();
        }
        for (int i = 0; i < rewardids.Length; ++i)
        {
            RewardData reward = RewardConfigTable.Instance.GetRewardById(rewardids[i]);
            if (reward == null)
            {
                continue;
            }
            if (reward.RewardType == RewardType.Card)
            {
                if (reward.items.Count == 0)
                {
                    continue;
                }
                else
                {
                    resultlist.Add(reward.items[0].ItemId);
                }
            }
        }
        return resultlist.ToArray();
    }
    // is this first signup task
    public bool IsFirstDailyTask() {
        // Signup tasks are indexed by Param1, as FindSignUpTask shows, so index 0 marks the first
        // one.
        return (this.Category ==TaskCategory.SignUpDay && Param1==0);
    }
}

/// <summary>
/// The XML root is Collection with Tasks/Task elements; Save overwrites the file at path and Load
/// throws if it is missing.
/// </summary>
[XmlRoot("Collection")]
public class TaskContainer
{
	[XmlArray("Tasks")]
	[XmlArrayItem("Task")]
	public List<Task> tasks=new List<Task>();

	public TaskContainer ()
	{
	}

	public void Save(string path)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(TaskContainer));
		using (FileStream stream = new FileStream(path, FileMode.Create))
		{
			serializer.Serialize(stream,this);
		}
	}

	public static TaskContainer Load(string path)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(TaskContainer));
		using (FileStream stream = new FileStream(path, FileMode.Open))
		{
			return serializer.Deserialize(stream) as TaskContainer;
		}
	}

    public static TaskContainer LoadFromText(string text)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(TaskContainer));
        return serializer.Deserialize(new StringReader(text)) as TaskContainer;
    }

	public Task Find(int id)
	{
		return tasks.Find(s => s.TaskId == id);
	}

    //根据任务类型查找任务，仅供签到任务，竞技场任务等类型，排名任务
    public Task FindByCategory(TaskCategory category)
    {
        // Returns only the first task of the category, so it fits categories that have a single
        // task.
        return tasks.Find(s => s.Category == category);
    }

	//根据场次ID和任务ID在剧情任务中查找任务
	public Task FindTaskBySceneIdAndQuestId(int sceneid,int questid)
	{
		// Only Quest tasks are searched, and any whose Param2 does not parse as two ids is skipped
		// rather than ending the search.
		List<Task> temptasklist=tasks.FindAll(p=>p.Category==TaskCategory.Quest);

		if (temptasklist==null||temptasklist.Count==0)
			return null;

		for (int i = 0; i <temptasklist.Count; i++) {
			Task temptask=temptasklist[i];
			int sceneidintask=0;
			int questidintask=0;
			if (!temptask.GetSceneIdAndQuestId(out sceneidintask,out questidintask))
				continue;
			if (sceneid==sceneidintask&&questid==questidintask){
				return temptask;
			}
		}

		return null;
	}

    // find signup task
    public Task FindSignUpTask(int index) {
        // Returns the first SignUpDay task whose Param1 equals index, or null.
        Task signUpTask = tasks.Find(p => p.Category==TaskCategory.SignUpDay&&p.Param1==index);
        return signUpTask;
    }
    // get expedition Rank task
    public Task FindExpeditionTask(int rank){
        // Ranks 1 to 3 keep their own index, 4 to 10 map to 4, 11 to 100 to 5, and above 100 to 6,
        // so rank 57 looks up the task with Param1 5. A rank of 0 or below is used unchanged.
        int taskindex=rank;
        if (rank>3 && rank <=10) {
            taskindex=4;
        }
        if (rank >10 && rank<=100) {
            taskindex=5;
        }
        if (rank>100) {
            taskindex=6;
        }
        return tasks.Find(p=>p.Category==TaskCategory.ExpeditionRank && p.Param1==taskindex);
    }

}
