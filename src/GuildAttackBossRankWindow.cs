/*
 * Shows the guild's boss attack damage ranking, up to ten rows on the current page. InitWindow
 * reads the player's guild, then asks GameManager for the ranking for that guild's
 * CurAttackBossLevel. When the coroutine finishes, GetDenfenseRankListAfter returns to page 0 and
 * builds GMDamage prefab rows from GameManager's GuildAttackRankList, each filled by SetAttackRank
 * with its overall rank.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildAttackBossRankWindow : GuildbaseUI {


    public UILabel pageLabel;

    public GameObject itemGrid;

    private BetterList<Transform>.CompareFunc ItemCompareFunc;

    GuildModel myguild;

    private int curPage;

	public void InitWindow() {
        myguild = GuildSystem.Instance.GetMyGuild();
		LoadDefenseRank();
    }

	private void LoadDefenseRank() {
		// Uses the myguild field, so InitWindow has to set it before this runs.
		base.StartCoroutine(GameManager.GetInstance().GetAttackRank(myguild.Id, myguild.CurAttackBossLevel, GetDenfenseRankListAfter));
	}

	public void GetDenfenseRankListAfter() {
        curPage = 0; 
		List<GuildAttackBossRank> FreindList = GameManager.GetInstance().GuildAttackRankList;
		CreateFriendItems(curPage, FreindList);
	}

    void DestoryItems() {
        UISystem.Instance.DestroyUIPrefabsInChildren(itemGrid.transform);
    }

	public void CreateFriendItems(int page, List<GuildAttackBossRank> defenseRank) {
		Debug.Log("CreateFriendItems");
        DestoryItems();
        // With curPage fixed at 0 by the callback, this covers entries 0..9, or fewer if the list
        // is shorter; an empty list gives end -1 and no rows.
        int start = curPage * 10;
        int end = start + 10 - 1;
        start = Math.Max(0, start);
        end = Math.Min(defenseRank.Count - 1, end);

        for (int index = start; index <= end; index++) {
            GuildAttackBossRank defenseitem = defenseRank[index];
            // One-based rank across the whole list, so the entry at index 0 shows rank 1.
            int rank = index + 1;
            CreateFriendItem(defenseitem, rank);
        }

        UIGrid grid = itemGrid.GetComponent<UIGrid>();
        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort = ItemCompareFunc;
        grid.repositionNow = true;
        UIScrollView scroll = NGUITools.FindInParents<UIScrollView>(grid.gameObject);
        // Returns the scroll view to its start after the grid is refilled.
        scroll.ResetPosition();
        int maxpage = GetMaxPages(defenseRank.Count);
		SetFriendsCount(defenseRank.Count);


    }

	public GuildMemberTemplate CreateFriendItem(GuildAttackBossRank defenseRank, int rank) {
		GameObject freindItem =  UISystem.Instance.LoadUIPrefab("member", itemGrid, "UIPrefabs/GMDamage");
		GuildMemberTemplate item = freindItem.GetComponent<GuildMemberTemplate>();
		// The row prefab is GMDamage, filled through SetAttackRank rather than SetDonate.
		item.SetAttackRank(defenseRank, rank);

        return item;
    }

    void OnShowCard(GameObject go) {
        FriendItemTemplate item = go.GetComponent<FriendItemTemplate>();
        MainMenu.instance.DisplyHeroAttribute(item.GetFriend().FriendHero, MainMenu.HeroListMode.SelectFriend);

    }

    private int GetMaxPages(int counts) {
        // Page count rounded up: 11 entries gives 10/10+1 = 2, and 0 entries gives 1.
        return (counts - 1) / 10 + 1;
    }

    private void SetPageNum(int page, int maxpage) {
        // Writes the page one-based against the total, e.g. page 0 of 2 reads "1 / 2".
        pageLabel.text = string.Format("{0} / {1}", page + 1, maxpage);

    }

    private void SetFriendsCount(int friendcount) {


    }

    public void OnAttackDamageListButtonClicked(){


    }
}
