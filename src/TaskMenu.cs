/*
 * Builds the reward task list. Each time the menu is enabled, it loads task progress from the
 * server, destroys the old rows and creates a TaskItemUI for each task that TaskSystem returns,
 * hiding some tasks during the early hours. The UIGrid orders the rows by the category priorities
 * filled in Awake, lowest first. TaskItemUI calls InitTaskList after a successful claim to rebuild
 * the list.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TaskMenu : BaseGUI
{
    public MainMenu parent;
    public GameObject dailyTaskReturnButton;
    public GameObject dailyButton;

    public GameObject taskContainer;
    public GameObject taskItem;
    TeamCharacter rewardCard;

    /// <summary>
    /// Maps a TaskCategory integer to its sort priority; smaller values sort earlier.
    /// </summary>
    Dictionary<int, int> priorityTable = new Dictionary<int, int>(); 
    
    void Awake()
    {
        priorityTable[(int)TaskCategory.SignUpDay] = 1; 
        priorityTable[(int)TaskCategory.FHalfYear] = 2; 
        priorityTable[(int)TaskCategory.Fseason] = 3; 
        priorityTable[(int)TaskCategory.Fmonth] = 4;
        priorityTable[(int)TaskCategory.BookRoad] = 5;
        priorityTable[(int)TaskCategory.Levelup] = 6;
        priorityTable[(int)TaskCategory.Country] = 7;
        priorityTable[(int)TaskCategory.Awake] = 8;
        priorityTable[(int)TaskCategory.GuildRank] = 9;
        priorityTable[(int)TaskCategory.GuildMemberRank] = 10;
    }
    void OnEnable()
    {
        Init();
    }
    /// <summary>
    /// Negative or unlisted categories get 100000, so they sort after every listed one. For
    /// example, SignUpDay at 1 comes before GuildMemberRank at 10.
    /// </summary>
    int GetTaskPriority(TaskCategory cat)
    {
        int categoryId = (int)cat; 
        if (categoryId < 0)
        {
            return 100000; 
        }
        if (!priorityTable.ContainsKey(categoryId))
        {
            return 100000; 
        }
        return priorityTable[categoryId]; 
    }
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
        CheckTimeout();
	}
    public void Init()
    {
        LoadTask();
    }
    public GameObject GetTaskGrid()
    {
        return taskContainer; 
    }
    void LoadTask()
    {
        GameLoadingPopupManager.Instance.ShowLoadingPopup();
        // The reply arrives in LoatTaskAfterNew, and a network failure offers LoadTask again as
        // the retry.
        StartCoroutine(gameManager.LoadTaskProgressNew(gameManager.CurrentPlayer.PlayerId, LoatTaskAfterNew));
    }

    void LoatTaskAfterNew(NetSystem.Message netmsg)
    {
        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
            GameLoadingPopupManager.Instance.HideLoadingPopup();
            InitTaskList(); 
        }
        else
        {
            //Display flyover error tip
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"),
                LoadTask, null,
                GameLoadingPopup.ButtonStyle.OK);
        }
    }
    public void InitTaskList()
    {
        Debug.Log("TaskMenu.InitTaskList");
        StartCoroutine(InitTaskItemYield());
    }
    
    /// <summary>
    /// Waits one frame between destroying the old rows and building the new ones, so the rebuild
    /// runs on the next frame and not inside the caller.
    /// </summary>
    IEnumerator InitTaskItemYield()
    {
        DesotryTaskItemUI();
        yield return null; 
        InitTaskListImpl();
        yield return null;
    }
    void DesotryTaskItemUI()
    {
        // Walks the children from last to first, so removing one never shifts the index of a child
        // still to be visited.
        for (int i = taskContainer.transform.childCount; i > 0; i--)
        {
            UISystem.Instance.DestroyUIPrefab(taskContainer.transform.GetChild(i - 1).gameObject);
        } 
    }
    void InitTaskListImpl()
    {
        List<TaskProgress> tasks = TaskSystem.Instance.GenerateTaskListOnShow();
        foreach (TaskProgress progress in tasks)
        {
            if (DoNotShowTaskItem(progress))
            {
                continue; 
            }
            TaskItemUI item = CreateItem(progress);
        }  
        
        UIGrid grid = taskContainer.GetComponent<UIGrid>();
        // Sorting is left to the grid through ItemCompareFunc, and the tutorial system is notified
        // once the rows are in place.
        grid.onCustomSort = ItemCompareFunc;
		grid.repositionNow = true;
        TutorialSystem.Instance.ProcessEvent(new TutorialRewardRefreshEvent());
    }
    bool DoNotShowTaskItem(TaskProgress taskprogress)
    {
        DateTime dt = ServerTime.GetNewTime().Now;
        // During server hours 0 to 3, task id 1 and ids 171–176 and 178–180 are left out. For
        // example, at 03:59 they are hidden and at 04:00 they are shown.
        if (dt.Hour < 4 && dt.Hour >= 0)
        {
            return taskprogress.TaskId == 1 || (taskprogress.TaskId >= 171 && taskprogress.TaskId <= 176) 
                || (taskprogress.TaskId >= 178 && taskprogress.TaskId <= 180) ;
        }
        return false; 
    }
    TaskItemUI CreateItem(TaskProgress progress)
    {
        Debug.Log("create item taskid " + progress.TaskId);
        GameObject itemInstance = UISystem.Instance.LoadUIPrefab("TaskItem", taskContainer, "UIPrefabs/TaskItemTemplate");
        TaskItemUI item = itemInstance.GetComponent<TaskItemUI>();
        item.SetTask(progress);
        // Before the tutorial reaches REWARD_TASK_OPEN, the first daily task is darkened and its
        // collider disabled, while every other row stays clickable.
        if ((int)gameManager.CurrentPlayer.TutorialStep < (int)TutorialStepEnum.REWARD_TASK_OPEN)
        {
            bool isfirstdaily = item.GetTask().IsFirstDailyTask();
            item.enableDarkMask = isfirstdaily;
            itemInstance.GetComponent<BoxCollider>().enabled = !isfirstdaily;

        }
        else
        {
            item.enableDarkMask = false;
            itemInstance.GetComponent<BoxCollider>().enabled = true;

        }
        return item;
    }
    /// <summary>
    /// Compares category priorities only. Tasks with equal priority return 0, which leaves their
    /// order to the grid.
    /// </summary>
    int ItemCompareFunc(Transform l, Transform r)
    {
        //小的在前面
        TaskItemUI left = l.gameObject.GetComponent<TaskItemUI>();
        TaskItemUI right = r.gameObject.GetComponent<TaskItemUI>();
        return GetTaskPriority(left.GetTask().Category) - GetTaskPriority(right.GetTask().Category);
    }
}
