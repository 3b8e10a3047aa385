/*
 * Lists guilds a player can apply to and opens a join popup for the one clicked. InitWindow
 * requests recommended guilds, and when the reply is good it rebuilds the grid from GuildSystem's
 * recommended list and sorts it. The search panel takes a number, sends it offset by 100000 as a
 * guild id and adds a row for the guild it returns. Each row's click handler reads the clicked row
 * through UIEventTrigger.current and opens a GuildApplyPopup for that guild. Failed replies go to
 * GuildWindow's error handler with the sending method, so it can be resent.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildApplyWindow : GuildbaseUI {
    public GameObject itemGrid;

    public GameObject searchWindow;
    public UIInput inputComponent;
    /// <summary>
    /// 当前选中帮派模型
    /// </summary>
    GuildModel curGuild;
    void Start() {
    }

    // Update is called once per frame
    void Update() {

    }

    public void InitWindow() {
        LoadGuildRecommend();
        // Runs before the reply arrives; CreateItems sorts again once rows exist.
        SortByRank();

    }

    void LoadGuildRecommend() {
        GameLoadingPopupManager.Instance.ShowLoadingPopup();
        NetSystem.Message netmsg = new NetSystem.Message();
        GuildRecommendNetMsg data = new GuildRecommendNetMsg();
        netmsg.SetData<GuildRecommendNetMsg>(data);
        // The request message carries an empty GuildRecommendNetMsg; the callback reads the result
        // from GuildSystem rather than from the reply.
        StartCoroutine(GameManager.GetInstance().SendGuildRecommendMsg(LoadGuildRecommendAfter, netmsg));
    }

    void LoadGuildRecommendAfter(NetSystem.Message netmsg) {
        if (netmsg.State == NetSystem.Message.EState.NetOK) {
            GameLoadingPopupManager.Instance.HideLoadingPopup();
            ShowRecommendWindow();
        } else {
            GuildWindow.Instance.HandleNetMsgError(netmsg, LoadGuildRecommend);
        }
    }

    public GuildItemTemplate CreateItem(GuildModel guild, bool thisweek) {
        GameObject gameguildItem = UISystem.Instance.LoadUIPrefab("GuildItem", itemGrid, "UIPrefabs/GuildItemTemplate");
        GuildItemTemplate item = gameguildItem.GetComponent<GuildItemTemplate>();
        item.SetGuild(guild, thisweek);
        // Every row created here, recommended or searched, reports clicks to OnGuildItemClicked.
        item.BindEventCallback(OnGuildItemClicked);
        return item;
    }

    public void CreateItems(bool thisweek) {
        DestroyItems();
        List<GuildModel> guildList = GuildSystem.Instance.GetRecommendedGuildList();
        for (int index = 0; index < guildList.Count; index++) {
            GuildModel guildItem = guildList[index];
            GuildItemTemplate cuItem = CreateItem(guildItem, thisweek);
        }
        // The grid is re-sorted after all rows are added so the order covers the full list.
        SortByRank();
    }

    public void SortByRank() {
        UIGrid grid = itemGrid.GetComponent<UIGrid>();
        grid.onCustomSort = RankCompareFunc;
        grid.repositionNow = true;

        // A missing scroll view is tolerated; the reset is simply skipped.
        UIScrollView scroll = base.gameObject.GetComponentInChildren<UIScrollView>();
        if (scroll != null) {
            scroll.ResetPosition();
        }
    }



    private int RankCompareFunc(Transform l, Transform r) {
		GuildItemTemplate i1 = l.gameObject.GetComponent<GuildItemTemplate>();
		GuildItemTemplate i2 = r.gameObject.GetComponent<GuildItemTemplate>();
		if(i1.GetGuild() == null  || i2.GetGuild() == null)
		{
			return 0;
		}
		// Sorts by TotalLiveness in ascending order: a left row at 30 and a right row at 50 gives
		// -20, so the left row comes first; a row with no guild compares equal.
		return i1.GetGuild().TotalLiveness - i2.GetGuild().TotalLiveness;
	}
    void DestroyItems() {
        UISystem.Instance.DestroyUIPrefabsInChildren(itemGrid.transform);

    }

    public void ShowRecommendWindow() {
        CreateItems(true);
        // Hides the search panel after filling the grid with recommendations.
        searchWindow.SetActive(false);

    }


    public void ShowSearchWindow() {
        // Clears the grid while the search panel is open.
        DestroyItems();
        searchWindow.SetActive(true);

    }
    /// <summary>
    /// 帮派条目被点击
    /// </summary>
    public void OnGuildItemClicked() {
        // UIEventTrigger.current is the object whose event is firing, so this gives the row that
        // was clicked.
        GuildItemTemplate item = UIEventTrigger.current.gameObject.GetComponent<GuildItemTemplate>();
        curGuild = item.GetGuild();

        // The popup is loaded as a child of this window and is destroyed by its own cancel button.
        GameObject gameprefab = UISystem.Instance.LoadUIPrefab("GuildApplyPopup", this.gameObject, "UIPrefabs/GuildApplyPopup");
        GuildApplyPopup pop = gameprefab.GetComponent<GuildApplyPopup>();
        pop.SetGuild(curGuild);
    }

    public void OnSearClicked() {
        int tryparse = 0;
        // Only input that parses as an int is sent, so the int.Parse in SendGuildSearch gets a
        // number.
        if (!int.TryParse(inputComponent.value, out tryparse)) {
            return;
        }

        SendGuildSearch();

    }

    void SendGuildSearch() {
        GameLoadingPopupManager.Instance.ShowLoadingPopup();
        GameManager manager = GameManager.GetInstance();
        Player myPlayer = manager.CurrentPlayer;
        NetSystem.Message netmsg = new NetSystem.Message();
        GuildSearchNetMsg data = new GuildSearchNetMsg();
        // The typed number is reduced by 100000 before sending: an input of 100123 sends GuildId
        // 123.
        data.GuildId = int.Parse(inputComponent.value) - 100000;
        netmsg.SetData<GuildSearchNetMsg>(data);
        StartCoroutine(manager.SendGuildSearchMsg(SendGuildSearchAfter, netmsg));

    }

    void SendGuildSearchAfter(NetSystem.Message netmsg) {
        if (netmsg.State == NetSystem.Message.EState.NetOK) {
            GameLoadingPopupManager.Instance.HideLoadingPopup();
            GuildSearchNetMsg msgdata = netmsg.GetData<GuildSearchNetMsg>();
            // Adds one row for the found guild to whatever rows the grid already holds.
            CreateItem(msgdata.TargetGuild, true);
            searchWindow.SetActive(false);
        } else {
            // A resend parses the input field again, so it uses its current value.
            GuildWindow.Instance.HandleNetMsgError(netmsg, SendGuildSearch);
        }
    }
}
