/*
 * Fetches the damage ranking for the player's guild at its current defense boss level and fills a
 * grid with one row per entry. InitWindow must run first because it caches myguild, which
 * LoadDefenseRank reads for the guild id and boss level. The GameManager coroutine fills
 * GuildDefenseRankList and then calls GetDenfenseRankListAfter, which resets to the first page and
 * builds the rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildDefenseRankWindow : GuildbaseUI
{
    public UILabel pageLabel;
    public GameObject itemGrid;

    private BetterList<Transform>.CompareFunc ItemCompareFunc;

    private GuildModel myguild;
    private int curPage;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void InitWindow()
    {
        myguild = GuildSystem.Instance.GetMyGuild();
        LoadDefenseRank();
    }

    private void LoadDefenseRank()
    {
        this.StartCoroutine(GameManager.GetInstance().GetDefenseRank(myguild.Id, myguild.CurDefenseBossLevel, GetDenfenseRankListAfter));
    }

    public void GetDenfenseRankListAfter()
    {
        // Each fresh load starts from the first page.
        curPage = 0;
        List<GuildDefenseBossRank> defenseranklist = GameManager.GetInstance().GuildDefenseRankList;
        CreateFriendItems(curPage, defenseranklist);
    }

    private void DestoryItems()
    {
        UISystem.Instance.DestroyUIPrefabsInChildren(itemGrid.transform);
    }

    public void CreateFriendItems(int page, List<GuildDefenseBossRank> defenseRank)
    {
        Debug.Log("CreateFriendItems");
        DestoryItems();

        

        // The page window holds ten rows, and its bounds come from curPage: page 0 covers indices
        // 0..9 and page 1 covers 10..19. End is clamped to Count-1, so with 13 entries page 1
        // shows 10..12. An empty list makes end -1, and the loop creates nothing.
        int begin = curPage * 10;
        int end = begin + 10 - 1;
        begin = System.Math.Max(0, begin);
        end = System.Math.Min((defenseRank.Count - 1), end); 
        for (int i = begin; i <= end; i++)
        {
            GuildDefenseBossRank friend = defenseRank[i];
            // Ranks are 1-based positions in the full list, so index 10 on page 1 shows rank 11.
            int rank = i + 1;
            CreateFriendItem(friend,rank);
        }

        //sort
        UIGrid grid = itemGrid.GetComponent<UIGrid>();
        // Custom sorting uses ItemCompareFunc. repositionNow lays the rows out on the grid's next
        // update, and the scroll view is reset to its start.
        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort = ItemCompareFunc;

        grid.repositionNow = true;
        UIScrollView scrollview = NGUITools.FindInParents<UIScrollView>(grid.gameObject);
        scrollview.ResetPosition();

        int maxpages = GetMaxPages(defenseRank.Count);
        SetFriendsCount(defenseRank.Count);
    }
    
    public GuildMemberTemplate CreateFriendItem(GuildDefenseBossRank defenseRank,int rank)
    {
        // Each row is a GMDamage prefab parented under itemGrid and filled through
        // GuildMemberTemplate.SetDefenseRank.
        GameObject prefab = UISystem.Instance.LoadUIPrefab("member", itemGrid, "UIPrefabs/GMDamage");

        GuildMemberTemplate  template = prefab.GetComponent<GuildMemberTemplate>();
        template.SetDefenseRank(defenseRank,rank);
        return template ;
    }

    private void OnShowCard(GameObject go)
    {
        FriendItemTemplate itemTemplate = go.GetComponent<FriendItemTemplate>();
        MainMenu.instance.DisplyHeroAttribute(itemTemplate.GetFriend().FriendHero, MainMenu.HeroListMode.SelectFriend);
    }

    private int GetMaxPages(int counts)
    {
        // Ceiling division: 10 entries give 1 page and 11 give 2. Zero entries give (-1)/10 + 1 =
        // 1, because integer division truncates toward zero.
        return (counts - 1) / 10 + 1;
    }

    private void SetPageNum(int page, int maxpage)
    {
        // The page index is zero-based, so page 0 of 3 reads "1 / 3".
        pageLabel.text = string.Format("{0} / {1}", page+1, maxpage);
    }

    private void SetFriendsCount(int friendcount)
    {

    }
	

    public void OnAttackDamageListButtonClicked()
    {

    }
}
