/*
 * Drives the stage screen's shortcut buttons: most handlers find the parent MainMenu and open a
 * screen, while two have flows of their own. The stamina claim checks server time against two
 * daily windows and raises stamina by 40 locally. It records the window in Player.ReceivePS and
 * saves through GameManager; KeepClaim captures the earlier values, and BuyNormalItemAfter
 * restores them if the save fails. The expedition button checks level and hours, prepares the
 * battle team and asks the server for the boss scene. It then either enters battle or shows the
 * rank list. HeroTeamUI also calls SetLeadership and PlayUnionEffect here.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Collections;

public class ShowStageShortcutUI : MonoBehaviour
{
    public UILabel leaderShipLabel;
    public UIButton expeditionButton;
    public CardUnionBattleAnimation unionBattleAnimation;

    /// <summary>
    /// Indexed by the integer value of EShortcutButton.
    /// </summary>
    public GameObject[] ShortcutButtons = new GameObject[6];

    /// <summary>
    /// Undo action from the latest KeepClaim; only BuyNormalItemAfter runs it.
    /// </summary>
    private Action restoreClaim;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Deactivating the object stops PlayUnionEffect part-way, so the animation is hidden here so
    /// it does not stay on screen.
    /// </summary>
    void OnDisable()
    {
        unionBattleAnimation.gameObject.SetActive(false);
    }

    public GameObject GetShortcutButton(EShortcutButton buttonIndex)
    {
        return ShortcutButtons[(int)buttonIndex];
    }
    
    /// <summary>
    /// Shows current over maximum, for example 47 and 60 give "47 / 60".
    /// </summary>
    public void SetLeadership(int curent, int maxlimit)
    {
        string leadership = string.Format("{0} / {1}", curent, maxlimit);
        this.leaderShipLabel.text = leadership;
    }
    
    public void OnProgressButtonClicked()
    {
        Debug.Log("OnProgressButtonClicked");
        // Like the other shortcut handlers, returns quietly when no MainMenu ancestor exists.
        MainMenu mainmenu = NGUITools.FindInParents<MainMenu>(gameObject);
        if (mainmenu == null)
            return;
        
        mainmenu.OnWord();          //show word list        
    }
    
    public void OnRewardButtonClicked()
    {
        Debug.Log("OnRewardButtonClicked");
        MainMenu mainmenu = NGUITools.FindInParents<MainMenu>(gameObject);
        if (mainmenu == null)
            return;

        mainmenu.OnReward();          //取得体力        
    }
    
    public void OnBattleButtonClicked()
    {
        Debug.Log("OnBattleButtonClicked");
        MainMenu mainmenu = NGUITools.FindInParents<MainMenu>(gameObject);
        if (mainmenu == null)
            return;
        mainmenu.OnGamesList();           //show games
    }
	
	/// <summary>
	/// Both windows include their end times. At server time 13:30 the noon claim runs, at 19:00 the
	/// evening claim runs, and at 15:00 only a tip appears. The time-only strings parse to today's
	/// date. Server time is parsed from its string form, so a value that cannot be parsed becomes a
	/// fixed early date and falls into the tip branch.
	/// </summary>
	public void OnPhysicalButtonClicked()
	{
		DateTime startTime;
		DateTime.TryParse("12:00:00",out startTime);
		DateTime endTime;
		DateTime.TryParse("14:00:00",out endTime);
		DateTime startTime2;
		DateTime.TryParse("18:00:00",out startTime2);
		DateTime endTime2;
		DateTime.TryParse("20:00:00",out endTime2);
		DateTime Now = ConvertToDateTime(ServerTime.GetNewTime().Now);
		if(Now >= startTime && Now <= endTime){
			Debug.Log ("aahahhaha");
			Player player = GameManager.GetInstance().CurrentPlayer;
			LoadPlayerAfter();

		}
		else if(Now >= startTime2 && Now <= endTime2){
			Debug.Log ("aahahhaha");
			Player player = GameManager.GetInstance().CurrentPlayer;
			LoadPlayerAfter1();
		}
		else{
			GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("RECEIVE_PHYSICAL_STRENGH"), null, null, GameLoadingPopup.ButtonStyle.OK);
		}
	}

	// Remembers the stamina and meal-time flags before a claim changes them, so a failed save can put them back.
	private void KeepClaim(Player curPlayer)
	{
		var oldStamina = curPlayer.CurrentStamina;
		var oldReceivePS = curPlayer.ReceivePS;
		restoreClaim = () => { curPlayer.CurrentStamina = oldStamina; curPlayer.ReceivePS = oldReceivePS; };
	}

	/// <summary>
	/// Evening claim. ReceivePS holds two dash-separated flags, noon first and evening second; this
	/// reads the second and writes "0-1". Stamina is raised locally before saving: 50 of 100
	/// becomes 90, 80 of 100 is capped at 100, and a full bar stops with a tip.
	/// </summary>
	public void LoadPlayerAfter1()
	{
		Player curPlayer = GameManager.GetInstance().CurrentPlayer;
		// Captured before any field changes, so a failed save restores the values from before the
		// claim.
		KeepClaim(curPlayer);
		if(string.IsNullOrEmpty(curPlayer.ReceivePS)){
			if(curPlayer.CurrentStamina >= curPlayer.Stamina){
				//体力已满
				GameLoadingPopupManager.Instance.ShowTip("你的体力已满，请稍微再来领取", null, null, GameLoadingPopup.ButtonStyle.OK);
				return;
			}
			Guid guid = Guid.NewGuid();
			string orderSn = guid.ToString();
			curPlayer.ReceivePS = "0-1";
			if((curPlayer.CurrentStamina + 40) <= curPlayer.Stamina){
				curPlayer.CurrentStamina += 40;
			}
			else{
				curPlayer.CurrentStamina = curPlayer.Stamina;
			}
			// A fresh GUID is passed as the save's orderSn, and the result arrives in
			// BuyNormalItemAfter.
			StartCoroutine(GameManager.GetInstance().GuidSavePlayerNew(curPlayer,false,orderSn,BuyNormalItemAfter));
		}
		else{
			if(curPlayer.CurrentStamina >= curPlayer.Stamina){
				//体力已满
				GameLoadingPopupManager.Instance.ShowTip("你的体力已满，请稍微再来领取", null, null, GameLoadingPopup.ButtonStyle.OK);
				return;
			}
			int havePS = 0;
			// A field that is not a number parses to 0 and counts as not yet claimed.
			int.TryParse(curPlayer.ReceivePS.Split('-')[1], out havePS);
			if(havePS == 0){
				Guid guid = Guid.NewGuid();
				string orderSn = guid.ToString();
				curPlayer.ReceivePS = "0-1";
				if((curPlayer.CurrentStamina + 40) <= curPlayer.Stamina){
					curPlayer.CurrentStamina += 40;
				}
				else{
					curPlayer.CurrentStamina = curPlayer.Stamina;
				}
				StartCoroutine(GameManager.GetInstance().GuidSavePlayerNew(curPlayer,false,orderSn,BuyNormalItemAfter));
			}
			else{
				GameLoadingPopupManager.Instance.ShowTip("你已经领取过体力!", null, null, GameLoadingPopup.ButtonStyle.OK);
				return;
			}
		}
	}

	/// <summary>
	/// Noon claim, with the same steps as LoadPlayerAfter1 except that it reads the first flag and
	/// writes "1-0".
	/// </summary>
	public void LoadPlayerAfter()
	{
		Player curPlayer = GameManager.GetInstance().CurrentPlayer;
		KeepClaim(curPlayer);
		if(string.IsNullOrEmpty(curPlayer.ReceivePS))
		{
			if(curPlayer.CurrentStamina >= curPlayer.Stamina){
				//体力已满
				GameLoadingPopupManager.Instance.ShowTip("你的体力已满，请稍微再来领取", null, null, GameLoadingPopup.ButtonStyle.OK);
				return;
			}
			Guid guid = Guid.NewGuid();
			string orderSn = guid.ToString();
			curPlayer.ReceivePS = "1-0";
			if((curPlayer.CurrentStamina + 40) <= curPlayer.Stamina){
				curPlayer.CurrentStamina += 40;
			}
			else{
				curPlayer.CurrentStamina = curPlayer.Stamina;
			}
			StartCoroutine(GameManager.GetInstance().GuidSavePlayerNew(curPlayer,false,orderSn,BuyNormalItemAfter));
		}
		else{
			if(curPlayer.CurrentStamina >= curPlayer.Stamina){
				//体力已满
				GameLoadingPopupManager.Instance.ShowTip("你的体力已满，请稍微再来领取", null, null, GameLoadingPopup.ButtonStyle.OK);
				return;
			}
			int havePS = 0;
			// Reads the noon flag; any value other than 0 means it was already claimed.
			int.TryParse(curPlayer.ReceivePS.Split('-')[0], out havePS);
			if(havePS == 0){
				if(curPlayer.CurrentStamina > curPlayer.Stamina) {                        
                    GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("SHOP_STAMINA_ENOUGH"),null,null,GameLoadingPopup.ButtonStyle.OK);
					return;
				}
				Guid guid = Guid.NewGuid();
				string orderSn = guid.ToString();
				curPlayer.ReceivePS = "1-0";
				if((curPlayer.CurrentStamina + 40) <= curPlayer.Stamina){
					curPlayer.CurrentStamina += 40;
				}
				else{
					curPlayer.CurrentStamina = curPlayer.Stamina;
				}
				StartCoroutine(GameManager.GetInstance().GuidSavePlayerNew(curPlayer,false,orderSn,BuyNormalItemAfter));
			}
			else{
				GameLoadingPopupManager.Instance.ShowTip("你已经领取过体力!", null, null, GameLoadingPopup.ButtonStyle.OK);
				return;
			}
		}
	}

	/// <summary>
	/// On failure, the stamina and flags go back to the values kept by KeepClaim and a network
	/// error tip appears. On success, a tip confirms the 40 points.
	/// </summary>
	public void BuyNormalItemAfter(NetSystem.Message netmsg)
	{
		if(netmsg.State != NetSystem.Message.EState.NetOK){
			if(restoreClaim != null)
				restoreClaim();
			GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), null, null, GameLoadingPopup.ButtonStyle.OK);
			return;
		}
		GameLoadingPopupManager.Instance.ShowTip("你已经成功领取40点体力!", null, null, GameLoadingPopup.ButtonStyle.OK);
	}
	
	public static bool IsNull(object obj)
	{
		if(obj == null)
			return true;
		return false;
	}
	
	/// <summary>
	/// Parses the object's string form. Null or unparseable input gives a fixed fallback date,
	/// which falls before every claim window.
	/// </summary>
	public static DateTime ConvertToDateTime(object obj)
	{
		if(IsNull(obj)) return new DateTime(1900, 01, 01);
		DateTime dt;
		
		if(DateTime.TryParse(obj.ToString(), out dt))
			return dt;
		return new DateTime(1900, 01, 01);
	}


    public void OnHeroButtonClicked()
    {
        Debug.Log("OnHeroButtonClicked");
        PocketUI.Instance.ShowBagDisplay();
    }
    
    public void OnUpgrateButtonClicked()
    {
        Debug.Log("OnUpgrateButtonClicked");

        MainMenu mainmenu = NGUITools.FindInParents<MainMenu>(gameObject);
        if (mainmenu == null)
            return;

        mainmenu.OnLevelUp();
    }
    
    public void OnVocabularyButtonClicked()
    {
        Debug.Log("OnVocabularyButtonClicked");

        MainMenu mainmenu = NGUITools.FindInParents<MainMenu>(gameObject);
        if (mainmenu == null)
            return;

        mainmenu.OnLibraryButtonCLicked();
    }
    
    public void OnInviteButtonClicked()
    {
        Debug.Log("OnInviteButtonClicked");

        MainMenu mainmenu = NGUITools.FindInParents<MainMenu>(gameObject);
        if (mainmenu == null)
            return;

        mainmenu.OnInviteButtonClicked();
    }

	/// <summary>
	/// Allows entry only from level 15 and during server hours 10:00 to 21:59, so hour 22 is
	/// rejected. The battle team is the current team ordered by TeamOrderCompareFunc, with no
	/// friend card.
	/// </summary>
	public void OnExpeditionButtonCLicked()
	{
		//check level
		if(GameManager.GetInstance().CurrentPlayer.Level < 15){
			GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("EXPEDITION_SCENE_LEVEL"), null, null, GameLoadingPopup.ButtonStyle.OK);
			return;
		}

		//check time
		var nowDate = ServerTime.GetNewTime().Now;
		if(nowDate.Hour < 10 || nowDate.Hour >= 22){
			GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("EXPEDITION_SCENE_CLOSED"), null, null, GameLoadingPopup.ButtonStyle.OK);
			return;
		}

		MainMenu.instance.SelectedSceneId = 1600;		//special scene
		MainMenu.instance.SelectedQuestId = 0;
		GameManager.GetInstance().friend = null;
		// Cleared before filling, so the list holds only the current team.
		GameManager.GetInstance().CardsOnBattle.Clear();
		GameManager.GetInstance().CardsOnBattle.AddRange(GameManager.GetInstance().CurrentPlayer.GetCardsInTeam(Player.TeamOrderCompareFunc));

		LoadSceneFromServer();
	}
	
	/// <summary>
	/// Shows the loading popup, marks the scene type, builds the learning list and requests the
	/// scene. The boss is requested under the same locate name that LoadSceneFromServerAfter looks
	/// up.
	/// </summary>
	void LoadSceneFromServer()
	{
		GameLoadingPopupManager.Instance.ShowLoadingPopup();
		BattleSystem.Instance.CurrentSceneType = Category.ExpeditionScene;

		WordScheduler.GetInstance().GenerateLearningList();
		
		//get monsters from server according to its level
		var msg = new NetSystem.Message();
		var data = new BattleSceneMsg();
		data.SceneId = MainMenu.instance.SelectedSceneId;
		data.QuestId = MainMenu.instance.SelectedQuestId;
		data.LocateName = "ExpeditionGlobalBoss";
		data.PlayerId = GameManager.GetInstance().CurrentPlayer.PlayerId;

		msg.SetData<BattleSceneMsg>(data);
		
		StartCoroutine(GameManager.GetInstance().LoadBattleSceneMsg(LoadSceneFromServerAfter, msg));
	}
	
	/// <summary>
	/// On success, the scene's monsters and battle record replace those in BattleSystem. A dead
	/// boss, or a fight count that has reached EXPEDITION_SCENE_FIGHTING_PERDAY, shows the matching
	/// tip, the ranking sprite and the rank list in screen 21 in place of the battle.
	/// </summary>
	void LoadSceneFromServerAfter(NetSystem.Message netmsg)
	{
		if(netmsg.State == NetSystem.Message.EState.NetOK)
		{
			Debug.Log("LoadSceneFromServerAfter ok");
			GameLoadingPopupManager.Instance.HideLoadingPopup();
			var rspmsg = netmsg.GetData<BattleSceneMsg>();
			var msgMonsters = rspmsg.Monsters;

			GameApplication.Instance.LogObject(rspmsg);

            // Reset before the new monsters and record are assigned, so nothing from the previous
            // scene remains.
            BattleSystem.Instance.ResetBattleScene();
			BattleSystem.Instance.MonsterBattleInfoes = msgMonsters;
			BattleSystem.Instance.BattleRecord = rspmsg.Record;
			
			var boss = BattleSystem.Instance.GetMonsterBattleInfoByLocateName("ExpeditionGlobalBoss");
			if(boss == null){
				GameLoadingPopupManager.Instance.ShowTip("not found the boss", null, null, GameLoadingPopup.ButtonStyle.OK);
				return;
			}

			if(boss.CurrentHp <= 0 || BattleSystem.Instance.BattleRecord.FightCount >= Constants.EXPEDITION_SCENE_FIGHTING_PERDAY){
				Debug.Log("show rank");
				string tipstr = null;
				if(boss.CurrentHp <= 0){
					tipstr = LocalizationX.instance.Get("EXPEDITION_BOSS_DEAD");
				}
				else if(BattleSystem.Instance.BattleRecord.FightCount >= Constants.EXPEDITION_SCENE_FIGHTING_PERDAY){
					tipstr = LocalizationX.instance.Get("EXPEDITION_FIGHT_PER_DAY");
				}

				GameLoadingPopupManager.Instance.ShowTip(tipstr, null, null, GameLoadingPopup.ButtonStyle.OK);
				SetExpeditionButtonBackground(true);

				var rankwin = MainMenu.instance.screen[21].GetComponent<ExpeditionRankWindow>();
				rankwin.SetExpeditionRankList(rspmsg.RankList);
				return;
			}

			MainMenu.instance.OnIsWar();
		}
		else{
			Debug.Log("LoadSceneFromServerAfter failed");
			// LoadSceneFromServer is passed to the tip so the request can be sent again.
			GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TOP"), LoadSceneFromServer, null, GameLoadingPopup.ButtonStyle.OKCANCEL);
		}
	}

	/// <summary>
	/// All four button states get one sprite, so the button looks the same in every state; false
	/// leaves the sprites unchanged.
	/// </summary>
	void SetExpeditionButtonBackground(bool over)
	{
		if(over){
			expeditionButton.normalSprite = "damagelist";
			expeditionButton.pressedSprite = "damagelist";
			expeditionButton.hoverSprite = "damagelist";
			expeditionButton.disabledSprite = "damagelist";
		}
	}

    /// <summary>
    /// Waits one second, shows the union names for two seconds, then hides the animation.
    /// </summary>
    public IEnumerator PlayUnionEffect(List<string> names)
    {
        yield return new WaitForSeconds(1.0f);
        unionBattleAnimation.gameObject.SetActive(true);
        unionBattleAnimation.SetLabels(names);
        yield return new WaitForSeconds(2.0f);
        unionBattleAnimation.gameObject.SetActive(false);
    }
}
