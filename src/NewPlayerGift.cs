using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// New-player gift screen (MainMenu screen 22): lists the invitee tasks (GameManager.TaskInvitee)
/// as TaskItemUI rows; TaskItemUI claims a reward and calls InitTaskList to refresh. The invited player
/// types his inviter's code into inputCode and confirms, which registers him and brings the tasks.
/// </summary>
public class NewPlayerGift : BaseGUI
{
    public GameObject taskContainer;
    public UIInput inputCode;

    void OnEnable()
    {
        InitTaskList();
    }

    // The code InviteReward shows is ((id + 13) * 2 + 14) * 2 + 5: turned back into the inviter's id here;
    // a code that is no number or not of that form names no player and sends nothing.
    public void OnConfirmClicked()
    {
        int code = 0;
        if (!int.TryParse(inputCode.value, out code) || (code - 5) % 4 != 0)
        {
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NoPlayerFound"), null, null, GameLoadingPopup.ButtonStyle.OK);
            return;
        }
        gameManager.TaskInvitee.Clear();
        GameLoadingPopupManager.Instance.ShowLoadingPopup();
        StartCoroutine(gameManager.CreateInvite(((code - 5) / 2 - 14) / 2 - 13, gameManager.CurrentPlayer.PlayerId, CreateInviteAfter));
    }

    // CreateInvite fills TaskInvitee only from a reply; the server's error (no such player) leaves it empty.
    void CreateInviteAfter()
    {
        if (gameManager.TaskInvitee.Count == 0)
        {
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NoPlayerFound"), null, null, GameLoadingPopup.ButtonStyle.OK);
            return;
        }
        GameLoadingPopupManager.Instance.HideLoadingPopup();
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
