/*
 * Drives the main menu scene: it keeps one object per sub-screen in the screen array, shows
 * exactly one of them through ShowSelectScreen, and routes toolbar, list and popup clicks to those
 * screens. On start it either syncs quests, then teams, then friends from the server in a fixed
 * chain, or goes straight to the team screen, and tutorial steps are advanced by the handlers as
 * the player reaches them. Team edits, card sales, name changes and registration each build a
 * NetSystem.Message, post it through the game manager's coroutines and handle the reply in a
 * matching callback that hides the loading popup or offers a retry. The selected scene, quest,
 * team slot and bag card are held in fields between clicks, and the battle path reads them when it
 * loads the battle scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class MainMenu : BaseGUI {
	/// <summary>
	/// Share of the UI camera's pixel height used for the bottom toolbar in Awake.
	/// </summary>
	private const float BUTTONTOOLBAR_HEIGHT_PERC = 0.095f;

	/// <summary>
	/// Static accessor for the instance registered in Start; it stays null until that Start has
	/// run.
	/// </summary>
	public static MainMenu instance {
		get{
			return Instance;
		}
	}

	/// <summary>
	/// Indices into the screen array: ShowSelectScreen activates the object at one of these
	/// positions, so each value must match the order of the screen array. Indices 16 and 17 are
	/// used as literals by the registration methods.
	/// </summary>
	public const int SCREEN_TEAM = 0;
	public const int SCREEN_GAME = 1;
	public const int SCREEN_WORD = 2;
	public const int SCREEN_SHOP = 3;
	public const int SCREEN_FRIEND = 4;
	public const int SCREEN_OTHER = 5;
	public const int SCREEN_HERO = 6;
	public const int SCREEN_HERO_DETAIL = 7;
	public const int SCREEN_HERO_LEVEL = 8;
	public const int SCREEN_HERO_EVO = 9;
	public const int SCREEN_WORDLIST = 10;
	public const int SCREEN_HERO_CONFIRM = 11;
	public const int SCREEN_REWARD = 12;
	public const int SCREEN_SELECT_FRIEND = 13;
	public const int SCREEN_FRIEND_APPLY = 14;
	public const int SCREEN_WORDS = 15;
	public const int SCREEN_WORDLIBRARY = 18;
	public const int SCREEN_GUILDWINDOW = 19;
	public const int SCREEN_POCKETWINDOW = 20;//卡牌背包页最大卡牌数量
	public const int SCREEN_EXPEDITIONWINDOW = 21; // 远征界面。
	public const int SCREEN_NEWPLAYERGIFT = 22; // 新人有礼界面。
    public const int SCREEN_INVITEREWARD = 23;  // 邀请有奖界面
    public const int SCREEN_INVITEFRIEND = 24;  // 邀请好友领取奖励界面
	
	
	/// <summary>
	/// Child indices for a card item's sprites and labels.
	/// </summary>
	private const int SPRITE_BACK = 0;
    private const int SPRITE_ICON = 1;
    private const int SPRITE_FRAME = 2;
    private const int SPRITE_MASK = 3;

    private const int LABEL_LEVEL = 0;
	private const int LABEL_NUM = 1;
	private const int LABEL_RANK = 2;
	private const int LABEL_PLUS = 3;

	/// <summary>
	/// Action codes for level-up and evolution.
	/// </summary>
	private const int ACTION_LEVELUP = 1;
	private const int ACTION_EVO = 2;
	
	
	/// <summary>
	/// Which main-menu flow the UI is in, stored in CurentUIMenuState.
	/// </summary>
	public enum UIMenuState {
		None = 0,
		OnLevelUpMain = 1,
		OnHeroMain = 2
	}
	
	/// <summary>
	/// Bag mode the card list was opened in; DisplyHeroAttribute uses it to choose where the detail
	/// screen's close button returns to and which confirm buttons appear.
	/// </summary>
	public enum HeroListMode : int {
		Display = 0,
		BuildTeam,
		Sell,
		LevelupMaterial,
		LevelupTarget,
		EvolutionTarget,
		SelectFriend,
		CardShop,
		BattleFriend,
		LoveMeFriend,
		Undefined // this don't care
	};

	/// <summary>
	/// Aliases for the level-up and evolution screen indices.
	/// </summary>
	public enum MainScreen {
		led = SCREEN_HERO_LEVEL,
		evo = SCREEN_HERO_EVO
	}


	/// <summary>
	/// Backing field for instance, assigned once in Start.
	/// </summary>
	private static MainMenu Instance;
	
    public GameObject[] btnToolbar;
    /// <summary>
    /// Sub-screens indexed by the SCREEN_ constants; ShowSelectScreen keeps at most one of them
    /// active, except for the guild window, which it hides through its own method.
    /// </summary>
    public GameObject[] screen;
    public GameObject[] characterModels;
    public Camera cameraUI;
    public GameObject gameList;
    public GameObject heroList;
    public GameObject rewardButton;
	public GameObject levelUpButton;
	public GameObject menuButton;
	public GameObject allHeroList;
	public GameObject heroTemplate;
	public GameObject confirmHeroButon;
	public GameObject deselectButton;
	public GameObject closeHeroButon;
	public GameObject SellFooter;
	public GameObject TotalFooter;
	public GameObject ExpFooter;
	public LoadingPopup loadingPopup;
	public MessagePopup messageBox;
	public GameObject planPopup;
	public GameObject confirmPlanButton;
	public UISprite heroTailFrame;
	public UIToggle musicc;
	public UISlider musicV;
	public UIToggle sound;
	public UISlider soundV;
	public UILabel[] planLabels;
	public Transform[] heroPos;	
	public bool isChange = false;
	/// <summary>
	/// Toolbar highlight sprites; selectBt turns on only the one whose GameObject name equals its
	/// index.
	/// </summary>
	public UISprite[] btCenter;
	public GameObject wordCountSlider;
	/// <summary>
	/// Server time taken in Start.
	/// </summary>
	private DateTime timer;
    public ShopMenu shopScreen;
    public UISprite[] chooseHeroIcon;
    public UISprite gradeBack;
    public UISprite gradeDis;
    public GameObject[] introductionScreen;
    public GameObject[] cardDrop;
    public GameObject[] TeamCardsOnPrepare;
    public GameObject gotoWarList;
    public GameObject WarButton;
    public UILabel[] heroTask;
    public UISprite taskIcon;
	/// <summary>
	/// Set back to 0 by ToMyTeamRightDis once loading finishes with no errors.
	/// </summary>
	public int IsLoadPlayer=0;
	public UISprite[] evolutionStage;
    public UISprite grade;
	
	public HeaderControl header;
    public UILabel costLabel;
    public UILabel teamRatingLabel;
	public UILabel heroAmountLabel;
	
	public AudioClip[] music;
	public UILabel[] heroAttribute;
	public UILabel NewsLable;
	public UILabel[] skillDescribe;
    public UILabel department;
	public UIToggle changeNameFemale;
	public UIToggle changeNameMale;
	public RewardDisplayUI rewardDisplayUIScript = null;
	
	/// <summary>
	/// Current menu flow; starts at None.
	/// </summary>
	public UIMenuState CurentUIMenuState = UIMenuState.None;
	
	/// <summary>
	/// Public bag mode, set to BuildTeam when a team slot is opened and passed on from
	/// OnHeroSelected.
	/// </summary>
	public HeroListMode ListMode = HeroListMode.Display;
	/// <summary>
	/// Private copy of the bag mode, exposed read-only through CurHeroPageMode.
	/// </summary>
	private HeroListMode heroPageMode = HeroListMode.Display;
    /// <summary>
    /// Six fixed local positions, two columns of three rows, filled in Start.
    /// </summary>
    private Vector3[] posit = new Vector3[6];
	
	public GameObject resetButton;
	public GameObject wordItemList;
	public GameObject wordItem;
	
	public GameObject _btnShowReg;
	public GameObject _btnOnReg;
	public GameObject _btnClsReg;
	public UIInput _inputEmail;
	public UIInput _inputPassword;
	public UIInput _inputPasswordConfirm;
	public GameObject[] _regHitText;
	public UILabel _rgOKemailTxt;
	/// <summary>
	/// Timing and vertical offset values kept with the registration fields.
	/// </summary>
	private float lastTime = 0;
	private float startTime = 2.0f;
	private float offsetY = -110.0f;
	private float offsetInitY = -60f;

	/// <summary>
	/// End date for the plan shown in the plan popup.
	/// </summary>
	private DateTime planEndDate;
	public bool IsSelectHero;
	public UILabel heroMaxPage;
	public UILabel heroPageLabel;
	public GameObject UsernamePopup;
	public UIInput nameLabel;
	public GameObject warningLabel;
	public GameObject warningLabel_1;
	public GameObject surveyWindowTemplate;
	public GameObject mSurveyButton;
	public HeroTeamUI heroTeamUI;
	public GameObject heroDetailPageButtonArea;
	private AudioSource mainAudio;
	
	#region Member Property
	/// <summary>
	/// True until the first OnMyTeam call: that first call shows the team screen directly, and
	/// later calls go through MainWindowUI.ChangeMenuStage and its transition.
	/// </summary>
	private bool FirstOnEnterStage = true;

	//用于记录关卡和备战，战场改变，以便战前发请求
	public int SelectedSceneId
	{
		get {
			return selectSceneId;
		}
		set {
			selectSceneId = value;
		}
	}
	public int SelectedQuestId
	{
		get {
			return selectQuestId;
		}
		set {
			selectQuestId = value;
		}
	}
	/// <summary>
	/// Scene id taken from the clicked scene button's name in OnScene, or from ToSceneMenu; later
	/// read by quest lookups, the word list and the battle launch.
	/// </summary>
	private int selectSceneId;
	/// <summary>
	/// Quest id parsed from the clicked quest button's name in OnQuest; used with selectSceneId to
	/// fetch the quest for the confirm screen and for battle.
	/// </summary>
	private int selectQuestId;
	/// <summary>
	/// Team slot being edited: OnChangeHero parses it from the slot button's name, and
	/// OnHeroConfirm or OnHeroDeselect pass it to JoinTeam.
	/// </summary>
	private int selectMemberIndex;

    /// <summary>
    /// Cards marked for sale in the sell bag; OnSellTab empties it and a successful sale removes
    /// these cards from the player's bag.
    /// </summary>
    private List<TeamCharacter> sellHeroes = new List<TeamCharacter>();
    
	public TeamCharacter SelectedCardInBag
    {
        get
        {
            return selectedCardInBag;
        }
        set
        {
            selectedCardInBag = value;
        }
    }
    /// <summary>
    /// Card shown on the detail screen; set by OnHeroSelected or DisplyHeroAttribute and used by
    /// the confirm and deselect handlers.
    /// </summary>
    private TeamCharacter selectedCardInBag;

    public List<TeamCharacter> SellHeroList
    {
        get { return sellHeroes; }
    }

    public HeroListMode CurHeroPageMode
    {
        get { return heroPageMode; }
    }

	/// <summary>
	/// Running sell total; every path that clears sellHeroes resets it to 0.
	/// </summary>
	private int totalPrice = 0;
	/// <summary>
	/// Index of the chosen screen.
	/// </summary>
	private int chooseScreen = 0;
	
    #endregion
	
	#region Protected Methods
	
	#endregion

	#region Public Methods
	public void OnTest()
	{
    }
	
	/// <summary>
	/// Waits one frame, then saves the local book progress.
	/// </summary>
	IEnumerator SaveLocalWordProgress()
	{
		yield return null;
        BookShelf.Instance.SaveLocalBookProgress();
	}
	
	/// <summary>
	/// Registers the singleton, applies the stored music volume, then calls Init, which may start
	/// the server sync chain before the rest of Start runs. Init must come after Instance is set
	/// because the menu code reads MainMenu.instance.
	/// </summary>
	void Start()
	{
        Instance = this;
	    mainAudio = GetComponent<AudioSource>();
		mainAudio.volume = gameManager.MusicVolum;
		
		// Server time is taken here instead of the device clock.
		timer = webTime.Now;
		Utils.EnableButton(rewardButton, (int)Constants.ESortingOrder.BUTTON_2);
		
        Utils.SetUseMouse(cameraUI);
		Init();
		Debug.Log("MainMenu.Init Over");
		PlayMusic(0);
        
        heroPage = 0;
        posit[0] = new Vector3(-295.1815f, 233.1717f, -2);
        posit[1] = new Vector3(-295.1815f, 97.99016f, -2);
        posit[2] = new Vector3(-295.1815f, -36.13524f, -2);
        posit[3] = new Vector3(-160, 233.1717f, -2);
        posit[4] = new Vector3(-160, 97.99016f, -2);
        posit[5] = new Vector3(-160f, -36.13524f, -2);
        MainMenu.instance.warningLabel.SetActive(false);
        MainMenu.instance.warningLabel_1.SetActive(false);
        MainWindowUI mainWidowScript = base.gameObject.GetComponent<MainWindowUI>();
        // Month card check: the card lapses once today is strictly later than its start date plus
        // 30 days. A card started on day 1 is still valid on day 31 (equal dates compare as 0) and
        // is cleared on day 32.
        DateTime now = webTime.Now.Date;
        DateTime monthBuyDate = GameManager.GetInstance().CurrentPlayer.MonthCardStartDate;
		if (now.CompareTo(monthBuyDate.Date.AddDays(30)) > 0 &&
			GameManager.GetInstance().CurrentPlayer.HasMonthCard == true)
		{
		    GameManager.GetInstance().CurrentPlayer.HasMonthCard = false;
		}
        // Runs the main window's stage entry, then its menu stage entry.
        mainWidowScript.EnterStage();
        mainWidowScript.EnterMenuStage();

        // 显示玩家性别
        changeNameFemale.value = (gameManager.CurrentPlayer.Gender == Gender.Female);
        changeNameMale.value = (gameManager.CurrentPlayer.Gender == Gender.Male);
	}   
	
	void Awake()
	{
        float taskwidth = cameraUI.pixelWidth * 0.185f;
        float taskheight = cameraUI.pixelHeight * BUTTONTOOLBAR_HEIGHT_PERC;
        float taskheightHalf = taskwidth * 0.5f;
    }

    /// <summary>
    /// Shows at most one notice per call. Players at level 6 or below see nothing. Nothing shows
    /// once today is a full day or more past EXPEDITION_CLOSE_TIME. Message 2 shows once, after
    /// three or more expedition fights. Otherwise message 1 shows once, and its confirm button
    /// opens the shop on the masonry tab. Each show counter is raised before its box opens, so the
    /// notice is not repeated even if it is dismissed.
    /// </summary>
    private void PopCRCDialog()
    {
        if (GameManager.GetInstance().CurrentPlayer.Level <= 6)
        {
            return;
        }

        DateTime openTime = Constants.EXPEDITION_CLOSE_TIME;
        // Subtract gives a negative or zero span while the close time has not passed by a whole
        // day, so the dialog can still appear.
        TimeSpan openTimeSpan = ServerTime.GetNewTime().Now.Date.Subtract(openTime);
        if (openTimeSpan.Days > 0)
        {
            return;
        }

        string title = LocalizationX.instance.Get("CRC_TITLE");
        if (GameManager.GetInstance().ExpeditionFightCount >= 3
                && GameManager.GetInstance().CRC_MESSAGE2_SHOW_TIME < 1)
        {
            GameManager.GetInstance().CRC_MESSAGE2_SHOW_TIME++;
            // 显示消息信息2
            string confirm = LocalizationX.instance.Get("CRC_NOTIFICATION_2");
            MessageBoxManager.Instance.ShowMessage(title, confirm, GameMessageBox.Style.Confirm, null);
        }
        else if (GameManager.GetInstance().CRC_MESSAGE1_SHOW_TIME == 0)
        {
            GameManager.GetInstance().CRC_MESSAGE1_SHOW_TIME++;
            // 显示消息信息1
            string confirm = LocalizationX.instance.Get("CRC_NOTIFICATION_1");
            MessageBoxManager.Instance.ShowMessage(title, confirm, GameMessageBox.Style.ConfirmCancel, (GameMessageBox.ButtonType pressedButton) => {
                if (pressedButton == GameMessageBox.ButtonType.Confirm)
                {
                    ShowShop();
                    shopScreen.OnMasonry();
                }
            });
        }
    }

	/// <summary>
	/// Polls CheckTimeout every frame. F1 logs the active book's word records whose WordId is 0, as
	/// a count and then each record.
	/// </summary>
	void Update()
	{
		CheckTimeout();
		if (Input.GetKeyUp(KeyCode.F1))
		{
			Debug.LogError("wordid zero: " + BookShelf.Instance.ActiveBookProcess.WordRecord.FindAll(p=>p.WordId == 0).Count);
			var list = BookShelf.Instance.ActiveBookProcess.WordRecord.FindAll(p=>p.WordId == 0);
			for (int i=0; i<list.Count; ++i) {
				GameApplication.Instance.LogObject(list[i]);
			}
		}
    }

    /// <summary>
    /// Scene button handler: the clicked GameObject's name must be the scene id. If TryParse fails,
    /// selectSceneId becomes 0. It then builds that scene's quest list, makes it the current scene,
    /// logs the entry and switches the adventure tabs to quest mode.
    /// </summary>
    public void OnScene(GameObject go)
    {
		if (gameManager.CurrentPlayer.TutorialStep == TutorialStep.tearmSet_14) {
			OnNextTutorial();
		}
		bool success = int.TryParse(go.name, out selectSceneId);
		CreatQuestList(selectSceneId);
        Scene selectScene = gameManager.SceneContainer.GetScene(selectSceneId);
        gameManager.CurrentScene = selectScene;
        // 记录用户点击的scene
        // 用于后期分析
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("SceneId", selectScene.SceneId.ToString());
        UserDataLogger.LogEvent(LogEventName.E_ENTER_SCENE, param);

        AdventureUI adventureScript = gameObject.GetComponentInChildren<AdventureUI>();
        if (adventureScript != null)
        {
            adventureScript.EnableTabAgent_Quest();
        }
    }

    /// <summary>
    /// Quest button handler; the button's name must be the quest id. CardsOnBattle is refreshed
    /// from the current team first. A full bag is checked before stamina: a full bag opens the
    /// buy/cancel box, too little stamina offers the shop's purchase tab, and otherwise rewards are
    /// reset and the friend-helper screen opens.
    /// </summary>
    public void OnQuest(GameObject go)
    {
		GameManager.GetInstance().CardsOnBattle = GameManager.GetInstance().CurrentPlayer.GetCardsInTeam();
		bool success = int.TryParse(go.name, out selectQuestId);
		// The quest path runs only when the parse succeeded and the bag has room. If the parse
		// fails while the bag has room, neither branch runs and the click does nothing.
		if(success && (gameManager.CurrentPlayer.MyCharacter.Count<gameManager.CurrentPlayer.MaxCharacterCount))
		{
			Quest quest = gameManager.SceneContainer.GetQuest(this.selectSceneId, this.selectQuestId);
			Player player = gameManager.CurrentPlayer;
			
			if(gameManager.CurrentPlayer.TutorialStep==TutorialStep.tearmSet_15){
				OnNextTutorial();
			}
			
			if (quest.Stamina > player.CurrentStamina)
			{
                string keyStr = LocalizationX.instance.Get("staminaT");
                GameLoadingPopupManager.Instance.ShowTip(keyStr, null, () => {
                    ShowShop();
                    shopScreen.OnIapTab();
                }, GameLoadingPopup.ButtonStyle.OKBUY);
			}
			else	
			{
				gameManager.ResetReward();
				ShowSelectFriendScreen();

                // 记录用户点击的quest
                // 用于后期分析
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("SceneId", quest.SceneId.ToString());
                param.Add("QuestId", quest.QuestId.ToString());
                UserDataLogger.LogEvent(LogEventName.E_ENTER_QUEST, param);
            }
		}
		else if(gameManager.CurrentPlayer.MyCharacter.Count>=gameManager.CurrentPlayer.MaxCharacterCount)
        {
			string keyStr = LocalizationX.instance.Get("boxLess");
			string boxString = LocalizationX.instance.Get("boxLessT");
			
			messageBox.Show(keyStr, boxString, ButtonGroup.BuyCancel);
			messageBox.MessageCallback = new System.Action<string>(NoPositionCallback);
		}
    }
	
	/// <summary>
	/// Reply from the bag-full message box; only the "buy" choice does anything.
	/// </summary>
	void NoPositionCallback(string choice)
	{
		if (choice == "buy")
		{
			ShowSelectScreen(SCREEN_SHOP);
			ShopMenu shopScript = shopScreen.GetComponent<ShopMenu>();
			shopScript.OnIapTab();
		}
	}
		
	/// <summary>
	/// Reply from the stamina message box; "ok" shows the shop on the masonry tab.
	/// </summary>
	void NoStaminaCallback(string choice)
	{
		if (choice == "ok")
		{
			ShopMenu shopScript = shopScreen.GetComponent<ShopMenu>();
			shopScript.SetVisible(true);
			shopScript.OnMasonry();
		}
	}
	
	/// <summary>
	/// Opens the word screen, fills it with the words to learn, loads local book progress, and
	/// sends the current team to the server before the fight with ChangeTeamBeforeFightAfter as the
	/// reply handler.
	/// </summary>
	void OnGoOn()
	{
		ShowSelectScreen(SCREEN_WORDS);
		ShowWord();
        BookShelf.Instance.LoadLocalBookProgress();
        SendChangeTeamBeforeFight();
	}
    
    /// <summary>
    /// Builds the pre-battle word list: hard-review scenes ask the scheduler for hard review words
    /// and other scenes for the normal list. At most SCREEN_POCKETWINDOW words are shown.
    /// </summary>
    void ShowWord()
    {
		Debug.Log("ShowWord");
		BookProgress bookProcess = BookShelf.Instance.ActiveBookProcess;
		
		Scene selectScene = gameManager.SceneContainer.GetScene(selectSceneId);
        List<Word> wordList = null;
		int count = 0;		
		if (selectScene.IsHardReviewScene())
		{
            wordList = WordScheduler.GetInstance().GenerateLearningList(EWordSelectPolicy.HardReivew);
		}
		else
		{
			Debug.Log("normal scene");
            wordList = WordScheduler.GetInstance().GenerateLearningList();
		}

		Utils.ClearList(wordItemList);
		
		List<Word> newwordList = new List<Word>();
		newwordList.AddRange(wordList);
		// Moves every word that has no progress record to the front. Removing at i and inserting
		// at 0 leaves the next word at i+1, so the walk sees each word once, and new words end up
		// in reverse order. Example: [a new, b old, c new] becomes [a, b, c] and then [c, a, b].
		for (int i = 0; i < newwordList.Count; ++i)
		{
			Word word = newwordList[i];
			if (BookShelf.Instance.GetWordProgress(word.Id) == null)
			{
				newwordList.Remove(word);
				newwordList.Insert(0, word);
			}
		}
		// SCREEN_POCKETWINDOW (20) also serves as the cap on listed words; a 35-word list shows 20
		// rows.
		count = Math.Min(newwordList.Count, SCREEN_POCKETWINDOW);

        // Rows go down from y = -15 in steps of -47, so row 2 sits at -15 + 2 * -47 = -109.
        float posy = -15;
        float offsety = -47;
        for (int i = 0; i < count; ++i)
        {
            GameObject item = NGUITools.AddChild(wordItemList, wordItem);
            if (item != null)
            {
                Word word = newwordList[i];
                item.name = word.Id.ToString();
				
				WordTableItemUI wordItemComp = item.GetComponent<WordTableItemUI>();
				wordItemComp.SetWord(word);
				
                // The prefab's child 1 holds the word and child 0 its definition; this order must
                // match the word item prefab.
                UILabel geneLabels = item.transform.GetChild(1).GetComponent<UILabel>(); //前
                UILabel prosLabels = item.transform.GetChild(0).GetComponent<UILabel>();  //后
                UILabel[] labels = {geneLabels,prosLabels};
                Utils.ASSERT(labels != null, "Can't find UILabels in word item prefab.");
                if (labels.Length > 0)
                {
                    // Vocab
                    labels[0].text = word.Vocab;
					// The definition is shown unless a book is active and this word already has a
					// progress record; for such words the definition label is left empty.
					bool masteredword = true;
					if (bookProcess != null && BookShelf.Instance.GetWordProgress(word.Id) != null) {
						masteredword = false;
					}
					
					labels[1].text =	string.Empty;
                	// Definition
                	if (masteredword)
					{
						 labels[1].text =	word.Definition;
					}
				}
				item.transform.localPosition = new Vector3(0, posy + i * offsety, -31);
			}
		}
		
		// Loads the word analysis data after the rows are built.
		WordAnalyst.Instance.LoadAnalysisData();
				
	}
	
	/// <summary>
	/// Rebuilds the scene list for the tab type the adventure screen reports.
	/// </summary>
	public void OnBack()
	{
		CreateSceneList();
	}
	#region OnCharacterClicked Members

    /// <summary>
    /// Button entry with no sender: OnChangeHero then reuses the last selected team slot.
    /// </summary>
    public void OnChangeHeroVoid()
    {
        OnChangeHero(null);
    }
    //选择英雄添加英雄进队伍
    public void OnChangeHero(GameObject go)
    {
        Debug.Log("OnChangeHero: " + (go != null ? go.name : string.Empty));
        Regex regex = new Regex(@"(\d+)");
        Match mc = regex.Match(go != null ? go.name : this.selectMemberIndex.ToString());
        
            if (mc.Success)
            {
                this.selectMemberIndex = short.Parse(mc.Groups[1].Value);

                if (gameManager.CurrentPlayer.TutorialStep == TutorialStep.tearmSet_9)
                {
                    OnNextTutorial();
                }


                ShowSelectScreen(SCREEN_HERO);
                SellFooter.SetActive(false);
                TotalFooter.SetActive(true);
                ExpFooter.SetActive(false);

                // Clears the old hero list before the bag is shown in team-building mode.
                Utils.ClearList(allHeroList);
                
				ListMode = HeroListMode.BuildTeam;
				heroPageMode = HeroListMode.BuildTeam;
                PocketUI.Instance.ShowBagBuildTeam();
            }
    }

	/// <summary>
	/// Turns off every toolbar highlight, then turns on the one whose index, as text, equals
	/// light's GameObject name. So btCenter entries must be named "0", "1" and so on for any
	/// highlight to show.
	/// </summary>
	void selectBt(UISprite light)
	{
		for (int i = 0; i < btCenter.Length; i++)
		{
			btCenter[i].gameObject.SetActive(false);
			string str = i.ToString();
			if (light.gameObject.name == str)
			{
				btCenter[i].gameObject.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Home/team toolbar entry: shows the tab bar, advances the tutorial at tearmSet_40 and hides
	/// the tab. The first call after load runs OnMyTeamCallback at once; later calls wait for the
	/// main window's Home stage change to finish.
	/// </summary>
	public void OnMyTeam()
	{
		MainWindowUI mainWidowScript = GetComponent<MainWindowUI>();
		TabController.Instance.SetVisible(true);
        Debug.Log("OnMyTeam");
		if (gameManager.CurrentPlayer.TutorialStep == TutorialStep.tearmSet_40)
		{
			Debug.Log("tearmSet_40");
			OnNextTutorial();
		}
		
		TabController tabScript = gameObject.GetComponentInChildren<TabController>();
		if (tabScript != null)
		{
			tabScript.HideTab(true);
		}
		
		if (FirstOnEnterStage)
		{
			FirstOnEnterStage = false;
			Debug.Log("FirstOnEnterStage");
			OnMyTeamCallback();	
		}
		else
		{
			mainWidowScript.ChangeMenuStage(EMainButton.MainWindow, OnMyTeamCallback);	
		}	
	}

    /// <summary>
    /// Sends the level-up shortcut tutorial event, highlights toolbar button 0, logs the visit,
    /// shows the team screen, clears the level-up target hero, redraws the team and finally sends
    /// the OnMyTeam tutorial event.
    /// </summary>
    void OnMyTeamCallback()
    {

        Debug.Log("OnMyTeamCallback");

        if (gameManager.CurrentPlayer.TutorialStep == TutorialStep.tearmSet_22)
        {
            Debug.Log("tearmSet_22");
            OnNextTutorial();
        }

        Debug.Log("ProcessEvent TutorialLevelupShortcutEvent begin");
        TutorialSystem.Instance.ProcessEvent(new TutorialLevelupShortcutEvent());
        Debug.Log("ProcessEvent TutorialLevelupShortcutEvent end");

            selectBt(btCenter[0]);
            UserDataLogger.LogEvent(LogEventName.E_MENU_HOME);
            ShowSelectScreen(SCREEN_TEAM);
            gameManager.targetHero = null;
            DisplayTeamCharacter();
        TutorialSystem.Instance.ProcessEvent(new TutorialOnMyTeamEvent());
    }

    /// <summary>
    /// Completion callback in the Process-counter style: it acts only once no requests are pending,
    /// and it redraws the team only when none failed.
    /// </summary>
    void ToMyTeamRightDis()
    {
        if (gameManager.Process.Count == 0)
        {
            loadingPopup.Hide();
            if (gameManager.errorCount == 0)
            {
                IsLoadPlayer = 0;
                DisplayTeamCharacter();
            }
        }
    }
	
	/// <summary>
	/// Adventure toolbar entry; the screen is built in OnGameListCallback after the stage change.
	/// </summary>
	public void OnGamesList()
	{
		MainWindowUI mainWidowScript = GetComponent<MainWindowUI>();
		mainWidowScript.ChangeMenuStage(EMainButton.Adventure, OnGameListCallback);
	}

    /// <summary>
    /// Two different tutorial steps can advance here. The scene is then cleared with SetScene(null)
    /// so the adventure screen shows the scene list for its current tab instead of one scene's
    /// quests.
    /// </summary>
    void OnGameListCallback()
    {

		if(gameManager.CurrentPlayer.TutorialStep == TutorialStep.tearmSet_13) {
			OnNextTutorial();
		}	

		if(gameManager.CurrentPlayer.TutorialStep == TutorialStep.tearmSet_38)
        {
			OnNextTutorial();
		}

            selectBt(btCenter[1]);
            UserDataLogger.LogEvent(LogEventName.E_MENU_ADVENTURE);
            ShowSelectScreen(SCREEN_GAME);
            AdventureUI adResolution = gameObject.GetComponentInChildren<AdventureUI>();
            adResolution.SetScene(null);
            CreateSceneList();
    }
	
	//进入关卡
	public void ToSceneMenu(int sceneid)
	{
		selectSceneId = sceneid;
		selectBt(btCenter[1]);
		ShowSelectScreen(SCREEN_GAME);
		Scene selectScene = gameManager.SceneContainer.GetScene(selectSceneId);

        AdventureUI adscript = gameObject.GetComponentInChildren<AdventureUI>();
        adscript.SetScene(selectScene);
        adscript.SetSceneType(selectScene.Category);
        
		CreatQuestList(selectSceneId);

        gameManager.CurrentScene = selectScene;
        // 记录用户点击的scene
        // 用于后期分析
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("SceneId", selectScene.SceneId.ToString());
        UserDataLogger.LogEvent(LogEventName.E_ENTER_SCENE, param);

        AdventureUI adventureScript = gameObject.GetComponentInChildren<AdventureUI>();
        if (adventureScript != null)
        {
            adventureScript.EnableTabAgent_Quest();
        }
	}


    /// <summary>
    /// Opens the guild window through the Learn stage change and highlights toolbar button 1.
    /// </summary>
    public void OnGuildButtonClicked()
    {
        MainWindowUI mainWindowUI = GetComponent<MainWindowUI>();
        mainWindowUI.ChangeMenuStage(EMainButton.Learn, OnGuildButtonClickedCallback);
    }

    public void OnGuildButtonClickedCallback()
    {
		ShowSelectScreen(SCREEN_GUILDWINDOW);
		GuildWindow.Instance.ShowWindow();

        // 改变按钮为选中状态
        selectBt(btCenter[1]);
    }



    /// <summary>
    /// Word toolbar entry; after the Learn stage change, OnWordCallback shows the word progress
    /// screen and runs its schedule.
    /// </summary>
    public void OnWord()
    {
		MainWindowUI mainWidowScript = GetComponent<MainWindowUI>();
		TabController.Instance.SetVisible(true);
		mainWidowScript.ChangeMenuStage(EMainButton.Learn, OnWordCallback);
	}
		
	void OnWordCallback(){
        selectBt(btCenter[2]);
        UserDataLogger.LogEvent(LogEventName.E_MENU_WORD);
        ShowSelectScreen(SCREEN_WORD);
        WordProgressMenu wordProgressScript = screen[SCREEN_WORD].GetComponent<WordProgressMenu>();
        wordProgressScript.WordSchedule();
	}

    /// <summary>
    /// Shop toolbar entry; after the stage change the shop opens on the draw-card tab.
    /// </summary>
    void OnShop()
    {
		MainWindowUI mainWidowScript = GetComponent<MainWindowUI>();
		TabController.Instance.SetVisible(true);
		mainWidowScript.ChangeMenuStage(EMainButton.Shop, OnShopCallback);
	}
	
	void OnShopCallback(){
		if (gameManager.CurrentPlayer.TutorialStep == TutorialStep.tearmSet_2)
		{
			OnNextTutorial();
		}

        selectBt(btCenter[3]);
        UserDataLogger.LogEvent(LogEventName.E_MENU_SHOP);
        ShowSelectScreen(SCREEN_SHOP);
        shopScreen.OnDrawCardTab();
	}
	
	void OnOther()
	{
		MainWindowUI mainWidowScript = GetComponent<MainWindowUI>();
		TabController.Instance.SetVisible(true);
		mainWidowScript.ChangeMenuStage(EMainButton.Config, OnOtherCallback);
	}
	
	/// <summary>
	/// Calls ShowSelectScreen with -1 first, which hides every screen and returns, then shows the
	/// settings screen.
	/// </summary>
	void OnOtherCallback(){
        selectBt(btCenter[5]);
        UserDataLogger.LogEvent(LogEventName.E_MENU_SYSTEM);
        ShowSelectScreen(-1);
        ShowSelectScreen(SCREEN_OTHER);
    }

    /// <summary>
    /// Shows the word progress screen and runs its schedule without a stage change or toolbar
    /// highlight.
    /// </summary>
    public void OnSchedule()
    {
        UserDataLogger.LogEvent(LogEventName.E_MENU_WORD);
        ShowSelectScreen(SCREEN_WORD);
        screen[SCREEN_WORD].GetComponent<WordProgressMenu>().WordSchedule();
    }

    public void OnWordList()
    {
        UserDataLogger.LogEvent(LogEventName.E_MENU_WORD_LIST);
        ShowSelectScreen(SCREEN_WORDLIST);
        // Builds the word list with the arguments 1 and true.
        screen[SCREEN_WORDLIST].GetComponent<WordListMenu>().CreateWordList(1, true);
    }

	public void OnWordLibrary() {
		ShowSelectScreen(SCREEN_WORDLIBRARY);
		BookShelfUI bookShelf = screen[SCREEN_WORDLIBRARY].GetComponent<BookShelfUI>();
		bookShelf.ShowBookShelf();
	}
	
	/// <summary>
	/// Shows the new-player gift screen.
	/// </summary>
	public void OnNewPlayerGift()
    {
        ShowSelectScreen(SCREEN_NEWPLAYERGIFT);
		Player player = gameManager.CurrentPlayer;
    }

    public void OnInviteReward()
    {
        ShowSelectScreen(SCREEN_INVITEREWARD);
    }

    public void OnInviteFriend()
    {
        ShowSelectScreen(SCREEN_INVITEFRIEND);
    }

    public void OnReward()
    {
        UserDataLogger.LogEvent(LogEventName.E_MENU_REWARD); 
        ShowSelectScreen(SCREEN_REWARD);
		Player player = gameManager.CurrentPlayer;
		if (gameManager.CurrentPlayer.TutorialStep == TutorialStep.tearmSet_23)
		{
			OnNextTutorial();
		}
	}

    /// <summary>
    /// Battle button: asks the server to validate the battle first; ValiAfter then either shows a
    /// quit prompt or starts the scene load.
    /// </summary>
    public void OnIsWar()
    {
        YieldGoToBattle();
    }
	
    public void OnButtonOKClicked()
    {
        Application.Quit();   
    }
	
	/// <summary>
	/// Reply from the battle validation. It does nothing if ValiPlayer is null. A LoginTimeStamp of
	/// 100 shows a tip whose OK quits the application; any other value starts the battle.
	/// </summary>
	public void ValiAfter()
	{
		if(gameManager.ValiPlayer != null)
		{
			if(gameManager.ValiPlayer.LoginTimeStamp == 100)
			{
                string message = LocalizationX.instance.Get("IS_QUIT");
                GameLoadingPopupManager.Instance.ShowTip(message, OnButtonOKClicked, null, GameLoadingPopup.ButtonStyle.OK);
			}
			else
			{
				StartCoroutine(YieldGoToBattleReal());
			}
		}
	}

	void YieldGoToBattle()
	{
		StartCoroutine(gameManager.SendBattleVali(ValiAfter));
	}

    /// <summary>
    /// Leaves the main window stage and waits one second before advancing the tutorial at
    /// tearmSet_16. It then sets CurrentQuest from the selected scene and quest ids and loads the
    /// battle scene asynchronously behind the loading popup.
    /// </summary>
    IEnumerator YieldGoToBattleReal()
    {

        MainWindowUI mainWindowScript = gameObject.GetComponent<MainWindowUI>();
        mainWindowScript.LeaveStage();

        yield return new WaitForSeconds(1);
        
		if ( gameManager.CurrentPlayer.TutorialStep == TutorialStep.tearmSet_16)
		{
			OnNextTutorial();
		}

        Quest quest = gameManager.SceneContainer.GetQuest(this.selectSceneId, this.selectQuestId);
        gameManager.CurrentQuest = quest;
		StartCoroutine(LoadSceneAsync(Constants.BATTLE_SCREEN, loadingPopup));
    }	
    public void OnBackTask()
    {
		Debug.Log("Mainmenu.OnBackTask");
		ShowSelectScreen(SCREEN_GAME);
    }
	
	/// <summary>
	/// Bag card click: the GameObject name must be the card's index in MyCharacter. Out-of-range or
	/// unparsable names are ignored; otherwise the card becomes selectedCardInBag and its details
	/// open in the current ListMode.
	/// </summary>
	void OnHeroSelected(GameObject go)
	{
		int index = 0;
		if (gameManager.CurrentPlayer.TutorialStep == TutorialStep.tearmSet_11)
		{
			OnNextTutorial();
		}
		bool success = int.TryParse(go.name, out index);
        if (success && index < gameManager.CurrentPlayer.MyCharacter.Count)
        {
            selectedCardInBag = gameManager.CurrentPlayer.MyCharacter[index];
			DisplyHeroAttribute(selectedCardInBag,ListMode);
        }
	}
	#endregion
	
	#endregion
	/// <summary>
	/// Opens the card detail screen for selectHero. The close button's click list is cleared and
	/// given exactly one return target chosen by the mode: the display bag, friend list, shop,
	/// friend-helper screen, friend requests or team-building bag. Unknown modes fall back to the
	/// display bag. Confirm and deselect start hidden and are only turned on in BuildTeam mode.
	/// </summary>
	public void DisplyHeroAttribute(TeamCharacter selectHero,HeroListMode ListMode)
	{
		ShowSelectScreen(SCREEN_HERO_DETAIL);
        instance.SelectedCardInBag = selectHero;
		Utils.EnableButton(confirmHeroButon, (int)Constants.ESortingOrder.BUTTON_2);
		Utils.EnableButton(closeHeroButon, (int)Constants.ESortingOrder.BUTTON_2);
		Utils.EnableButton(deselectButton, (int)Constants.ESortingOrder.BUTTON_2);
		confirmHeroButon.SetActive(false);
		deselectButton.SetActive(false);
        heroDetailPageButtonArea.SetActive(true);
		UIEventTrigger btnTrigger = closeHeroButon.GetComponent<UIEventTrigger>();
		btnTrigger.onClick.Clear();
		if(ListMode == HeroListMode.Display)
		{
			confirmHeroButon.SetActive(false);
			deselectButton.SetActive(false);
			btnTrigger.onClick.Add(new EventDelegate(PocketUI.Instance.ShowBagDisplay));
		}
		else if(ListMode == HeroListMode.SelectFriend)
		{
			confirmHeroButon.SetActive(false);
			deselectButton.SetActive(false);
			btnTrigger.onClick.Add(new EventDelegate(ShowFriend));
		}
        else if (ListMode == HeroListMode.CardShop)
        {
            confirmHeroButon.SetActive(false);
            deselectButton.SetActive(false);
            btnTrigger.onClick.Add(new EventDelegate(ShowShop));
        }
		else if(ListMode == HeroListMode.BattleFriend)
		{
			confirmHeroButon.SetActive(false);
			deselectButton.SetActive(false);
			
            // For a battle-helper's card, the page buttons are found by scene path and hidden when
            // present.
            GameObject backpageArea = GameObject.Find("HeroDetailScreen/NormalInfoPanel/PageButtonArea");
            if (backpageArea != null)
            {
                GameObject.Find("HeroDetailScreen/NormalInfoPanel/PageButtonArea").SetActive(false);
            }
			btnTrigger.onClick.Add(new EventDelegate(ShowSelectFriendScreen));
			
		}
		else if(ListMode == HeroListMode.LoveMeFriend)
		{
			confirmHeroButon.SetActive(false);
			deselectButton.SetActive(false);
			btnTrigger.onClick.Add(new EventDelegate(OnFriendApply));
		}
        else if (ListMode == HeroListMode.BuildTeam)
        {
            btnTrigger.onClick.Add(new EventDelegate(PocketUI.Instance.ShowBagBuildTeam));
            // 如果选中的卡牌在队伍中
            if (selectedCardInBag.IsInTeam())
            {
                // 如果选中的卡牌在队伍中并且在当前位置
                if (heroTeamUI.GetSelectedCard() != null && selectedCardInBag.Id == heroTeamUI.GetSelectedCard().Id)
                {
                    confirmHeroButon.SetActive(false);
                    deselectButton.SetActive(true);
                }
                else
                {
                    confirmHeroButon.SetActive(true);
                    deselectButton.SetActive(false);
                }
            }
            else
            {
                confirmHeroButon.SetActive(true);
                deselectButton.SetActive(false);
            }
        }
		else
		{
			btnTrigger.onClick.Add(new EventDelegate(PocketUI.Instance.ShowBagDisplay));
		}
		
		GameObject heroDetailScreen = screen[SCREEN_HERO_DETAIL];
		// heroAttribute slots are level/max level, attack, HP, cost and name, in that order.
		heroAttribute[0].text = string.Format("{0}/{1}", selectHero.Level, selectHero.MaxLevel);
		heroAttribute[1].text = string.Format("{0}", selectHero.Attack);	
		heroAttribute[2].text = string.Format("{0}", selectHero.HP);
		heroAttribute[3].text = string.Format("{0}", selectHero.Cost);
		heroAttribute[4].text = string.Format("{0}", selectHero.Name);
		
		CardInfoShowUI cardInfoScript = heroDetailScreen.GetComponent<CardInfoShowUI>();
		Transform showHouse = cardInfoScript.GetShowHouse().transform;
		cardInfoScript.SetCard(selectHero);
        cardInfoScript.rankProgressBar.ClearRankItem();
        // Rank bar spans the card's whole evolution line. The lowest rank is Rank - EvolutionStage
        // + 1 and the highest is Rank + (EvolutionPotential - EvolutionStage). For Rank 3, stage 2
        // and potential 4 that is 2..5; ranks 4 and 5 are flagged as above the current rank, and 5
        // is flagged as the last.
        int RankMin = selectHero.Rank - selectHero.EvolutionStage + 1;
        int RankMax = selectHero.Rank + (selectHero.EvolutionPotential - selectHero.EvolutionStage);
        Debug.Log(string.Format("{0} {1} {2}", selectHero.Rank, selectHero.EvolutionStage, selectHero.EvolutionPotential));
        for (int i = RankMin; i <= RankMax; ++i)
            cardInfoScript.rankProgressBar.AddRankItem(i, Character.GetRankString(i), selectHero.Rank < i, i == RankMax);
        cardInfoScript.rankProgressBar.SortRankItem();
		
		// 英雄技能
		// 主动技能
		Skill activeSkill = gameManager.SkillContainer.Find(SkillCategory.AnswerSkill, selectHero.AnswerSkill);
		// 被动技能
		Skill passiveSkill = gameManager.SkillContainer.Find(SkillCategory.SpecialSkill, selectHero.SpecialSkill);
		// skillDescribe slots 0/1 are the active skill's name and description, and 2/3 the passive
		// skill's. A missing skill shows the localized "empty" text and a blank description.
		if (activeSkill == null)
		{
			skillDescribe[0].text = LocalizationX.instance.Get("empty");
			skillDescribe[1].text = string.Empty;
		}
		else 
		{
			skillDescribe[0].text = string.Format("{0}", activeSkill.Name);
			skillDescribe[1].text = string.Format("{0}", activeSkill.Description);
        }
		
		if (passiveSkill == null)
		{
			skillDescribe[2].text = LocalizationX.instance.Get("empty");
			skillDescribe[3].text = string.Empty;
		}
		else 
		{
			skillDescribe[2].text = string.Format("{0}", passiveSkill.Name);
			skillDescribe[3].text = string.Format("{0}", passiveSkill.Description);
		}
	}

    /// <summary>
    /// Shows the shop screen, making the tab bar visible first when it exists; it does not choose a
    /// shop tab.
    /// </summary>
    public void ShowShop()
    {
        if (TabController.Instance != null)
        {
            TabController.Instance.SetVisible(true);
        }
		ShowSelectScreen(SCREEN_SHOP);
    }


    /// <summary>
    /// Puts selectedCardInBag into slot selectMemberIndex. If the card's bag item reports too
    /// little leadership, it shows a tip and changes nothing. Otherwise it joins the team, compares
    /// the card unions before and after to set HasBeenChangedTeamUnion, and sends the new team to
    /// the server.
    /// </summary>
    void OnHeroConfirm()
    {
		isChange = true;
		if (gameManager.CurrentPlayer.TutorialStep == TutorialStep.tearmSet_12)
		{
			OnNextTutorial();
		}

        // 如果点击确认的时候，玩家没有领导力空间了
        // 提示玩家

        CardItemUI card = PocketUI.Instance.GetCardByCharacterId(p => p.GetCard().Id == SelectedCardInBag.Id);
        if (card != null && card.IsLeaderShipEnough() == false)
        {
            // 提示玩家领导力已满，无法上阵
            string confirm = LocalizationX.instance.Get("LEADSHIP_NOT_ENOUGH");
            GameLoadingPopupManager.Instance.ShowTip(confirm, null, null, GameLoadingPopup.ButtonStyle.OK);
            return;
        }



        List<TeamCharacter> beforePlayer = gameManager.CurrentPlayer.GetCardsInTeam();

        gameManager.CurrentPlayer.JoinTeam(SelectedCardInBag, selectMemberIndex);

        List<TeamCharacter> afterPlayer = gameManager.CurrentPlayer.GetCardsInTeam();
        List<CardUnionRecord> beforerecord = CardUnionTable.Instance.MatchUnion(beforePlayer);
        List<CardUnionRecord> afterrecord = CardUnionTable.Instance.MatchUnion(afterPlayer);
        // The union flag is true when the number of matched unions changed and the team is not
        // empty. Otherwise it is true only if some earlier union is missing afterwards. When there
        // were no unions before and the counts are equal, the flag keeps its previous value.
        if (beforerecord.Count != afterrecord.Count && afterPlayer.Count != 0)
        {
            GameManager.GetInstance().HasBeenChangedTeamUnion = true;
        }
        else
        {
            for (int i = 0; i < beforerecord.Count; ++i)
            {
                GameManager.GetInstance().HasBeenChangedTeamUnion = afterrecord.Find(p => p.Id == beforerecord[i].Id) == null;
                if (GameManager.GetInstance().HasBeenChangedTeamUnion == true)
                {
                    break;
                }
            }
        }
        
		SendChangeTeam();
    }

    /// <summary>
    /// Sends the team and, on success, returns to the team screen.
    /// </summary>
    void SendChangeTeam()
    {
		SendChangeTeamImpl(ChangeTeamNewAfter);
    }

    /// <summary>
    /// Sends the team before a fight; success only hides the loading popup.
    /// </summary>
    void SendChangeTeamBeforeFight()
    {
        SendChangeTeamImpl(ChangeTeamBeforeFightAfter);
    }

    /// <summary>
    /// Shared sender: shows the loading popup and posts the player id with the cards now in the
    /// team. The callback decides what happens after the reply.
    /// </summary>
    void SendChangeTeamImpl(Utils.NetMessageDelegate callback)
    {
        GameLoadingPopupManager.Instance.ShowLoadingPopup();
        NetSystem.Message netmsg = new NetSystem.Message();

        ChangeTeamNetMsg changeTeamNetMsg = new ChangeTeamNetMsg();

        changeTeamNetMsg.PlayerId = gameManager.CurrentPlayer.PlayerId;
        List<TeamCharacter> cardInBattle = gameManager.CurrentPlayer.GetCardsInTeam();
        changeTeamNetMsg.CardsInBattle = cardInBattle;

        netmsg.SetData<ChangeTeamNetMsg>(changeTeamNetMsg);
        StartCoroutine(gameManager.PostMessage_SendChangeTeamMsgNew(netmsg, callback));
    }

    /// <summary>
    /// On NetOK, hides the popup and returns to the team screen. On failure, the tip's OK calls
    /// SendChangeTeam again, which posts the current team, so retries can repeat until one
    /// succeeds.
    /// </summary>
    public void ChangeTeamNewAfter(NetSystem.Message netmsg)
    {
        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
            GameLoadingPopupManager.Instance.HideLoadingPopup();
            
            OnMyTeam();
        }
        else
        {
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), SendChangeTeam, null, GameLoadingPopup.ButtonStyle.OK);
        }
    }

    /// <summary>
    /// Same retry pattern as ChangeTeamNewAfter, but success leaves the current screen in place.
    /// </summary>
    public void ChangeTeamBeforeFightAfter(NetSystem.Message netmsg)
    {
        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
            GameLoadingPopupManager.Instance.HideLoadingPopup();
        }
        else
        {
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), SendChangeTeamBeforeFight, null, GameLoadingPopup.ButtonStyle.OK);
        }
    }
	
	/// <summary>
	/// Refuses when the team has exactly one card and shows a tip. Otherwise it calls JoinTeam with
	/// the selected card and slot and syncs the team like a confirm.
	/// </summary>
	void OnHeroDeselect()
	{
		if (gameManager.CurrentPlayer.GetCardsInTeamCount() == 1)
		{
			string keyStr = LocalizationX.instance.Get("TEAM_AT_LEAST_ONE_MEMBER");
            GameLoadingPopupManager.Instance.ShowTip(keyStr, null, null, GameLoadingPopup.ButtonStyle.OK);
			return;
		}
		
		gameManager.CurrentPlayer.JoinTeam(SelectedCardInBag, selectMemberIndex);
		SendChangeTeam();
	}
	
	/// <summary>
	/// Returns from the detail screen to the hero list.
	/// </summary>
	void OnCloseDetail()
	{
		ShowSelectScreen(SCREEN_HERO);
	}
	
	/// <summary>
	/// Starts a fresh sale: empties the sell list and total, then shows the bag in sell mode.
	/// ResponseSellSelectedCard also calls it to refresh after a sale.
	/// </summary>
	public void OnSellTab()
    {
        UserDataLogger.LogEvent(LogEventName.E_MENU_HERO_SELL);
		sellHeroes.Clear();
		totalPrice = 0;
		PocketUI.Instance.ShowBagSell();
	}

    void OnSellConfirm()
    {
        UserDataLogger.LogEvent(LogEventName.E_CLICK_SELL);
		SellSelectedCard();
    }
	
	/// <summary>
	/// Shows the evolution screen with its state reset and sends the matching tutorial event.
	/// </summary>
	public void OnEvoTab()
	{
		UserDataLogger.LogEvent(LogEventName.E_MENU_EVO);
		ShowSelectScreen(SCREEN_HERO_EVO);
		screen[SCREEN_HERO_EVO].GetComponent<EvolutionMenu>().Reset();
        TutorialSystem.Instance.ProcessEvent(new TutorialMainMenuTearmSet33_1_ToNextEvent());
	}
	
	/// <summary>
	/// Opens level-up with cleared totals and material list. A target hero kept from earlier is
	/// dropped if the player no longer owns a card with that id, for example after selling it.
	/// </summary>
	public void OnLevelUp()
	{
        UserDataLogger.LogEvent(LogEventName.E_MENU_LEVELUP);
		gameManager.totalCost = 0;
		gameManager.totalExp = 0;
		gameManager.ElementHeroes.Clear();
		ShowSelectScreen(SCREEN_HERO_LEVEL);
		if (gameManager.targetHero != null)
		{
			TeamCharacter targetHero = gameManager.CurrentPlayer.MyCharacter.Find(member => member.Id == gameManager.targetHero.Id);
			if (targetHero == null)
			{
				gameManager.targetHero = null;
			}
		}
		screen[SCREEN_HERO_LEVEL].GetComponent<LevelUpMenu>().Reset();
		TutorialSystem.Instance.ProcessEvent(new TutorialToLevelupMenuEvent());
        TutorialSystem.Instance.ProcessEvent(new TutorialMainMenuTearmSet33_ToNextEvent());
	}
	
	public void OnSelectLevelupTarget()
	{
		PocketUI.Instance.ShowBagLevelupTarget();
	}
	
	public void OnSelectEvolutionTarget()
	{
		PocketUI.Instance.ShowBagEvolutionTarget();
	}
	
	/// <summary>
	/// Returns to the level-up screen after materials are chosen and reloads the target hero there.
	/// </summary>
	public void OnLevelupConfirm()
	{
		ShowSelectScreen(SCREEN_HERO_LEVEL);
		screen[SCREEN_HERO_LEVEL].GetComponent<LevelUpMenu>().InitHero();
		
		TutorialSystem.Instance.ProcessEvent(new TutorialLevelupConfirmMaterialEvent());
	}
	
	private void OnUpdatePlan()
	{
	}
	
	/// <summary>
	/// Opens the plan popup and hides the first introduction panel.
	/// </summary>
	private void OnToPlan()
	{
		planPopup.SetActive(true);
		introductionScreen[0].SetActive(false);
	}
	
	private void OnTutorial()
	{
		OnNextTutorial();
	}
	
	/// <summary>
	/// Coin button goes to the shop's purchase tab.
	/// </summary>
	private void OnAddCoin()
	{
		ShowSelectScreen(SCREEN_SHOP);
		shopScreen.OnIapTab();
	}
	
	/// <summary>
	/// Diamond button goes to the shop's masonry tab.
	/// </summary>
	private void OnAddDiamond()
	{
		ShowSelectScreen(SCREEN_SHOP);
		shopScreen.OnMasonry();
	}
	
	private void OnSliderChange(float value)
	{
	
	}
	
	/// <summary>
	/// Friends toolbar entry; after the stage change the friend screen is initialised and toolbar
	/// button 4 is highlighted.
	/// </summary>
	public void OnFriends()
	{
		MainWindowUI mainWidowScript = GetComponent<MainWindowUI>();
		TabController.Instance.SetVisible(true);
		mainWidowScript.ChangeMenuStage(EMainButton.Friend, OnFriendsCallback);
	}
	
	void OnFriendsCallback(){
        selectBt(btCenter[4]);
        UserDataLogger.LogEvent(LogEventName.E_MENU_FRIEND);
        ShowSelectScreen(SCREEN_FRIEND);
        FriendMenu friendMenu = screen[SCREEN_FRIEND].GetComponent<FriendMenu>();
        friendMenu.InitScreen();
	}
	
	/// <summary>
	/// Shows the friend request screen, initialised fresh on each call.
	/// </summary>
	public void OnFriendApply()
	{
		UserDataLogger.LogEvent(LogEventName.E_MENU_FRIEND_REQUEST);
		ShowSelectScreen(SCREEN_FRIEND_APPLY);
		FriendRequestMenu friendMenu = screen[SCREEN_FRIEND_APPLY].GetComponent<FriendRequestMenu>();
		friendMenu.InitScreen();
	}
	
	public void OnSignOut()
	{
	}

	/// <summary>
	/// Completion callback in the Process-counter style: once no requests are pending and none
	/// failed, it saves the war team and loads the splash scene.
	/// </summary>
	private void wordHistoryCallBack()
	{
		if(gameManager.Process.Count == 0)
		{
			loadingPopup.Hide();
			if(gameManager.errorCount==0)
			{
				Debug.Log("error count!!!!"+gameManager.errorCount);
				gameManager.SaveWarTeam(gameManager.WarTeam);
				StartCoroutine(LoadSceneAsync(Constants.SPLASH_SCREEN,loadingPopup));
				Debug.Log("backUp is Ok!!!!");
			}
		}
	}

    /// <summary>
    /// On NetOK, saves the war team and reloads the splash scene; any other reply only hides the
    /// popup.
    /// </summary>
    void SaveWordHistoryAfter(NetSystem.Message netmsg)
    {
        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
        	Debug.Log("MainMenu.SaveWordHistoryAfter");
            loadingPopup.Hide();
            gameManager.SaveWarTeam(gameManager.WarTeam);
            StartCoroutine(LoadSceneAsync(Constants.SPLASH_SCREEN, loadingPopup));
        }
        else
        {
            loadingPopup.Hide();
        }
    }

    /// <summary>
    /// Picks the startup path. A pending sync flag always reloads from the server. Otherwise,
    /// players at or before the onAdventureButton tutorial step get the initial screen, and others
    /// reload only if player or team data has not been synced yet. Time cards, the header and the
    /// main-menu tutorial event are handled on every path.
    /// </summary>
    void Init()
    {
        Debug.Log("MainMenu.Init");
		Debug.Log("gameManager.SyncDataInMainMenu " + gameManager.SyncDataInMainMenu.ToString() );
		if(gameManager.SyncDataInMainMenu)
		{
			LoadGameInitInfoFromServer();	
		}
		else
		{
			if(gameManager.CurrentPlayer.TutorialStep <= TutorialStep.onAdventureButton)
			{
				ShowInitScreen();
			}
			else if(!gameManager.hasInitSyncPlayerData || !gameManager.hasInitSyncTeamData)
			{
				LoadGameInitInfoFromServer();
			}
			else
			{
				ShowInitScreen();
			}
		}
		GameManager.GetInstance().CurrentPlayer.CheckAndSaveTimeCard();
		
        Debug.Log("MainMenu DisplayPlayer");
        HeaderControl headerScript = gameObject.GetComponentInChildren<HeaderControl>();
        headerScript.DisplayPlayer();
		if (TutorialSystem.Instance == null)
		{
			Debug.Log("TutorialSystem.Instance null");
		}
		else
		{
			TutorialSystem.Instance.ProcessEvent(new MainMenuLoadEvent());
		}
        
        Debug.Log("MainMenu.Init Over");
    }
	
	/// <summary>
	/// Starting point of the sync chain: quests, then teams, then friends, each started from the
	/// previous reply.
	/// </summary>
	void LoadGameInitInfoFromServer()
	{
        LoadQuest();
	}

    /// <summary>
    /// Shows the loading popup, which stays up until LoadFriendAfter succeeds.
    /// </summary>
    void LoadQuest()
    {
        GameLoadingPopupManager.Instance.ShowLoadingPopup();
        StartCoroutine(GameManager.GetInstance().LoadQuestProgressNew(gameManager.CurrentPlayer.PlayerId, LoadQuestAfter));
    }

    void LoadTeams()
    {
        StartCoroutine(GameManager.GetInstance().LoadTeamCharacterNew(gameManager.CurrentPlayer.PlayerId, LoadTeamAfter));
    }

    void LoadFriends()
    {
        StartCoroutine(GameManager.GetInstance().LoadFriendNew(gameManager.CurrentPlayer.PlayerId, LoadFriendAfter));
    }

    /// <summary>
    /// Each step in the chain retries itself from the tip's OK on failure, so the chain resumes at
    /// the step that failed instead of starting over.
    /// </summary>
    void LoadQuestAfter(NetSystem.Message netmsg)
    {
        if(netmsg.State == NetSystem.Message.EState.NetOK)
        {
            LoadTeams();
        }
        else
        {
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), LoadQuest, null, GameLoadingPopup.ButtonStyle.OK);
        }
    }
    /// <summary>
    /// Redraws the team only if the team screen is already showing, then moves on to friends.
    /// </summary>
    void LoadTeamAfter(NetSystem.Message netmsg)
    {
        if(netmsg.State == NetSystem.Message.EState.NetOK)
        {
            if (screen[SCREEN_TEAM].activeSelf)
            {
                DisplayTeamCharacter();
            }
            LoadFriends();
        }
        else
        {
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), LoadTeams, null, GameLoadingPopup.ButtonStyle.OK);
        }
    }

    /// <summary>
    /// Last step: sends the second main-menu tutorial event when flagged, hides the popup and shows
    /// the team screen.
    /// </summary>
    void LoadFriendAfter(NetSystem.Message netmsg)
    {
        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
            if (TutorialSystem.isMainMenu2)
            {
                TutorialSystem.Instance.ProcessEvent(new TutorialMainMenu2Event());
            }
            GameLoadingPopupManager.Instance.HideLoadingPopup();
            OnMyTeam();
        }
        else
        {
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), LoadFriends, null, GameLoadingPopup.ButtonStyle.OK);
        }
    }

	/// <summary>
	/// A player before the onAdventureButton step is given a starter team: the first owned card
	/// goes to position 0, becomes leader and fills the first team and war-team slots. The tutorial
	/// is then set to tearmSet_1 and advanced once. MyCharacter must not be empty here.
	/// </summary>
	void ShowInitScreen()
	{
        Debug.Log("ShowInitScreen");

        if (gameManager.CurrentPlayer.TutorialStep < TutorialStep.onAdventureButton)
        {
			gameManager.CurrentPlayer.MyCharacter[0].TeamPos = 0;
			gameManager.CurrentPlayer.Leader = gameManager.CurrentPlayer.MyCharacter[0].Id;
            gameManager.CurrentPlayer.Team[0] = gameManager.CurrentPlayer.MyCharacter[0].Id;
            gameManager.WarTeam[0] = gameManager.CurrentPlayer.MyCharacter[0].Id;

			gameManager.CurrentPlayer.TutorialStep = TutorialStep.tearmSet_1;
			OnNextTutorial();
            TutorialSystem.Instance.ProcessEvent(new TutorialMainMenuEvent());
            gameManager.CurrentQuest = null;
		}

	    if (screen[SCREEN_TEAM].activeSelf)
	    {
	        DisplayTeamCharacter();
	    }
	    OnMyTeam();
	}

    /// <summary>
    /// Builds the adventure scene list for one category. When the player has no game progress,
    /// scene 0 / quest 0 is unlocked first. Normal scenes use tab 0 and all other categories use
    /// tab 1. If the tab bar is not found as a child, it is made visible and searched again.
    /// </summary>
    public void CreateSceneList(Category scenetype)
    {
        if (gameManager.GameProgress.Count == 0)
        {
			instance.InitQuestProgress();
        }

        TabController tab = gameObject.GetComponentInChildren<TabController>();
        if (tab == null)
        {
			TabController.Instance.SetVisible(true);
            tab = gameObject.GetComponentInChildren<TabController>();
        }
        if (tab != null)
        { 
	        AdventureUI adresolution = gameObject.GetComponentInChildren<AdventureUI>();
			if(scenetype == Category.NormalScene)
			{
				tab.CurTabIndex = 0;
			}
			else
			{
				tab.CurTabIndex = 1;
			}

        }

		AdventureUI adventureScript = gameObject.GetComponentInChildren<AdventureUI>();
		if (adventureScript != null)
		{
			adventureScript.CreateSceneItems(scenetype);
            adventureScript.EnableTabAgent_Scene();
		}
		// Uses tab, which the code above expects to have been found.
		tab.SetTabState(tab.CurTabIndex);
		TutorialSystem.Instance.ProcessEvent( new TutorialLevelListLoadEvent() );
    }
    /// <summary>
    /// Rebuilds the list for the category the adventure screen is showing now.
    /// </summary>
    public void CreateSceneList()
    {
		AdventureUI adScript = gameObject.GetComponentInChildren<AdventureUI>();
		Category scenetype = adScript.GetSceneType();
		CreateSceneList(scenetype);
	}

    //显示Scenes列表
    public void CreateNormalSceneList()
    {
		CreateSceneList(Category.NormalScene);
    }

    public void CreateEventSceneList()
    {
		CreateSceneList(Category.EventScene);
    }

	//选择关卡时生成关卡列表
	private void CreatQuestList(int sceneId)
	{
		Debug.Log("CreatQuestList");
        Scene scene = gameManager.SceneContainer.GetScene(sceneId);

		AdventureUI adresolution = gameObject.GetComponentInChildren<AdventureUI>();
		if (adresolution != null)
		{
			adresolution.CreateQuestItems(scene);
		}
		TutorialSystem.Instance.ProcessEvent( new TutorialLevelListLoadEvent() );
	}
	
	/// <summary>
	/// Sets clip index as a looping track and plays it only when MusicFlag is 0; any other flag
	/// stops playback. Index must be within the music array.
	/// </summary>
	public void PlayMusic(int index)
	{
		AudioClip sound = music[index];
		mainAudio.clip = sound;
		mainAudio.loop = true;
		if (gameManager.MusicFlag == 0)
		{
			Debug.Log("PlayMusic play");
			mainAudio.Play();
		}
		else
		{
			Debug.Log("PlayMusic stop");
			mainAudio.Stop();
		}
    }

	public void SetMusicVolume(float volume)
	{
    	mainAudio.volume = volume;
	}

    /// <summary>
    /// Seeds progress for a new player: marks scene 0 and its quest 0 unlocked locally, then saves
    /// that quest to the server.
    /// </summary>
    public void InitQuestProgress()
    {
        gameManager.SceneContainer.scenes[0].Status = GameStatus.Unlocked;
		Quest unlockedQuest = gameManager.SceneContainer.GetQuest(0, 0);
		unlockedQuest.Status = GameStatus.Unlocked;
        QuestProgress firstRecord = new QuestProgress();
        firstRecord.PlayerId = gameManager.CurrentPlayer.PlayerId;
        firstRecord.SceneId = 0;
        firstRecord.QuestId = 0;
        firstRecord.Status = GameStatus.Unlocked;
        firstRecord.UpdateDate = webTime.Now;
        NetSystem.Message netmsg = new NetSystem.Message();
        netmsg.SetData<Quest>(unlockedQuest);
        StartCoroutine(gameManager.SaveQuestProgressNew(netmsg, SaveQuestProgressAfter));
    }

    /// <summary>
    /// On any reply other than NetOK, posts the same message again with itself as callback, so it
    /// keeps resending until the server accepts.
    /// </summary>
    void SaveQuestProgressAfter(NetSystem.Message netmsg)
    {
		if(netmsg.State == NetSystem.Message.EState.NetOK)
		{
		}
		else
		{
            StartCoroutine(gameManager.SaveQuestProgressNew(netmsg, SaveQuestProgressAfter));
		}
    }
	
	
	#region Helper Methods
	#endregion
	
    /// <summary>
    /// Deactivates every active screen except index; the guild window is always closed through
    /// HideWindow, even when it is the target. After that, an index outside the array leaves all
    /// screens hidden, which is how -1 clears the view.
    /// </summary>
    public void ShowSelectScreen(int index)
    {
        for (int i = 0; i < screen.Length; ++i)
        {
            if (screen[i].activeSelf)
            {
				if(i == SCREEN_GUILDWINDOW)
				{
					GuildWindow.Instance.HideWindow();
				}
				else if (i != index)
                {
                    screen[i].SetActive(false);
                }
            }
        }
		Debug.Log(" errorr  index  "+index.ToString());
        if (index < 0 || index >= screen.Length)
        {
            return;
        }
        screen[index].SetActive(true);
    }

    private void DisplayTeamCharacter()
    {
        Debug.Log("MainMenu.DisplayTeamCharacter");

		heroTeamUI.SetTeamUI();

        Debug.Log("MainMenu.DisplayTeamCharacter over");
    }
	
	private int nowCost = 0;
	/// <summary>
	/// Shows the leadership mask when the card's cost after the change would exceed the player's
	/// leadership. It then walks the first five team slots: a card found in the team keeps
	/// OnHeroSelected as its click handler, while otherwise the handler is cleared and a card not
	/// in the team gets the "lackLeadership" text in its second label. Within limits, the mask is
	/// hidden and clicks select the card.
	/// </summary>
	private void Leapship(int afterCost, UISprite uisprite, UIButtonMessage uiBttMess, TeamCharacter card)
	{
		if (afterCost > gameManager.CurrentPlayer.Leadership)
		{
			for (int i = 0; i < 5; ++i)
			{
				uisprite.gameObject.SetActive(true);
				if (gameManager.CurrentPlayer.Team[i] == card.Id)
				{	
					uiBttMess.functionName = "OnHeroSelected";
					break;
				}
				else
				{
					uiBttMess.functionName = string.Empty;
					if (!gameManager.IsInTeam(card.Id))
					{
						UILabel[] levelAndExp = uisprite.transform.parent.gameObject.GetComponentsInChildren<UILabel>();
						levelAndExp[1].text = LocalizationX.instance.Get("lackLeadership");
						levelAndExp[1].color = Color.white;
                        levelAndExp[1].effectStyle = UILabel.Effect.None;
					}
				}
			}
		}
		else
		{
			uiBttMess.functionName = "OnHeroSelected";
			uisprite.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Completion callback in the Process-counter style: it shows the team once no requests are
	/// pending and none failed, and at tearmSet_13 it also saves the player.
	/// </summary>
	void AfterChangeTeam()
	{
		if(gameManager.Process.Count == 0)
		{
			loadingPopup.Hide();
			if(gameManager.errorCount==0)
			{
				OnMyTeam();
				DisplayTeamCharacter();
				if(gameManager.CurrentPlayer.TutorialStep==TutorialStep.tearmSet_13)
				{
					StartCoroutine(gameManager.SavePlayer(gameManager.CurrentPlayer,false,emptyFun));
				}
			}
		}
	}
	
	/// <summary>
	/// Shows the friend-helper screen for the chosen quest.
	/// </summary>
	private void ShowSelectFriendScreen()
	{
		ShowSelectScreen(SCREEN_SELECT_FRIEND);
		SelectFriendMenu selectFriendScript = gameObject.GetComponentInChildren<SelectFriendMenu>();
		selectFriendScript.InitScreen();
	}
	
	public void ShowFriend()
	{
        Debug.Log("ShowFriend");
		ShowSelectScreen(SCREEN_FRIEND);
		FriendMenu friendMenu = gameObject.GetComponentInChildren<FriendMenu>();
		friendMenu.InitScreen();
	}
	
	/// <summary>
	/// Builds the pre-battle confirm screen. It shows the quest's text, lists up to four drop cards
	/// from its monsters, then lays out the team plus any friend helper by TeamOrder on the war
	/// slots, stores that list as CardsOnBattle and saves the war team.
	/// </summary>
	public void ShowConfirmHeroScreen()
	{
		int i;
		for (i = 0; i < 4; i++)
		{
			cardDrop[i].SetActive(false);
		}	
		
		Quest quest = gameManager.SceneContainer.GetQuest(this.selectSceneId, this.selectQuestId);
		heroTask[0].text = string.Format("{0}", quest.Name);
		heroTask[1].text = string.Format("{0}", quest.Description);
		heroTask[2].text = string.Format("+{0}", quest.Exp);
		
		ShowSelectScreen(SCREEN_HERO_CONFIRM);	
		Utils.EnableButton(WarButton, (int)Constants.ESortingOrder.BUTTON_2);
		int limit;
		List<Character> list = new List<Character>();
		list.Clear();
		List<int> checkids = new List<int>();
		checkids.Clear();
		Quest selectQuest = gameManager.SceneContainer.GetQuest(selectSceneId, selectQuestId);
		if (selectQuest.BattleList != null)
		{
			for (int i1 = 0; i1 < selectQuest.BattleList.Count; ++i1)
			{
				Battle battle = selectQuest.BattleList[i1];
				for (int j1 = 0; j1 < battle.Monsters.Length; ++j1)
				{
					if (battle.Monsters[j1] != 0)
					{
						int id = battle.Monsters[j1];
						int monsterhp = battle.MonsterHP[j1];
						int monsterattack = battle.MonsterAttack[j1];
						Character mCharacter = gameManager.CharacterContainer.GetMonsterCharacter(id, monsterhp, monsterattack);
						// Monsters with ids 61..100 or 250..259 are skipped, as are monsters with
						// a DropRate of 0. Each remaining character id is counted once, so a
						// monster in several battles gives one entry.
						if ((mCharacter.CharacterId  < 61) || (mCharacter.CharacterId  > 100))
						{
                            if (mCharacter.CharacterId < 250 || mCharacter.CharacterId > 259)
                            {
                                if (!checkids.Contains(mCharacter.CharacterId) && mCharacter.DropRate != 0)
                                {
                                    checkids.Add(mCharacter.CharacterId);
                                    list.Add(mCharacter);
                                }
                            }
						}
					}
				}
			}
			// At most four drop slots: seven candidates show the first four, two show two, and the
			// rest stay hidden from the reset above.
			if (list.Count <= 4)
			{
				limit = list.Count;
			}
			else
			{
				limit = 4;
			}
			
			
			for (int j = 0; j < limit; j++)
			{
					cardDrop[j].SetActive(true);
					UISprite[] sprites = cardDrop[j].GetComponentsInChildren<UISprite>();
					UILabel[] labels = cardDrop[j].GetComponentsInChildren<UILabel>();
					if (list[j] != null)
					{
						// The slot shows the monster's DropCard at level 1, not the monster
						// itself.
						Character characterInfo = gameManager.CharacterContainer.GetCharacter(list[j].DropCard, 1);
						cardDrop[j].GetComponent<CardItemUI>().SetCard(new TeamCharacter(characterInfo));
					}
			}
		}	
		
		List<TeamCharacter> teamCharacter = new List<TeamCharacter>();
        teamCharacter.AddRange(gameManager.CurrentPlayer.GetCardsInTeam(Player.TeamOrderCompareFunc));
		// Cards still without an order (-1) take their index in the sorted team list, so a fresh
		// team of three gets orders 0, 1 and 2.
		for (int i3 = 0; i3 < teamCharacter.Count; ++i3)
		{
			TeamCharacter character = teamCharacter[i3];
			if (character.TeamOrder == -1)
			{
				character.TeamOrder = i3;
			}
		}
		
		// Places the friend's helper card. If its order is free, it keeps that order. If the order
		// is taken, or it has none, the search starts at eHALLBACK_MAX - 1 and walks down to 0 for
		// the first free order. If every order is taken, the helper is not added.
		if (gameManager.friend != null)
		{
			if (gameManager.friend.FriendHero != null)
			{
				if (gameManager.friend.FriendHero.TeamOrder != -1)
				{
					TeamCharacter card = teamCharacter.Find(p => p.TeamOrder == gameManager.friend.FriendHero.TeamOrder);
					if (card != null)
					{
						for (int i3 = (int)Constants.EPositionIndex.eHALLBACK_MAX; i3 > 0; --i3)
						{
							int pos = i3 - 1;
							TeamCharacter searchcard = teamCharacter.Find(p => p.TeamOrder == pos);
							if (searchcard == null)
							{
								gameManager.friend.FriendHero.TeamOrder = pos;
								teamCharacter.Add(gameManager.friend.FriendHero);
								break;
							}
						}
					}
					else
					{
						teamCharacter.Add(gameManager.friend.FriendHero);
					}
				}
				else
				{
					for (int i3 = (int)Constants.EPositionIndex.eHALLBACK_MAX; i3 > 0; --i3)
					{
						int pos = i3 - 1;
						TeamCharacter searchcard = teamCharacter.Find(p => p.TeamOrder == pos);
						if (searchcard == null)
						{
							gameManager.friend.FriendHero.TeamOrder = pos;
							teamCharacter.Add(gameManager.friend.FriendHero);
							break;
						}
					}
				}
			}
		}

		gameManager.CardsOnBattle = teamCharacter;
		
		//角色卡
		CardItemUI[] cardInBattleFieldWar = gotoWarList.GetComponentsInChildren<CardItemUI>();
        //一定要按照Pos排一下位子
        System.Array.Sort<CardItemUI>(cardInBattleFieldWar, CardItemCompareFunc);
        for (i = 0; i < cardInBattleFieldWar.Length; ++i)
		{
            CardItemUI cardInBattleUI = cardInBattleFieldWar[i];
            TeamCharacter cardInBattle = teamCharacter.Find(p => p.TeamOrder == i);
            if (cardInBattle == null)
            {
                cardInBattleUI.ResetCard();
                cardInBattleUI.SetSpecialIcon("empDat");
            }
            else
            {
                cardInBattleUI.SetCard(cardInBattle);
            }
		}
		
		// Task icon depends on the current scene's category and the quest's status.
		taskIcon.spriteName = gameManager.SceneContainer.GetTaskIconName(gameManager.CurrentScene.Category,quest.Status);

		gameManager.SaveWarTeam(gameManager.WarTeam);
	}
	
    /// <summary>
    /// Orders slots by column, then by row: x ascending, and within the same column y descending.
    /// Positions less than 5 units apart count as equal, so slots at x 0 and x 3 share a column and
    /// their order comes from y: the one at y 100 sorts before the one at y -20.
    /// </summary>
    private static int CardItemCompareFunc(CardItemUI a, CardItemUI b)
    {
        Vector3 apos = a.transform.localPosition;
        Vector3 bpos = b.transform.localPosition;
        return CompareX(apos,bpos) == 0 ? 
                CompareY(apos,bpos) : 
                CompareX(apos,bpos);
    }
    private static int CompareX(Vector3 a, Vector3 b)
    {
        const float range = 5.0f;
        if (Math.Abs(a.x - b.x) < range)
        {
            return 0;
        }
        return a.x - b.x < 0 ?
                -1 :
                1; 
    }
    /// <summary>
    /// Reversed sign compared with CompareX, so a higher y comes first.
    /// </summary>
    private static int CompareY(Vector3 a, Vector3 b)
    {
        const float range = 5.0f;
        if (Math.Abs(a.y - b.y) < range)
        {
            return 0;
        }
        return a.y - b.y < 0 ?
                1 :
                -1;
    }
	
	/// <summary>
	/// Current bag page; each page holds SCREEN_POCKETWINDOW cards.
	/// </summary>
	private int heroPage = 0;
	//翻页功能，更换界面时需要更新
	private void UpdateHeroeStatus(bool show)
	{
		for (int i = SCREEN_POCKETWINDOW * heroPage; i < gameManager.CurrentPlayer.MyCharacter.Count; ++i)
		{
            int childnum = allHeroList.transform.childCount;
            if (allHeroList.transform.childCount <= (i - SCREEN_POCKETWINDOW * heroPage))
            {
                break;
            }
            Transform it = allHeroList.transform.GetChild(i - SCREEN_POCKETWINDOW * heroPage);
			UILabel id = it.GetChild(4).GetComponent<UILabel>();
			UISprite sp = it.GetChild(6).GetComponent<UISprite>();

			if (id == null || sp == null)
			{
				return;
			}
			if (gameManager.targetHero == null)
            {
				return;
			}
            if (string.Empty.Equals(id.text) && gameManager.CurrentPlayer.MyCharacter[i].Id != gameManager.targetHero.Id)
            {
				sp.gameObject.SetActive(show);
			}
		}
	}
	
	/// <summary>
	/// Numbers the material cards 1, 2, 3 in bag order, not in the order they were chosen, writing
	/// each number into the card row's child 4 label on the current page.
	/// </summary>
	private void UpdateElementHeroNo()
	{
		int i = 1;
		for (int j = 0; j < gameManager.CurrentPlayer.MyCharacter.Count; j++)
		{
			for (int k = 0; k < gameManager.ElementHeroes.Count; k++)
			{
				if (gameManager.CurrentPlayer.MyCharacter[j].Id == gameManager.ElementHeroes[k])
				{
					allHeroList.transform.GetChild(j - SCREEN_POCKETWINDOW * heroPage).GetChild(4).GetComponent<UILabel>().text = string.Format("{0}", i);
					i++;
				}
			}
		}
	}
	
	/// <summary>
	/// Numbers the cards marked for sale 1, 2, 3 in bag order, writing each number into the card
	/// row's child 4 label.
	/// </summary>
	private void UpdateSellHeroNo()
	{
		int i = 1;
		for (int j = 0; j < gameManager.CurrentPlayer.MyCharacter.Count; j++)
		{
			for (int k = 0; k < sellHeroes.Count; k++)
			{
				if (gameManager.CurrentPlayer.MyCharacter[j].Id == sellHeroes[k].Id)
				{
					allHeroList.transform.GetChild(j).GetChild(4).GetComponent<UILabel>().text = string.Format("{0}", i);
					i++;
				}
			}
		}
	}
	
	/// <summary>
	/// Completion callback in the Process-counter style: it redraws the team only if that screen is
	/// showing.
	/// </summary>
	private void AfterLoadHeroList()
	{
		if (gameManager.Process.Count == 0)
		{
			loadingPopup.Hide();
			if (gameManager.errorCount == 0)
			{
                if (screen[SCREEN_TEAM].activeSelf)
                {
                    DisplayTeamCharacter();
                }
			}
		}
	}

	/// <summary>
	/// Creates a level-1 card for each id in INIT_HERO_ID and saves it, with TeamPos set to its
	/// index + 1. All saves share AfterOnboard, and the retry function points back here.
	/// </summary>
	void OnboardInitHero ()
	{
		loadingPopup.ShowLoading();
		loadingPopup.retryFunc = OnboardInitHero;
        for (int i = 0; i < Constants.INIT_HERO_ID.Length; ++i)
		{
			Character unitCharacter = gameManager.CharacterContainer.GetCharacter(Constants.INIT_HERO_ID[i],1);
			if (unitCharacter != null)
			{
				TeamCharacter inittydun = new TeamCharacter(unitCharacter);
				inittydun.PlayerId = gameManager.CurrentPlayer.PlayerId;
				inittydun.ObtainDate = webTime.Now;
				inittydun.TeamPos = i+1;
			
				StartCoroutine(gameManager.SaveTeamCharacter(AfterOnboard, inittydun, false));
			}
		}
	}
	
	/// <summary>
	/// Runs only after the last pending save. Each starter card is found in the bag by character id
	/// and placed in the team and war team at its TeamPos, then the war team is saved and the team
	/// redrawn.
	/// </summary>
	void AfterOnboard()
	{
		if (gameManager.Process.Count == 0)
		{
			loadingPopup.Hide();
			if (gameManager.errorCount == 0)
			{
				for (int i = 0; i < Constants.INIT_HERO_ID.Length; ++i)
				{
					int initId = Constants.INIT_HERO_ID[i];
					TeamCharacter character = gameManager.CurrentPlayer.MyCharacter.Find(c=>c.CharacterId == initId);
					
                    gameManager.CurrentPlayer.Team[character.TeamPos] = character.Id;
                    gameManager.WarTeam[character.TeamPos] = character.Id;
				}
				gameManager.SaveWarTeam(gameManager.WarTeam);
				DisplayTeamCharacter();
			}
		}
	}
	
	/// <summary>
	/// Checks the sell list before sending. An empty list does nothing. Any card still in the team
	/// stops the sale with a tip. Cards with Rank + (EvolutionPotential - EvolutionStage) of 6 or
	/// more, or with character id 211..215, need an extra confirmation; for example Rank 4 with 2
	/// evolutions left gives 6.
	/// </summary>
	private void SellSelectedCard()
	{
		if (sellHeroes == null || sellHeroes.Count == 0)
        {
            return;
        }

        bool valuable = false;
        for (int it = 0; it < sellHeroes.Count; ++it )
        {
            TeamCharacter card = sellHeroes[it];
            if (card.Rank + (card.EvolutionPotential - card.EvolutionStage) >= 6 || (card.CharacterId >= 211 && card.CharacterId <= 215))
            {
                valuable = true;
            }
            if(card.IsInTeam())
            {
                string confirm = LocalizationX.instance.Get("SELECTED_CARD_IN_TEAM_TIP");
                GameLoadingPopupManager.Instance.ShowTip(confirm, null, null, GameLoadingPopup.ButtonStyle.OK);
                return;
            }
        }
        if (valuable)
        {
            string confirm = LocalizationX.instance.Get("SELECTED_CARD_VALUABLE_TIP");
            GameLoadingPopupManager.Instance.ShowTip(confirm, () => { SellSelectedCardImpl(); }, null, GameLoadingPopup.ButtonStyle.OKCANCEL);
            return;
        }

        SellSelectedCardImpl();
    }

    /// <summary>
    /// Posts the sell list, player id and server time, with an empty packet string.
    /// </summary>
    void SellSelectedCardImpl()
    {
        GameLoadingPopupManager.Instance.ShowLoadingPopup();
        NetSystem.Message netmsg = new NetSystem.Message();
        SellCardNetMsg sellCardNetMsg = new SellCardNetMsg();
        sellCardNetMsg.Cards = sellHeroes;
        sellCardNetMsg.PlayerId = gameManager.CurrentPlayer.PlayerId;
        sellCardNetMsg.TimeStamp = ServerTime.GetNewTime().Now;
        sellCardNetMsg.PacketString = string.Empty;

        netmsg.SetData<SellCardNetMsg>(sellCardNetMsg);
        StartCoroutine(gameManager.PostMessage_SendSellCardMsg(netmsg, ResponseSellSelectedCard));
    }

    /// <summary>
    /// On NetOK, removes each sold card from the bag, adds the sum of their sell prices to the
    /// coins, refreshes the header and reopens the sell bag empty. On failure, OK retries the whole
    /// check and Cancel drops the selection.
    /// </summary>
    void ResponseSellSelectedCard(NetSystem.Message netmsg)
    {
        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
            GameLoadingPopupManager.Instance.HideLoadingPopup();

            int sellvalue = 0;
            foreach (TeamCharacter hero in sellHeroes)
            {
                TeamCharacter unit = gameManager.CurrentPlayer.MyCharacter.Find(c => c.Id == hero.Id);
                gameManager.CurrentPlayer.MyCharacter.Remove(unit);
                sellvalue += hero.PriceOnSell();
            }
            gameManager.CurrentPlayer.Coin += sellvalue;
            header.DisplayPlayer();
            OnSellTab();
            sellHeroes.Clear();
            totalPrice = 0;
        }
        else
        {
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), 
                SellSelectedCard, () => { sellHeroes.Clear(); totalPrice = 0; OnSellTab(); }, GameLoadingPopup.ButtonStyle.OKCANCEL);
        }
        
    }

    void AfterHeroSold()
    {
    }
	
	
	#region show different introduction
	/// <summary>
	/// Activates the introduction panel at index and deactivates the others, skipping null entries;
	/// an index outside the array hides them all.
	/// </summary>
	private void ShowIntroduction(int index)
	{
		for (int i = 0; i < introductionScreen.Length; i++)
		{
			if (introductionScreen[i] != null)
			{
				if (i == index)
				{
					introductionScreen[i].SetActive(true);
				}
				else
				{
					introductionScreen[i].SetActive(false);
				}
			}
		}
	}
	#endregion
	
	#region New Tutorial


	
	/// <summary>
	/// Every tutorial advance from this menu goes through this one event.
	/// </summary>
	public void OnNextTutorial()
	{
		TutorialSystem.Instance.ProcessEvent( new ToTutorialNextEvent() );
	}
	
	#endregion
	
	#region for drop down games list
	/// <summary>
	/// Callback for saves whose result needs no action; it only logs when the finished batch had
	/// errors.
	/// </summary>
	public void emptyFun()
	{
		if(gameManager.Process.Count == 0)
		{
			if(gameManager.errorCount==0)
			{
				return;
			}
			Debug.Log("errorCount"+gameManager.errorCount);
		}
	}
	
    /// <summary>
    /// Opens the registration screen at index 16 with empty inputs and no hint shown.
    /// </summary>
    private void OnShowReg()
    {
		ShowSelectScreen(16);
		Utils.EnableButton(_btnOnReg, -1);
		showRegHit(-1);
		_inputEmail.value = String.Empty;
        _inputPassword.value = String.Empty;
        _inputPasswordConfirm.value = String.Empty;
	}
	
	/// <summary>
	/// Validates in order: email format (hint 0), non-empty password (hint 1) and a matching
	/// confirmation (hint 2); the first failure shows its hint and stops. Email and password are
	/// then written into the current player. Only passwords shorter than 31 characters are hashed;
	/// longer strings are stored as entered. The email check starts a chain that ends in afterReg.
	/// </summary>
	private void OnReg()
    {
		string email = _inputEmail.value;
        if (!Utils.IsEmail(email))
        {
            Debug.Log("reg email wrong!");
            showRegHit(0);
            return;
        }
		
		string password = _inputPassword.value;string passwordConfirm = _inputPasswordConfirm.value;
        if (String.IsNullOrEmpty(password))
        {
            Debug.Log("reg password is null!");
            showRegHit(1);
            return;
        }
        if (password != passwordConfirm)
        {
            Debug.Log("reg password isn't same!");
            showRegHit(2);
            return;
        }
		
		loadingPopup.ShowLoading();
		loadingPopup.retryFunc = OnReg;
		showRegHit(-1);
		
		gameManager.CurrentPlayer.Email = email;
        string md5password = password;
        // 检测字符串长度。
        if (md5password.Length < 31)
        {
            md5password = Utils.GetMd5Hash(md5password);
        }
		gameManager.CurrentPlayer.Password = md5password;
		
		StartCoroutine(GameManager.GetInstance().checkEmail(email,checkEmail));
	}
	
	/// <summary>
	/// Shows only the hint whose index equals id; -1 hides them all.
	/// </summary>
	private void showRegHit(int id)
	{
		for (int i = 0; i < _regHitText.Length; ++i)
		{
			_regHitText[i].SetActive(id == i);
		}
	}
	
	/// <summary>
	/// Registration finished: with no errors it shows the success screen at index 17 with the
	/// registered email.
	/// </summary>
	private void afterReg()
	{
		loadingPopup.retryFunc = afterReg;
		loadingPopup.Hide();
		if (gameManager.errorCount == 0)
        {
			ShowSelectScreen (17);
			_rgOKemailTxt.text = gameManager.CurrentPlayer.Email;
        }
        else
        {
            Debug.Log("errorCount" + gameManager.errorCount);
        }
	}
	
	/// <summary>
	/// After the email check, once nothing is pending and nothing failed, uploads the active book's
	/// progress and continues in CheckEmailAfter.
	/// </summary>
	private void checkEmail()
	{
		loadingPopup.retryFunc = checkEmail;
		
		if(gameManager.Process.Count == 0)
		{
			if(gameManager.errorCount==0)
			{
                int id = BookShelf.Instance.LoadActiveBookId();
                StartCoroutine(gameManager.SaveActiveBookProcess(id, CheckEmailAfter));
			}
            else
            {
			    Debug.Log("errorCount"+gameManager.errorCount);
            }
		}
	}

    /// <summary>
    /// With no existing player for the email, saves the current player, which carries the new email
    /// and password; a taken email shows hint 3. Replies other than NetOK are ignored.
    /// </summary>
    void CheckEmailAfter(NetSystem.Message netmsg)
    {
        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
            Debug.Log("CheckEmailAfter");
            loadingPopup.Hide();

            if(gameManager.emailCheckPlayer == null)
            {
                Debug.Log("email isn't taken, you can reg");
                StartCoroutine(gameManager.SavePlayer(gameManager.CurrentPlayer,false,afterReg));
            }
            else
            {
                Debug.Log("email is taken, you can't reg");
                showRegHit(3);
            }
        }
    }
	
	private void OnCloseReg()
	{
		ShowSelectScreen (SCREEN_OTHER);
	}
	
	/// <summary>
	/// Completion callback in the Process-counter style that returns to the settings screen.
	/// </summary>
	private void closeAfter()
	{
		if (gameManager.Process.Count == 0)
        {
			loadingPopup.Hide();
            if (gameManager.errorCount == 0)
			{
				ShowSelectScreen (SCREEN_OTHER);
			}
		}
	}

    /// <summary>
    /// Saves local book progress, then uploads the active book's progress to the server.
    /// </summary>
    private void OnWordBackUp()
    {
        loadingPopup.ShowLoading();
        loadingPopup.retryFunc = OnWordBackUp;
        // Save local to server.
        BookShelf.Instance.SaveLocalBookProgress();
        int id = BookShelf.Instance.LoadActiveBookId();
        StartCoroutine(gameManager.SaveActiveBookProcess(id, AfterWordBackUp));
    }

    void AfterWordBackUp()
    {
        if (gameManager.Process.Count == 0)
        {
            loadingPopup.Hide();
            if (gameManager.errorCount == 0)
            {
				Debug.Log("555555");
            }
        }
    }

    void AfterWordBackUp(NetSystem.Message netmsg)
    {
        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
			Debug.Log("AfterWordBackUp");
            loadingPopup.Hide();
        }
    }

	private void OnCloseUsername()
    {
        UsernamePopup.SetActive(false);
    }

    /// <summary>
    /// Opens the rename popup filled with the current name.
    /// </summary>
    public void OnClickUsername()
    {
        string name = gameManager.CurrentPlayer.Name;
        UsernamePopup.SetActive(true);
        nameLabel.value = name;
    }
	
	public void OnMaleButtonClicked()
	{
		Debug.Log("OnMaleButtonClicked");	
	}
	
	public void OnFemaleButtonClicked()
	{
		Debug.Log("OnFemaleButtonClicked");
	}

    /// <summary>
    /// Validates a rename before asking to pay: an unchanged name and gender is rejected. Fewer
    /// than SCREEN_POCKETWINDOW (20) diamonds offers the shop, and an empty or illegal name is
    /// rejected. Only then does a confirm box show the cost and, on OK, send the request.
    /// </summary>
    private void OnUpdateUsername()
    {
        string changeName = nameLabel.value.Trim();
		Gender changeGender = Gender.Unknow;
		if (changeNameMale.value)
		{
			changeGender = Gender.Male;
		}
		else
		{
			changeGender = Gender.Female;
		}
		Debug.Log("kkk"+ changeGender.ToString());
		if (changeName.Equals(gameManager.CurrentPlayer.Name) &&
			changeGender == gameManager.CurrentPlayer.Gender)
		{
            string illegalName = LocalizationX.instance.Get("ILLEGAL_NAME_NEED_CHANGE");
            GameLoadingPopupManager.Instance.ShowTip(illegalName, null, null, GameLoadingPopup.ButtonStyle.OK);
			return;
		}

        // The rename price is the same constant as the page size, 20 diamonds; the message strings
        // are formatted with it.
        if (gameManager.CurrentPlayer.Diamond < MainMenu.SCREEN_POCKETWINDOW)
        {
            string confirm = LocalizationX.instance.Get("NEED_SOME_DIAMOND");
            confirm = string.Format(confirm, SCREEN_POCKETWINDOW);
            GameLoadingPopupManager.Instance.ShowTip(confirm, null, () => { ShowSelectScreen(SCREEN_SHOP); shopScreen.OnMasonry(); OnCloseUsername();}, GameLoadingPopup.ButtonStyle.OKBUY);
            return;
        }

        if (String.IsNullOrEmpty(changeName) || !Utils.IsLegalName(changeName))
        {
            string illeagalName = LocalizationX.instance.Get("ILLLEGAL_NAME");
            GameLoadingPopupManager.Instance.ShowTip(illeagalName, null, null, GameLoadingPopup.ButtonStyle.OK);
          return;
        }

        string confirmStr = LocalizationX.instance.Get("NEED_SOME_DIAMOND_CONFIRM");
        confirmStr = string.Format(confirmStr, SCREEN_POCKETWINDOW);
        GameLoadingPopupManager.Instance.ShowTip(confirmStr, SendChangeUserNameMsg, null, GameLoadingPopup.ButtonStyle.OKCANCEL);
    }

    /// <summary>
    /// Reads the name and gender from the inputs again, since this runs later from the confirm box,
    /// and posts them with the player id and server time.
    /// </summary>
    void SendChangeUserNameMsg()
    {
        warningLabel.SetActive(false);
        warningLabel_1.SetActive(false);
        string changeName = nameLabel.value.Trim();
        Gender changeGender = Gender.Unknow;
        if (changeNameMale.value)
            changeGender = Gender.Male;
        else
            changeGender = Gender.Female;

        GameLoadingPopupManager.Instance.ShowLoadingPopup();

        NetSystem.Message netmsg = new NetSystem.Message();
        ChangeNickNameNetMsg changenickMsg = new ChangeNickNameNetMsg();
        changenickMsg.PlayerId = gameManager.CurrentPlayer.PlayerId;
        changenickMsg.NewNickName = changeName;
        changenickMsg.NewGender = changeGender;
        changenickMsg.TimeStamp = ServerTime.GetNewTime().Now;
        netmsg.SetData<ChangeNickNameNetMsg>(changenickMsg);
        StartCoroutine(gameManager.PostMessage_SendChangeNickNameMsg(netmsg, AfterChangeNickName));
    }

    /// <summary>
    /// On success, applies the name and gender the server returned and charges the 20 diamonds
    /// locally. A duplicate name shows its own tip. Any other failure reopens validation through
    /// OnUpdateUsername, which leads back to a fresh confirm.
    /// </summary>
    void AfterChangeNickName(NetSystem.Message netmsg)
    {
        if(netmsg.State == NetSystem.Message.EState.NetOK)
        {
            GameLoadingPopupManager.Instance.HideLoadingPopup();
            OnCloseUsername();
            ChangeNickNameNetMsg changeresult = netmsg.GetData<ChangeNickNameNetMsg>();
            gameManager.CurrentPlayer.Name = changeresult.NewNickName;
			gameManager.CurrentPlayer.Gender = changeresult.NewGender;
            gameManager.CurrentPlayer.Diamond -= SCREEN_POCKETWINDOW;
            header.DisplayPlayer();
        }
        else if (netmsg.errorCode == MNEErrorCode.DuplicatePlayerName)
        {
            // 名字重复
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("ILLLEGAL_DUPLICATE_NAME"), null, null, GameLoadingPopup.ButtonStyle.OK);
            return;
        }
        else
        {
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), OnUpdateUsername, null, GameLoadingPopup.ButtonStyle.OKCANCEL);
        }
    }
	#endregion
	
	#region Qustionnaire
	void OnCloudButtonClicked(GameObject go)
	{
		
	}

    /// <summary>
    /// Loads the current survey with the loading popup up, using itself as the retry function.
    /// </summary>
    private void LoadSurveyFromServer()
    {
        loadingPopup.ShowLoading();
        loadingPopup.retryFunc = LoadSurveyFromServer;
        StartCoroutine(gameManager.LoadSurvey(
            gameManager.CurrentPlayer.PlayerId,
            SurveySystem.GetInstance().SurveyId,
            LoadSurveyAfter));
    }

    /// <summary>
    /// Waits for the batch to finish with no errors, then opens the survey only if it has not been
    /// committed on the server. The window is loaded once, raised by 400 in depth and moved -100 in
    /// z, then reused on later calls.
    /// </summary>
    private void LoadSurveyAfter()
    {
        if (gameManager.Process.Count > 0 || gameManager.errorCount > 0)
        {
            return;
        }

        loadingPopup.Hide();

        if (SurveySystem.GetInstance().IsCommitedOnServer)
        {
            return;
        }

        SurveySystemUI surveyUI = UISystem.Instance.GetUIWindow<SurveySystemUI>();
        if (surveyUI == null)
        {
            surveyUI = UISystem.Instance.LoadUIWindow<SurveySystemUI>(gameObject, surveyWindowTemplate);
            if (surveyUI == null)
            {
                return;
            }
            UISystem.DepthUp(surveyUI.gameObject, 400);
            UISystem.Translate(surveyUI.transform, new Vector3(0, 0, -100));
        }
        surveyUI.SetVisible(true);
    }

    IEnumerator CheckSurveyButton(float delaytime)
    {
        yield return null;
    }
	#endregion

	/// <summary>
	/// Waits until the task grid has at least two children, then one more end-of-frame. It picks
	/// the first task item, or the last item whose TaskId is 3.
	/// </summary>
	public  IEnumerator WaitForRewardRefresh()
	{
		Debug.Log("WaitForRewardRefresh");
		TaskMenu taskMenuScript = gameObject.GetComponentInChildren<TaskMenu>();
		while(taskMenuScript.GetTaskGrid().transform.childCount < 2)
		{
			yield return null;
		}
		Debug.Log("RewardRefreshed");
		yield return new WaitForEndOfFrame();
		
		GameObject srcTarget = taskMenuScript.GetTaskGrid().transform.GetChild(0).gameObject;
		TaskItemUI[] taskitems = taskMenuScript.GetTaskGrid().GetComponentsInChildren<TaskItemUI>();
		for(int i = 0; i < taskitems.Length; ++ i)
		{
			TaskProgress task = taskitems[i].GetTask();
			if(task.TaskId == 3)
			{
				srcTarget = taskitems[i].gameObject;
			}
		}
		yield return null;
	}

	
	/// <summary>
	/// Library button opens the word library screen.
	/// </summary>
	public void OnLibraryButtonCLicked() {
		OnWordLibrary();
	}
	
	/// <summary>
	/// Invite button opens the new-player gift screen.
	/// </summary>
	public void OnInviteButtonClicked() {
		OnNewPlayerGift();
	}
	
	public void OnTestEncryptClicked()
	{
		NetSystem.Message netmsg = new NetSystem.Message();
	}
	
	void TestAfter(NetSystem.Message netmsg)
	{
	}
}
