/*
 * Shows the guild's total donation ranking, ten members per page, using the same flow as the
 * donation ranking window. InitWindow asks GameManager for the member list with the arguments 2
 * and 2; when the coroutine ends, GetDefenseDonateRankAfter returns to page 0 and builds rows from
 * GameManager's GuildDonateList. Left and right buttons clamp curPage and rebuild from that shared
 * list. Each row is a GMDonate prefab filled by SetDonate with 3 as its last argument.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DefenseTotalDonateRank : GuildbaseUI {


    public UILabel pageLabel;

    public GameObject itemGrid;

    private BetterList<Transform>.CompareFunc ItemCompareFunc;

    GuildModel myguild;

    /// <summary>
    /// Zero-based page index, which CreateFriendItems uses to pick which ten entries to show.
    /// </summary>
    private int curPage;

    public void InitWindow() {
        myguild = GuildSystem.Instance.GetMyGuild();
        LoadDefenseRank();
    }

    private void LoadDefenseRank() {
        GameManager manager = GameManager.GetInstance();
        GuildModel myguild = GuildSystem.Instance.GetMyGuild();
        // The callback runs only after the request coroutine finishes, so rows are built from the
        // list as it stands then.
        StartCoroutine(manager.RequestGuildMemberList(myguild.Id, 2, 2, GetDefenseDonateRankAfter));
    }

    public void GetDefenseDonateRankAfter() {
        curPage = 0;
        List<GuildMember> FreindList = GameManager.GetInstance().GuildDonateList;
        CreateFriendItems(curPage, FreindList);
    }

    void DestoryItems() {
        UISystem.Instance.DestroyUIPrefabsInChildren(itemGrid.transform);
    }

    public void CreateFriendItems(int page, List<GuildMember> defenseRank) {
        Debug.Log("CreateFriendItems");
        DestoryItems();
        // The row range is curPage*10 through curPage*10+9 clamped to the list: 13 entries with
        // curPage 1 gives 10..12, and zero entries gives end -1, so no rows are built.
        int start = curPage * 10;
        int end = start + 10 - 1;
        start = Math.Max(0, start);
        end = Math.Min(defenseRank.Count - 1, end);

        for (int index = start; index <= end; index++) {
            GuildMember defenseitem = defenseRank[index];
            // Ranks count through the whole list, not the page: index 10 shows rank 11.
            int rank = index + 1;
            CreateFriendItem(defenseitem, rank);
        }

        UIGrid grid = itemGrid.GetComponent<UIGrid>();
        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort = ItemCompareFunc;
        grid.repositionNow = true;
        UIScrollView scroll = NGUITools.FindInParents<UIScrollView>(grid.gameObject);
        // Moves the scroll view back to its starting position after the rows change.
        scroll.ResetPosition();
        int maxpage = GetMaxPages(defenseRank.Count);
        SetPageNum(page, maxpage);
        SetFriendsCount(defenseRank.Count);


    }

    public GuildMemberTemplate CreateFriendItem(GuildMember defenseRank, int rank) {
        GameObject freindItem = UISystem.Instance.LoadUIPrefab("member", itemGrid, "UIPrefabs/GMDonate");
        GuildMemberTemplate item = freindItem.GetComponent<GuildMemberTemplate>();
        item.SetDonate(defenseRank, rank,3);
       
        return item;
    }

    void OnShowCard(GameObject go) {
        FriendItemTemplate item = go.GetComponent<FriendItemTemplate>();
        MainMenu.instance.DisplyHeroAttribute(item.GetFriend().FriendHero, MainMenu.HeroListMode.SelectFriend);

    }

    private int GetMaxPages(int counts) {
        // Pages needed for counts entries, rounded up: 13 gives 12/10+1 = 2 and 20 gives 2; an
        // empty list still reports one page, since -1/10 is 0 in C#.
        return (counts - 1) / 10 + 1;
    }

    private void SetPageNum(int page, int maxpage) {
        // Displays the zero-based page plus one against the total, e.g. curPage 1 of 2 reads "2 /
        // 2".
        pageLabel.text = string.Format("{0} / {1}", page + 1, maxpage);

    }

    private void SetFriendsCount(int friendcount) {


    }

    public void OnAttackDamageListButtonClicked() {


    }
    public void OnLeftButtonClicked() {
        List<GuildMember> FreindList = GameManager.GetInstance().GuildDonateList;
        // Math.Max keeps the page from going below 0.
        curPage = Math.Max(0, curPage - 1);
        CreateFriendItems(curPage, FreindList);
    }

    public void OnRightButtonClicked() {
        List<GuildMember> FreindList = GameManager.GetInstance().GuildDonateList;
        int maxpage = GetMaxPages(FreindList.Count);
        Debug.Log(maxpage);
        // Math.Min holds the page at maxpage-1: with 2 pages, pressing right on curPage 1 leaves
        // it at 1.
        curPage = Math.Min(curPage + 1, maxpage - 1);
        Debug.Log(curPage);

        CreateFriendItems(curPage, FreindList);
    }


}
