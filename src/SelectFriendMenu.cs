/*
 * Shows the battle friends a player can pick for a team, with one item per friend under
 * friendGrid. InitScreen clears any earlier pick, then either fetches fresh candidates from the
 * server or builds items from FriendSystem's cached list. The server path shows a loading popup
 * and runs GameManager's coroutine. It ends in a callback that either builds the items or offers a
 * retry. Clicking an item records the friend on GameManager, puts it in the war team and opens the
 * confirm screen. The paid refresh asks for confirmation first and deducts coins only after the
 * server succeeds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SelectFriendMenu : BaseGUI
{
    public MainMenu parent;
    public GameObject friendGrid;

    /// <summary>
    /// When false, clicking a friend's card does nothing instead of opening that hero's attribute
    /// view; it is set through EnableShowFriendAttribute.
    /// </summary>
    private bool enableShowFriendAttr = true;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {

    }

    public void EnableShowFriendAttribute(bool enable_)
    {
        enableShowFriendAttr = enable_;
    }

    public GameObject GetFriendGrid()
    {
        return friendGrid;
    }

    void OnShowCard(GameObject go)
    {
        if (!enableShowFriendAttr)
            return;

        FriendItemTemplate item_t = go.GetComponent<FriendItemTemplate>();

        MainMenu.instance.DisplyHeroAttribute(item_t.GetFriend().FriendHero, MainMenu.HeroListMode.BattleFriend);
    }

    public void OnSkipSelectFriend()
    {
        parent.ShowConfirmHeroScreen();
    }

    /// <summary>
    /// NeedReload decides between a server round trip and building straight from the cached friend
    /// list.
    /// </summary>
    public void InitScreen()
    {
        // 清空之前的选择
        GameManager.GetInstance().friend = null;

        // should reload data
        if (FriendSystem.Instance.NeedReload())
        {
            LoadUnknownFriends();
        }
        else
        {
            CreateFriendItems();
        }
    }

    public void LoadUnknownFriends()
    {
        LoadUnknownFriendFromServer(false, LoadUnknownFriendsAfter);
    }

    public void ReloadUnknownFriends()
    {
        LoadUnknownFriendFromServer(true, ReLoadUnknownFriendsAfter);
    }

    /// <summary>
    /// Both load paths share this request, which carries the player's id, level and the refresh
    /// flag; the coroutine hands the reply to callback, which is expected to hide the loading popup
    /// shown here.
    /// </summary>
    public void LoadUnknownFriendFromServer(bool needrefrsh, Utils.NetMessageDelegate callback)
    {
        GameManager gm_ = GameManager.GetInstance();
        Player me_ = gm_.CurrentPlayer;

        GameLoadingPopupManager.Instance.ShowLoadingPopup();

        NetSystem.Message msg_ = new NetSystem.Message();
        UnknownFriendNetMsg friendmsg__ = new UnknownFriendNetMsg();
        friendmsg__.PlayerId = me_.PlayerId;
        friendmsg__.PlayerLevel = me_.Level;
        friendmsg__.NeedreFresh = needrefrsh;
        msg_.SetData<UnknownFriendNetMsg>(friendmsg__);

        StartCoroutine(gm_.LoadUnknownFriendNew(msg_, callback));
    }

    void LoadUnknownFriendsAfter(NetSystem.Message netmsg)
    {

        // On success the list is rebuilt; FriendOutOfRange only clears the grid instead of
        // reporting an error; any other failure shows a tip whose OK retries the same unpaid load.
        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
            GameLoadingPopupManager.Instance.HideLoadingPopup();
            CreateFriendItems();
        }
        else if (netmsg.ErrorCode == MNEErrorCode.FriendOutOfRange)
        {
            DestoryItems();
            GameLoadingPopupManager.Instance.HideLoadingPopup();
        }
        else
        {
            GameLoadingPopupManager.Instance.ShowTip(
                     LocalizationX.instance.Get("NET_ERROR_TIP"),
                     new Utils.GeneralDelegate(LoadUnknownFriends),
                     null,
                     GameLoadingPopup.ButtonStyle.OK);
        }
    }

    void ReLoadUnknownFriendsAfter(NetSystem.Message netmsg)
    {
        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
            GameLoadingPopupManager.Instance.HideLoadingPopup();
            CreateFriendItems();
            //扣费
            GameManager gm_ = GameManager.GetInstance();
            Player me_ = gm_.CurrentPlayer;
            // Coins are deducted only here, after the server confirms, so a failed refresh costs
            // nothing; the cost is read again at this point rather than reused from the
            // confirmation prompt.
            me_.Coin -= me_.GetNeedCoinRefreshFreind();
            MainMenu.instance.header.DisplayPlayer();
        }
        else
        {
            GameLoadingPopupManager.Instance.ShowTip(
                                 LocalizationX.instance.Get("NET_ERROR_TIP"),
                                 new Utils.GeneralDelegate(ReloadUnknownFriends),
                                 null,
                                 GameLoadingPopup.ButtonStyle.OK);
        }
    }

    public FriendItemTemplate CreateFriendItem(Friend friend)
    {
        // Moves the grid onto the layer of its enclosing UIPanel before items are loaded under it.
        UIPanel panel = NGUITools.FindInParents<UIPanel>(friendGrid);

        if (friendGrid.layer != panel.gameObject.layer)
        {
            friendGrid.layer = panel.gameObject.layer;
        }

        GameObject friend_obj;
        friend_obj = UISystem.Instance.LoadUIPrefab("friend", friendGrid, "UIPrefabs/FriendItemTemplate");
        FriendItemTemplate friend_item_ = friend_obj.GetComponent<FriendItemTemplate>();
        friend_item_.SetFriend(friend);
        friend_item_.CheckAndShowAcceptFriendIcon();
        friend_item_.BindEventCallback(FriendItemClicked);
        friend_item_.BindCardClickedCallback(OnShowCard);

		// System friends are only logged; they get the same item as any other friend.
		if (friend.IsOldSystemFriend(ServerTime.GetNewTime().Now) || 
			friend.IsTodaySystemFriend(ServerTime.GetNewTime().Now))
		{
			Debug.Log( 
                String.Format("is system friend  {0} {1} {2} {3}", friend.FriendId, friend.FriendName, friend.FriendHeroId, friend.FriendHero.Id));
		}

        return friend_item_;
    }
    
    public void CreateFriendItems()
    {
        Debug.Log("CreateFriendItems");
        // Old items are destroyed first, so repeated calls never stack duplicates in the grid.
        DestoryItems();
        List<Friend> __friends = FriendSystem.Instance.SelectBattleFriend();
        for (int i = 0; i < __friends.Count; i ++)
        {
            Friend friend = __friends[i];

            // Friends without a hero are skipped with an error log, because OnShowCard and
            // FriendItemClicked both read FriendHero.
            if (friend.FriendHero == null)
            {
                Debug.LogError(string.Format("{0} {1}: character is null", friend.FriendName, friend.FriendId));
                continue;
            }

            CreateFriendItem(friend);
        }

        // The custom comparer takes effect when the grid next repositions, which repositionNow
        // requests.
        UIGrid grid = friendGrid.GetComponent<UIGrid>();
        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort = ItemCompareFunc;
        grid.repositionNow = true;
    }

    int ItemCompareFunc(Transform l, Transform r)
    {
        FriendItemTemplate go1 = l.gameObject.GetComponent<FriendItemTemplate>();
        FriendItemTemplate go2 = r.gameObject.GetComponent<FriendItemTemplate>();

        if(go1.GetFriend() == null || go2.GetFriend() == null)
        {
            return 0;
        }

        // Returns right level minus left level, so higher levels come first: left 10 and right 25
        // gives 15, placing left after right; items lacking a friend compare equal.
        return -go1.GetFriend().FriendLevel + go2.GetFriend().FriendLevel;
    }
    
    void DestoryItems()
    {
        UISystem.Instance.DestroyUIPrefabsInChildren(friendGrid.transform);
    }

    public void FriendItemClicked()
    {
        // Step 16 is advanced to 17 and then falls into the next check, so both steps continue the
        // tutorial.
        if (gameManager.CurrentPlayer.TutorialStep == TutorialStep.tearmSet_16)
            gameManager.CurrentPlayer.TutorialStep = TutorialStep.tearmSet_17;//教学保存战队

        if (gameManager.CurrentPlayer.TutorialStep == TutorialStep.tearmSet_17)
            parent.OnNextTutorial();//如果是新手教学,点击这里继续不保存退出.

        // UIButton.current is set only while NGUI dispatches a button event, so this must be
        // reached through the item's click binding.
        FriendItemTemplate script = UIButton.current.gameObject.GetComponent<FriendItemTemplate>();
        Friend friend = script.GetFriend();
        gameManager.friend = friend;
        Debug.Log("friend:   " + friend.FriendId + "  " + friend.FriendName);
        // The friend fills the first of the six team slots that holds 0; if none does, it is not
        // added, yet friendHeroId below is still set.
        for(int i = 0; i < 6; ++i)
        {
            if (gameManager.WarTeam[i] == 0)
            {
                gameManager.WarTeam[i] = friend.FriendId;
                gameManager.friendHeroId = friend.FriendHero.Id;
                break;
            }
        }
        gameManager.friendHeroId = friend.FriendHero.Id;

        //show confirm infomation
        MainMenu.instance.ShowConfirmHeroScreen();
    }

    public void OnReloadButtonClicked()
    {
        Debug.Log("OnReloadButtonClicked");
        GameManager gm_ = GameManager.GetInstance();
        Player me_ = gm_.CurrentPlayer;
        // Only a coin check and a prompt happen here; OK on the confirmation runs
        // ReloadUnknownFriends, and payment waits for that call's success callback.
        int needmoney_ = me_.GetNeedCoinRefreshFreind();
        string txt_ = string.Empty;
        if (me_.Coin < needmoney_)
        {
            txt_ = string.Format(
                    LocalizationX.instance.Get("FRIEND_REFRESH_BATTLE_FRIEND_NO_ENOUGH"), needmoney_);
            GameLoadingPopupManager.Instance.
                ShowTip(txt_, null, null, GameLoadingPopup.ButtonStyle.OK);
            return;
        }
        txt_ = string.Format(
                    LocalizationX.instance.Get("FRIEND_REFRESH_BATTLE_FRIEND"), needmoney_);
        GameLoadingPopupManager.Instance.
                    ShowTip(txt_, ReloadUnknownFriends, null, GameLoadingPopup.ButtonStyle.OKCANCEL);
    }
}
