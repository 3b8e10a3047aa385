/*
 * Popup that lets a guild ruler kick out one chosen member or change that member's title.
 * SetMember must be called first. It stores the target that both actions use and sets the promote
 * button's label from the target's title. Each action sends a request coroutine that carries the
 * acting player's member entry and the target. On success it hides the loading popup, rebuilds the
 * manage window's member list and destroys this popup. On failure it goes to
 * GuildWindow.HandleNetMsgError with the sender as the retry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildManageMemberPopup : MonoBehaviour
{
	private GuildMember curMember;

	public UILabel promoteButtonLabel;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void SetMember(GuildMember member)
	{
		this.curMember = member;
		// Only the Newbie and Elder titles set a label: the Newbie text offers promotion, the
		// Elder text demotion; any other title leaves the prefab's text.
		if (this.curMember.Title == EGuildTitle.Newbie)
		{
			this.promoteButtonLabel.text = "提  为\n长  老";
		}
		if (this.curMember.Title == EGuildTitle.Elder)
		{
			this.promoteButtonLabel.text = "降  为\n会  员";
		}
	}

	private void ShowMemberWindow()
	{
		GuildWindow.Instance.GetWindow<GuildManageWindow>().ShowMemberWindow();
		// Rebuilds the manage window's member page, then closes this popup through the same path
		// as the cancel button.
		this.OnCancelButtonClicked();
	}

	public void OnKickOutButtonClicked()
	{
		UnityEngine.Debug.Log("OnKickOutButtonClicked");
		this.SendKickOut();
	}

	private void SendKickOut()
	{
		// Returns quietly if SetMember was never called.
		if (this.curMember == null)
		{
			return;
		}
		GameLoadingPopupManager.Instance.ShowLoadingPopup();
		Player currentPlayer = GameManager.GetInstance().CurrentPlayer;
		global::NetSystem.Message message = new global::NetSystem.Message();
		GuildKickOutNetMsg value = new GuildKickOutNetMsg();
		value.Ruler = GuildSystem.Instance.GetMember(currentPlayer.PlayerId);
		value.Loser = this.curMember;
		message.SetData<GuildKickOutNetMsg>(value);
		global::Utils.NetMessageDelegate netMessageDelegate = new global::Utils.NetMessageDelegate(this.SendKickOutAfter);
		IEnumerator routine = GameManager.GetInstance().SendGuildKickOutMsg(netMessageDelegate, message);
		base.StartCoroutine(routine);
	}

	private void SendKickOutAfter(global::NetSystem.Message netmsg)
	{
		if (netmsg.State == NetSystem.Message.EState.NetOK)
		{
			GameLoadingPopupManager.Instance.HideLoadingPopup();
			this.ShowMemberWindow();
			// A kick also refreshes GuildWindow's info panel; SendPromoteAfter does not.
			GuildWindow.Instance.GetInfoPanel().Refresh();
		}
		else
		{
			GuildWindow.Instance.HandleNetMsgError(netmsg, new global::Utils.GeneralDelegate(this.SendKickOut));
		}
	}

	public void OnUpButtonClicked()
	{
		UnityEngine.Debug.Log("OnUpButtonClicked");
		// Promoting a Newbie needs a free elder slot according to CouldPromoteElder; demoting an
		// Elder skips this check.
		if (this.curMember.Title == EGuildTitle.Newbie && !GuildSystem.Instance.CouldPromoteElder())
		{
			GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("GuildElderReachMax"), null, null, GameLoadingPopup.ButtonStyle.OK);
			return;
		}
		GuildMember member = GuildSystem.Instance.GetMember(GameManager.GetInstance().CurrentPlayer.PlayerId);
		// The acting member's title must compare strictly higher than the target's; equal titles,
		// for example, return without sending anything.
		if (member.Title <= this.curMember.Title)
		{
			return;
		}
		this.SendPromote();
	}

	private void SendPromote()
	{
		GameLoadingPopupManager.Instance.ShowLoadingPopup();
		Player currentPlayer = GameManager.GetInstance().CurrentPlayer;
		global::NetSystem.Message message = new global::NetSystem.Message();
		GuildPromoteNetMsg value = new GuildPromoteNetMsg();
		value.Ruler = GuildSystem.Instance.GetMember(currentPlayer.PlayerId);
		// Toggles the title: a Newbie becomes Elder, and any other title becomes Newbie.
		value.NewTitle = ((this.curMember.Title != EGuildTitle.Newbie) ? EGuildTitle.Newbie : EGuildTitle.Elder);
		value.Member = this.curMember;
		message.SetData<GuildPromoteNetMsg>(value);
		global::Utils.NetMessageDelegate netMessageDelegate = new global::Utils.NetMessageDelegate(this.SendPromoteAfter);
		IEnumerator routine = GameManager.GetInstance().SendGuildPromotetMsg(netMessageDelegate, message);
		base.StartCoroutine(routine);
	}

	private void SendPromoteAfter(global::NetSystem.Message netmsg)
	{
		if (netmsg.State == NetSystem.Message.EState.NetOK)
		{
			GameLoadingPopupManager.Instance.HideLoadingPopup();
			this.ShowMemberWindow();
		}
		else
		{
			GuildWindow.Instance.HandleNetMsgError(netmsg, new global::Utils.GeneralDelegate(this.SendPromote));
		}
	}

	public void OnCancelButtonClicked()
	{
		UnityEngine.Debug.Log("OnCancelButtonClicked");
		UISystem.Instance.DestroyUIPrefab(base.gameObject);
	}
}
