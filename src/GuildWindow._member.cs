/*
 * Shows the guild member list one page at a time, in this-week or last-week mode, and handles
 * paging, friend requests and leaving the guild. Each show call rebuilds the grid items from
 * GuildSystem.SelectMembers, which clamps curPage and sets maxPage by reference, and then sets a
 * custom sort on the UIGrid. Clicking a member stores it in curMember, which the confirm callback
 * AddFriend reads later. Network calls run as coroutines whose callbacks either hide the loading
 * popup or route the error to a retry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildMemberWindow : GuildbaseUI
{
    public GameObject itemGrid;
    public UILabel pageLabel;
    public UIInput jumpComponent;
    /// <summary>
    /// Remembers which list is showing, so the paging buttons redraw the same mode.
    /// </summary>
    enum RankMode {ThisWeek, LastWeek}
    RankMode rankMode;
    /// <summary>
    /// One-based page number; SelectMembers may rewrite it to the last valid page.
    /// </summary>
    int curPage = 1;
    int maxPage = 1;

    void Start()
    {
    }

    void Update()
    {
    }

    public void InitWindow()
    {
        curPage = 1;
        ShowRankWindow();
    }

    public void OnTabRankClicked()
    {
        curPage = 1;
        ShowRankWindow();
    }

    public void OnTabOldRankClicked()
    {
        curPage = 1;
        ShowOldRankWindow();
    }

    public GuildMemberTemplate CreateItem(GuildMember member, bool thisweek)
    {
        GameObject itemObject =
            UISystem.Instance.LoadUIPrefab("member", itemGrid, "UIPrefabs/GuildMemberTemplate");
        GuildMemberTemplate item = itemObject.GetComponent<GuildMemberTemplate>();
        item.SetMember(member, thisweek);
        item.BindEventCallback(OnMemberClicked);
        return item;
    }

    GuildMember curMember = null;

    public void CreateItems(bool thisweek)
    {
        DestroyItems();
        // curPage and maxPage are passed by reference and come back clamped, so the label and jump
        // box below show the page that is really displayed.
        List<GuildMember> memberlist = GuildSystem.Instance.SelectMembers(thisweek, ref curPage, ref maxPage);
        for (int i = 0; i < memberlist.Count; i++)
        {
            GuildMember member = memberlist[i];
            CreateItem(member, thisweek);
        }
        SetPageLabel(curPage, maxPage);
        jumpComponent.value = curPage.ToString();
    }

    public void ShowRankWindow()
    {
        rankMode = RankMode.ThisWeek;
        CreateItems(true);
        // After the items are built, the grid orders them again with its custom sort before
        // repositioning.
        SoreByRank();
    }

    public void ShowOldRankWindow()
    {
        rankMode = RankMode.LastWeek;
        CreateItems(false);
        SoreByRankOld();
    }

    int RankCompareFunc(Transform l, Transform r)
    {
        GuildMemberTemplate li = l.gameObject.GetComponent<GuildMemberTemplate>();
        GuildMemberTemplate ri = r.gameObject.GetComponent<GuildMemberTemplate>();
        if ((li.GetMember() == null) || (ri.GetMember() == null))
        {
            return 0;
        }

        // Sorts descending by Liveness; a template with no member compares as equal.
        return -li.GetMember().Liveness + ri.GetMember().Liveness;
    }

    int RankOldCompareFunc(Transform l, Transform r)
    {
        GuildMemberTemplate li = l.gameObject.GetComponent<GuildMemberTemplate>();
        GuildMemberTemplate ri = r.gameObject.GetComponent<GuildMemberTemplate>();
        if ((li.GetMember() == null) || (ri.GetMember() == null))
        {
            return 0;
        }

        // Sorts ascending by OldRank, so rank 1 sits at the top.
        return li.GetMember().OldRank - ri.GetMember().OldRank;
    }

    public void DestroyItems()
    {
        UISystem.Instance.DestroyUIPrefabsInChildren(itemGrid.transform);
    }

    public void SoreByRank()
    {
        UIGrid uigrid = itemGrid.GetComponent<UIGrid>();
        uigrid.onCustomSort = RankCompareFunc;
        uigrid.repositionNow = true;
        UIScrollView sv = gameObject.GetComponentInChildren<UIScrollView>();
        // Scrolls back to the start so the redrawn list begins at its first item.
        sv.ResetPosition();
    }

    public void SoreByRankOld()
    {
        UIGrid uigrid = itemGrid.GetComponent<UIGrid>();
        uigrid.onCustomSort = RankOldCompareFunc;
        uigrid.repositionNow = true;
        UIScrollView sv = gameObject.GetComponentInChildren<UIScrollView>();
        sv.ResetPosition();
    }

    public void OnMemberClicked()
    {
        GuildMemberTemplate item = UIEventTrigger.current.gameObject.GetComponent<GuildMemberTemplate>();
        curMember = item.GetMember();
        Player me = GameManager.GetInstance().CurrentPlayer;
        // Clicking one's own entry does nothing.
        if (curMember.PlayerId == me.PlayerId)
        {
            return;
        }
        string tipstr = null;
        if (FriendSystem.Instance.IsMyFriend(curMember.PlayerId))
        {
            tipstr = string.Format(LocalizationX.instance.Get("FRIEND_ALREADY_ADDED"), curMember.Name);
            GameLoadingPopupManager.Instance.ShowTip(tipstr, null, null, GameLoadingPopup.ButtonStyle.OK);
            return;
        }

        List<Friend> friudlist = FriendSystem.Instance.SelectAcceptFriend();
        // Only accepted friends are counted, and the limit is hit when that count equals
        // MaxFriendCount.
        if (friudlist.Count == GameManager.GetInstance().CurrentPlayer.MaxFriendCount)
        {
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("FRIEND_NUM_LIMIT"),
                null, null, GameLoadingPopup.ButtonStyle.OK);
            return;
        }

        tipstr = string.Format(LocalizationX.instance.Get("FRIEND_ADDED"), curMember.Name);
        // AddFriend runs only if the player confirms, and curMember must still hold the clicked
        // member at that point.
        GameLoadingPopupManager.Instance.ShowTip(tipstr, AddFriend, null, GameLoadingPopup.ButtonStyle.OKCANCEL);
    }

    void AddFriend()
    {
        GameManager gm = GameManager.GetInstance();
        GameLoadingPopupManager.Instance.ShowLoadingPopup();
        NetSystem.Message netmsg = new NetSystem.Message();
        Friend friend = new Friend();
        friend.PlayerId = gm.CurrentPlayer.PlayerId;
        friend.FriendId = curMember.PlayerId; //將FriendId改為pid為了順利刪除
        // The record is sent already in the Accepted state, with the member's leader hero copied
        // in.
        friend.RequestState = StateType.Accepted;
        friend.PlayerName = gm.CurrentPlayer.Name;
        friend.FriendLevel = curMember.Level;
        friend.FriendHeroId = curMember.Leader.Id;
        friend.FriendHero = curMember.Leader;
        friend.FriendName = curMember.Name;
        netmsg.SetData<Friend>(friend);
        StartCoroutine(gm.SaveFriendNew(netmsg, AddFriendAfter));
    }

    void AddFriendAfter(NetSystem.Message netmsg)
    {
        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
            GameLoadingPopupManager.Instance.HideLoadingPopup();
        }
        else
        {
            // The retry button calls AddFriend again with the same curMember.
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"),
                        AddFriend, null, GameLoadingPopup.ButtonStyle.OK);
        }
    }

    public void OnQuitGuildButtonClicked()
    {
        Debug.Log("OnQuitGuildButtonClicked");

        //彈出確認視窗
        GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("GUILD_QUIT_CONFIRM"),
            QuitGuild, null, GameLoadingPopup.ButtonStyle.OKCANCEL);
    }

    void QuitGuild()
    {
        GameLoadingPopupManager.Instance.ShowLoadingPopup();

        Player me = GameManager.GetInstance().CurrentPlayer;
        NetSystem.Message netmsg = new NetSystem.Message();
        GuildQuitNetMsg msg = new GuildQuitNetMsg();
        msg.PlayerId = me.PlayerId;
        msg.GuildId = me.GuildId;
        GuildMember member = GuildSystem.Instance.GetMember(me.PlayerId);
        // This may be null if the member list was never loaded; it is sent as it is.
        msg.Member = member;
        netmsg.SetData<GuildQuitNetMsg>(msg);
        StartCoroutine(GameManager.GetInstance().SendGuildQuitMsg(QuitGuildAfter, netmsg));
    }

    void QuitGuildAfter(NetSystem.Message netmsg)
    {
        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
            GameLoadingPopupManager.Instance.HideLoadingPopup();
            //本地道盟號更新
            GameManager.GetInstance().CurrentPlayer.GuildId = 0;

            // The team screen opens only after the server confirms the quit and the local GuildId
            // has been cleared.
            MainMenu.instance.OnMyTeam();
        }
        else
        {
            GuildWindow.Instance.HandleNetMsgError(netmsg, QuitGuild);
        }
    }

    public void OnLeftButtonClicked()
    {
        // Going left stops at page 1.
        curPage--;
        curPage = Mathf.Max(1, curPage);
        if (rankMode == RankMode.ThisWeek)
        {
            ShowRankWindow();
        }
        else
        {
            ShowOldRankWindow();
        }
    }

    public void OnRightButtonClicked()
    {
        // There is no upper bound here; SelectMembers clamps the page instead. For example, on
        // page 3 of 3 this becomes 4, and the redraw sets it back to 3.
        curPage++;
        if (rankMode == RankMode.ThisWeek)
        {
            ShowRankWindow();
        }
        else
        {
            ShowOldRankWindow();
        }
    }

    void SetPageLabel(int page, int maxpage)
    {
        pageLabel.text = string.Format("{0}/{1}",page,maxpage);
    }

    public void OnJumpButtonClicked()
    {
        // Empty or non-numeric input is ignored. Numbers below 1 become 1, and numbers past the
        // end are clamped by SelectMembers.
        if (jumpComponent.value.Equals(string.Empty))
        {
            return;
        }

        int page = 0;
        if (!int.TryParse(jumpComponent.value, out page))
        {
            return;
        }

        curPage = Mathf.Max(1, page);
        if (rankMode == RankMode.ThisWeek)
        {
            ShowRankWindow();
        }
        else
        {
            ShowOldRankWindow();
        }
    }
}
