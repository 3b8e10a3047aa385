/*
 * Shows the guild donation ranking in pages of ten rows. InitWindow starts a GameManager coroutine
 * that requests the member list, and when it finishes GetDefenseDonateRankAfter resets to the
 * first page and builds rows from GameManager's shared GuildDonateList. The left and right buttons
 * move curPage within bounds and rebuild from that same list, so they rely on the request having
 * filled it. Each rebuild destroys the old rows, adds one GMDonate prefab per member on the page,
 * repositions the grid and rewrites the page label.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DefenseDonateRankWindow : GuildbaseUI {


    public UILabel pageLabel;

    public GameObject itemGrid;

    private BetterList<Transform>.CompareFunc ItemCompareFunc;

    GuildModel myguild;

    /// <summary>
    /// Zero-based index of the shown page; CreateFriendItems takes its row range from this field.
    /// </summary>
    private int curPage;

    public void InitWindow() {
        myguild = GuildSystem.Instance.GetMyGuild();
        LoadDefenseRank();
    }

    private void LoadDefenseRank() {
        GameManager manager = GameManager.GetInstance();
        GuildModel myguild = GuildSystem.Instance.GetMyGuild();
        // The list arrives through the coroutine, which calls GetDefenseDonateRankAfter once it
        // completes.
        StartCoroutine(manager.RequestGuildMemberList(myguild.Id, 2,1, GetDefenseDonateRankAfter));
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
        // Rows cover indices curPage*10 to curPage*10+9, clamped to the list: 25 members with
        // curPage 2 gives 20..24, and an empty list gives end -1, so the loop makes no rows.
        int start = curPage * 10;
        int end = start + 10 - 1;
        start = Math.Max(0, start);
        end = Math.Min(defenseRank.Count - 1, end);

        for (int index = start; index <= end; index++) {
            GuildMember defenseitem = defenseRank[index];
            // Rank is the one-based position in the whole list, so the first row of curPage 1
            // shows rank 11.
            int rank = index + 1;
            CreateFriendItem(defenseitem, rank);
        }

        UIGrid grid = itemGrid.GetComponent<UIGrid>();
        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort = ItemCompareFunc;
        grid.repositionNow = true;
        UIScrollView scroll = NGUITools.FindInParents<UIScrollView>(grid.gameObject);
        // Returns the scroll view to its start so a new page does not open at the previous scroll
        // offset.
        scroll.ResetPosition();
        int maxpage = GetMaxPages(defenseRank.Count);
        SetPageNum(page, maxpage);
        SetFriendsCount(defenseRank.Count);


    }

    public GuildMemberTemplate CreateFriendItem(GuildMember defenseRank, int rank) {
        GameObject freindItem = UISystem.Instance.LoadUIPrefab("member", itemGrid, "UIPrefabs/GMDonate");
        GuildMemberTemplate item = freindItem.GetComponent<GuildMemberTemplate>();
        item.SetDonate(defenseRank, rank,1);
       
        return item;
    }

    void OnShowCard(GameObject go) {
        FriendItemTemplate item = go.GetComponent<FriendItemTemplate>();
        MainMenu.instance.DisplyHeroAttribute(item.GetFriend().FriendHero, MainMenu.HeroListMode.SelectFriend);

    }

    private int GetMaxPages(int counts) {
        // Rounds counts/10 up with integer division: 25 gives 24/10+1 = 3 and 10 gives 1; 0 gives
        // -1/10+1 = 1, because C# division truncates toward zero.
        return (counts - 1) / 10 + 1;
    }

    private void SetPageNum(int page, int maxpage) {
        // The page is shown one-based, so curPage 0 of 3 pages reads "1 / 3".
        pageLabel.text = string.Format("{0} / {1}", page + 1, maxpage);

    }

    private void SetFriendsCount(int friendcount) {


    }

    public void OnAttackDamageListButtonClicked() {


    }
    public void OnLeftButtonClicked() {
        // Stays at 0 when already on the first page.
        curPage = Math.Max(0, curPage - 1);
        List<GuildMember> FreindList = GameManager.GetInstance().GuildDonateList;
        CreateFriendItems(curPage, FreindList);
    }

    public void OnRightButtonClicked() {
        List<GuildMember> FreindList = GameManager.GetInstance().GuildDonateList;
        int maxpage = GetMaxPages(FreindList.Count);
        Debug.Log(maxpage);
        // Clamped to the last page: with 3 pages, curPage 2 stays 2, and with an empty list
        // maxpage is 1, so curPage stays 0.
        curPage = Math.Min(curPage + 1, maxpage - 1);
        Debug.Log(curPage);

        CreateFriendItems(curPage, FreindList);
    }


}
