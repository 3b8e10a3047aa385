/*
 * Shows the accepted entries of FriendSystem's SelectFriendsLoveMe list ten to a page. InitScreen
 * goes to page 0 and draws from the cached list when it has entries. When the cache is empty it
 * calls LoadFollowers, whose request redraws the page on success or offers a retry on failure.
 * CreateFriendItems clears the grid, adds a row for each entry that has a hero, sorts the rows by
 * falling level and updates the page and fan labels. Row clicks only log, and card clicks open the
 * hero attribute view in LoveMeFriend mode.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class FriendRequestMenu : BaseGUI {

    public GameObject friendGrid = null;
    public UILabel pageLabel = null;
    public UILabel fansLabel = null;
    private Friend curFriend = null;
    private int curPage = 0;

	// Use this for initialization
	void Start () {
	
	}
	void Update(){
		
	}
    public void InitScreen(){
        this.curPage = 0;
        List<Friend> friendlist = FriendSystem.Instance.SelectFriendsLoveMe();
        // An empty cache is the signal to fetch from the server; a cache with entries is drawn
        // without any request.
        if (friendlist.Count == 0) {
            LoadFollowers();
        } else {
            RefreshScreen();
        }
        
    }

    private void RefreshScreen() {
        
        List<Friend> friendlist = FriendSystem.Instance.SelectFriendsLoveMe();
        CreateFriendItems(curPage, friendlist);

    }
    public bool IsLastPage() {
        List<Friend> friendlist = FriendSystem.Instance.SelectFriendsLoveMe();
        var pagenum = GetMaxPages(friendlist.Count);
        // True when curPage is the last page; an empty list still counts as one page, so page 0 is
        // then the last.
        return (pagenum == (curPage + 1));
    } 

    public void LoadFollowers(){

        //此处网络请求
        Debug.Log("LoadFollowers");
        GameLoadingPopupManager.Instance.ShowLoadingPopup();
        List<Friend> friendlist = FriendSystem.Instance.SelectFriendsLoveMe();
        NetSystem.Message message = new NetSystem.Message();

        // The request carries the player's id, the Accepted state and an empty list.
        FriendsLoveMeNetMsg netlist = new FriendsLoveMeNetMsg();
        netlist.FriendId = GameManager.GetInstance().CurrentPlayer.PlayerId;
        netlist.stateType = StateType.Accepted;
        netlist.FriendList = new List<Friend>();
        message.SetData<FriendsLoveMeNetMsg>(netlist);
        StartCoroutine(GameManager.GetInstance().LoadFriendsLoveMe(message, LoadFollowerAfter));
    }


    public void LoadFollowerAfter(NetSystem.Message netmsg) {

        if (netmsg.State == NetSystem.Message.EState.NetOK) {

            GameLoadingPopupManager.Instance.HideLoadingPopup();
            List<Friend> friendlist = FriendSystem.Instance.SelectFriendsLoveMe();
            // Redraws curPage from the list as FriendSystem holds it after the load.
            RefreshScreen();
            curFriend = null;

        } else {

            // The retry button runs LoadFollowers again, which shows the loading popup once more.
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), LoadFollowers, null, GameLoadingPopup.ButtonStyle.OK);

        }
    }  

    void OnShowCard(GameObject go){
        FriendItemTemplate item = go.GetComponent<FriendItemTemplate>();
        // GetFriend is not null here, because a row passes on card clicks only when it holds a
        // friend with a hero.
        MainMenu.instance.DisplyHeroAttribute(item.GetFriend().FriendHero, MainMenu.HeroListMode.LoveMeFriend);
    }

    void OnItemClicked () {
        Debug.Log("FriendLoveMeItemClicked");
    }

    FriendItemTemplate CreateFriendItem(Friend friend){
        GameObject friendbox = UISystem.Instance.LoadUIPrefab("friendloveme", friendGrid, "UIPrefabs/FriendItemTemplate");
        FriendItemTemplate item = friendbox.GetComponent <FriendItemTemplate>();
        
        item.SetFriend(friend);
        item.BindEventCallback(OnItemClicked);
        item.BindCardClickedCallback(OnShowCard);
        return item;    
    }

    public void CreateFriendItems(int page, List<Friend> friends){

        Debug.Log("CreateFriendLoveMeItems"); 

        DestoryItems();


        // As in the accepted-friends menu, the slice uses curPage; for example, 15 entries on page
        // 1 give start 10 and end min(14, 19) = 14.
        int start = curPage * 10;
        int end = start + 10 - 1;
        start = Math.Max(0, start);
        end = Math.Min(friends.Count - 1, end);
        for (int i = start; i <= end; i++){

            Friend friend = friends[i];
            // An entry without a hero is logged and skipped, while the fan count below still
            // includes it.
            if (friend.FriendHero == null) {

                Debug.LogError(string.Format( "{0} {1}: character is null", friend.FriendName, friend.FriendId));
                continue;
            }

            CreateFriendItem(friend);
        }


        UIGrid label = friendGrid.GetComponent <UIGrid>();
        label.sorting = UIGrid.Sorting.Custom;
        label.onCustomSort = ItemCompareFunc;
        label.repositionNow = true;

        var scrollview = NGUITools.FindInParents<UIScrollView>(label.gameObject);
        scrollview.ResetPosition();
        var pagenum = GetMaxPages(friends.Count);
        SetPageNum(page, pagenum);
        SetFansCount(friends.Count);
    }
    int ItemCompareFunc (Transform l, Transform  r)
    {
        FriendItemTemplate LItem = l.gameObject.GetComponent<FriendItemTemplate>();
        FriendItemTemplate RItem = r.gameObject.GetComponent<FriendItemTemplate>();

        if (LItem.GetFriend() == null || RItem.GetFriend() == null)
            return 0;
        // The right level minus the left one, so higher levels sort first.
        return -LItem.GetFriend().FriendLevel + RItem.GetFriend().FriendLevel;
    }
    void DestoryItems(){

        UISystem.Instance.DestroyUIPrefabsInChildren(friendGrid.transform);
        
    }

    public void OnLeftPageClicked(){
        curPage = Math.Max(0, curPage - 1);
        List<Friend> friendlist = FriendSystem.Instance.SelectFriendsLoveMe();
        CreateFriendItems(curPage, friendlist);
    }
    public void OnRightPageClicked(){
        List<Friend> friendlist = FriendSystem.Instance.SelectFriendsLoveMe();
        var pagenum = GetMaxPages(friendlist.Count);
        // Increment, then clamp: on the last of 3 pages, curPage goes from 2 to 3 and back to 2,
        // and the same page is redrawn.
        curPage ++;
        curPage = Math.Min(pagenum - 1, curPage);
        CreateFriendItems(curPage, friendlist);
    }
    private int GetMaxPages(int counts){

        // Rounds up in the same way as in FriendMenu: 0 entries give 1 page, 10 give 1 and 11 give
        // 2.
        return (counts -1) / 10 + 1;
    }
    private void SetPageNum(int page, int maxpage){
        pageLabel.text = string.Format("{0} / {1}", page + 1, maxpage);
    }
    private void SetFansCount(int friendcount){
        // Shows the count alone, with no maximum.
        fansLabel.text = string.Format(LocalizationX.instance.Get("FRIEND_TOTAL_fANS_NUM"), friendcount);
    }
    
}
