/*
 * Shows the invite-reward screen, choosing between an apply panel, an invite panel and a
 * not-eligible tip based on the player's level and IsInviter flag. Inviters and players who apply
 * trigger GameManager.GetApply or SendApply with ApplyAfter as the callback. ApplyAfter shows the
 * invite panels, builds the player's invite code and fills taskContainer with a TaskItemUI for
 * each entry of gameManager.TaskInvite.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using NetSystem;

public class InviteReward : BaseGUI
{
	public UILabel lblInviteCode;
	public UILabel lblApply;
	
	public GameObject goInvite;
	public GameObject goApply;
	public GameObject goInviteCode;
	public GameObject goButtonInfoBar;
	public GameObject goShowTipNo;
	
	public GameObject taskContainer;

	
	void Start()
	{
		// Level 50 or above without inviter status gets the apply panel, and below 50 both panels
		// are hidden to show the tip. IsInviter 1 then switches to the invite panel and fetches
		// data.
		if (gameManager.CurrentPlayer.Level >= 50 && gameManager.CurrentPlayer.IsInviter == 0)
        {
			NGUITools.SetActive(goInvite, false);
			NGUITools.SetActive(goApply, true);
        }
		
		if(gameManager.CurrentPlayer.Level < 50)
		{
			NGUITools.SetActive(goInvite, false);
			NGUITools.SetActive(goApply, false);
			NGUITools.SetActive(goShowTipNo, true);
			
		}


        if (gameManager.CurrentPlayer.IsInviter == 1)
        {
            NGUITools.SetActive(goInvite, true);
			NGUITools.SetActive(goApply, false);
            StartCoroutine(gameManager.GetApply(gameManager.CurrentPlayer.PlayerId, ApplyAfter));
        }
	}
	
	public void OnApplyButtonClick()
	{
		if (gameManager.CurrentPlayer.IsInviter == 1)
		{
			StartCoroutine(gameManager.GetApply(gameManager.CurrentPlayer.PlayerId, ApplyAfter));
        }
        else
        {
            StartCoroutine(gameManager.SendApply(gameManager.CurrentPlayer.PlayerId, ApplyAfter));
        }
	}
	
	public void InitTaskList()
	{
		Debug.Log("TaskMenu.InitTaskList");
		StartCoroutine(InitTaskItemYield());
	}
	
	/// <summary>
	/// Clearing and rebuilding run in separate frames, with one frame yielded between them.
	/// </summary>
	IEnumerator InitTaskItemYield()
	{
        DesotryTaskItemUI();
        yield return null;
        
        InitTaskListImpl();
        yield return null;
    }
	
	void InitTaskListImpl()
	{
		int index = 0;
        StartCoroutine(gameManager.GetApply(gameManager.CurrentPlayer.PlayerId, ApplyAfter));
	}
	
    void DesotryTaskItemUI()
    {
		// Counts down from the last child, so removing one does not shift the indices still to
		// visit.
		for (int index = taskContainer.transform.childCount; index > 0; index--)
        {
            UISystem.Instance.DestroyUIPrefab(taskContainer.transform.GetChild(index -1).gameObject);
        }
    }

    public void AfterNull()
    {

    }

    public void ApplyAfter()
    {
        NGUITools.SetActive(goApply, false);
        NGUITools.SetActive(goInvite, true);
		NGUITools.SetActive(goInviteCode, true);
		NGUITools.SetActive(goButtonInfoBar, true);

        // Issues another GetApply with an empty callback; the list below is read from TaskInvite
        // as it stands at this moment.
        StartCoroutine(gameManager.GetApply(gameManager.CurrentPlayer.PlayerId, AfterNull));
        List<TaskProgress> progress = gameManager.TaskInvite;
		// For PlayerId 100: (100+13)*2+14 = 240, then 240*2+5 = 485.
		int ivcode = (gameManager.CurrentPlayer.PlayerId + 13) * 2 + 14;
		ivcode = ivcode * 2 + 5;
		
		// Left-pads with zeros to nine digits, so 485 shows as 000000485; codes of nine or more
		// digits get no padding.
		int len = 9 - ivcode.ToString().Length;
		string inviteCodeStr1 = string.Empty;
		for (int i = 0; i < len; i++)
        {
			inviteCodeStr1 = inviteCodeStr1 + "0";
        }

        lblInviteCode.text = inviteCodeStr1 + ivcode;
        
		foreach (TaskProgress p in progress)
		{
			TaskItemUI item = CreateItem(p);
		}
		
		UIGrid grid = taskContainer.GetComponent<UIGrid>();
		grid.repositionNow = true;
	}
	
    TaskItemUI CreateItem(TaskProgress progress)
    {
		Debug.Log("create item taskid " + progress.TaskId);
		
		GameObject task = UISystem.Instance.LoadUIPrefab("TaskItem", taskContainer, "UIPrefabs/TaskItemTemplate");
		TaskItemUI item = task.GetComponent<TaskItemUI>();
		item.SetTask(progress);
		item.enableDarkMask = false;
		// Each created item has its collider enabled and its dark mask turned off.
		task.GetComponent<BoxCollider>().enabled = true;
		return item;
	}
}
