/*
 * Shows the player's guild home screen (the notice, liveness figures and cards for the master and
 * first elder) and routes button presses to the other guild windows held by GuildWindow. The data
 * comes from a GuildLoad request run as a coroutine. InitWindow starts it, and the callback fills
 * the labels from GuildSystem's guild, decides whether the manage button shows, and refreshes
 * GuildWindow's info panel. The boss challenge button sends the same request with a second
 * callback that also opens the boss window. A failed request goes to GuildWindow.HandleNetMsgError
 * together with a retry delegate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildMainWindow : GuildbaseUI
{
	public CardModelTemplate cardMasterScript;

	public CardModelTemplate cardElderScript;

	public UILabel livenessLabel;

	public UILabel lessLivenessLabel;

	public UILabel noticeLabel;

	public GameObject manageButton;

	public UIButton shareButton;

	private List<TaskProgress> TaskHistory = new List<TaskProgress>();

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnEnable()
	{
		UnityEngine.Debug.Log("GuildMainWindow.OnEnable");
		// OnEnable runs each time the object becomes active, so the tab bar is hidden and the info
		// panel refreshed on every show, not only on the first load.
		TabController.Instance.HideTab(true);
		GuildWindow.Instance.GetInfoPanel().Refresh();
	}

	public override void SetVisible(bool visible_)
	{
		base.SetVisible(visible_);
	}

	public void InitWindow()
	{
		this.LoadGuildInfo();
	}

	public void CheckManageButton()
	{
		GuildMember member = GuildSystem.Instance.GetMember(GameManager.GetInstance().CurrentPlayer.PlayerId);
		// Only rulers see the manage button; if the current player is not found among the members,
		// the button keeps whatever active state it already had.
		if (member != null)
		{
			this.manageButton.SetActive(member.IsRuler());
		}
	}

	private void LoadGuildInfo()
	{
		// The loading popup stays up until LoadGuildInfoAfter hides it on success; on failure it
		// is left to HandleNetMsgError.
		GameLoadingPopupManager.Instance.ShowLoadingPopup();
		GameManager instance = GameManager.GetInstance();
		Player currentPlayer = instance.CurrentPlayer;
		global::NetSystem.Message message = new global::NetSystem.Message();
		GuildLoadNetMsg value = new GuildLoadNetMsg();
		// The request names both the guild and the player; the callback reads only the reply's
		// state and then takes the guild from GuildSystem.
		value.GuildId = currentPlayer.GuildId;
		value.PlayerId = currentPlayer.PlayerId;
		message.SetData<GuildLoadNetMsg>(value);
		global::Utils.NetMessageDelegate netMessageDelegate = new global::Utils.NetMessageDelegate(this.LoadGuildInfoAfter);
		// GuildLoad only returns an enumerator and does no work until StartCoroutine drives it on
		// this component, so deactivating or destroying this GameObject also stops the request.
		IEnumerator routine = instance.GuildLoad(null, netMessageDelegate, message);
		base.StartCoroutine(routine);
	}

	private void LoadGuildInfoAfter(global::NetSystem.Message netmsg)
	{
		if (netmsg.State == NetSystem.Message.EState.NetOK)
		{
			GameLoadingPopupManager.Instance.HideLoadingPopup();
			GuildModel myGuild = GuildSystem.Instance.GetMyGuild();
			// Order matters: SetGuild needs the guild just loaded, and CheckManageButton looks up
			// the current player among the members GuildSystem now holds.
			this.SetGuild(myGuild);
			this.CheckManageButton();
			GuildWindow.Instance.GetInfoPanel().Refresh();
		}
		else
		{
			// The retry delegate is LoadGuildInfo itself, so a retry shows the loading popup again
			// and sends a fresh request.
			GuildWindow.Instance.HandleNetMsgError(netmsg, new global::Utils.GeneralDelegate(this.LoadGuildInfo));
		}
	}

	private void SetGuild(GuildModel guild)
	{
		this.SetNotice(guild.Notice);
		this.livenessLabel.text = guild.Liveness.ToString();
		this.SetLessLiveness(GuildSystem.Instance.LessLiveness);
		GuildMember master = GuildSystem.Instance.GetMaster();
		// The master card is shown whenever a master exists but is only filled when that master
		// has a Leader; otherwise it keeps its previous card.
		this.cardMasterScript.SetVisible(master != null);
		if (master != null && master.Leader != null)
		{
			this.cardMasterScript.SetCard(master.Leader, false, true);
			this.cardMasterScript.EnableModelShadow(false);
		}
		GuildMember firstElder = GuildSystem.Instance.GetFirstElder();
		// The elder card is filled whenever a first elder exists, without the Leader check used
		// for the master.
		this.cardElderScript.SetVisible(firstElder != null);
		if (firstElder != null)
		{
			this.cardElderScript.SetCard(firstElder.Leader, false, true);
			this.cardElderScript.EnableModelShadow(false);
		}
	}

	public void SetNotice(string snotice)
	{
		this.noticeLabel.text = snotice;
	}

	public void SetLessLiveness(int liveness)
	{
		this.lessLivenessLabel.text = liveness.ToString();
	}

	public void OnRankButtonClicked()
	{
		GuildWindow.Instance.ShowRankWindow();
	}

	public void OnBossChallengeButtonClicked()
	{
		// Builds the same GuildLoad request as LoadGuildInfo, so the guild data is reloaded before
		// the boss window opens.
		GameManager instance = GameManager.GetInstance();
		Player currentPlayer = instance.CurrentPlayer;
		global::NetSystem.Message message = new global::NetSystem.Message();
		GuildLoadNetMsg value = new GuildLoadNetMsg();
		value.GuildId = currentPlayer.GuildId;
		value.PlayerId = currentPlayer.PlayerId;
		message.SetData<GuildLoadNetMsg>(value);
		global::Utils.NetMessageDelegate netMessageDelegate = new global::Utils.NetMessageDelegate(this.LoadGuildInfoAfter1);
		IEnumerator routine = instance.GuildLoad(null, netMessageDelegate, message);
		base.StartCoroutine(routine);
	}

	private void LoadGuildInfoAfter1(global::NetSystem.Message netmsg)
	{
		if (netmsg.State == NetSystem.Message.EState.NetOK)
		{
			GameLoadingPopupManager.Instance.HideLoadingPopup();
			GuildModel myGuild = GuildSystem.Instance.GetMyGuild();
			this.SetGuild(myGuild);
			this.CheckManageButton();
			GuildWindow.Instance.GetInfoPanel().Refresh();
			// The boss challenge window opens only on success, after the same refresh steps as
			// LoadGuildInfoAfter.
			GuildWindow.Instance.ShowBossChallengeWindow();
		}
		else
		{
			// The retry delegate is LoadGuildInfo, so a retry reloads through the plain path and
			// does not open the boss window.
			GuildWindow.Instance.HandleNetMsgError(netmsg, new global::Utils.GeneralDelegate(this.LoadGuildInfo));
		}
	}

	public void OnGuildHeroButtonClicked()
	{
		GuildWindow.Instance.OnGuildHeroButtonClicked();
	}

	public void OnMemberButtonClicked()
	{
		GuildWindow.Instance.ShowWindowByType(EGuildWindow.Member);
		GuildMemberWindow window = GuildWindow.Instance.GetWindow<GuildMemberWindow>();
		// The member window is switched in before InitWindow, so its setup runs on the visible
		// window.
		window.InitWindow();
	}

	public void OnManageButtonClicked()
	{
		Player currentPlayer = GameManager.GetInstance().CurrentPlayer;
		GuildMember member = GuildSystem.Instance.GetMember(currentPlayer.PlayerId);
		// Rank is checked again at click time, apart from the button visibility set by
		// CheckManageButton; a non-ruler's click does nothing.
		if (member.IsRuler())
		{
			GuildWindow.Instance.ShowWindowByType(EGuildWindow.Manage);
			GuildManageWindow window = GuildWindow.Instance.GetWindow<GuildManageWindow>();
			window.InitWindow();
		}
	}

	public void LoadGuildTaskAfter()
	{
		// Runs as the callback of GetInvites and picks one of three outcomes from the guild's
		// rank-reward check, the member's two reward counters and GameManager.GuildBossTaskList.
		Player currentPlayer = GameManager.GetInstance().CurrentPlayer;
		GuildMember member = GuildSystem.Instance.GetMember(currentPlayer.PlayerId);
		List<TaskProgress> guildBossTaskList = GameManager.GetInstance().GuildBossTaskList;
		GuildModel myGuild = GuildSystem.Instance.GetMyGuild();
		// A guild that cannot receive the rank reward, or a missing task list, gives the first tip
		// whatever the member's own counters say.
		if (!myGuild.CouldReceiveRankRewardNew() || guildBossTaskList == null)
		{
			GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("GUILD_REWARD_NOT_ARE_YOU"), null, null, GameLoadingPopup.ButtonStyle.OK);
		}
		else if (member.HaveGuildRankReward == 0 && member.HaveGuildRankMemberReward == 0 && (guildBossTaskList == null || guildBossTaskList.Count <= 0))
		{
			// Reached when both counters are zero and the list is empty, e.g. HaveGuildRankReward
			// 0, HaveGuildRankMemberReward 0, Count 0; any nonzero counter or any task opens the
			// reward window instead.
			GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("GUILD_REWARD_HAVE_RECEIVED"), null, null, GameLoadingPopup.ButtonStyle.OK);
		}
		else
		{
			GuildWindow.Instance.ShowWindowByType(EGuildWindow.Reward);
			GuildRewardWindow window = GuildWindow.Instance.GetWindow<GuildRewardWindow>();
			window.InitWindow();
		}
	}

	public void OnRewardButtonClicked()
	{
		GuildMember member = GuildSystem.Instance.GetMember(GameManager.GetInstance().CurrentPlayer.PlayerId);
		// GetInvites gets the player's id and LoadGuildTaskAfter as its callback, so the reward
		// checks run after that coroutine.
		base.StartCoroutine(GameManager.GetInstance().GetInvites(new global::Utils.GeneralDelegate(this.LoadGuildTaskAfter), member.PlayerId));
	}

	public void OnShareButtonClicked()
	{
		// Takes the first active UICamera found in the scene and parents the share prefab under
		// its GameObject.
		UICamera uICamera = UnityEngine.Object.FindObjectOfType(typeof(UICamera)) as UICamera;
		GameObject gameObject = UISystem.Instance.LoadUIPrefab("ShareUI", uICamera.gameObject, "UIPrefabs/ShareUI");
		ShareUI component = gameObject.GetComponent<ShareUI>();
		component.SetGuildShow();
	}
}
