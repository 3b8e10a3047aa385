/*
 * Lets the guild master rename the guild and opens the publish window. The typed name is checked
 * locally for change, length and legal characters, then the master rank and a 20-diamond balance
 * are checked before the request is sent. On success the client deducts the diamonds and returns
 * to the main guild window.
 */
using System;
using UnityEngine;

public class GuildConfigPanel : GuildbaseUI
{
	public UIInput nameComponent;

	public void InitWindow()
	{
		GuildModel myGuildInfo = GuildSystem.Instance.GetMyGuild();
		nameComponent.label.text = myGuildInfo.Name;
	}

	public void OnConfirmNameButtonClicked()
	{
		Debug.Log("OnConfirmNameButtonClicked");
		GuildModel myGuildInfo = GuildSystem.Instance.GetMyGuild();
		// An unchanged name returns at once without sending anything.
		if(nameComponent.value.Equals(myGuildInfo.Name))
		{
			return;
		}
		
		if(nameComponent.value.Length==0)
		{
			GameLoadingPopupManager.Instance.ShowTip("请输入名字", null, null, GameLoadingPopup.ButtonStyle.OK);
			return;
		}
		
		// Names must have 1 to 8 characters before Utils.IsLegalName is asked.
		if(nameComponent.value.Length>8)
		{
			GameLoadingPopupManager.Instance.ShowTip("只允许输入8个字符", null, null, GameLoadingPopup.ButtonStyle.OK);
			return;
		}
		
		if(!Utils.IsLegalName(nameComponent.value))
		{
			GameLoadingPopupManager.Instance.ShowTip("包含非法字符。只允许输入中英文", null, null, GameLoadingPopup.ButtonStyle.OK);
			return;
		}
		
		GuildMember self = GuildSystem.Instance.GetMember(GameManager.GetInstance().CurrentPlayer.PlayerId);
        // A member who is not the master is refused silently.
        if (!self.IsMaster())
        {
            return;
        }

		ChangeGuildName();
	}

	private void ChangeGuildName()
	{
		GameLoadingPopupManager.Instance.ShowLoadingPopup();

		Player player = GameManager.GetInstance().CurrentPlayer;

		// The diamond balance must cover the 20-diamond cost: 19 is refused and 20 is allowed.
		if (player.Diamond - 20 < 0)
		{
			GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("DIAMOND_NOT_ENOUGH"),null,null,GameLoadingPopup.ButtonStyle.OK);
			return;
		}

		NetSystem.Message netmsg = new NetSystem.Message();
		GuildChangeNameNetMsg changeNameData = new GuildChangeNameNetMsg();
		changeNameData.GuildId = GuildSystem.Instance.GetMyGuild().Id;
		changeNameData.PlayerId = player.PlayerId;
		changeNameData.NewName = nameComponent.value;

		netmsg.SetData<GuildChangeNameNetMsg>(changeNameData);
		StartCoroutine(GameManager.GetInstance().SendGuildChangeNameMsg(ChangeGuildNameAfter, netmsg));
	}

	private void ChangeGuildNameAfter(NetSystem.Message netmsg)
	{
		if (netmsg.State == NetSystem.Message.EState.NetOK) 
		{
			GameLoadingPopupManager.Instance.HideLoadingPopup();

			// The 20 diamonds are subtracted locally only after the server replies NetOK, and the
			// header is then redrawn.
			GameManager.GetInstance().CurrentPlayer.Diamond -= 20;

			GuildWindow.Instance.ShowWindowByType(EGuildWindow.Main);
			MainMenu.instance.header.DisplayPlayer();
		} 
		else
		{
			// Errors go to GuildWindow, with ChangeGuildName given as the retry action.
			GuildWindow.Instance.HandleNetMsgError(netmsg, ChangeGuildName);
		}
	}

	public void OnpublishButtonClicked()
	{
		Debug.Log("OnpublishButtonClicked");
		GuildWindow.Instance.GetWindow<GuildManageWindow>().ShowPublishWindow();
	}
}
