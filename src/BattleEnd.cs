/*
 * Runs the post-battle screen. Awake builds a state machine whose tree depends on whether the last
 * battle was won, Start sends it a matching win or fail event, and Update sends it one update
 * event per frame. Button callbacks turn player input into further events. SendResult packs
 * rewards, quest progress, answered words and a per-day word memory tally into one message and
 * posts it. SendResultAfter applies the server's reply to the local player, saves it, and fires
 * the net-result event so the machine can move on; adding a friend follows the same
 * request-then-callback pattern.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Model;
using StateMachineDef;
using NetSystem;

public class BattleEnd : BaseGUI
{
	
	private const float MAX_TIME_PER_FRAME = 0.01f;

	enum ScreenState
	{
		ExpReward,  //0 泛白结果出现
		LevelUp,    //1 升级信息出现
		CardReward, //2 获得角色

		AddFriend,
		NewHero
	} ;

	public Camera cameraUI;
	public UILabel newHeroName;
	public UILabel questLabel;
	public UISprite currentLearn;
	public LoadingPopup loadingPopup;
	public GameObject wordScreen;
	public GameObject newHeroContainer;
	public GameObject newHeroScreen;
	public GameObject friendSceen;
	public CardModelTemplate friendCardTemplate;
	public GameObject AddFriendYesBtn;
	public GameObject AddFriendNoBtn;
	public GameObject friendContainer;
	public GameObject continueButton;
	public GameObject warFlag;
    public GameObject addFriendButton;
    public GameObject cancelButton;
	public GameObject[] characterModels;
	private bool isTo = false;
	public GameObject tutorialreward;
	public GameObject[] partical;
	bool ispartical = false;
	public UILabel pointContinue;
	public BattleEndWordScheduleUI wordSchdeduleScript;
	public BattleEndResultUI resultScript;
	public GameObject shareButtonArea;
	public UILabel debugLabel;

	/// <summary>
	/// Built in Awake and exposed through battleEndFsm. It also carries the bFightAgain flag and a
	/// back-reference to this component.
	/// </summary>
	private BattleEndStateMachine mBattleEndFsm;
	private ScreenState Step;
	private PlayerLevel nextLevel;
	private float time;
	/// <summary>
	/// Copied from gameManager.friend by ShowFriend; OnAddFriend sends a request only when this is
	/// non-null.
	/// </summary>
	private Friend friend;


	public StateChart.IStateMachine<BattleEndStateMachine> battleEndFsm
	{
		get
		{
			return mBattleEndFsm;
		}
	}
	
	
	/// <summary>
	/// Each state is created with its parent as the constructor argument. A win nests the exp/gold,
	/// hero and level-up states under a result state, while a loss has no result stage and goes
	/// from word show straight to the saving, friend and return states.
	/// </summary>
	private void Awake()
	{
		
		mBattleEndFsm = new BattleEndStateMachine();
		
		BattleEndMainState mainState = new BattleEndMainState(null);
		BattleEndIdleState idleState = new BattleEndIdleState(mainState);
		
		if (GameManager.GetInstance().IsLastBattleWin)
		{
			BattleEndWinState winState = new BattleEndWinState(mainState);
			BattleEndWordShowState wordShowState = new BattleEndWordShowState(winState);
			BattleEndResultState resultState = new BattleEndResultState(winState);
			BattleEndExpGoldState expGoldState = new BattleEndExpGoldState(resultState);
			BattleEndGetHeroState getHeroState = new BattleEndGetHeroState(resultState);
			BattleEndLevelupState levelupState = new BattleEndLevelupState(resultState);
			
			// The result stage always opens with exp/gold, before hero or level-up.
			resultState.InitState = expGoldState;
			BattleEndBeforeSavingState beforeSaveState = new BattleEndBeforeSavingState(winState);
			BattleEndSaveState saveState = new BattleEndSaveState(winState);
			BattleEndAddFriendState addFriendState = new BattleEndAddFriendState(winState);
			BattleEndReturnState returnState = new BattleEndReturnState(winState);
			
			// Both branches set word show as the first child, so every outcome starts with the
			// word screen.
			winState.InitState = wordShowState;
		}
		else
		{
			BattleEndFailState failState = new BattleEndFailState(mainState);
			BattleEndWordShowState wordShowState = new BattleEndWordShowState(failState);
			BattleEndBeforeSavingState beforeSaveState = new BattleEndBeforeSavingState(failState);
			BattleEndSaveState saveState = new BattleEndSaveState(failState);
			BattleEndAddFriendState addFriendState = new BattleEndAddFriendState(failState);
			BattleEndReturnState returnState = new BattleEndReturnState(failState);
			
			failState.InitState = wordShowState;
			
		}
		
		// Assigned before Init, so the reference is already in place when the machine enters its
		// first state.
		mBattleEndFsm.battleEndScript = this;
		battleEndFsm.Init(idleState);
	}
	
	/// <summary>
	/// Awake has already built either the win tree or the fail tree, so the event sent here must
	/// match the tree that was built.
	/// </summary>
	private void Start()
	{
		Utils.SetUseMouse(cameraUI);
		
	    if(GameManager.GetInstance().IsLastBattleWin)
		{
	        this.battleEndFsm.ProcessEvent(new BattleEndWinEvent());
		}
		else
		{
	        this.battleEndFsm.ProcessEvent(new BattleEndFailEvent());
		}		
	}

    /// <summary>
    /// Each frame runs CheckTimeout first, then passes the frame's deltaTime into the machine, so
    /// states that count time advance only through this event.
    /// </summary>
    private void Update()
    {
       CheckTimeout();
        battleEndFsm.ProcessEvent(new UpdateEvent( Time.deltaTime));
    }

	
	public void OnNextTutorial()
	{
	}
	

	public void OnContinue()
	{
		this.battleEndFsm.ProcessEvent(new BattleEndNextStageEvent());
	}
	
	/// <summary>
	/// Fighting again requires stamina of at least twice the quest cost and a free character slot.
	/// For example, a quest costing 6 needs 12 stamina, and a player with 50 of 50 characters is
	/// refused.
	/// </summary>
	public void OnFightAgainButtonClicked()
	{
		if (gameManager.CurrentPlayer.CurrentStamina < 2 * gameManager.CurrentQuest.Stamina)
		{
			GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("staminaT"), null, null, GameLoadingPopup.ButtonStyle.OK);
			return;
		}
		
		if (gameManager.CurrentPlayer.MaxCharacterCount <= gameManager.CurrentPlayer.MyCharacter.Count)
		{
			GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("BAG_FULL"), null, null, GameLoadingPopup.ButtonStyle.OK);
			return;
		}
		
		// The flag is set before the event is sent, so states handling BattleEndFightAgainEvent
		// can already read it.
		this.mBattleEndFsm.bFightAgain = true;
        this.battleEndFsm.ProcessEvent(new BattleEndFightAgainEvent());
    }
	
	/// <summary>
	/// Sends the request first and then hides the friend screen whether or not a friend was set.
	/// </summary>
	private void TutorialOnAddFriend()
	{
		Debug.Log("TutorialOnAddFriend");
		this.OnAddFriend();
		friendSceen.SetActive(false);
	}
	
    private void OnAddFriend()
    {
        Debug.Log("OnAddFriend");

        // While the tutorial is at or before Replace_Skill, the yes and no buttons are hidden as
        // soon as one is pressed.
        if ((int)gameManager.CurrentPlayer.TutorialStep <= (int)TutorialStep.Replace_Skill)
        {
            AddFriendYesBtn.SetActive(false);
            AddFriendNoBtn.SetActive(false);
        }
        
	    if (friend != null)
	    {
	        AddFriend();
	    }
    }

    /// <summary>
    /// Refuses only when the accepted-friend count exactly equals MaxFriendCount. Otherwise it
    /// marks gameManager.friend as Accepted and sends this.friend, which ShowFriend took from
    /// gameManager.friend.
    /// </summary>
    public void AddFriend()
    {
			var friends = FriendSystem.Instance.SelectAcceptFriend();
			if (friends.Count == GameManager.GetInstance().CurrentPlayer.MaxFriendCount)
			{
				GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("FRIEND_NUM_LIMIT"), null, null, GameLoadingPopup.ButtonStyle.OK);
				return;
			}

        GameLoadingPopupManager.Instance.ShowLoadingPopup();
        NetSystem.Message message = new NetSystem.Message();
        GameManager.GetInstance().friend.RequestState = StateType.Accepted;

        Debug.Log("before " + GameManager.GetInstance().friend.FriendName + "  " + GameManager.GetInstance().friend.RequestState.ToString());
        message.SetData(this.friend);
        StartCoroutine(gameManager.SaveFriendNew(message, AddFriendAfter));
    }

    /// <summary>
    /// On success it closes the loading popup and advances the machine. On failure the tip's
    /// callback is AddFriend, so confirming it sends the same request again.
    /// </summary>
    public void AddFriendAfter(NetSystem.Message netmsg)
    {
        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
            GameLoadingPopupManager.Instance.HideLoadingPopup();

            Friend netFriend = netmsg.GetData<Friend>();
            Debug.Log("after " + netFriend.FriendName + "  " + netFriend.RequestState.ToString());

            this.battleEndFsm.ProcessEvent(new BattleEndNextStageEvent());
        }
        else
        {
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), AddFriend, null, GameLoadingPopup.ButtonStyle.OK);
        }
    }


    // 拷贝掉落品 
    List<Character> CopyDropItemList(List<Character> dropitems)
    {
    	// Each drop is cloned into a new Character, so SendResult builds its reward cards from new
    	// objects rather than from gameManager.Items.
    	List<Character> copy = new List<Character>();

    	for (int i = 0; i < dropitems.Count; i++)
    	{
    		Character c = new Character();
    		c.Clone(dropitems[i]);
    		copy.Add(c);
    	}

    	return copy;
    }


    /// <summary>
    /// Does nothing while gameManager.Process still holds entries, so the caller must call again
    /// until the queue is empty before the main menu loads.
    /// </summary>
    private void GoToMain()
    {
        if (gameManager.Process.Count == 0)
        {
            this.loadingPopup.Hide();
            this.gameManager.SyncDataInMainMenu = false;
            this.StartCoroutine(this.LoadSceneAsync(Constants.MAINMENU_SCREEN, this.loadingPopup));
        }
    }
	
	/// <summary>
	/// The yes and no buttons are switched on before the null check. With no friend it returns
	/// here, so the friend screen stays hidden and the continue button keeps its state.
	/// </summary>
	public void ShowFriend()
	{
		Debug.Log("ShowFriend");
		AddFriendYesBtn.SetActive(true);
		AddFriendNoBtn.SetActive(true);
		
		int friendhero = gameManager.friendHeroId;
		
		friend = gameManager.friend;
		if (friend == null)
		{
			return;
		}
		
		this.friendSceen.SetActive(true);
		this.AddFriendYesBtn.SetActive(true);
		this.AddFriendNoBtn.SetActive(true);
		this.continueButton.SetActive(false);
		this.warFlag.SetActive(false);
		this.questLabel.gameObject.SetActive(false);
        
        Utils.AddCollider(-3f, ref addFriendButton);
        Utils.AddCollider(-3f, ref cancelButton);
		
		gameManager = GameManager.GetInstance();
		Player player = gameManager.CurrentPlayer;
		BattleEndFriendUI ui = friendSceen.GetComponent<BattleEndFriendUI>();

		// The preview shows 20 points for an already accepted friend and 5 otherwise, the same
		// amounts SendResultAfter adds to FriendPoint.
		int rp = (friend.RequestState != StateType.Accepted) ? 5 : 20;
		int fp = player.FriendPoint;
		ui.SetFriendPoint(rp, fp);
		
		ui.SetFriend(friend);
		
		this.friendCardTemplate.SetCard(friend.FriendHero, true, true);
		this.friendCardTemplate.EnableModelShadow(false);
		this.friendCardTemplate.EnableBottomBase(false);
		this.friendCardTemplate.SetModelScale(240);
	}
	
    /// <summary>
    /// retryFunc points back to this method, so a retry from the loading popup rebuilds and resends
    /// the whole message.
    /// </summary>
    public void SendResult()
    {
        loadingPopup.ShowLoading();
        loadingPopup.retryFunc = SendResult;

        Player player = gameManager.CurrentPlayer;
        DateTime curTime = ServerTime.GetNewTime().Now;
		BattleResultNetMsg battleResult = new BattleResultNetMsg();
        battleResult.IsWin = gameManager.islastBattleWin;
        battleResult.PlayerId = gameManager.CurrentPlayer.PlayerId;

        

		// After a win the message carries exp, gold and full stamina cost. Each drop becomes a New
		// TeamCharacter stamped with the server time and eight zero evolution slots.
		if (gameManager.islastBattleWin)
		{
			battleResult.RewardExp = gameManager.Exp;
			battleResult.RewardGold = gameManager.Coin;
			battleResult.StamainaConsume = gameManager.CurrentQuest.Stamina;

			List<Character> copyItems = CopyDropItemList(gameManager.Items);

			for (int i = 0; i < copyItems.Count; i++)
			{
				TeamCharacter teamCharacter = new TeamCharacter(copyItems[i]);
				teamCharacter.PlayerId = gameManager.CurrentPlayer.PlayerId;
				teamCharacter.ObtainDate = ServerTime.GetNewTime().Now;
				teamCharacter.Status = TeamStatus.New;
				teamCharacter.EvolutionItem = new int[] {0, 0, 0, 0, 0, 0, 0,0};

                battleResult.RewardCardList.Add(teamCharacter);
			}
            // Takes the cumulative bonus at the current level and the bonus at the level that
            // current exp plus reward exp reaches, and sends their Distance. For example, level 5
            // reaching level 7 sends the Distance from the level-5 bonus to the level-7 bonus.
            PlayerLevel nextLevel = gameManager.PlayerLevelContainer.GetTotalBonus(player.Level);
            int level = gameManager.PlayerLevelContainer.GetLevelByTotalExp(player.Exp + gameManager.Exp);

            PlayerLevel nextLevel2 = gameManager.PlayerLevelContainer.GetTotalBonus(level);
            battleResult.LevelInfo = nextLevel2.Distance(nextLevel);

            // The current quest is marked Unlocked before its progress record is fetched or
            // created, so that record reflects the new status.
            gameManager.CurrentQuest.Status = GameStatus.Unlocked;

            QuestProgress curQuest = gameManager.GetOrCreateQuestProgress(gameManager.CurrentQuest);
            battleResult.CurentQuest = curQuest;
            
            Quest nextQuest = gameManager.NextQuestProgress(gameManager.CurrentQuest);
            if (nextQuest != null)
            {
                battleResult.NextQuest = gameManager.GetOrCreateQuestProgress(nextQuest);
            }

            GameApplication.Instance.LogObject(GameManager.GetInstance().CurrentQuest);
            GameApplication.Instance.LogObject(nextQuest);

            battleResult.Liveness = WordAnalyst.Instance.SingleFightRightCount;
		}
		else 
		{
			// A loss sends no quest progress and costs a quarter of the stamina, rounded down by
			// integer division: 10 becomes 2 and 3 becomes 0.
			battleResult.CurentQuest = null;
			battleResult.NextQuest = null;
			battleResult.StamainaConsume = gameManager.CurrentQuest.Stamina / 4;
		}

		battleResult.TimeStamp = gameManager.CurrentPlayer.LastRecoverTime;
		
		// A player with id 0 also sends the whole player object. SendResultAfter then replaces
		// CurrentPlayer with what comes back and takes the returned PlayerId.
		if (gameManager.CurrentPlayer.PlayerId == 0)//如果是新手
		{
			battleResult.PlayerStuff = gameManager.CurrentPlayer;
		}

        // The friend is included only if HaveMeetToday is false for the current server time.
        if (gameManager.friend != null && !gameManager.friend.HaveMeetToday(curTime))
		{
			battleResult.FriendBattle = gameManager.friend;
		}
		
		// 更新战斗场记录
		battleResult.BookProgress_= BookShelf.Instance.ActiveBookProcess.Clone();
		battleResult.BookProgress_.WordRecord.Clear();
		battleResult.BookProgress_.WordRecord.AddRange(WordScheduler.GetInstance().GetAnsweredWords());
		battleResult.BookProgress_.TotalWord = BookShelf.Instance.GetBookWordCount(-1);
		
		//统计表
		WordMemoryTable wmtInfo = new WordMemoryTable();
		// When gameManager already holds a table, that same object is changed in place instead of
		// the new one.
		if (gameManager.wmtInfo != null)
			wmtInfo = gameManager.wmtInfo;
		
		// For each answered word, days is the whole-day gap from its LastUpdate date to today.
		// Words updated today give zero or less and are skipped.
		for (int m = 0; m < battleResult.BookProgress_.WordRecord.Count; m++) 
		{
			DateTime dt = Utils.GetTime(DateTime.Now);
			int days = (dt.Date - battleResult.BookProgress_.WordRecord[m].LastUpdate.Date).Days;
			
			if (days > 0) 
			{ 
				int newRightLen = 0;
				// Excellent, Good and Average count as correct and give 1; any other response
				// gives 0.
				if ( battleResult.BookProgress_.WordRecord[m].ResHistory == ResponseHistory.Excellent || 
				    battleResult.BookProgress_.WordRecord[m].ResHistory == ResponseHistory.Good  || 
				    battleResult.BookProgress_.WordRecord[m].ResHistory == ResponseHistory.Average )
				{
					newRightLen = 1;
				}
				else 
				{
					newRightLen = 0;
				}
				
				// The first word processed while AllRecord is empty seeds it with one "1" per day.
				// It also appends "1" or "0" per day onto RightRecord, so with days = 3 and a
				// correct answer both gain "1-1-1". Later words see a non-empty AllRecord and take
				// the branch below.
				if (string.IsNullOrEmpty(wmtInfo.AllRecord))
				{
					for (int n = 0; n < days; n++)
					{
						wmtInfo.AllRecord += "1-";
					}
					wmtInfo.AllRecord = wmtInfo.AllRecord.TrimEnd(new char[]{'-'});
					
					if ( battleResult.BookProgress_.WordRecord[m].ResHistory == ResponseHistory.Excellent || 
					    battleResult.BookProgress_.WordRecord[m].ResHistory == ResponseHistory.Good  || 
					    battleResult.BookProgress_.WordRecord[m].ResHistory == ResponseHistory.Average )
					{
						for (int n = 0; n < days; n++)
						{
							wmtInfo.RightRecord += "1-";
						}
						wmtInfo.RightRecord = wmtInfo.RightRecord.TrimEnd(new char[]{'-'});
					}
					else 
					{
						for (int n = 0; n < days; n++)
						{
							wmtInfo.RightRecord += "0-";
						}
						wmtInfo.RightRecord = wmtInfo.RightRecord.TrimEnd(new char[]{'-'});
					}
				}
				else
				{
					//rightrecord
					List<int> preInt = new List<int>();
					
					// Parses the dash-separated counts; any piece that fails to parse becomes 0.
					List<string> preString = wmtInfo.RightRecord.Split(new char[]{'-'}).ToList();
					if (preString != null && preString.Count > 0)
					{
						for (int n = 0; n < preString.Count; n++)
						{
							int x = 0;
							int.TryParse(preString[n], out x);
							preInt.Add(x);
						}
					}
					// Adds newRightLen to the first days slots and appends new slots when days
					// exceeds the list length. For example, "2-1" with days = 3 and a correct
					// answer becomes 3-2-1. So slot n counts correct words whose gap is greater
					// than n.
					if (preInt != null && preInt.Count > 0)
					{
						if (days < preInt.Count)
						{
							for (int n = 0; n < days; n++)
							{
								preInt[n] = preInt[n] + newRightLen;
							}
						}
						else if (days > preInt.Count)
						{
							int diff = days - preInt.Count;
							for (int n = 0; n < days; n++)
							{
								if (n < preInt.Count){
									preInt[n] = preInt[n] + newRightLen;
								}
								else 
								{
									preInt.Add(newRightLen);
								}
							}
						}
						else if (days == preInt.Count)
						{
							for (int n = 0; n < days; n++)
							{
								preInt[n] = preInt[n] + newRightLen;
							}
						}
						
						// Rebuilds the string from the counts, then trims the trailing dash.
						wmtInfo.RightRecord = string.Empty;
						for (int n = 0; n < preInt.Count; n++)
						{
							wmtInfo.RightRecord += preInt[n] + "-";
						}
						wmtInfo.RightRecord = wmtInfo.RightRecord.TrimEnd(new char[]{'-'});
					}
					
					//allrecord
					List<int> preInt2 = new List<int>();
					
					// Same slot update as RightRecord, but each word adds 1 regardless of
					// correctness, so AllRecord slot n counts every word with a gap greater than
					// n.
					List<string> preString2 = wmtInfo.AllRecord.Split(new char[]{'-'}).ToList();
					if (preString2 != null && preString2.Count > 0)
					{
						for (int n = 0; n < preString2.Count; n++)
						{
							int x = 0;
							int.TryParse(preString2[n], out x);
							preInt2.Add(x);
						}
					}
					if (preInt2 != null && preInt2.Count > 0)
					{
						if (days < preInt2.Count)
						{
							int diff = preInt2.Count - days;
							for (int n = 0; n < days; n++)
							{
								preInt2[n] = preInt2[n] + 1;
							}
						}
						else if (days> preInt2.Count)
						{
							int diff = days - preInt2.Count;
							for (int n = 0; n < days; n++)
							{
								if (n < preInt2.Count){
									preInt2[n] = preInt2[n] + 1;
								}
								else 
								{
									preInt2.Add(1);
								}
							}
						}
						else if (days == preInt2.Count)
						{
							for (int n = 0; n < days; n++)
							{
								preInt2[n] = preInt2[n] + 1;
							}
						}
						
						wmtInfo.AllRecord = string.Empty;
						for (int n = 0; n < preInt2.Count; n++)
						{
							wmtInfo.AllRecord += preInt2[n] + "-";
						}
						wmtInfo.AllRecord = wmtInfo.AllRecord.TrimEnd(new char[]{'-'});
					}
				}
			}
		}

        wmtInfo.PlayerId = gameManager.CurrentPlayer.PlayerId;

        battleResult.WordMemory = wmtInfo;


        // Expedition battles attach the battle record. Scene 1902 is sent as 1900, and scenes 1900
        // and 1901 also carry the guild's current defense and attack boss levels.
        if (BattleSystem.Instance.CurrentSceneType == Category.ExpeditionScene)
        {
            battleResult.BattleRecord = BattleSystem.Instance.BattleRecord;
            if (battleResult.BattleRecord.SceneId == 1902)
                battleResult.BattleRecord.SceneId = 1900;

            if (battleResult.BattleRecord.SceneId == 1900 ||
                battleResult.BattleRecord.SceneId == 1901)
            {
                GuildModel guild = GuildSystem.Instance.GetMyGuild();
                battleResult.CurDefenseBossLevel = guild.CurDefenseBossLevel;
                battleResult.CurAttackBossLevel = guild.CurAttackBossLevel;
            }
        }
		
		NetSystem.Message message = new NetSystem.Message();
	    message.SetData(battleResult);

        // The reply is handled by SendResultAfter.
        StartCoroutine(gameManager.PostMessage_SendBattleResultMsg(message, SendResultAfter));
    }
	
	public void OnButtonOKClicked()
	{
		Application.Quit();
	}
	
	
	/// <summary>
	/// On success after a win, the first loop runs FixNewTeamCard on every reward card. Only after
	/// that does a second loop add the cards to the player and set their found flags.
	/// </summary>
	public void SendResultAfter(NetSystem.Message netmsg)
	{
	    if (netmsg.State == NetSystem.Message.EState.NetOK)
		{
			Player player = gameManager.CurrentPlayer;
            BattleResultNetMsg msg = netmsg.GetData<BattleResultNetMsg>();
			
			if (gameManager.islastBattleWin)
			{
			    Debug.Log("**************     SendResultAfter");
            
			    for (int i = 0; i < msg.RewardCardList.Count; i++)
				{
					TeamCharacter c = msg.RewardCardList[i];
                    gameManager.FixNewTeamCard(c);
				}

		        for (int i = 0; i < msg.RewardCardList.Count; i++)
				{
					TeamCharacter c = msg.RewardCardList[i];
			        player.MyCharacter.Add(c);
			        player.SetHeroFoundFlag(c.CharacterId);
				}
				
				// Applies the server's level-up bonus first, then adds gold and exp, then clears
				// the pending rewards in gameManager.
				gameManager.LevelupByBonus(msg.LevelInfo);
				
				player.Coin += msg.RewardGold;
				player.Exp += msg.RewardExp;
                gameManager.ResetReward();

				// Stamina is deducted only when LevelInfo.Level is 0, and it never drops below
				// zero: 3 stamina minus a cost of 5 gives 0.
				if (msg.LevelInfo.Level == 0)
				{
					player.CurrentStamina = Math.Max(player.CurrentStamina - msg.StamainaConsume, 0);
				}
				
				Debug.Log("quest state:"+ msg.CurentQuest.SceneId+" "+ msg.CurentQuest.QuestId +" "+ msg.CurentQuest.Status.ToString());

				// Updates the current quest, adds the returned progress, unlocks the next quest
				// and adds its progress, in that order.
				gameManager.UpdateQuestProgress(gameManager.CurrentQuest);
				gameManager.AddQuestProgress(msg.CurentQuest);
                gameManager.UnlockNextQuest(msg.CurentQuest);
                gameManager.AddQuestProgress(msg.NextQuest);

                GameApplication.Instance.LogObject(GameManager.GetInstance().CurrentQuest);
                GameApplication.Instance.LogObject(msg.NextQuest);
		
				Dictionary<string, string> questDic = new Dictionary<string, string>();
				questDic.Add("SceneId", gameManager.CurrentQuest.SceneId.ToString());
				questDic.Add("QuestId", gameManager.CurrentQuest.ToString());
				UserDataLogger.LogEvent("E_QUEST_COMPLETE", questDic);
				
				
				if (msg.PlayerStuff != null)
				{
                    gameManager.CurrentPlayer = msg.PlayerStuff;
				}
					
				// An accepted friend gives 20 points and anyone else 5, and the friend is then
				// added to FriendSystem.
				if (msg.FriendBattle != null)
				{
					if ( msg.FriendBattle.IsAcceptFriend())
					{
						player.FriendPoint += 20;
					}
					else 
					{
						player.FriendPoint += 5;
					}
					
					FriendSystem.Instance.AddFriend(msg.FriendBattle);
				}
			}
			else //FAIL
			{
				// A loss only deducts the quarter-cost stamina, clamped at zero.
				player.CurrentStamina = Math.Max(player.CurrentStamina - msg.StamainaConsume, 0);
			}
			
			this.loadingPopup.Hide();
			
			// The id returned by the server is copied onto the player before the local save, so a
			// first-time player with id 0 is saved under the new id.
			player.PlayerId = msg.PlayerId;
			this.gameManager.SaveLocalPlayer(player);

			// Clear events are logged only for quests in scene 1 or below.
			if (gameManager.CurrentQuest != null && gameManager.CurrentQuest.SceneId <= 1)
			{
				string logData = string.Format("E_LOG_LEVEL_CLEAR_{0}_{1}", gameManager.CurrentQuest.SceneId, gameManager.CurrentQuest.QuestId);
				UserDataLogger.LogEvent(logData);
			}
			
            GuildSystem.Instance.AddLiveness(msg.Liveness, player.PlayerId, ServerTime.GetNewTime().Now);
			
			if (BattleSystem.Instance.CurrentSceneType == Category.ExpeditionScene)
            {
                // The next expedition fight count is one more than the count in the battle record.
                gameManager.ExpeditionFightCount = BattleSystem.Instance.BattleRecord.FightCount + 1;
            }

            // Sent only after the player has been saved, so the next state sees the updated data.
            this.battleEndFsm.ProcessEvent(new BattleEndNetResultEvent());

		}
        else if (netmsg.ErrorCode == VALNOLORErrorCode.DuplicatePlayerName)
        {
            this.loadingPopup.Hide();
            this.battleEndFsm.ProcessEvent(new BattleEndLoginFailEvent(netmsg.ErrorCode));
        }
    }
}
