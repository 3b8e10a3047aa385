/*
 * Drives the guild boss panel for two bosses: a defense boss (boss type 1, battle scene 1901) and
 * an attack boss (boss type 2, battle scene 1900). Start reads the guild model once and sets which
 * widgets show for each boss. The open buttons check rank, boss state and liveness before a
 * confirm dialog sends an open or re-open request, and the reply callbacks refresh the widgets.
 * The fight buttons check the member's daily count, fill the battle team and request the scene,
 * and the reply callback either enters battle or shows the rank list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using NetSystem;
public class GuildBossWindow : GuildbaseUI
{
	public UILabel pageLabel;
	/// <summary>
	/// Widgets without the A in their name belong to the defense boss; the goA-prefixed ones are
	/// the same widgets for the attack boss, as the two branches of Start show.
	/// </summary>
	public GameObject goEnable;
	public GameObject goUnable;
	public GameObject goActiveLabel;
	public GameObject goDPriceBack;
	public GameObject DefenseDamageRank;
	public GameObject goDText1;
	public GameObject goDText2;
	public GameObject goAText1;
	public GameObject goAText2;
	public GameObject goAEnable;
	public GameObject goAUnable;
	public GameObject goAActiveLabel;
	public GameObject goAPriceBack;
	public UILabel defenseLevel;
	public UILabel attackLevel;
	public UILabel lblDefensePrice;
	public UILabel lblAttackPrice;
	public UILabel lblBossLiveness;
	public UILabel lblbdlevel;
	public UILabel lblbalevel;

	private int curPage;
	/// <summary>
	/// Cached in Start. ReOpenGuildBoss and ReOpenAttackBoss read its Id, so they rely on Start
	/// having run first.
	/// </summary>
	private GuildModel myguild;

	void Start()
	{
		myguild = GuildSystem.Instance.GetMyGuild();
		defenseLevel.text = "Lv."+ myguild.CurDefenseBossLevel;
		attackLevel.text = "Lv."+ myguild.CurAttackBossLevel;
		lblbdlevel.text = "防御+"+myguild.CurDefenseBossLevel;
		lblbalevel.text = "攻击+"+myguild.CurAttackBossLevel;

		// A boss that is enabled and opened shows its enabled widget and hides the disabled
		// widget, the activation label, the price backing and both texts. Any other state shows
		// the disabled widget, the label and the price instead.
		if(myguild.BStatus == BossStatus.Enabled && myguild.DBossOpened == 1)
		{
			NGUITools.SetActive (goEnable,true);
			NGUITools.SetActive (goUnable, false);
			NGUITools.SetActive (goActiveLabel, false);
			NGUITools.SetActive (goDPriceBack, false);
			NGUITools.SetActive (goDText1, false);
			NGUITools.SetActive (goDText2, false);
		}
		else
		{
			NGUITools.SetActive (goEnable,false);
			NGUITools.SetActive (goUnable, true);
			NGUITools.SetActive (goActiveLabel, true);
			NGUITools.SetActive (goDPriceBack, true);
			NGUITools.SetActive (goDText1, false);
			NGUITools.SetActive (goDText2, false);
		}

		if(myguild.ABStatus == BossStatus.Enabled && myguild.ABossOpened == 1)
		{
			NGUITools.SetActive (goAEnable,true);
			NGUITools.SetActive (goAUnable, false);
			NGUITools.SetActive (goAActiveLabel, false);
			NGUITools.SetActive (goAPriceBack, false);
			NGUITools.SetActive (goAText1, false);
			NGUITools.SetActive (goAText2, false);
		}
		else
		{
			NGUITools.SetActive (goAEnable,false);
			NGUITools.SetActive (goAUnable, true);
			NGUITools.SetActive (goAActiveLabel, true);
			NGUITools.SetActive (goAPriceBack, true);
			NGUITools.SetActive (goAText1, false);
			NGUITools.SetActive (goAText2, false);
		}

		// These checks run after the status blocks so they can override them. An opened boss whose
		// end time has passed shows its disabled widget with both texts, and no price or
		// activation label.
		if(myguild.DBossEndTime < DateTime.Now && myguild.DBossOpened == 1)
		{
			NGUITools.SetActive (goEnable,false);
			NGUITools.SetActive (goUnable, true);
			NGUITools.SetActive (goActiveLabel, false);
			NGUITools.SetActive (goDPriceBack, false);
			NGUITools.SetActive (goDText1, true);
			NGUITools.SetActive (goDText2, true);
		}

		if(myguild.ABossEndTime < DateTime.Now && myguild.ABossOpened == 1)
		{
			NGUITools.SetActive (goAEnable,false);
			NGUITools.SetActive (goAUnable, true);
			NGUITools.SetActive (goAActiveLabel, false);
			NGUITools.SetActive (goAPriceBack, false);
			NGUITools.SetActive (goAText1, true);
			NGUITools.SetActive (goAText2, true);
		}
		
		// A negative level is treated as 0 so the price never drops below the base of 20000.
		int level = myguild.CurAttackBossLevel;
		if(level <0)
		{
			level = 0;
		}

		// Same formula as the button handlers: level 3 gives 20000 + 3*2000 = 26000.
		int attackPrice = 20000 + level*2000;
		lblAttackPrice.text = attackPrice+"活跃值";

		int level1 = myguild.CurDefenseBossLevel;
		if(level1 <0)
		{
			level1 = 0;
		}
		int defensePrice = 20000 + level1*2000;
		lblDefensePrice.text = defensePrice+"活跃值";

		lblBossLiveness.text = myguild.BossLiveness.ToString();
	}

	/// <summary>
	/// Checks run in a fixed order: rank, then already opened, then the re-open case, then
	/// liveness. Only the last one can lead to a paid open through OnOpenBoss. The guild is read
	/// again here rather than taken from myguild.
	/// </summary>
	public void OnDefenseBossButtonClicked()
	{
		GuildModel myGuildInfo = GuildSystem.Instance.GetMyGuild();
		GuildMember self = GuildSystem.Instance.GetMember(GameManager.GetInstance().CurrentPlayer.PlayerId);

		int level = myGuildInfo.CurDefenseBossLevel;
		if(level <0)
		{
			level = 0;
		}
		
		int requestLiveness = 20000 + level*2000;
        // Only elders and the master may open a boss. A player missing from the member list is
        // refused as well.
        if (self == null || (self.Title != EGuildTitle.Elder && self.Title != EGuildTitle.Master))
        {
			string lblText = LocalizationX.instance.Get("NO_OPEN_PERMISSIONS");
			GameLoadingPopupManager.Instance.ShowTip (lblText, null, null, GameLoadingPopup.ButtonStyle.OK);
			return;
		}

		// An opened boss cannot be opened again.
		if(myGuildInfo.DBossOpened == 1)
		{
			string lblText = LocalizationX.instance.Get("IS_ALREADY_OPEN");
			GameLoadingPopupManager.Instance.ShowTip (lblText, null, null, GameLoadingPopup.ButtonStyle.OK);
			return;
		}

		// Not opened but still Enabled means the boss was opened before, so the player is offered
		// a re-open through ReOpenGuildBoss instead of a new paid open.
		if(myGuildInfo.DBossOpened == 0 && myGuildInfo.BStatus == BossStatus.Enabled)
		{
			GameLoadingPopupManager.Instance.ShowTipAlone(LocalizationX.instance.Get("RE_OPEN"),new Utils.GeneralDelegate(ReOpenGuildBoss),new Utils.GeneralDelegate(OnCancel),GameLoadingPopup.ButtonStyle.OKCANCEL);
			return;
		}

		// The guild must hold at least the price. For example, level 5 needs 30000, so a liveness
		// of 29000 shows the not-enough tip.
		if (myGuildInfo.BossLiveness != null && (int)myGuildInfo.BossLiveness >= requestLiveness)
		{
			string openBoss = string.Format(LocalizationX.instance.Get("OPEN_BOSS"),requestLiveness);
			GameLoadingPopupManager.Instance.ShowTipAlone(openBoss,new Utils.GeneralDelegate(OnOpenBoss),new Utils.GeneralDelegate(OnCancel),GameLoadingPopup.ButtonStyle.OKCANCEL);
		} 
		else 
		{
            GameLoadingPopupManager.Instance.ShowTipAlone(LocalizationX.instance.Get("NO_ENOUGH_BOSSLIVENESS"), null, null, GameLoadingPopup.ButtonStyle.OK);
		}
	}

	/// <summary>
	/// Reply to the defense open request. The not-enough-liveness error is tested first, whatever
	/// the state is. On NetOK the labels are rebuilt from the guild model held by GuildSystem, not
	/// from the request that was sent. Any other outcome changes nothing.
	/// </summary>
	public void OpenGuildBossAfter(Message netmsg)
	{
		if(netmsg.errorCode == MNEErrorCode.GuildNoBossLiveness)
		{
			GameLoadingPopupManager.Instance.ShowTipAlone(LocalizationX.instance.Get("NO_ENOUGH_BOSSLIVENESS"), null, null, GameLoadingPopup.ButtonStyle.OK);
			return;
		}
		if(netmsg.State == Message.EState.NetOK)
		{
			GameLoadingPopupManager.Instance.HideLoadingPopup();
			GuildModel myGuildInfo = GuildSystem.Instance.GetMyGuild();
			defenseLevel.text = "Lv."+ myGuildInfo.CurDefenseBossLevel;
			lblbdlevel.text = "防御+"+myGuildInfo.CurDefenseBossLevel;


			NGUITools.SetActive(goEnable,true);
			NGUITools.SetActive(goUnable,false);
			NGUITools.SetActive(goActiveLabel,false);
			NGUITools.SetActive(goDPriceBack,false);
			lblBossLiveness.text = myGuildInfo.BossLiveness.ToString();
		}
	}

	/// <summary>
	/// Attack-boss counterpart of OpenGuildBossAfter, updating the attack label and the goA
	/// widgets.
	/// </summary>
	public void OpenGuildAttackBossAfter(Message netmsg)
	{
		if(netmsg.errorCode == MNEErrorCode.GuildNoBossLiveness)
		{
			GameLoadingPopupManager.Instance.ShowTipAlone(LocalizationX.instance.Get("NO_ENOUGH_BOSSLIVENESS"), null, null, GameLoadingPopup.ButtonStyle.OK);
			return;
		}
		if(netmsg.State == Message.EState.NetOK)
		{
			GameLoadingPopupManager.Instance.HideLoadingPopup();
			GuildModel myGuildInfo = GuildSystem.Instance.GetMyGuild();
			attackLevel.text = "Lv."+ myGuildInfo.CurAttackBossLevel;
			lblbalevel.text = "攻击+"+myGuildInfo.CurAttackBossLevel;

			NGUITools.SetActive(goAEnable,true);
			NGUITools.SetActive(goAUnable,false);
			NGUITools.SetActive(goAActiveLabel,false);
			NGUITools.SetActive(goAPriceBack,false);
			lblBossLiveness.text = myGuildInfo.BossLiveness.ToString();
		}
	}

	//防御
	public void OnBeginFightButtonClicked()
	{
		// Starts a defense boss battle. The player must be found in the member list and must have
		// fought the defense boss fewer than 3 times.
		var manager = GameManager.GetInstance();
		GuildMember self = GuildSystem.Instance.GetMember(manager.CurrentPlayer.PlayerId);
		if(self == null)
		{
			string lblText = LocalizationX.instance.Get("NO_GUILD_MEMBERS");
			GameLoadingPopupManager.Instance.ShowTip (lblText, null, null, GameLoadingPopup.ButtonStyle.OK);
			return;
		}
		if(self.CurGuildDefenseFight >= 3)
		{
			string lblText = LocalizationX.instance.Get("EXPEDITION_FIGHT_PER_DAY");
			GameLoadingPopupManager.Instance.ShowTip (lblText, null, null, GameLoadingPopup.ButtonStyle.OK);
			return;
		}
		Debug.Log("23333333333");

		// LoadSceneFromServer copies these selections into the request, and the reply looks the
		// boss up with the same scene id 1901, so they must be set before the load starts.
		MainMenu.instance.SelectedSceneId = 1901;
		MainMenu.instance.SelectedQuestId = 0;

		// The battle team is rebuilt from scratch: cleared first, then filled with the player's
		// team cards sorted by TeamOrderCompareFunc.
		manager.CardsOnBattle.Clear();
		manager.CardsOnBattle.AddRange(GameManager.GetInstance().CurrentPlayer.GetCardsInTeam(Player.TeamOrderCompareFunc));

		LoadSceneFromServer();
	}

	//攻击
	public void OnBeginAttackFightButtonClicked()
	{
		// Same flow as the defense fight, but it uses CurGuildAttackFight, scene 1900 and
		// LoadAttackSceneFromServer.
		var manager = GameManager.GetInstance();
		GuildMember self = GuildSystem.Instance.GetMember(manager.CurrentPlayer.PlayerId);
		if(self == null)
		{
			string lblText = LocalizationX.instance.Get("NO_GUILD_MEMBERS");
			GameLoadingPopupManager.Instance.ShowTip (lblText, null, null, GameLoadingPopup.ButtonStyle.OK);
			return;
		}
		if(self.CurGuildAttackFight >= 3)
		{
			string lblText = LocalizationX.instance.Get("EXPEDITION_FIGHT_PER_DAY");
			GameLoadingPopupManager.Instance.ShowTip (lblText, null, null, GameLoadingPopup.ButtonStyle.OK);
			return;
		}

		Debug.Log("23333333333");
		
		MainMenu.instance.SelectedSceneId = 1900;
		MainMenu.instance.SelectedQuestId = 0;
		
		manager.CardsOnBattle.Clear();
		manager.CardsOnBattle.AddRange(GameManager.GetInstance().CurrentPlayer.GetCardsInTeam(Player.TeamOrderCompareFunc));
		
		LoadAttackSceneFromServer();
	}

	/// <summary>
	/// Shows the loading popup, marks the battle as an expedition scene and sends a BattleSceneMsg.
	/// The message carries the selected scene and quest, the locate name, the player id and the
	/// current attack boss level. The failure dialog in the reply calls this method again, which
	/// reuses the selections already made.
	/// </summary>
	private void LoadAttackSceneFromServer()
	{
		//远征挑战
		GameLoadingPopupManager.Instance.ShowLoadingPopup();
		BattleSystem.Instance.CurrentSceneType = Category.ExpeditionScene;
		WordScheduler.GetInstance().GenerateLearningList();
		
		GuildModel myGuildInfo = GuildSystem.Instance.GetMyGuild();
		
		Message netmsg = new Message();
		
		BattleSceneMsg sceneMsg = new BattleSceneMsg();
		sceneMsg.SceneId = MainMenu.instance.SelectedSceneId;
		sceneMsg.QuestId = MainMenu.instance.SelectedQuestId;
		sceneMsg.LocateName = "GuildAttackBoss";
		sceneMsg.PlayerId = GameManager.GetInstance().CurrentPlayer.PlayerId;
		sceneMsg.BossLevel = myGuildInfo.CurAttackBossLevel;
		netmsg.SetData<BattleSceneMsg>(sceneMsg);
		
		StartCoroutine(
			GameManager.GetInstance().LoadBattleSceneMsg(
				LoadSceneAttackFromServerAfter, netmsg)
			);
	}
	
	/// <summary>
	/// Reply to the attack scene request. On NetOK the battle system is reset before it receives
	/// the boss list and battle record, and boss 1900 is then read from that list. A failed reply
	/// offers a retry.
	/// </summary>
	private void LoadSceneAttackFromServerAfter(Message netmsg)
	{
		if (netmsg.State == Message.EState.NetOK)
		{
			Debug.Log("LoadSceneFromServerAfter ok");
			
			GameLoadingPopupManager.Instance.HideLoadingPopup();
			
			BattleSceneMsg sceneMsg = netmsg.GetData<BattleSceneMsg>();
			
			List<MonsterBattleInfo> records = sceneMsg.Monsters;
			
			List<GuildBossInfo> bosses = sceneMsg.GuildbossList;
			
			GameApplication.Instance.LogObject(sceneMsg);
			
			BattleSystem.Instance.ResetBattleScene();
			
			BattleSystem.Instance.GuildBossInfoes = bosses;
			
			BattleSystem.Instance.BattleRecord = sceneMsg.Record;
			
			// The lookup id matches the scene id set in OnBeginAttackFightButtonClicked. If no
			// boss is found, a tip is shown and the battle does not start.
			GuildBossInfo boss = BattleSystem.Instance.GetGuildBossInfoBySceneId(1900);
			
			if (boss == null)
			{
				GameLoadingPopupManager.Instance.ShowTip("not found the boss", null, null, GameLoadingPopup.ButtonStyle.OK);
				return;
			}

			// A boss with no hp left gets its hp set to 20000 on the client before the checks
			// below.
			if(boss.CurrentHp <= 0)
			{
				boss.CurrentHp = 20000;
			}
			
			// When the record's fight count has reached the daily expedition limit, the rank list
			// from the reply is shown instead of starting the battle.
			if (boss.CurrentHp <= 0 || BattleSystem.Instance.BattleRecord.FightCount >= Constants.EXPEDITION_SCENE_FIGHTING_PERDAY)
			{
				Debug.Log("show rank");
				String alertStr = null;
				
				if (boss.CurrentHp <= 0)
				{
					alertStr = LocalizationX.instance.Get("EXPEDITION_BOSS_DEAD");
				}
				else if (BattleSystem.Instance.BattleRecord.FightCount >= Constants.EXPEDITION_SCENE_FIGHTING_PERDAY)
				{
					alertStr = LocalizationX.instance.Get("EXPEDITION_FIGHT_PER_DAY");
				}
				
				GameLoadingPopupManager.Instance.ShowTip(alertStr, null, null, GameLoadingPopup.ButtonStyle.OK);
				
				// The rank window is taken from MainMenu's screen array at index 21.
				ExpeditionRankWindow window = MainMenu.instance.screen[21].GetComponent<ExpeditionRankWindow>();
				window.SetExpeditionRankList(sceneMsg.RankList);
			}
			else
			{
				// Otherwise control passes to MainMenu to enter the battle.
				MainMenu.instance.OnIsWar();
			}
		}
		else
		{
			Debug.Log("LoadSceneFromServerAfter failed");
			GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TOP"), LoadAttackSceneFromServer, null, GameLoadingPopup.ButtonStyle.OKCANCEL);
		}
	}

	/// <summary>
	/// Defense counterpart of LoadAttackSceneFromServer. It sends the locate name for the defense
	/// boss and the current defense boss level.
	/// </summary>
	private void LoadSceneFromServer()
	{
		GameLoadingPopupManager.Instance.ShowLoadingPopup();
		BattleSystem.Instance.CurrentSceneType = Category.ExpeditionScene;
		WordScheduler.GetInstance().GenerateLearningList();

		GuildModel myGuildInfo = GuildSystem.Instance.GetMyGuild();

		Message netmsg = new Message();

		BattleSceneMsg sceneMsg = new BattleSceneMsg();
		sceneMsg.SceneId = MainMenu.instance.SelectedSceneId;
		sceneMsg.QuestId = MainMenu.instance.SelectedQuestId;
		sceneMsg.LocateName = "GuildDefenseBoss";
		sceneMsg.PlayerId = GameManager.GetInstance().CurrentPlayer.PlayerId;
		sceneMsg.BossLevel = myGuildInfo.CurDefenseBossLevel;
		netmsg.SetData<BattleSceneMsg>(sceneMsg);

		StartCoroutine(
			GameManager.GetInstance().LoadBattleSceneMsg(
				LoadSceneFromServerAfter, netmsg)
			);
	}

	/// <summary>
	/// Defense counterpart of LoadSceneAttackFromServerAfter. It looks up scene 1901 and retries
	/// through LoadSceneFromServer.
	/// </summary>
	private void LoadSceneFromServerAfter(Message netmsg)
	{
		if (netmsg.State == Message.EState.NetOK)
		{
			Debug.Log("LoadSceneFromServerAfter ok");
			
			GameLoadingPopupManager.Instance.HideLoadingPopup();
			
			BattleSceneMsg sceneMsg = netmsg.GetData<BattleSceneMsg>();
			
			List<MonsterBattleInfo> records = sceneMsg.Monsters;
			
			List<GuildBossInfo> bosses = sceneMsg.GuildbossList;
			
			GameApplication.Instance.LogObject(sceneMsg);
			
			BattleSystem.Instance.ResetBattleScene();
			
			BattleSystem.Instance.GuildBossInfoes = bosses;
			
			BattleSystem.Instance.BattleRecord = sceneMsg.Record;
			
			GuildBossInfo boss = BattleSystem.Instance.GetGuildBossInfoBySceneId(1901);
			
			if (boss == null)
			{
				GameLoadingPopupManager.Instance.ShowTip("not found the boss", null, null, GameLoadingPopup.ButtonStyle.OK);
				return;
			}

			if(boss.CurrentHp <= 0)
			{
				boss.CurrentHp = 20000;
			}

			if (boss.CurrentHp <= 0 || BattleSystem.Instance.BattleRecord.FightCount >= Constants.EXPEDITION_SCENE_FIGHTING_PERDAY)
			{
				Debug.Log("show rank");
				String alertStr = null;
				
				if (boss.CurrentHp <= 0)
				{
					alertStr = LocalizationX.instance.Get("EXPEDITION_BOSS_DEAD");
				}
				else if (BattleSystem.Instance.BattleRecord.FightCount >= Constants.EXPEDITION_SCENE_FIGHTING_PERDAY)
				{
					alertStr = LocalizationX.instance.Get("EXPEDITION_FIGHT_PER_DAY");
				}
				
				GameLoadingPopupManager.Instance.ShowTip(alertStr, null, null, GameLoadingPopup.ButtonStyle.OK);
				
				ExpeditionRankWindow window = MainMenu.instance.screen[21].GetComponent<ExpeditionRankWindow>();
				window.SetExpeditionRankList(sceneMsg.RankList);
			}
			else
			{
				MainMenu.instance.OnIsWar();
			}
		}
		else
		{
			Debug.Log("LoadSceneFromServerAfter failed");
			GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TOP"), LoadSceneFromServer, null, GameLoadingPopup.ButtonStyle.OKCANCEL);
		}
	}


	/// <summary>
	/// Sends the open request for the defense boss after confirmation. The request carries the
	/// current liveness, Enabled status, the defense level plus one and the attack level unchanged.
	/// </summary>
	public void OnOpenBoss()
	{
		Message netmsg = new Message();
		GuildOpenBossNetMsg openBoss = new GuildOpenBossNetMsg();
		GuildModel myGuildInfo = GuildSystem.Instance.GetMyGuild();
		openBoss.GuildId = myGuildInfo.Id;

		int level = myGuildInfo.CurDefenseBossLevel;
		if(level <0)
		{
			level = 0;
		}

		int requestLiveness = 20000 + level*2000;
		openBoss.BossLiveness = myGuildInfo.BossLiveness;
		openBoss.BStatus = BossStatus.Enabled;
		// The level is capped at 100: 99 becomes 100, and 100 would become 101 and is clamped back
		// to 100.
		openBoss.CurDefenseBossLevel = myGuildInfo.CurDefenseBossLevel +1;
		if(openBoss.CurDefenseBossLevel >= 100)
		{
			openBoss.CurDefenseBossLevel = 100;
		}
		openBoss.CurAttackBossLevel = myGuildInfo.CurAttackBossLevel;
		// Type 1 marks the defense boss; OnOpenAttackBoss sends 2.
		openBoss.BossType = 1;

		netmsg.SetData<GuildOpenBossNetMsg>(openBoss);
		StartCoroutine(GameManager.GetInstance().SendGuildOpenBossMsg(OpenGuildBossAfter, netmsg));
	}

	/// <summary>
	/// Passed as the cancel callback of the confirm dialogs; it does nothing.
	/// </summary>
	public void OnCancel()
	{

	}

	/// <summary>
	/// Attack counterpart of OnOpenBoss. It raises only the attack level, capped at 100, and sends
	/// type 2 with OpenGuildAttackBossAfter as the reply handler.
	/// </summary>
	public void OnOpenAttackBoss()
	{
		Message netmsg = new Message();
		GuildOpenBossNetMsg openBoss = new GuildOpenBossNetMsg();
		GuildModel myGuildInfo = GuildSystem.Instance.GetMyGuild();
		openBoss.GuildId = myGuildInfo.Id;
		
		int level = myGuildInfo.CurAttackBossLevel;
		if(level <0)
		{
			level = 0;
		}
		
		int requestLiveness = 20000 + level*2000;
		openBoss.BossLiveness = myGuildInfo.BossLiveness;
		openBoss.BStatus = BossStatus.Enabled;
		openBoss.CurDefenseBossLevel = myGuildInfo.CurDefenseBossLevel;
		openBoss.CurAttackBossLevel = myGuildInfo.CurAttackBossLevel +1;
		if(openBoss.CurAttackBossLevel >= 100)
		{
			openBoss.CurAttackBossLevel = 100;
		}
		openBoss.BossType = 2;
		
		netmsg.SetData<GuildOpenBossNetMsg>(openBoss);
		StartCoroutine(GameManager.GetInstance().SendGuildOpenBossMsg(OpenGuildAttackBossAfter, netmsg));
	}


	/// <summary>
	/// Same check order as OnDefenseBossButtonClicked, applied to the attack boss's level, opened
	/// flag and status.
	/// </summary>
	public void OnAttackBossButtonClicked()
	{
		GuildModel myGuildInfo = GuildSystem.Instance.GetMyGuild();
		GuildMember self = GuildSystem.Instance.GetMember(GameManager.GetInstance().CurrentPlayer.PlayerId);
		
		int level = myGuildInfo.CurAttackBossLevel;
		if(level <0)
		{
			level = 0;
		}
		
		int requestLiveness = 20000 + level*2000;
        if (self == null || (self.Title != EGuildTitle.Elder && self.Title != EGuildTitle.Master))
        {
			string lblText = LocalizationX.instance.Get("NO_OPEN_PERMISSIONS");
			GameLoadingPopupManager.Instance.ShowTip (lblText, null, null, GameLoadingPopup.ButtonStyle.OK);
			return;
		}

		if(myGuildInfo.ABossOpened == 1)
		{
			string lblText = LocalizationX.instance.Get("IS_ALREADY_OPEN");
			GameLoadingPopupManager.Instance.ShowTip (lblText, null, null, GameLoadingPopup.ButtonStyle.OK);
			return;
		}
		
		if(myGuildInfo.ABossOpened == 0 && myGuildInfo.ABStatus == BossStatus.Enabled)
		{
			GameLoadingPopupManager.Instance.ShowTipAlone(LocalizationX.instance.Get("RE_OPEN"),new Utils.GeneralDelegate(ReOpenAttackBoss),new Utils.GeneralDelegate(OnCancel),GameLoadingPopup.ButtonStyle.OKCANCEL);
			return;
		}
		
		if (myGuildInfo.BossLiveness != null && (int)myGuildInfo.BossLiveness >= requestLiveness)
		{
			string openBoss = string.Format(LocalizationX.instance.Get("OPEN_BOSS"),requestLiveness);
			GameLoadingPopupManager.Instance.ShowTipAlone(openBoss,new Utils.GeneralDelegate(OnOpenAttackBoss),new Utils.GeneralDelegate(OnCancel),GameLoadingPopup.ButtonStyle.OKCANCEL);
		} 
		else 
		{
			GameLoadingPopupManager.Instance.ShowTipAlone(LocalizationX.instance.Get("NO_ENOUGH_BOSSLIVENESS"), null, null, GameLoadingPopup.ButtonStyle.OK);
		}
	}


	/// <summary>
	/// Re-open requests pass only the guild id and the boss type (1 defense, 2 attack), with a
	/// callback that takes no message.
	/// </summary>
	private void ReOpenGuildBoss()
	{
		StartCoroutine(GameManager.GetInstance().SendGuildReOpenBossMsg(myguild.Id,1,OnGuildReOpenDefenseAfter));
	}

	private void ReOpenAttackBoss()
	{
		StartCoroutine(GameManager.GetInstance().SendGuildReOpenBossMsg(myguild.Id,2,OnGuildReOpenAttackAfter));
	}

	/// <summary>
	/// Shows the enabled defense widgets. Unlike OpenGuildBossAfter, it leaves the level labels and
	/// the liveness text as they were.
	/// </summary>
	private void OnGuildReOpenDefenseAfter()
	{
		NGUITools.SetActive (goEnable,true);
		NGUITools.SetActive (goUnable, false);
		NGUITools.SetActive (goActiveLabel, false);
		NGUITools.SetActive (goDPriceBack, false);
	}
	

	
	/// <summary>
	/// Attack counterpart of OnGuildReOpenDefenseAfter, toggling the goA widgets.
	/// </summary>
	private void OnGuildReOpenAttackAfter()
	{
		NGUITools.SetActive (goAEnable,true);
		NGUITools.SetActive (goAUnable, false);
		NGUITools.SetActive (goAActiveLabel, false);
		NGUITools.SetActive (goAPriceBack, false);
	}

}
