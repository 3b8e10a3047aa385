/*
 * Shows the accepted friends ten to a page in a grid, with labels for the page number and the
 * friend count. InitScreen and the left and right buttons re-read the accepted list from
 * FriendSystem and redraw the current page through CreateFriendItems. Each row's button starts a
 * deletion: OnDeleteFriend stores the friend in curFriend and asks for confirmation, DeleteFriend
 * sends the request, and DeleteFriendAfter redraws on success or offers a retry that reuses
 * curFriend. Card clicks open the hero attribute view in SelectFriend mode.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class FriendMenu : BaseGUI {
	
    public GameObject friendGrid = null;
    public UILabel pageLabel = null;
    public UILabel friendCountLabel = null;
    /// <summary>
    /// The friend picked for deletion, kept across the confirm popup, the request and any retry,
    /// and cleared after a successful delete.
    /// </summary>
    private Friend curFriend = null;
    /// <summary>
    /// Zero-based page index; only InitScreen and the two arrow handlers change it.
    /// </summary>
    private int curPage = 0;
	
	// Use this for initialization
	void Start () {
        
	}
    void Update(){
        
    }
    public void InitScreen(){
        curPage = 0;
        List<Friend> friendlist = FriendSystem.Instance.SelectAcceptFriend();
        CreateFriendItems(curPage,friendlist);

    }

    void LoadFriends() {

        GameLoadingPopupManager.Instance.ShowLoadingPopup();
        StartCoroutine(gameManager.LoadFriendNew(gameManager.CurrentPlayer.PlayerId, LoadFriendNewAfter));

    } 

    public void LoadFriendNewAfter(NetSystem.Message netmsg) {

        // On success only the loading popup is hidden and the grid is not redrawn; on failure the
        // tip's button runs LoadFriends again.
        if (netmsg.State == NetSystem.Message.EState.NetOK) {

            GameLoadingPopupManager.Instance.HideLoadingPopup();

        } else {

            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), LoadFriends, null, GameLoadingPopup.ButtonStyle.OK);

        }
    }






    void OnShowCard(GameObject go){
        FriendItemTemplate item = go.GetComponent<FriendItemTemplate>();
        MainMenu.instance.DisplyHeroAttribute(item.GetFriend().FriendHero, MainMenu.HeroListMode.SelectFriend);
    }

    void OnDeleteFriend () {

       // UIButton.current is the button that fired, and it sits on the row itself because
       // BindEventCallback attaches to the row's own UIButton.
       var item = UIButton.current.gameObject.GetComponent<FriendItemTemplate>();

       curFriend = item.GetFriend();

       string s = LocalizationX.instance.Get("FRIEND_DELETE_TIP");

       s = string.Format(s, curFriend.FriendName);

       // DeleteFriend runs only when the player confirms this popup.
       GameLoadingPopupManager.Instance.ShowTipAlone(s, DeleteFriend, null, GameLoadingPopup.ButtonStyle.OKCANCEL);
    }

    void DeleteFriend () {

        GameLoadingPopupManager.Instance.ShowLoadingPopup();

        NetSystem.Message message = new NetSystem.Message();

        message.SetData<Friend>(curFriend);
    
        StartCoroutine(GameManager.GetInstance().DeleteFriend(message, DeleteFriendAfter));
    }

    void DeleteFriendAfter(NetSystem.Message netmsg) {

        if (netmsg.State == NetSystem.Message.EState.NetOK) {

            GameLoadingPopupManager.Instance.HideLoadingPopup();

            // InitScreen goes back to page 0 and redraws from the accepted list as FriendSystem
            // holds it now.
            InitScreen();

            curFriend = null;

        } else {

            // The retry calls DeleteFriend again, which still works because curFriend is cleared
            // only on the success path.
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), DeleteFriend, null, GameLoadingPopup.ButtonStyle.OK);


        }
    }

    public FriendItemTemplate CreateFriendItem (Friend friend){

        GameObject friendbox = UISystem.Instance.LoadUIPrefab("friend", friendGrid, "UIPrefabs/FriendItemTemplate");
        FriendItemTemplate item = friendbox.GetComponent <FriendItemTemplate>();
        
        item.SetFriend(friend);
        item.BindEventCallback(OnDeleteFriend);
        item.BindCardClickedCallback(OnShowCard);

        return item;    
    }

    public void CreateFriendItems(int page, List<Friend> friends){

        Debug.Log("CreateFriendItems");  

        DestoryItems();



        // The slice bounds come from curPage, not from the page argument, which only feeds the
        // label; every caller here passes curPage. For example, 23 friends on page 2 give start 20
        // and end min(22, 29) = 22, while an empty list gives end -1 and the loop is skipped.
        int start = curPage * 10;
        int end = start + 10 - 1;
        start = Math.Max(0, start);
        end = Math.Min(friends.Count - 1, end);
        for (int i = start; i <= end; i++){

            Friend friend = friends[i];
            // A friend without a hero is logged and skipped, so a page can show fewer than ten
            // rows while the count label still includes that friend.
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
        SetFriendsCount(friends.Count);
    }
    int ItemCompareFunc (Transform l, Transform  r)
	    {
	        FriendItemTemplate LItem =  l.gameObject.GetComponent<FriendItemTemplate>();
	        FriendItemTemplate RItem =  r.gameObject.GetComponent<FriendItemTemplate>();
	       
            if (LItem.GetFriend() == null || RItem.GetFriend() == null)
                return 0;
            // Returns the right level minus the left one, so higher levels come first: left 30 and
            // right 45 give 15, and the right row sorts ahead.
            return -LItem.GetFriend().FriendLevel + RItem.GetFriend().FriendLevel;
	    }
    void DestoryItems(){

        UISystem.Instance.DestroyUIPrefabsInChildren(friendGrid.transform);
    }
    public void OnLeftButtonClicked(){

        // The page is clamped, so clicking left on page 0 keeps page 0 and redraws it.
        curPage = Math.Max(0, curPage - 1);
        List<Friend> friendlist = FriendSystem.Instance.SelectAcceptFriend();
        CreateFriendItems(curPage, friendlist);
    }
    public void OnRightButtonClicked(){
        List<Friend> friendlist = FriendSystem.Instance.SelectAcceptFriend();
        var pagenum = GetMaxPages(friendlist.Count);
        Debug.Log(pagenum);
        // The page is clamped to the last one; with no friends GetMaxPages returns 1, so curPage
        // stays 0.
        curPage = Math.Min(curPage + 1, pagenum - 1);
        Debug.Log(curPage);
        CreateFriendItems(curPage, friendlist);

    }
    private int GetMaxPages(int counts){

        
        // Integer division truncates toward zero, so 0 friends give (-1)/10 + 1 = 1 page, 10
        // friends give 1 and 11 give 2; there is always at least one page.
        return (counts -1) / 10 + 1;
    }
    private void SetPageNum(int page, int maxpage){
        pageLabel.text = string.Format("{0} / {1}", page + 1, maxpage);
    }
    private void SetFriendsCount(int friendcount){
        // Shows the current count against the player's MaxFriendCount.
        friendCountLabel.text = string.Format(LocalizationX.instance.Get("FRIEND_TOTAL_NUM"), friendcount, GameManager.GetInstance().CurrentPlayer.MaxFriendCount);
    }
    
}
