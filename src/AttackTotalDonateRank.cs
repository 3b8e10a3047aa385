/*
 * Pages through the guild's total donation ranking, ten members at a time. InitWindow requests the
 * member list with 2 as the last numeric argument, and GetAttackDonateRankAfter is the completion
 * callback. That callback renders page 0 from GameManager.GuildDonateList. The left and right
 * buttons step curPage within range and re-render from that cached list. Each render clears the
 * grid and creates GMDonate rows filled in mode 4. It then re-sorts and repositions the grid,
 * scrolls back to the top and writes the "page / total" label.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using SimpleJson2;//simple json
using LitJson;//LitJson


using Global;


public class AttackTotalDonateRank : GuildbaseUI
{
	public UILabel pageLabel;

	public GameObject itemGrid;

	private BetterList<Transform>.CompareFunc ItemCompareFunc;

	GuildModel myguild = null;
	/// <summary>
	/// Zero-based current page. The slice in CreateFriendItems uses this field, not the page
	/// parameter.
	/// </summary>
	int curPage = 0;

	public void InitWindow(){
		myguild = GuildSystem.Instance.GetMyGuild ();
		LoadDefenseRank ();
	}

	void LoadDefenseRank()
	{

		GameManager gameManager = GameManager.GetInstance();
		GuildModel guild = GuildSystem.Instance.GetMyGuild ();

		// GetMyGuild is called again here instead of using myguild, and a null guild throws before
		// the request.
		StartCoroutine(gameManager.RequestGuildMemberList(guild.Id, 1, 2, new Utils.GeneralDelegate(GetAttackDonateRankAfter)));
	}

	#region attack damage response

	public void GetAttackDonateRankAfter()
	{
		curPage = 0;
		List<GuildMember> rank = GameManager.GetInstance().GuildDonateList;
		CreateFriendItems(curPage, rank);

	}
	#endregion

	/// <summary>
	/// Destory the items.
	/// </summary>
	void DestoryItems()
	{
		UISystem.Instance.DestroyUIPrefabsInChildren(itemGrid.transform);
	}


	/// <summary>
	/// Creates the friend items.
	/// </summary>
	/// <param name="page">Page.</param>
	public void CreateFriendItems(int page,List<GuildMember> defenseRank)
	{
		Debug.Log("CreateFriendItems");
		DestoryItems();

		// Indices run from curPage*10 to curPage*10+9, trimmed to Count-1. Rank is index+1, so
		// page 1 of 14 entries shows ranks 11..14.
		int minIndex = curPage * 10;
		int maxIndex = minIndex + (10 - 1);

		minIndex = Math.Max(0, minIndex);
		maxIndex = Math.Min(defenseRank.Count - 1, maxIndex);

		for (int counter = minIndex; counter <= maxIndex; counter++)
		{
			GuildMember defense = defenseRank[counter];
			int rank = counter + 1;

			CreateFriendItem(defense, rank);
		}

		UIGrid grid = itemGrid.GetComponent<UIGrid>();
		grid.sorting = UIGrid.Sorting.Custom;
		grid.onCustomSort = ItemCompareFunc;
		grid.repositionNow = true;

		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(grid.gameObject);
		sv.ResetPosition ();

		// Zero entries still report one page, because (0-1)/10 truncates to 0. The label then
		// reads "1 / 1".
		int maxpages = GetMaxPages(defenseRank.Count);
		SetPageNum(page, maxpages);

		SetFriendsCount(defenseRank.Count);

	}
	/// <summary>
	/// Creates the friend item.
	/// </summary>
	/// <returns>The friend item.</returns>
	/// <param name="defenseRank">Defense rank.</param>
	public GuildMemberTemplate CreateFriendItem(GuildMember defenseRank, int rank)
	{
		GameObject itemObj = UISystem.Instance.LoadUIPrefab("member", itemGrid, "UIPrefabs/GMDonate");
		GuildMemberTemplate guildmember = itemObj.GetComponent<GuildMemberTemplate>();

		// The third argument 4 selects how SetDonate fills the row; it is passed as it stands.
		guildmember.SetDonate(defenseRank, rank, 4);
		return guildmember;
	}
	void OnShowCard(GameObject go)
	{
		FriendItemTemplate friendtemplate = go.GetComponent<FriendItemTemplate>();
		MainMenu.instance.DisplyHeroAttribute(friendtemplate.GetFriend().FriendHero, MainMenu.HeroListMode.SelectFriend);
	}


	#region pages

	private int GetMaxPages(int counts)
	{
		return (counts - 1) / 10 + 1;
	}

	private void SetPageNum( int page, int maxpage)
	{
		pageLabel.text = string.Format("{0} / {1}", (page + 1) ,maxpage);
	}
	#endregion



	private void SetFriendsCount(int friendcount)
	{
	}



	public void OnAttackDamageListButtonClicked()
	{
	}

	public void OnLeftButtonClicked(){
		// Going left stops at page 0 and still redraws.
		curPage = Math.Max (0, curPage - 1);
		List<GuildMember> rank = GameManager.GetInstance().GuildDonateList;
		CreateFriendItems(curPage, rank);
	}
	public void OnRightButtonClicked(){
		List<GuildMember> rank = GameManager.GetInstance().GuildDonateList;
		int maxPage = GetMaxPages (rank.Count);
		Debug.Log (maxPage);
		// With 3 pages, curPage is capped at 2, so repeated right presses stay on the last page.
		curPage = Math.Min (curPage + 1, maxPage - 1);
		Debug.Log (curPage);
		CreateFriendItems(curPage, rank);

	}

}
