// Stand-in for the "MainMenu" scene: MainMenu with its screens (screen[i] and the component each carries), header, tabs, tutorial, shop and SDK roots.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    public const string MainMenuScene = "MainMenu";
    // Under the UI Root: TabAgents find the TabController through the UIRoot above them.
    public const string MainMenuPath = "UI Root/MainMenu";

    // The component each screen[i] carries (null: a plain screen whose widgets are MainMenu's own fields).
    static readonly Type[] MainMenuScreens =
    {
        typeof(ShowStageShortcutUI),   // 0 team (the hero team is a child, found through FindInParents)
        typeof(AdventureUI),           // 1 games list
        typeof(WordProgressMenu),      // 2 word progress
        typeof(ShopMenu),              // 3 shop
        typeof(FriendMenu),            // 4 friends
        typeof(otherMenu),             // 5 other
        null,                          // 6 hero list
        typeof(CardInfoShowUI),        // 7 hero detail
        typeof(LevelUpMenu),           // 8 level up
        typeof(EvolutionMenu),         // 9 evolution
        typeof(WordListMenu),          // 10 word list
        null,                          // 11 hero confirm
        typeof(TaskMenu),              // 12 reward
        typeof(SelectFriendMenu),      // 13 select friend
        typeof(FriendRequestMenu),     // 14 friend requests
        null,                          // 15 words before battle
        null,                          // 16 register
        null,                          // 17 register OK
        typeof(BookShelfUI),           // 18 word library
        typeof(GuildWindow),           // 19 guild
        typeof(PocketUI),              // 20 card bag
        typeof(ExpeditionRankWindow),  // 21 expedition rank
        typeof(NewPlayerGift),         // 22 new player gift
        typeof(InviteReward),          // 23 invite reward
        typeof(InviteFriend),          // 24 invite friend
    };

    // GuildWindow.mWindows is indexed by EGuildWindow, GuildManageWindow.mWindows by EGuildManageWindow.
    static readonly Type[] GuildWindows =
    {
        typeof(GuildMainWindow), typeof(GuildNotOpenWindow), typeof(GuildApplyWindow), typeof(GuildCreateWindow),
        typeof(GuildRankWindow), typeof(GuildManageWindow), typeof(GuildCreateOrApplyWindow), typeof(GuildMemberWindow),
        typeof(GuildRewardWindow), typeof(GuildBossWindow), typeof(GuildFlagWindow), typeof(GuildDefenseRankWindow),
        typeof(GuildAttackBossRankWindow), typeof(GuildHero), typeof(DefenseDonateRankWindow), typeof(AttackDonateRankWindow),
        typeof(DefenseTotalDonateRank), typeof(AttackTotalDonateRank), typeof(DefenseKillRecord), typeof(AttackKillRecord),
    };
    static readonly Type[] GuildManageWindows = { typeof(GuildManageMemberListWindow), typeof(GuildConfigPanel), typeof(GuildPublishWindow) };

    // WordProgressMenu.diagrams pages: 0 progress and schedule, 1 accuracy line, 2 histogram, 3 pie, 4 hard-word review.
    static readonly Type[] WordDiagrams = { typeof(LearnProgressUI), typeof(WordLineChartUI), typeof(WordMasterHistogramUI), typeof(WordMasterPieChartUI), typeof(WordHardReviewUI) };

    static partial void RegisterMainMenu()
    {
        PlayerLoop.RegisterScene(MainMenuScene, BuildMainMenu);
    }

    static void BuildMainMenu()
    {
        // Array lengths the code indexes (highest index used + 1, or the enum/constant it loops over).
        PlayerLoop.SetArrayLength(typeof(MainMenu), "btCenter", 6);
        PlayerLoop.SetArrayLength(typeof(MainMenu), "cardDrop", 4);
        PlayerLoop.SetArrayLength(typeof(MainMenu), "heroTask", 3);
        PlayerLoop.SetArrayLength(typeof(MainMenu), "heroAttribute", 5);
        PlayerLoop.SetArrayLength(typeof(MainMenu), "skillDescribe", 4);
        PlayerLoop.SetArrayLength(typeof(MainMenu), "_regHitText", 4);
        PlayerLoop.SetArrayLength(typeof(MainMenu), "introductionScreen", 1);
        PlayerLoop.SetArrayLength(typeof(MainMenu), "music", 1);
        PlayerLoop.SetArrayLength(typeof(HeroTeamUI), "memberTrans", 6);
        PlayerLoop.SetArrayLength(typeof(HeroTeamUI), "memberUnionParticle", 6);
        PlayerLoop.SetArrayLength(typeof(HeroTeamUI), "transformFactors", 4);
        PlayerLoop.SetArrayLength(typeof(TabController), "TabList", 3);
        PlayerLoop.SetArrayLength(typeof(EvolutionMenu), "attributeValue", 4);
        PlayerLoop.SetArrayLength(typeof(EvolutionMenu), "attributeToValue", 4);
        PlayerLoop.SetArrayLength(typeof(WordListMenu), "pageLabel", 3);
        PlayerLoop.SetArrayLength(typeof(otherMenu), "_hitTxt_changePW", 3);
        // Widgets the filler makes for fields, under the screen, popup or panel holding them (hiding it hides them): register (16) and its OK (17),
        // the name popup, hero confirm (11: the quest, its drop previews) and the words before battle (15), hero detail's normal tab (7), the word policy button (2), otherMenu's
        // change-password page (9), the tab bar's root, the shop's draw, result, item store and diamond panels, and the bag's footers (20).
        PlayerLoop.SetFieldParent(typeof(MainMenu), "screen16", "_inputEmail", "_inputPassword", "_inputPasswordConfirm", "_regHitText");
        PlayerLoop.SetFieldParent(typeof(MainMenu), "screen17", "_rgOKemailTxt");
        PlayerLoop.SetFieldParent(typeof(MainMenu), "UsernamePopup", "nameLabel", "changeNameMale", "changeNameFemale");
        PlayerLoop.SetFieldParent(typeof(MainMenu), "Hero/ConfirmHero", "heroTask", "cardDrop");
        PlayerLoop.SetFieldParent(typeof(MainMenu), "screen15", "wordItemList");
        PlayerLoop.SetFieldParent(typeof(MainMenu), "screen7/normalInfoArea", "heroAttribute", "skillDescribe");
        PlayerLoop.SetFieldParent(typeof(WordProgressMenu), "selectPolicyButton", "selectPolicyButtonLabel");
        PlayerLoop.SetFieldParent(typeof(otherMenu), "screenList9", "originInput", "newInput", "confirmInput", "_hitTxt_changePW");
        PlayerLoop.SetFieldParent(typeof(TabController), "rootObject", "TabList", "reactionButton");
        PlayerLoop.SetFieldParent(typeof(ShopMenu), "DrawCard", "priceLabel", "friendPointLabel", "cardCountLabel");
        PlayerLoop.SetFieldParent(typeof(ShopMenu), "heroControl1", "heroNameLabel", "chestSpawn");
        PlayerLoop.SetFieldParent(typeof(ShopMenu), "heroControl2", "inventoryUI");
        PlayerLoop.SetFieldParent(typeof(ShopSystemUI), "heroControl3", "diamondGrid", "timeCardGrid", "timeRow1Script", "timeRow2Script", "timeRow3Script");
        PlayerLoop.SetFieldParent(typeof(PocketUI), "cardCountFooter", "cardCountLabel");
        PlayerLoop.SetFieldParent(typeof(PocketUI), "sellFooter", "sellCountLabel", "sellValueLabel");
        PlayerLoop.SetFieldParent(typeof(PocketUI), "materialFooter", "materialCountLabel", "materialCostLabel", "materialExpLabel");

        GameObject uiCamera = UIRoot();
        PlayerLoop.CreateSceneObject("AnySDKToolKit", typeof(AnySDKToolKit));
        GameObject root = PlayerLoop.CreateSceneObject(MainMenuPath, typeof(MainMenu), typeof(MainWindowUI), typeof(AudioSource));
        HeaderControl header = PlayerLoop.CreateSceneObject(MainMenuPath + "/HeaderControl", typeof(HeaderControl)).GetComponent<HeaderControl>();
        // The header's own calendar starts hidden (OnTodayWordsClicked opens another under the UI camera).
        header.signUpDayScript = PlayerLoop.CreateSceneObject(MainMenuPath + "/HeaderControl/signUpDayScript", typeof(SignUpDayUI)).GetComponent<SignUpDayUI>();
        header.signUpDayScript.gameObject.SetActive(false);
        TabController tabs = PlayerLoop.CreateSceneObject(MainMenuPath + "/TabController", typeof(TabController)).GetComponent<TabController>();
        tabs.rootObject = PlayerLoop.CreateSceneObject(MainMenuPath + "/TabController/rootObject");   // HideTab hides it, with the tabs and back button
        PlayerLoop.CreateSceneObject(MainMenuPath + "/TutorialSystemUI", typeof(TutorialSystemUI));
        // The main buttons (indexed by EMainButton), each sending its MainMenu handler; the tutorial finds the shop's as "BottomLeftButtons/btnShop".
        MainWindowUI mainWindow = root.GetComponent<MainWindowUI>();
        string[] mainHandlers = { "OnMyTeam", "OnGamesList", "OnWord", "OnShop", "OnFriends", "OnOther" };
        for (int i = 0; i < (int)EMainButton.Count; i++)
            mainWindow.mainButtonList[i] = Button(MainMenuPath + "/BottomLeftButtons/btn" + (EMainButton)i, root, mainHandlers[i]);

        MainMenu menu = root.GetComponent<MainMenu>();
        menu.cameraUI = uiCamera.GetComponent<Camera>();   // the scene's one UI camera
        menu.screen = new GameObject[MainMenuScreens.Length];
        for (int i = 0; i < MainMenuScreens.Length; i++)
        {
            // The guide finds the level-up, shop and hero confirm screens by name.
            string path = MainMenuPath + (i == MainMenu.SCREEN_HERO_LEVEL ? "/LevelupScreen" : i == MainMenu.SCREEN_SHOP ? "/ShopScreen" : i == MainMenu.SCREEN_HERO_CONFIRM ? "/Hero/ConfirmHero" : "/screen" + i);
            menu.screen[i] = MainMenuScreens[i] == null ? PlayerLoop.CreateSceneObject(path) : PlayerLoop.CreateSceneObject(path, MainMenuScreens[i]);
        }
        // Lists whose grid sits in a scroll view (the code finds it with FindInParents): friends, followers, invitees, the guild's rank lists.
        foreach (int i in new[] { MainMenu.SCREEN_FRIEND, MainMenu.SCREEN_FRIEND_APPLY, MainMenu.SCREEN_INVITEFRIEND, MainMenu.SCREEN_GUILDWINDOW })
            menu.screen[i].AddComponent<UIScrollView>();

        // Popups start hidden; the code shows them.
        PlayerLoop.CreateSceneObject(MainMenuPath + "/loadingPopup", typeof(LoadingPopup)).SetActive(false);
        PlayerLoop.CreateSceneObject(MainMenuPath + "/messageBox", typeof(MessagePopup)).SetActive(false);
        menu.UsernamePopup = PlayerLoop.CreateSceneObject(MainMenuPath + "/UsernamePopup");
        menu.UsernamePopup.SetActive(false);
        root.AddComponent<SceneWiring>().wire = () => menu.changeNameMale.group = menu.changeNameFemale.group = 1;   // the popup's gender radio pair
        Button(MainMenuPath + "/UsernamePopup/OnUpdateUsername", root, "OnUpdateUsername");
        Button(MainMenuPath + "/UsernamePopup/OnCloseUsername", root, "OnCloseUsername");
        menu.planPopup = PlayerLoop.CreateSceneObject(MainMenuPath + "/planPopup");
        menu.planPopup.SetActive(false);
        // The invite screen's "level too low" notice and code bar start hidden; InviteReward shows them.
        InviteReward invite = menu.screen[MainMenu.SCREEN_INVITEREWARD].GetComponent<InviteReward>();
        invite.goShowTipNo = PlayerLoop.CreateSceneObject(MainMenuPath + "/screen23/goShowTipNo");
        invite.goInviteCode = PlayerLoop.CreateSceneObject(MainMenuPath + "/screen23/goInviteCode");
        invite.goButtonInfoBar = PlayerLoop.CreateSceneObject(MainMenuPath + "/screen23/goButtonInfoBar");
        foreach (GameObject g in new[] { invite.goShowTipNo, invite.goInviteCode, invite.goButtonInfoBar }) g.SetActive(false);   // fields are filled only after the builder returns
        // The new-player gift screen's confirm button sends the typed invite code (its input is NewPlayerGift.inputCode).
        Button(MainMenuPath + "/screen22/btnConfirm", menu.screen[MainMenu.SCREEN_NEWPLAYERGIFT], "OnConfirmClicked");
        // The reward list's grid sorts by TaskMenu's onCustomSort (task priority).
        TaskMenu taskMenu = menu.screen[MainMenu.SCREEN_REWARD].GetComponent<TaskMenu>();
        // (Set once the filler has made it: a UIGrid the builder placed would be reused for every other UIGrid field.)
        root.AddComponent<SceneWiring>().wire = () => taskMenu.taskContainer.GetComponent<UIGrid>().sorting = UIGrid.Sorting.Custom;
        // Its tab group's back button returns to the team screen.
        PlayerLoop.CreateSceneObject(MainMenuPath + "/screen12/tabAgent", typeof(TabAgent)).GetComponent<TabAgent>().ReactCallback = new EventDelegate(menu.OnMyTeam);
        // Rows made from missing prefabs answer a click with the handler the prefab wires (the invite lists' rows: the invitee handler).
        RowClick taskRow = Resources.Load<GameObject>("UIPrefabs/TaskItemTemplate").GetComponent<RowClick>();
        taskRow.handler = "OnTaskItemClicked";
        taskRow.lists = new[] { typeof(InviteReward), typeof(NewPlayerGift) };
        taskRow.listHandler = "OnInviteeItemClicked";
        BookShelfUI books = menu.screen[MainMenu.SCREEN_WORDLIBRARY].GetComponent<BookShelfUI>();
        root.AddComponent<SceneWiring>().wire = () => books.bookItemPrefab.GetComponent<RowClick>().handler = "OnButtonClicked";
        // The survey window MainMenu clones carries SurveySystemUI (UISystem keys the window by it).
        menu.surveyWindowTemplate = PlayerLoop.CreateSceneObject(MainMenuPath + "/surveyWindowTemplate", typeof(SurveySystemUI));
        menu.surveyWindowTemplate.SetActive(false);

        // Each tab group is its own TabAgent; of a pair only one is shown at a time (the other starts hidden). Back on the scene list returns to the team
        // screen, on a scene's quest list to the scene list; the bag's back is PocketUI's (the team screen, or the level-up or evolution its pick is for).
        AdventureUI adventure = menu.screen[MainMenu.SCREEN_GAME].GetComponent<AdventureUI>();
        adventure.tabAgent_Scene = PlayerLoop.CreateSceneObject(MainMenuPath + "/screen1/tabAgent_Scene", typeof(TabAgent)).GetComponent<TabAgent>();
        adventure.tabAgent_Scene.ReactCallback = new EventDelegate(menu.OnMyTeam);
        // Its tabs: 0 the normal scenes, 1 the event scenes (CreateSceneList selects the one it lists; the captions are the builder's).
        adventure.tabAgent_Scene.ButtonNames = new List<string> { "冒险", "活动" };
        adventure.tabAgent_Scene.ButtonActions = new List<EventDelegate> { new EventDelegate(menu.CreateNormalSceneList), new EventDelegate(menu.CreateEventSceneList) };
        adventure.tabAgent_Quest = PlayerLoop.CreateSceneObject(MainMenuPath + "/screen1/tabAgent_Quest", typeof(TabAgent)).GetComponent<TabAgent>();
        adventure.tabAgent_Quest.ReactCallback = new EventDelegate(menu.OnBack);
        adventure.tabAgent_Quest.gameObject.SetActive(false);
        PocketUI pocket = menu.screen[MainMenu.SCREEN_POCKETWINDOW].GetComponent<PocketUI>();
        pocket.buildTeamTab = PlayerLoop.CreateSceneObject(MainMenuPath + "/screen20/buildTeamTab", typeof(TabAgent)).GetComponent<TabAgent>();
        pocket.displayAndSellTab = PlayerLoop.CreateSceneObject(MainMenuPath + "/screen20/displayAndSellTab", typeof(TabAgent)).GetComponent<TabAgent>();
        // Its tabs: 0 the bag, 1 sell (the captions are the builder's).
        pocket.displayAndSellTab.ButtonNames = new List<string> { "背包", "出售" };
        pocket.displayAndSellTab.ButtonActions = new List<EventDelegate> { new EventDelegate(pocket.ShowBagDisplay), new EventDelegate(menu.OnSellTab) };
        pocket.buildTeamTab.ReactCallback = pocket.displayAndSellTab.ReactCallback = new EventDelegate(pocket.ReactionButtonClicked);
        pocket.displayAndSellTab.gameObject.SetActive(false);
        pocket.buildTeamTab.gameObject.SetActive(false);   // PocketUI.EnableTabAgent shows the one its mode needs
        HeroTeamUI heroTeam = PlayerLoop.CreateSceneObject(MainMenuPath + "/screen0/ShowStageShortcutUI/HeroTeam", typeof(HeroTeamUI)).GetComponent<HeroTeamUI>();
        // A slot's card model (with its collider, which the guide's team step switches off) sits under a parent whose name carries the slot index (OnHeroButtonClicked hands that parent to OnChangeHero).
        heroTeam.memberTrans = new Transform[6];
        for (int i = 0; i < heroTeam.memberTrans.Length; i++)
            heroTeam.memberTrans[i] = PlayerLoop.CreateSceneObject(MainMenuPath + "/screen0/ShowStageShortcutUI/HeroTeam/member" + i + "/model", typeof(CardModelTemplate), typeof(BoxCollider)).transform;
        // Material slots: LevelUpMenu.InitHero indexes 8 children of heroList; EvolutionMenu lists the CardItemUIs under itemList.
        LevelUpMenu levelUp = menu.screen[MainMenu.SCREEN_HERO_LEVEL].GetComponent<LevelUpMenu>();
        EvolutionMenu evolution = menu.screen[MainMenu.SCREEN_HERO_EVO].GetComponent<EvolutionMenu>();
        for (int i = 0; i < 8; i++)
        {
            levelUp.heroList = PlayerLoop.CreateSceneObject(MainMenuPath + "/LevelupScreen/HeroElementList/HeroGrid/" + i, typeof(CardItemUI)).transform.parent.gameObject;   // where the guide finds slot 0
            evolution.itemList = PlayerLoop.CreateSceneObject(MainMenuPath + "/screen9/itemList/material" + i, typeof(CardItemUI)).transform.parent.gameObject;
        }
        // The developer console (addcard): its input's submit runs the command.
        CommandInput console = PlayerLoop.CreateSceneObject(MainMenuPath + "/CommandInput", typeof(CommandInput)).GetComponent<CommandInput>();
        root.AddComponent<SceneWiring>().wire = () => console.commandInput.onSubmit.Add(new EventDelegate(console.OnSubmit));
        // The shop's panels, shown one at a time by selectSceen: 0 draw (DrawCard), 1 result, 2 item store, 3 diamond purchase.
        ShopMenu shopMenu = menu.screen[MainMenu.SCREEN_SHOP].GetComponent<ShopMenu>();
        shopMenu.heroControl =
            Array.ConvertAll(new[] { "DrawCard", "heroControl1", "heroControl2", "heroControl3" }, n => PlayerLoop.CreateSceneObject(MainMenuPath + "/ShopScreen/" + n));
        ShopSystemUI shopSystem = menu.screen[MainMenu.SCREEN_SHOP].AddComponent<ShopSystemUI>();   // ShopMenu finds it on its own object
        // Its tab group: 0 draw, 1 item store, 2 diamonds (the panels selectSceen shows); the back button returns to the team screen.
        TabAgent shopTabs = PlayerLoop.CreateSceneObject(MainMenuPath + "/ShopScreen/tabAgent", typeof(TabAgent)).GetComponent<TabAgent>();
        shopTabs.ButtonNames = new List<string> { "招募", "商店", "钻石" };
        shopTabs.ButtonActions = new List<EventDelegate> { new EventDelegate(shopMenu.OnDrawCardTab), new EventDelegate(shopMenu.OnIapTab), new EventDelegate(shopMenu.OnMasonry) };
        shopTabs.ReactCallback = new EventDelegate(menu.OnMyTeam);
        // Each time card item's button buys that card.
        root.AddComponent<SceneWiring>().wire = () =>
        {
            foreach (TimeCardRowUI row in new[] { shopSystem.timeRow1Script, shopSystem.timeRow2Script, shopSystem.timeRow3Script })
                foreach (TimeCardClickableItemUI item in new[] { row.monthItem, row.seasonItem, row.halfyearItem })
                    item.gameObject.AddComponent<UIEventTrigger>().onClick.Add(new EventDelegate(item.OnItemClicked));
        };
        // The shop's draw buttons (under DrawCard, where the guide finds them): ShopMenu.OnDrawCard tells them apart by name (a UIButtonMessage sends the button along).
        foreach (string b in new[] { "btnDrawCard0", "btnDrawCard1", "btnDrawCard2", "btnDraw10Card0", "btnDraw10Card1", "btnDraw10Card2" })
            Button(MainMenuPath + "/ShopScreen/DrawCard/" + b, menu.screen[MainMenu.SCREEN_SHOP], "OnDrawCard");
        // The drawn card (the guide finds it as "ShopScreen/heroCard"): a tap shows its detail.
        shopMenu.getCardTemplate = Button(MainMenuPath + "/ShopScreen/heroCard", menu.screen[MainMenu.SCREEN_SHOP], "OnHeroDetailed").GetComponent<CardModelTemplate>();
        // The buttons of private handlers (`call` reaches public ones only): click "UI Root/MainMenu/OnWordBackUp" and so on.
        Buttons(menu, "OnCloseDetail", "OnSellConfirm", "OnToPlan", "OnTutorial",
            "OnAddCoin", "OnAddDiamond", "OnWordBackUp");
        // The register page (16): its register button (which OnShowReg enables) and close button.
        menu._btnOnReg = Button(MainMenuPath + "/screen16/OnReg", root, "OnReg");
        Button(MainMenuPath + "/screen16/OnCloseReg", root, "OnCloseReg");
        levelUp.confirmButon = Button(MainMenuPath + "/LevelupScreen/ComfirmButton", levelUp.gameObject, "OnConfirmLevelup");   // the guide finds it by this name
        // The heroes to level up and to evolve: a tap opens the bag.
        levelUp.targetHero = Button(MainMenuPath + "/LevelupScreen/targetHero", root, "OnSelectLevelupTarget");
        evolution.sourceCardTemplate = Button(MainMenuPath + "/screen9/sourceCardTemplate", root, "OnSelectEvolutionTarget").GetComponent<CardModelTemplate>();
        // The level-up and evolution screens share a tab group (level up, evolve); the tabs tell their index by name. Back returns to the team screen.
        foreach (GameObject screen in new[] { levelUp.gameObject, evolution.gameObject })
        {
            TabAgent agent = PlayerLoop.CreateSceneObject(PlayerLoop.Path(screen) + "/tabAgent", typeof(TabAgent)).GetComponent<TabAgent>();
            agent.ButtonNames = new List<string> { "升级", "进化" };
            agent.ButtonActions = new List<EventDelegate> { new EventDelegate(menu.OnLevelUp), new EventDelegate(menu.OnEvoTab) };
            agent.StartTabIndex = screen == evolution.gameObject ? 1 : 0;
            agent.ReactCallback = new EventDelegate(menu.OnMyTeam);
        }
        // The tab bar's tabs and back button, the bag's material confirm, the evolve button.
        root.AddComponent<SceneWiring>().wire = () =>
        {
            tabs.reactionButton.onClick.Add(new EventDelegate(tabs.OnReactionButtonClicked));
            foreach (TabButton tab in tabs.TabList) tab.gameObject.AddComponent<UIEventTrigger>().onClick.Add(new EventDelegate(tabs.OnTabClicked));
            pocket.materialConfirmButton.onClick.Add(new EventDelegate(menu.OnLevelupConfirm));
            evolution.ConfrimEvolutionButton.onClick.Add(new EventDelegate(evolution.OnConfirmEvolution));
        };

        // otherMenu's pages; page 2 is the settings page.
        otherMenu other = menu.screen[MainMenu.SCREEN_OTHER].GetComponent<otherMenu>();
        other.screenList = new GameObject[10];   // 0..7 the pages, 8 the bound account (its e-mail), 9 change password
        for (int i = 0; i < other.screenList.Length; i++)
            other.screenList[i] = i == 2 ? PlayerLoop.CreateSceneObject(MainMenuPath + "/screen5/screenList2", typeof(setUp)) : PlayerLoop.CreateSceneObject(MainMenuPath + "/screen5/screenList" + i);
        other._emailTxt = PlayerLoop.CreateSceneObject(MainMenuPath + "/screen5/screenList8/_emailTxt", typeof(UILabel)).GetComponent<UILabel>();
        // The settings page's toggles and sliders run setUp's handlers.
        setUp settings = other.screenList[2].GetComponent<setUp>();
        root.AddComponent<SceneWiring>().wire = () =>
        {
            settings.music.onChange.Add(new EventDelegate(settings.OnMusicToggleChanged));
            settings.sound.onChange.Add(new EventDelegate(settings.OnBattleSoundToggleClicked));
            settings.sentense.onChange.Add(new EventDelegate(settings.OnSentenToggoleChanged));
            settings.musicV.onChange.Add(new EventDelegate(settings.OnMusicSliderChanged));
            settings.soundV.onChange.Add(new EventDelegate(settings.OnBattleSoundSliderChanged));
            settings.soundWordV.onChange.Add(new EventDelegate(settings.OnWordSoundSliderChanged));
            foreach (GameObject hint in other._hitTxt_changePW) hint.SetActive(false);   // the change-password hints: an attempt shows one
        };
        Buttons(other, "OnAnnouncement", "OnSetUp", "OnMap", "OnAccount", "OnHelp", "OnDevelement", "OnAgreement", "OnSignOut");
        // The account page: with no e-mail (4) it opens the register page; with one (8) the change-password page (9), whose button changes it.
        Button(MainMenuPath + "/screen5/screenList4/OnShowReg", root, "OnShowReg");
        Button(MainMenuPath + "/screen5/screenList8/changPassword", other.gameObject, "changPassword");
        Button(MainMenuPath + "/screen5/screenList9/onChangPassword", other.gameObject, "onChangPassword");

        // The guild's sub-windows (each a GuildbaseUI subclass) start hidden; GuildWindow shows one at a time.
        string guildPath = MainMenuPath + "/screen19/";
        GuildWindow guild = menu.screen[MainMenu.SCREEN_GUILDWINDOW].GetComponent<GuildWindow>();
        guild.mWindows = new GuildbaseUI[GuildWindows.Length];
        for (int i = 0; i < GuildWindows.Length; i++)
            guild.mWindows[i] = (GuildbaseUI)PlayerLoop.CreateSceneObject(guildPath + GuildWindows[i].Name, GuildWindows[i]).GetComponent(GuildWindows[i]);
        GuildManageWindow manage = (GuildManageWindow)guild.mWindows[(int)EGuildWindow.Manage];
        manage.mWindows = new GuildbaseUI[GuildManageWindows.Length];
        for (int i = 0; i < GuildManageWindows.Length; i++)
            manage.mWindows[i] = (GuildbaseUI)PlayerLoop.CreateSceneObject(guildPath + "GuildManageWindow/" + GuildManageWindows[i].Name, GuildManageWindows[i]).GetComponent(GuildManageWindows[i]);
        foreach (GuildbaseUI w in guild.mWindows) w.gameObject.SetActive(false);

        WordProgressMenu words = menu.screen[MainMenu.SCREEN_WORD].GetComponent<WordProgressMenu>();
        words.diagrams = new GameObject[WordDiagrams.Length];
        for (int i = 0; i < WordDiagrams.Length; i++) words.diagrams[i] = PlayerLoop.CreateSceneObject(MainMenuPath + "/screen2/diagrams" + i, WordDiagrams[i]);
        // The word list's jump reads the typed page from pageLabel[2], the page input's own label; a word row opens its word's detail.
        WordListMenu wordList = menu.screen[MainMenu.SCREEN_WORDLIST].GetComponent<WordListMenu>();
        root.AddComponent<SceneWiring>().wire = () => wordList.pageLabel[2] = wordList.pageInput.label;
        root.AddComponent<SceneWiring>().wire = () => wordList.wordItem.GetComponent<RowClick>().handler = "OnWordClicked";

        // The confirm screen's team slots, named by team order and placed in that order left to right (ShowConfirmHeroScreen sorts them by position;
        // dragging one on another swaps them), and its go-on button; the guide finds them as "Hero/ConfirmHero/HeroElementList" and "Hero/ConfirmHero/btnComfirmHero".
        for (int i = 0; i < Constants.TEAM_CAPACITY; i++)
        {
            Transform slot = PlayerLoop.CreateSceneObject(MainMenuPath + "/Hero/ConfirmHero/HeroElementList/" + i, typeof(CardItemUI), typeof(TeamDragDropItem)).transform;
            slot.localPosition = new Vector3(i * 100, 0, 0);
            menu.gotoWarList = slot.parent.gameObject;
        }
        Button(MainMenuPath + "/Hero/ConfirmHero/btnComfirmHero", root, "OnGoOn");
        // The team screen: its shortcut buttons and the leadership panel (the guide finds them under "ShowStageShortcutUI"), and the union banner.
        ShowStageShortcutUI shortcut = menu.screen[MainMenu.SCREEN_TEAM].GetComponent<ShowStageShortcutUI>();
        for (int i = 0; i < (int)EShortcutButton.Count; i++)
            shortcut.ShortcutButtons[i] = Button(MainMenuPath + "/screen0/ShowStageShortcutUI/ShortcutArea/Button" + (EShortcutButton)i, shortcut.gameObject, "On" + (EShortcutButton)i + "ButtonClicked");
        shortcut.leaderShipLabel = PlayerLoop.CreateSceneObject(MainMenuPath + "/screen0/ShowStageShortcutUI/Leadership", typeof(UILabel)).GetComponent<UILabel>();
        shortcut.unionBattleAnimation = UnionBanner(MainMenuPath + "/screen0/unionBattleAnimation");
        // A scene item is a button with its collider (the guide's click target); the card detail's union list sits in its union page, its confirm and deselect
        // buttons (shown by DisplyHeroAttribute as the bag's mode needs) put the card in the team or take it out.
        adventure.sceneItem = PlayerLoop.CreateSceneObject(MainMenuPath + "/screen1/sceneItem", typeof(UIButton), typeof(BoxCollider));
        menu.gameList = new GameObject("gameList", typeof(UIGrid));   // a plain grid: no collider of its own for the guide to find
        menu.gameList.transform.parent = adventure.transform;   // the games screen's
        CardInfoShowUI cardInfo = menu.screen[MainMenu.SCREEN_HERO_DETAIL].GetComponent<CardInfoShowUI>();
        cardInfo.unionGrid = PlayerLoop.CreateSceneObject(MainMenuPath + "/screen7/cardUnionArea/unionGrid", typeof(UIGrid));
        cardInfo.cardUnionArea = cardInfo.unionGrid.transform.parent.gameObject;
        cardInfo.normalInfoArea = PlayerLoop.CreateSceneObject(MainMenuPath + "/screen7/normalInfoArea");   // MainMenu's attributes and skills sit in it
        cardInfo.mButtonConfirm = menu.confirmHeroButon = Button(MainMenuPath + "/screen7/mButtonConfirm", root, "OnHeroConfirm");
        menu.deselectButton = Button(MainMenuPath + "/screen7/OnHeroDeselect", root, "OnHeroDeselect");
        // The survey window's questions (ids 1..3: one answer, several answers, a comment) and the menu's survey button that opens it.
        string[] questions = { "How do you like the game?", "What do you learn words for?", "Anything else to tell us?" };
        string[] options = { "Very much", "It's fine", "Not much", "Exams", "Work", "Fun" };
        for (int q = 0; q < 3; q++)
        {
            string row = MainMenuPath + "/surveyWindowTemplate/item" + (q + 1);
            SurveyItemUI item = PlayerLoop.CreateSceneObject(row, typeof(SurveyItemUI)).GetComponent<SurveyItemUI>();
            item.mId = q + 1;
            item.mType = (SurveyItemType)q;
            item.mQuestionLabel = PlayerLoop.CreateSceneObject(row + "/question", typeof(UILabel)).GetComponent<UILabel>();
            item.mQuestionLabel.text = questions[q];
            for (int o = 0; o < 3 && item.mType != SurveyItemType.Commont; o++)
            {
                CheckItemUI check = PlayerLoop.CreateSceneObject(row + "/option" + (o + 1), typeof(CheckItemUI), typeof(UIToggle)).GetComponent<CheckItemUI>();
                check.GetComponent<UIToggle>().group = item.mType == SurveyItemType.SingleChoice ? 116 : 0;
                check.mTextLabel = PlayerLoop.CreateSceneObject(row + "/option" + (o + 1) + "/text", typeof(UILabel)).GetComponent<UILabel>();
                check.mTextLabel.text = options[q * 3 + o];
            }
            if (item.mType != SurveyItemType.Commont) continue;
            UIInput input = PlayerLoop.CreateSceneObject(row + "/input", typeof(UIInput), typeof(UILabel)).GetComponent<UIInput>();
            item.mInputLabel = input.label = input.GetComponent<UILabel>();
        }
        menu.mSurveyButton = Button(MainMenuPath + "/mSurveyButton", root, "LoadSurveyFromServer");

        // Screens start hidden and wake when shown; the bag wakes with the scene since PocketUI.Instance is used before its screen is shown.
        for (int i = 0; i < menu.screen.Length; i++)
            if (i != MainMenu.SCREEN_POCKETWINDOW) menu.screen[i].SetActive(false);
    }
}
