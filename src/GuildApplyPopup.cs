/*
 * Popup for a single guild that shows its rank and notice and sends a join request. SetGuild
 * stores the guild and fills the labels, and the join button only sends once a guild is stored.
 * The request posts the current player as a one-member list with the Newbie title. On a good reply
 * it copies the returned guild id onto the current player and reopens GuildWindow; on failure
 * GuildWindow's error handler receives SendJoinGuildRequest to resend.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildApplyPopup : MonoBehaviour {

	public UILabel rankLabel;
	public UILabel noticeLabel;

    GuildModel curGuild;
	void Start() {
	}

	// Update is called once per frame
	void Update() {

	}

	/// <summary>
	/// 设置界面
	/// </summary>
	public void SetGuild(GuildModel guilddata) {
        // Kept so that a later join click knows which guild to request.
        curGuild = guilddata;
		rankLabel.text = guilddata.Rank.ToString();
	    noticeLabel.text = guilddata.Notice;
	}

    /// <summary>
    /// 加入按钮
    /// </summary>
    public void OnJoinButtonClicked() {
        Debug.Log("GuildApplyWindow.OnGuildItemClicked");
        // Nothing is sent when SetGuild has not been called.
        if (curGuild == null) {
            return;
        }
        SendJoinGuildRequest();
    }

    public void OnCancelButtonClicked() {
        UISystem.Instance.DestroyUIPrefab(gameObject);

    }

    void SendJoinGuildRequest() {
        GameLoadingPopupManager.Instance.ShowLoadingPopup();
        GameManager manager = GameManager.GetInstance();
        Player myPlayer = manager.CurrentPlayer;
        NetSystem.Message netmsg = new NetSystem.Message();
        GuildJoinNetMsg data = new GuildJoinNetMsg();
        data.PlayerId = myPlayer.PlayerId;
        data.GuildId = curGuild.Id;
        // The member entry is built from the current player's id, name and level, with the guild
        // id of the shown guild.
        GuildMember newbie = new GuildMember(curGuild.Id, myPlayer.PlayerId, EGuildTitle.Newbie,myPlayer.Name,myPlayer.Level);
		data.MemberList = new List<GuildMember>();
		data.MemberList.Add(newbie);
        netmsg.SetData<GuildJoinNetMsg>(data);
        // SendJoinGuildRequestAfter runs when the coroutine has a reply; the loading popup shown
        // above stays up until then.
        StartCoroutine(manager.SendGuildJoinMsg(SendJoinGuildRequestAfter, netmsg));

    }

    void SendJoinGuildRequestAfter(NetSystem.Message netmsg) {
        if (netmsg.State == NetSystem.Message.EState.NetOK) {
            GameLoadingPopupManager.Instance.HideLoadingPopup();
            GuildJoinNetMsg msgdata = netmsg.GetData<GuildJoinNetMsg>();
            // The guild id is taken from the reply message rather than from curGuild.
            GameManager.GetInstance().CurrentPlayer.GuildId = msgdata.GuildId;
            GuildWindow.Instance.ShowWindow();
        } else {
            // SendJoinGuildRequest is passed along, so a resend rebuilds the message from the
            // current player and curGuild.
            GuildWindow.Instance.HandleNetMsgError(netmsg, SendJoinGuildRequest);
        }
    }
}
