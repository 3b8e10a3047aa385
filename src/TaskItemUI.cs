/*
 * Shows one task row and runs the claim flow for its reward. SetTask fills the labels and the
 * child CardItemUI from a TaskProgress and keeps it in mRecord, which every later handler reads. A
 * click on a completed task first asks the server, through SendTaskReward, whether the reward can
 * still be claimed. CheckTaskAfter then builds the reward list with ApplyRewardData and posts it,
 * and SendTaskRewardAfter shows the rewards and asks whichever parent window holds the row to
 * rebuild its list. Guild rank tasks skip the check and go through LoadGuildReward and
 * LoadGuildRewardAfter instead.
 */
using System;
using NetSystem;
using UnityEngine;
using System.Collections.Generic;

public class TaskItemUI : MonoBehaviour {

    public UILabel statusLabel;
    public UILabel descLabel;
    public UILabel progressLabel;
    public UILabel receiveLabel;
    /// <summary>
    /// Task shown by this row. It stays null until SetTask is called, and OnTaskItemClicked returns
    /// early in that case.
    /// </summary>
    TaskProgress mRecord;
    GameManager gameManager = GameManager.GetInstance();

    
    /// <summary>
    /// Reads as false when darkMask is unassigned or inactive, and setting it toggles darkMask's
    /// active state. TaskMenu.CreateItem sets it while the tutorial is running.
    /// </summary>
    public bool enableDarkMask
    {
        get
        {
            return darkMask != null && darkMask.activeSelf;
        }
        set
        {
            darkMask.SetActive(value);
        }
    }
    public GameObject darkMask; 

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Scales only the first CardItemUI found under this row, and does nothing if there is none.
	/// </summary>
	public void SetCardScale(Vector3 scale_)
	{
		CardItemUI card_item = this.gameObject.GetComponentInChildren<CardItemUI>();
		if (card_item != null)
		{
			card_item.gameObject.transform.localScale = scale_;
		}
	}
    public void SetVisible(bool visible_)
    {
        this.gameObject.SetActive(visible_); 
    }
    public TaskProgress GetTask()
    {
        return mRecord; 
    }
    public void SetTask(TaskProgress task)
    {
        mRecord = task;
        GameManager mgr = GameManager.GetInstance(); 
        TaskMenu taskMenu = MainMenu.instance.gameObject.GetComponentInChildren<TaskMenu>();
        statusLabel.text = TaskSystem.Instance.GetStatus(mRecord.Status);
        progressLabel.text = TaskSystem.Instance.GetProgress(mRecord);
        // Description is used as a format string: {0} receives the reward text and {1} the task
        // count.
        descLabel.text = string.Format(mRecord.Description, mgr.GetRewardString(mRecord), mRecord.Count);
        // For a player with a month reward, the monthly, seasonal and half-year tasks show the raw
        // description instead of the formatted one.
        if (mgr.CurrentPlayer.HasMonthReward())
        {
            if (mRecord.Category == TaskCategory.Fmonth || mRecord.Category == TaskCategory.Fseason || mRecord.Category == TaskCategory.FHalfYear)
            {
                descLabel.text = mRecord.Description;
            }
        }
        // These categories always show the unformatted description, which replaces the formatted
        // text set above.
        if (mRecord.Category == TaskCategory.SignUpDay || mRecord.Category == TaskCategory.Levelup || mRecord.Category == TaskCategory.BookRoad || 
            mRecord.Category == TaskCategory.GuildRank || mRecord.Category == TaskCategory.GuildMemberRank || mRecord.Category == TaskCategory.ExpeditionRank)
        {
            descLabel.text = mRecord.Description;
        }
        // The receive marker is visible only while the task is Complete, which is the same status
        // the click handlers require.
        receiveLabel.gameObject.SetActive(mRecord.Status == TaskStatus.Complete);
        
        
        // Card rewards show the character whose id is Param1, and other rewards show an icon from
        // TaskSystem. A CardItemUI child must exist under the row.
        CardItemUI cardItem = this.gameObject.GetComponentInChildren<CardItemUI>();
        if (mRecord.Reward == TaskReward.Card)
        {
            Character ch = mgr.CharacterContainer.GetCharacter(mRecord.Param1, 1);
            cardItem.SetCard(new TeamCharacter(ch));
        }
        else
        {
            string icon = TaskSystem.Instance.GetIcon(mRecord);
            cardItem.SetSpecialIcon(icon); 
        }
    }
    /// <summary>
    /// Appends this task's rewards to rewardlist. Zero-valued, Diamond and GuildCoin rewards carry
    /// Count, Card carries Param1, and Reward expands each id from GetRewardIds through
    /// RewardConfigTable. It returns false, after showing a tip, when the card rewards would
    /// overflow the character box. Example: with MyCharacter.Count 48, MaxCharacterCount 50 and
    /// three card entries, 51 &gt; 50 and the claim is refused, but only when
    /// CouldReceiveFirstTimeCardReward also returns true. Entries are added before the check runs.
    /// </summary>
    bool ApplyRewardData(ref List<RewardData> rewardlist)
    {
        GameManager gm = GameManager.GetInstance();
        Player player = gm.CurrentPlayer;
        RewardData rewarddata = null;
        if ((int)mRecord.Reward == 0 || mRecord.Reward == TaskReward.Diamond)
        {
            rewarddata = new RewardData(mRecord.Reward, mRecord.Count);
            rewardlist.Add(rewarddata);
        }
        else if (mRecord.Reward == TaskReward.Card)
        {
            rewarddata = new RewardData(mRecord.Reward, mRecord.Param1);
            rewardlist.Add(rewarddata);
        }
        else if (mRecord.Reward == TaskReward.Reward)
        {
            int[] rewardids = mRecord.GetRewardIds();
            for (int i = 0; i < rewardids.Length; i++)
            {
                rewarddata = RewardConfigTable.Instance.GetRewardById(rewardids[i]);
                GameApplication.Instance.LogObject(rewarddata);
                rewardlist.Add(rewarddata);
            }
        }
        else if (mRecord.Reward == TaskReward.GuildCoin)
        {
            rewarddata = new RewardData(mRecord.Reward, mRecord.Count);
            rewardlist.Add(rewarddata);
        }
        //判断背包是否满了
        int cardcount = 0; 
        // Counts card entries across the whole list, including any entries it held before this
        // call.
        for (int i = 0 ; i < rewardlist.Count;i++)
        {
            if (rewardlist[i].IsCard())
            {
                cardcount++; 
            }
        }
        if (cardcount > 0 && gm.CurrentPlayer.MyCharacter.Count + cardcount > gm.CurrentPlayer.MaxCharacterCount && player.CouldReceiveFirstTimeCardReward())
        {
            //Display flyover error tip
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("boxLessT"),
                null, null,
                GameLoadingPopup.ButtonStyle.OK);
            return false;
        }
        return true; 
    }

    #region EventHandle
    /// <summary>
    /// Invitee rows use the same server check as normal tasks, without the night-time refusal or
    /// the guild-rank branch in OnTaskItemClicked.
    /// </summary>
    public void OnInviteeItemClicked()
    {
        if (mRecord.Status != TaskStatus.Complete)
        {
            return;
        }
        DateTime dt = ServerTime.GetNewTime().Now;
        
        SendTaskReward();
    }
    public void OnTaskItemClicked()
    {
        Debug.Log("OnTaskItemClicked");

        if (mRecord == null)
        {
            return; 
        }
        if (mRecord.Status != TaskStatus.Complete)
        {
            return;
        }

        DateTime dt = ServerTime.GetNewTime().Now;
        // Between hours 0 and 4 of server time, claims are refused for all tasks except ids 3 and
        // 182. For example, 04:59 is refused and 05:00 passes.
        if (dt.Hour <= 4 && dt.Hour >= 0 && mRecord.TaskId != 3 && mRecord.TaskId != 182)
        {
            GameLoadingPopupManager.Instance.ShowTip(
                "you can't receive reward between 00:00-05:00",
                null, null,
                GameLoadingPopup.ButtonStyle.OK);
            return;
        }

        // Guild rank rewards go straight to the guild reward request. All other tasks first ask
        // the server whether the reward is still unclaimed.
        if (mRecord.Category == TaskCategory.GuildRank || mRecord.Category == TaskCategory.GuildMemberRank)
        {
            LoadGuildReward(); 
        }
        else
        {
            SendTaskReward(); 
        }
    }
    public void SendInviteeReward()
    {  
    }
    /// <summary>
    /// First step of a normal claim. It sends the player id, RewardUUID and current server time,
    /// and the loading popup stays up until CheckTaskAfter handles the reply. The network error
    /// tips also use this method as their retry action.
    /// </summary>
    public void SendTaskReward()
    {
        GameLoadingPopupManager.Instance.ShowLoadingPopup();
        GameManager gm = GameManager.GetInstance();
        Message msg = new Message();
        CheckTaskMsg checkmsg = new CheckTaskMsg();
        checkmsg.PlayerId = gm.CurrentPlayer.PlayerId;
        checkmsg.RewardId = this.mRecord.RewardUUID;
        checkmsg.TimeStamp = ServerTime.GetNewTime().Now;
        msg.SetData<CheckTaskMsg>(checkmsg);
        StartCoroutine(gm.LoadRewardCountMsg(CheckTaskAfter, msg));
    }
    public void LoadHero()
    {

    }
    void CheckTaskAfter(Message netmsg)
    {
        if (netmsg.State == Message.EState.NetOK)
        {
            Debug.Log("CheckTaskAfter ok");
            CheckTaskMsg checkresultmsg = netmsg.GetData<CheckTaskMsg>();

            Debug.Log("rewardid is" + checkresultmsg.RewardId);
            // IsOK lets the claim continue; otherwise an error tip is shown and nothing is posted.
            if (checkresultmsg.IsOK())
            {
                GameLoadingPopupManager.Instance.HideLoadingPopup();
                GameManager gm = GameManager.GetInstance();
                Player player = gm.CurrentPlayer;
                Message msg = new Message();
                TaskRewardNetMsg rewardnetmsg = new TaskRewardNetMsg();
                // The list belongs to the outgoing message, so whatever ApplyRewardData adds is
                // exactly what gets posted to the server.
                List<RewardData> rewardlist = rewardnetmsg.RewardList;
                bool isok = ApplyRewardData(ref rewardlist);
                // A full character box stops the claim here, after the loading popup has already
                // been hidden.
                if (!isok)
                {
                    return;
                }
                
                rewardnetmsg.PlayerId = gm.CurrentPlayer.PlayerId;
                rewardnetmsg.TargetTask = this.mRecord;

                msg.SetData<TaskRewardNetMsg>(rewardnetmsg);
                StartCoroutine(gm.PostMessage_SendTaskRewardMsg(msg, SendTaskRewardAfter));
            }
            else
            {
                //Display flyover error tip
                GameLoadingPopupManager.Instance.ShowTip("你已经领取过该奖励!",
                    null, null,
                    GameLoadingPopup.ButtonStyle.OK);
            }
        }
        else
        {
            //Display flyover error tip
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"),
                SendTaskReward, null,
                GameLoadingPopup.ButtonStyle.OK);
        }
    }
    /// <summary>
    /// Callback for the player reload started in SendTaskRewardAfter. It copies only Diamond from
    /// TempPlayer to CurrentPlayer.
    /// </summary>
    public void LoadPlayer()
    {
        GameManager gm = GameManager.GetInstance();
        Player player = gm.CurrentPlayer;
        player.Diamond = gm.TempPlayer.Diamond;
    }
    /// <summary>
    /// On success, this reloads the player, records time-card and daily sign-up state, shows the
    /// granted rewards and refreshes the window that contains this row.
    /// </summary>
    void SendTaskRewardAfter(Message netmsg)
    {
        if (netmsg.State == Message.EState.NetOK)
        {
            Debug.Log("SendTaskRewardAfter NetOk");
            GameLoadingPopupManager.Instance.HideLoadingPopup();
            GameManager gm = GameManager.GetInstance();
            Player player = gm.CurrentPlayer;
            StartCoroutine(gm.LoadPlayer1(player.PlayerId, LoadPlayer));
            TaskRewardNetMsg taskrewardnetmsg = netmsg.GetData<TaskRewardNetMsg>();
            Debug.Log(taskrewardnetmsg.TargetTask.UpdateDate.ToString());
            player.CheckAndSaveTimeCard(taskrewardnetmsg.TargetTask.Category);
            if (taskrewardnetmsg.TargetTask.Category == TaskCategory.SignUpDay)
            {
                player.SaveDailyTaskFlag(ServerTime.GetNewTime().Now); 
            }
            RewardDisplayUI rewardDisplay = MainMenu.instance.rewardDisplayUIScript; 
            rewardDisplay.AddRewardList(taskrewardnetmsg.RewardList, ref player, taskrewardnetmsg.TargetTask, null);

            if (taskrewardnetmsg.TargetTask.Category == TaskCategory.SignUpDay)
            {
                MainMenu.instance.header.OnTodayWordsClicked(); 
            }
            
            // The row can sit under several kinds of window. The first one found in this order
            // rebuilds its list, so only one of them is refreshed.
            TaskMenu taskmenuui = NGUITools.FindInParents<TaskMenu>(gameObject);
            NewPlayerGift newplayerui = NGUITools.FindInParents<NewPlayerGift>(gameObject);
            InviteReward invitewards = NGUITools.FindInParents<InviteReward>(gameObject);
            GuildRewardWindow guildreward = NGUITools.FindInParents<GuildRewardWindow>(gameObject);
            if (taskmenuui != null)
            {
                taskmenuui.InitTaskList();
            }
            else if (newplayerui != null)
            {
			    newplayerui.InitTaskList();
            }
            else if (invitewards != null)
            {
			    invitewards.InitTaskList();
            }
            else if (guildreward != null)
            {
                // For the guild reward window, the matching entry in the local GuildBossTaskList
                // is marked Close before the window redraws. This assumes the claimed task is
                // present in that list.
                gm.GuildBossTaskList.Find((TaskProgress c) => { return c.Id == taskrewardnetmsg.TargetTask.Id; }).Status = TaskStatus.Close;
                guildreward.InitWindow();
            }
            // The header is redrawn in every case except the guild reward window.
            if (guildreward == null)
            {
                MainMenu.instance.header.DisplayPlayer(); 
            }
        }
        else
        {
            //Display flyover error tip
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"),
                SendTaskReward, null,
                GameLoadingPopup.ButtonStyle.OK);
        }
    }
    /// <summary>
    /// Guild claim path. It builds the rewards with the same capacity check, attaches the player's
    /// guild and member record, and posts them without the unclaimed check that SendTaskReward
    /// makes.
    /// </summary>
    void LoadGuildReward()
    {
        Debug.Log("LoadGuildReward");
        GameManager gm = GameManager.GetInstance();
        Player player = gm.CurrentPlayer;
        Message msg = new Message();
        GuildRewardNetMsg rewardnetmsg = new GuildRewardNetMsg();
        List<RewardData> rewardlist = rewardnetmsg.RewardList;
        bool isok = ApplyRewardData(ref rewardlist);
        if (!isok)
        {
            return;
        }

        GuildModel guildData = GuildSystem.Instance.GetMyGuild();
        GuildMember member = GuildSystem.Instance.GetMember(player.PlayerId);

        rewardnetmsg.GuildData = guildData;
        rewardnetmsg.Member = member;
        rewardnetmsg.TargetTask = this.mRecord;

        GameLoadingPopupManager.Instance.ShowLoadingPopup();
        msg.SetData<GuildRewardNetMsg>(rewardnetmsg);
        StartCoroutine(gm.SendGuildRewardtMsg(LoadGuildRewardAfter, msg));
    }
    void LoadGuildRewardAfter(Message netmsg)
    {
        if (netmsg.State == Message.EState.NetOK)
        {
            GameLoadingPopupManager.Instance.HideLoadingPopup();
            Player player = GameManager.GetInstance().CurrentPlayer;
            GuildRewardNetMsg rewardnetmsg = netmsg.GetData<GuildRewardNetMsg>();

            RewardDisplayUI rewardDisplay = MainMenu.instance.rewardDisplayUIScript;
            rewardDisplay.AddRewardList(rewardnetmsg.RewardList, ref player, rewardnetmsg.TargetTask, null);
            MainMenu.instance.header.DisplayPlayer(); 
            GuildWindow.Instance.GetWindow<GuildRewardWindow>().InitWindow(); 
        }
        else
        {
            // Failures are handed to GuildWindow, with LoadGuildReward as the retry.
            GuildWindow.Instance.HandleNetMsgError(netmsg, LoadGuildReward); 
        }
    }
    #endregion

}
