/*
 * Shows the guild ranking. InitWindow asks the server for ranking data, and on success the list is
 * rebuilt from GuildSystem.SelectRankGuildList for the chosen week. The UIGrid is then given a
 * custom comparer and repositioned. A failed request goes to GuildWindow.HandleNetMsgError with
 * LoadGuildRank as the retry.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildRankWindow : GuildbaseUI
{
    public GameObject itemGrid;
    BetterList<Transform>.CompareFunc ItemCompareFunc;

    void Start()
	{
	}

	void Update()
	{
	}


    public void InitWindow()
    {
        ItemCompareFunc = RankCompareFunc;
        LoadGuildRank();
    }

    void LoadGuildRank()
    {
        GameLoadingPopupManager.Instance.ShowLoadingPopup();

        NetSystem.Message netmsg = new NetSystem.Message();
        GuildRankNetMsg msg = new GuildRankNetMsg();
        netmsg.SetData<GuildRankNetMsg>(msg);
        StartCoroutine(GameManager.GetInstance().SendGuildRankMsg(LoadGuildRankAfter, netmsg));
    }
    void LoadGuildRankAfter(NetSystem.Message netmsg)
    {
        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
            GameLoadingPopupManager.Instance.HideLoadingPopup();
            // Reads the ranking from GuildSystem rather than from the reply message, and shows the
            // this-week view.
            ShowRankWindow();//显示工会排名
        }
        else
        {
            GuildWindow.Instance.HandleNetMsgError(netmsg, LoadGuildRank);
        }
    }

    public GuildItemTemplate CreateItem(GuildModel guild, bool thisweek)
    {
        GameObject itemObject =
            UISystem.Instance.LoadUIPrefab("GuildItem", itemGrid, "UIPrefabs/GuildItemTemplate");
        GuildItemTemplate item = itemObject.GetComponent<GuildItemTemplate>();
        item.SetGuild(guild, thisweek);
        return item;
    }

    public void CreateItems(bool thisweek)
    {
        // Existing items are destroyed first, so repeated calls do not stack entries.
        DestroyItems();
        List<GuildModel> guildlist = GuildSystem.Instance.SelectRankGuildList(thisweek);
        for (int i = 0; i < guildlist.Count; i++)
        {
            GuildModel guild = guildlist[i];
            CreateItem(guild, thisweek);
        }
    }

    public void ShowRankWindow()
    {        
        CreateItems(true);        
        SortByRank();
    }

    public void ShowOldRankWindow()
    {        
        CreateItems(false);        
        SortByOldRank();
    }

    void SortByRank()
    {
        Debug.Log("SortByRank");
        UIGrid uigrid = itemGrid.GetComponent<UIGrid>();
        uigrid.onCustomSort = RankCompareFunc;
        uigrid.repositionNow = true;
        UIScrollView sv = gameObject.GetComponentInChildren<UIScrollView>();
        // The scroll view is optional here and is reset only when one is found.
        if (sv != null)
        {
            sv.ResetPosition();
        }
    }

    void SortByOldRank()
    {
        Debug.Log("SortByOldRank");
        UIGrid uigrid = itemGrid.GetComponent<UIGrid>();
        uigrid.onCustomSort = OldRankCompareFunc;
        uigrid.repositionNow = true;
        UIScrollView sv = gameObject.GetComponentInChildren<UIScrollView>();
        if (sv != null)
        {
            sv.ResetPosition();
        }
    }

    int RankCompareFunc(Transform l, Transform r) 
    {
        GuildItemTemplate li = l.gameObject.GetComponent<GuildItemTemplate>();
        GuildItemTemplate ri = r.gameObject.GetComponent<GuildItemTemplate>();
        if ((li.GetGuild() == null) || (ri.GetGuild() == null))
        {
            return 0;
        }

        // Sorts descending by guild Liveness; a template with no guild compares as equal.
        return -li.GetGuild().Liveness + ri.GetGuild().Liveness;
    }

    int OldRankCompareFunc(Transform l, Transform r)
    {
        GuildItemTemplate li = l.gameObject.GetComponent<GuildItemTemplate>();
        GuildItemTemplate ri = r.gameObject.GetComponent<GuildItemTemplate>();
        if ((li.GetGuild() == null) || (ri.GetGuild() == null))
        {
            return 0;
        }

        // Sorts ascending by RankOld, so last week's first place comes first.
        return li.GetGuild().RankOld - ri.GetGuild().RankOld;
    }

    void DestroyItems()
    {
        UISystem.Instance.DestroyUIPrefabsInChildren(itemGrid.transform);
    }
}
