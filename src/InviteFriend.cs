/*
 * Lists the player's invitees ten per page. Start asks GameManager for the invites, and the
 * InitScreen callback reads gameManager.TaskMyInvitee and builds the first page; the left and
 * right buttons move curPage within bounds and rebuild. Each rebuild destroys the old items,
 * creates a FriendItemTemplate for each friend with a hero, sorts the grid by level and updates
 * the page label. The delete path keeps the chosen friend in curFriend, confirms with a popup and
 * reloads the list on success.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class InviteFriend : BaseGUI {
	public UILabel pageLabel;
	public GameObject pnInviteeList;
	public GameObject friendGrid;

	
	private Friend curFriend;
	private int curPage;
	
	void Start() {
		StartCoroutine(gameManager.GetInvites(gameManager.CurrentPlayer.PlayerId, InitScreen));
	}
	
	void DestoryItems() {
		UISystem.Instance.DestroyUIPrefabsInChildren(friendGrid.transform	);
	}
	
	public void InitScreen() {
		curPage = 0;
		List<Friend> friends = gameManager.TaskMyInvitee;
		CreateFriendItems(curPage, friends);
	}
	
	/// <summary>
	/// The slice of friends comes from the curPage field; page is only used for the label.
	/// </summary>
	public void CreateFriendItems(int page, List<Friend> friends) {
		Debug.Log("CreateFriendItems");
		DestoryItems();
		
		// Page 2 of 25 friends gives start 20 and end min(24, 29) = 24, so five items; an empty
		// list gives end -1 and no items.
		int start = curPage * 10;
		int end = start + 10 - 1;
		
		start = Math.Max(0, start);
		end = Math.Min(friends.Count - 1, end);
		
		for (int index = start; index <= end; ++index) {
			Friend item = friends[index];
			// Friends without a hero are logged and skipped, so a page can hold fewer than ten
			// items.
			if (item.FriendHero == null) {
				Debug.LogError(string.Format("{0} {1}: character is null", item.FriendName, item.FriendId));
				continue;
			}
			
			var itemTemplte = CreateFriendItem(item);
		}
		
		//reposition
		UIGrid gridUp = friendGrid.GetComponent<UIGrid>();
		gridUp.sorting = UIGrid.Sorting.Custom;
		// The custom sort is set before repositionNow, so the next reposition uses
		// ItemCompareFunc.
		gridUp.onCustomSort = ItemCompareFunc;
		gridUp.repositionNow = true;
		
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gridUp.gameObject);
		sv.ResetPosition();

		int maxpages = GetMaxPages(friends.Count);
		
		SetPageNum(page, maxpages);
		SetFriendsCount(friends.Count);
	}
	
	// This function is called by UIGrid to determine which order the objects need to be sorted in
	int ItemCompareFunc (Transform l, Transform r)
	{
		FriendItemTemplate li = l.gameObject.GetComponent<FriendItemTemplate>();
		FriendItemTemplate ri = r.gameObject.GetComponent<FriendItemTemplate>();
		if (li.GetFriend() == null || ri.GetFriend() == null) {
			return 0;
		}
		// The result is negative when l has the higher level, so higher levels come first; levels
		// 30 and 20 give -10.
		return -li.GetFriend().FriendLevel + ri.GetFriend().FriendLevel;
	}
	
	int GetMaxPages(int counts) {
		// Integer division: 25 gives 24/10+1 = 3 pages and 10 gives 1, while 0 also gives 1
		// because -1/10 truncates to 0.
		return (counts - 1) / 10 + 1;
	}
	
	void SetPageNum(int page, int maxpage) {
		// Pages are stored from 0 but shown from 1.
		pageLabel.text = string.Format("{0} / {1}", page + 1, maxpage);
	}

	void SetFriendsCount(int friendcount) {
	}
	
	public FriendItemTemplate CreateFriendItem(Friend friend)
	{
		GameObject freindtemplate = UISystem.Instance.LoadUIPrefab("friend", friendGrid
			, "UIPrefabs/FriendItemTemplate");		
		FriendItemTemplate script = freindtemplate.GetComponent<FriendItemTemplate>();
		script.SetFriend1(friend);
		script.BindCardClickedCallback(OnShowCard);
		return script;
	}
	
	void OnShowCard(GameObject go)
	{
		FriendItemTemplate script = go.GetComponent<FriendItemTemplate>();
		MainMenu.instance.DisplyHeroAttribute(script.GetFriend().FriendHero, MainMenu.HeroListMode.SelectFriend);
	}
	
	void OnDeleteFriend()
	{
		FriendItemTemplate script = UIButton.current.gameObject.GetComponent<FriendItemTemplate>();
		// curFriend carries the choice to DeleteFriend, which the confirm popup calls later.
		curFriend = script.GetFriend();
		
		string text = LocalizationX.instance.Get("FRIEND_DELETE_TIP");
		text = string.Format(text, curFriend.FriendName);
		
		GameLoadingPopupManager.Instance.ShowTipAlone(text, DeleteFriend, null, GameLoadingPopup.ButtonStyle.OKCANCEL);
	}
	
	void DeleteFriend()
	{
		GameLoadingPopupManager.Instance.ShowLoadingPopup();
		
		NetSystem.Message m = new NetSystem.Message();
		m.SetData<Friend>(curFriend);
		StartCoroutine(GameManager.GetInstance().DeleteFriend(m, DeleteFriendAfter));
	}
	
	void DeleteFriendAfter(NetSystem.Message netmsg)
	{
		if (netmsg.State == NetSystem.Message.EState.NetOK)
		{
			GameLoadingPopupManager.Instance.HideLoadingPopup();
			InitScreen();
			curFriend = null;
		}
		else
		{
			// On failure the tip's callback retries DeleteFriend with the same curFriend.
			GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), DeleteFriend
				, null, GameLoadingPopup.ButtonStyle.OK);
		}
	}
	
	public void OnLeftButtonClicked()
	{
		// Decrements the page and then clamps it at 0.
		curPage = Math.Max(0, --curPage);
		List<Friend> friends = gameManager.TaskMyInvitee;
		CreateFriendItems(curPage, friends);
	}
	
	public void OnRightButtonClicked()
	{
		List<Friend> friends = gameManager.TaskMyInvitee;
		int maxpages = GetMaxPages(friends.Count);
		Debug.Log(maxpages);
		// Clamped to the last page, which is maxpages - 1.
		curPage = Math.Min(curPage + 1, maxpages - 1);
		Debug.Log(curPage);
		CreateFriendItems(curPage, friends);
	}
}
