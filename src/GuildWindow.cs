/*
 * Switches between guild sub-windows held in mWindows, one at a time, and keeps the guild info
 * panel and the main menu header in opposite visibility. Each public entry point first sets the
 * info panel and then calls ShowWindowByType, which hides every active sub-window and shows the
 * one indexed by an EGuildWindow value. Windows that carry data then get their InitWindow called
 * once they are active. The most recently awakened instance is reachable through the static
 * Instance, and HandleNetMsgError turns network failures into localized popups.
 */
using UnityEngine;

public class GuildWindow : MonoBehaviour
{
	private static GuildWindow mInstance = null;
	public static GuildWindow Instance
	{
		get { return mInstance; }
	}
	
	void Awake()
    {
		// Set in Awake so Instance is available to other scripts by their Start; a second
		// GuildWindow would replace the first.
		mInstance = this;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Indexed by casting an EGuildWindow value to int, so slots must be assigned in enum order;
	/// HideWindow and ShowWindowByType touch every slot, and a null entry throws.
	/// </summary>
	public GuildbaseUI[] mWindows = new GuildbaseUI[20];// UI window collection
	public GuildInfoPanel guildInfoPanel;//公会信息Panel

	void OnEnable()
    {
    }
	
	public void ShowWindow()
    {
		Player currentPlayer = GameManager.GetInstance().CurrentPlayer;
		// Players below level 10 see the not-open window, and those at 10 or above who are outside
		// a guild see create-or-apply. Only guild members get the main window and the info panel.
		if(currentPlayer.Level < 10) {
			ShowWindowByType(EGuildWindow.NotOpen);
			ShowInfoPanel(false);
		} else if(!currentPlayer.BeInGuild()) {
			ShowWindowByType(EGuildWindow.CreateOrApply);
			ShowInfoPanel(false);
        } else {
            ShowWindowByType(EGuildWindow.Main);
			// InitWindow runs after ShowWindowByType because GetComponentInChildren without
			// includeInactive only finds components on active objects; the same order holds in
			// every handler below.
			GetWindow<GuildMainWindow>().InitWindow();
			ShowInfoPanel(true);
		}
	}

	public void HideWindow()
    {
		for(int i = 0; i < mWindows.Length; i++) {
			mWindows[i].SetVisible(false);
		}

		ShowInfoPanel(false);
    }

    //根据类型显示GUI子窗口
    public void ShowWindowByType(EGuildWindow windowtype)
    {
        for (int i = 0; i < mWindows.Length; i++)
        {
			// Only active windows are hidden, so SetVisible(false) is not called again on windows
			// that are already off.
			if (mWindows[i].gameObject.activeSelf) {
            	mWindows[i].SetVisible(false);
			}
        }
		
        // For example, EGuildWindow.Rank selects mWindows[(int)EGuildWindow.Rank]; any value of 20
        // or more throws IndexOutOfRangeException.
        mWindows[(int)windowtype].SetVisible(true);
    }
	
	// 根据窗口类型获取对应窗口实例
	public T GetWindow<T>() where T : GuildbaseUI
	{
		return GetComponentInChildren<T>();
	}

	//处理网络通信错误信息
	public void HandleNetMsgError(NetSystem.Message netmsg, Utils.GeneralDelegate callback)
	{
		// Undefined or OK means no server error code came back, so a generic network tip is shown
		// with OK/Cancel and the callback is passed to the popup. Other codes are used as
		// localization keys and shown with OK only.
		if (netmsg.ErrorCode == MNEErrorCode.Undefined || netmsg.ErrorCode == MNEErrorCode.OK)
		{
			GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), callback
				, null, GameLoadingPopup.ButtonStyle.OKCANCEL);
		}
		else
		{
			Debug.Log("HandleNetMsgError " + netmsg.ErrorCode.ToString());
			GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get(netmsg.ErrorCode.ToString()), null
				, null, GameLoadingPopup.ButtonStyle.OK);
		}
	}

	public GuildInfoPanel GetInfoPanel() {
		return guildInfoPanel;
	}

	public void ShowInfoPanel(bool enable_) {
		guildInfoPanel.SetVisible(enable_);
		// The main menu header is hidden whenever the info panel is shown, and shown whenever the
		// panel is hidden.
		MainMenu.instance.header.SetVisible(!enable_);
	}

	public void ShowRankWindow() {
		ShowInfoPanel(false);
		ShowWindowByType(EGuildWindow.Rank);
		GetWindow<GuildRankWindow>().InitWindow();
	}
	
	//显示公会战界面
	public void ShowBossChallengeWindow() {

		Debug.Log("trigger");

		ShowInfoPanel(true);
		ShowWindowByType(EGuildWindow.Boss);
	}
	
	//点击防守伤害排行
	public void OnDefenseDamageListButtonClicked() {
		ShowInfoPanel(true);
		ShowWindowByType(EGuildWindow.DefenseBossRank);
		GetWindow<GuildDefenseRankWindow>().InitWindow();
	}
	
	//点击进攻伤害排行
	public void OnAttackDamageListButtonClicked() {
		ShowInfoPanel(true);
		ShowWindowByType(EGuildWindow.AttackBossRank);
		GetWindow<GuildAttackBossRankWindow>().InitWindow();
	}
	
	//点击防守捐献排行
	public void OnDefenseDonateListButtonClicked() {
		ShowInfoPanel(true);
		ShowWindowByType(EGuildWindow.DefenseDonateRank);
		GetWindow<DefenseDonateRankWindow>().InitWindow();
	}
	
	//点击进攻捐献排行
	public void OnAttackDonateListButtonClicked() {
		ShowInfoPanel(true);
		ShowWindowByType(EGuildWindow.AttackDonateRank);
		GetWindow<AttackDonateRankWindow>().InitWindow();
	}
	
	//点击防守伤害排行返回
	public void OnReturnBossButtonClick() {
		ShowInfoPanel(true);
		ShowWindowByType(EGuildWindow.Boss);
	}
	
	//点击防守贡献排行返回
	public void OnReturnDonateButtonClick() {
		ShowInfoPanel(true);
		ShowWindowByType(EGuildWindow.Flag);
	}
	
	//点击公会之旗事件
	public void OnFlagButtonClicked() {
		ShowInfoPanel(true);
		ShowWindowByType(EGuildWindow.Flag);
		GetWindow<GuildFlagWindow>().InitWindow();
	}

	//点击公会英雄事件
	public void OnGuildHeroButtonClicked() {
		ShowInfoPanel(true);
		ShowWindowByType(EGuildWindow.GuildHero);
	}
	
	//点击防守累计贡献排行
	public void OnDefenseTotalDonateListButtonClicked() {
		ShowInfoPanel(true);
		ShowWindowByType(EGuildWindow.DefenseTotalDonateRank);
		GetWindow<DefenseTotalDonateRank>().InitWindow();
	}
	
	//点击进攻累计贡献排行
	public void OnAttackTotalDonateListButtonClicked() {
		ShowInfoPanel(true);
		ShowWindowByType(EGuildWindow.AttackTotalDonateRank);
		GetWindow<AttackTotalDonateRank>().InitWindow();
	}
	
	//点击防守杀敌记录
	public void OnDefenseKillRecrodButtonClicked() {
		ShowInfoPanel(true);
		ShowWindowByType(EGuildWindow.DefenseKillRecord);
		GetWindow<DefenseKillRecord>().InitWindow();
	}
	
	//点击进攻杀敌记录
	public void OnAttackKillRecordButtonClicked() {
		ShowInfoPanel(true);
		ShowWindowByType(EGuildWindow.AttackKillRecord);
		GetWindow<AttackKillRecord>().InitWindow();
	}

}
