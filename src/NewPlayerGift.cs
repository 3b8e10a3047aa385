using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// New-player gift screen (MainMenu screen 22): lists the invitee tasks (GameManager.TaskInvitee)
/// as TaskItemUI rows; TaskItemUI claims a reward and calls InitTaskList to refresh.
/// </summary>
public class NewPlayerGift : BaseGUI
{
    public GameObject taskContainer;

    void OnEnable()
    {
        InitTaskList();
    }

    public void InitTaskList()
    {
        Debug.Log("NewPlayerGift.InitTaskList");
        StartCoroutine(InitTaskItemYield());
    }

    IEnumerator InitTaskItemYield()
    {
        DestroyTaskItemUI();
        yield return null;
        InitTaskListImpl();
    }

    void DestroyTaskItemUI()
    {
        for (int i = taskContainer.transform.childCount; i > 0; i--)
        {
            UISystem.Instance.DestroyUIPrefab(taskContainer.transform.GetChild(i - 1).gameObject);
        }
    }

    void InitTaskListImpl()
    {
        foreach (TaskProgress progress in gameManager.TaskInvitee)
        {
            CreateItem(progress);
        }
        UIGrid grid = taskContainer.GetComponent<UIGrid>();
        grid.repositionNow = true;
    }

    TaskItemUI CreateItem(TaskProgress progress)
    {
        GameObject task = UISystem.Instance.LoadUIPrefab("TaskItem", taskContainer, "UIPrefabs/TaskItemTemplate");
        TaskItemUI item = task.GetComponent<TaskItemUI>();
        item.SetTask(progress);
        item.enableDarkMask = false;
        task.GetComponent<BoxCollider>().enabled = true;
        return item;
    }
}
