/*
 * Lists the guild rewards the player can claim as task items. InitWindow clears the grid and adds
 * one item for each guild boss task progress from GameManager. It then adds completed progress
 * entries for the guild rank reward and the member rank rewards when the member's reward fields
 * and the guild and member eligibility checks allow, and finally repositions the grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildRewardWindow : GuildbaseUI
{
    public GameObject itemGrid;

    void Start()
	{
	}

	void Update()
	{
	}

    TaskItemUI CreateItem(TaskProgress progress)
    {
        if (progress == null)
        {
            // A null progress creates nothing and returns null.
            return null;
        }

        Debug.Log("create item taskid " + progress.TaskId);
        
        GameObject itemObject =
            UISystem.Instance.LoadUIPrefab("TaskItem", itemGrid, "UIPrefabs/TaskItemTemplate");
        TaskItemUI item = itemObject.GetComponent<TaskItemUI>();
        item.SetTask(progress);
        // Items here are shown without the dark mask and with their collider enabled, so they can
        // be clicked.
        item.enableDarkMask = false;
        itemObject.GetComponent<BoxCollider>().enabled = true;
        return item;
    }

    public void InitWindow()
    {       
        DestoryItems();
        GuildModel myGuild = GuildSystem.Instance.GetMyGuild();
        // Both the guild and this member record must already be cached, because the checks below
        // use them directly.
        GuildMember myInfo = GuildSystem.Instance.GetMember(GameManager.GetInstance().CurrentPlayer.PlayerId);
        List<TaskProgress> plist = GameManager.GetInstance().GuildBossTaskList;
        if ((plist != null) && plist.Count > 0)
        {
            plist.ForEach(x =>
            {
                CreateItem(x);
            });
        }

        if (myInfo.HaveGuildRankReward > 0 && myGuild.CouldReceiveRankReward())
        {
            // This entry uses HaveGuildRankReward itself as the reward id.
            TaskProgress progress = TaskSystem.Instance.CreateTaskProgress(
                TaskCategory.GuildRank, TaskStatus.Complete, myInfo.HaveGuildRankReward);
            CreateItem(progress);
        }

        if (myInfo.HaveGuildRankMemberReward > 0 && myInfo.CouldReceiveInternalReward() 
            && myGuild.CouldRecieveRankInternalReward())
        {
            TaskProgress progress1 = TaskSystem.Instance.CreateTaskProgress(
                TaskCategory.GuildMemberRank, TaskStatus.Complete, myInfo.GetGuildMemberRankRewardId(myGuild.RankOld));
            CreateItem(progress1);
        }

        // This check is separate from the one above, so both member rank entries can appear
        // together.
        if (myInfo.HaveGuildRankMemberReward > 10001 && myInfo.CouldReceiveInternalReward() 
            && myGuild.CouldRecieveRankInternalReward())
        {
            TaskProgress progress2 = TaskSystem.Instance.CreateTaskProgress(
                TaskCategory.GuildMemberRank, TaskStatus.Complete, 50001);//貢獻度第二名至第五名
            CreateItem(progress2);
        }

        UIGrid itemTable = itemGrid.GetComponent<UIGrid>();
        // Repositions once, after every item has been added.
        itemTable.repositionNow = true;
    }

    void DestoryItems()
    {
        UISystem.Instance.DestroyUIPrefabsInChildren(itemGrid.transform);
    }
}
