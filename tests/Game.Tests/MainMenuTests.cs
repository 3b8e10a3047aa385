// Main menu (entry and navigation, settings, e-mail and password, nickname, stamina, the menu tutorial): from the start through Splash's Continue, against the server stand-in.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    public MainMenuTests() { TestServer.ResetUnity(); }

    static GameManager Gm { get { return GameManager.GetInstance(); } }

    // Kept for the tests that call it; TestGame.SeedPlayer is the general one (with cards).
    public static Player SeedPlayer(Action<Player> change = null) { return TestGame.SeedPlayer(change); }

    // Runs a MainMenu tab handler and waits for its screen (shown when the curtain has closed) and its network calls.
    static void Tab(MainMenu mm, string handler, int screen)
    {
        TestGame.Call(mm, handler);
        Assert.True(PlayerLoop.RunUntil(() => mm.screen[screen].activeSelf, 200), handler + " did not show screen " + screen);
        PlayerLoop.WaitIdle();
    }

    static void Shows(MainMenu mm, Action click, int screen)
    {
        click();
        Assert.True(PlayerLoop.RunUntil(() => mm.screen[screen].activeSelf, 200), "screen " + screen + " not shown");
        PlayerLoop.WaitIdle();
    }

    [Fact]
    public void ContinueSyncsQuestsCardsFriendsFillsTheHeaderAndTabsSwitchScreens()
    {
        Player friend = TestGame.SeedPlayer(null, 9);
        Player seeded = TestGame.SeedPlayer(p => { p.Exp = 1325; p.Diamond = 77; p.Coin = 4321; }, 41, 25);
        TestServer.Store.Friends.Add(new Friend { Id = TestServer.Store.NewId(), PlayerId = seeded.PlayerId, FriendId = friend.PlayerId, FriendName = friend.Name, RequestState = StateType.Accepted });
        MainMenu mm = TestGame.ContinueToMainMenu(seeded);

        // Quest, team and friend sync, then the team screen.
        Assert.Equal(new[] { 41, 25 }, Gm.CurrentPlayer.MyCharacter.Select(c => c.CharacterId).OrderByDescending(i => i));
        Assert.True(FriendSystem.Instance.IsMyFriend(friend.PlayerId));
        Assert.True(mm.screen[MainMenu.SCREEN_TEAM].activeSelf);
        // The header after LoadPlayer1: level 12 runs from 1210 to 1440 exp, 1325 is half way.
        Assert.Equal(seeded.Name, mm.header.nameLabel.text);
        Assert.Equal("77", mm.header.diamondLabel.text);
        Assert.Equal("4321", mm.header.coinLabel.text);
        Assert.Equal("12", mm.header.levelLabel.text);
        Assert.Equal("50%", mm.header.expPercentLabel.text);

        // The games list unlocks the first quest for a player with no quest progress.
        Tab(mm, "OnGamesList", MainMenu.SCREEN_GAME);
        Assert.Contains(TestServer.Store.Quests, q => q.PlayerId == seeded.PlayerId && q.SceneId == 0 && q.QuestId == 0 && q.Status == GameStatus.Unlocked);
        Assert.NotEqual(0, mm.gameList.transform.childCount);
        string bar = Scenes.MainMenuPath + "/TabController/rootObject/";
        Shows(mm, () => TestGame.Click(bar + "reactionButton"), MainMenu.SCREEN_TEAM);   // the tab bar's back button

        Tab(mm, "OnWord", MainMenu.SCREEN_WORD);
        Assert.False(mm.gameList.activeInHierarchy);   // the quest rows belong to the games screen
        Assert.False(mm.cardDrop[0].activeInHierarchy);   // the drop previews to the hero confirm screen
        Tab(mm, "OnShop", MainMenu.SCREEN_SHOP);
        Tab(mm, "OnOther", MainMenu.SCREEN_OTHER);
        Tab(mm, "OnFriends", MainMenu.SCREEN_FRIEND);
        Tab(mm, "OnGuildButtonClicked", MainMenu.SCREEN_GUILDWINDOW);
        Tab(mm, "OnReward", MainMenu.SCREEN_REWARD);
        Tab(mm, "OnNewPlayerGift", MainMenu.SCREEN_NEWPLAYERGIFT);
        Tab(mm, "OnInviteReward", MainMenu.SCREEN_INVITEREWARD);
        Tab(mm, "OnInviteFriend", MainMenu.SCREEN_INVITEFRIEND);
        Tab(mm, "OnWordLibrary", MainMenu.SCREEN_WORDLIBRARY);
        Tab(mm, "OnMyTeam", MainMenu.SCREEN_TEAM);
        Assert.False(mm.screen[MainMenu.SCREEN_WORDLIBRARY].activeSelf);

        // The shortcut buttons on the team screen.
        ShowStageShortcutUI shortcuts = mm.screen[MainMenu.SCREEN_TEAM].GetComponent<ShowStageShortcutUI>();
        Shows(mm, shortcuts.OnProgressButtonClicked, MainMenu.SCREEN_WORD);
        Shows(mm, shortcuts.OnRewardButtonClicked, MainMenu.SCREEN_REWARD);
        Shows(mm, shortcuts.OnBattleButtonClicked, MainMenu.SCREEN_GAME);
        // The shop entered from there shows its own three tabs, each showing its panel, and its back button returns to the team, as the bag's and level-up's do.
        Shows(mm, () => TestGame.Click(Scenes.MainMenuPath + "/BottomLeftButtons/btnShop"), MainMenu.SCREEN_SHOP);
        PlayerLoop.Frames(2);
        Assert.Equal(new[] { "招募", "商店", "钻石" }, TabController.Instance.TabList.Where(t => t.gameObject.activeSelf).Select(t => t.tabLabel.text));
        foreach (int tab in new[] { 1, 2, 0 })
        {
            TestGame.Click(bar + "TabList" + tab);
            Assert.True(mm.shopScreen.heroControl[tab == 0 ? 0 : tab + 1].activeSelf);
        }
        Shows(mm, () => TestGame.Click(bar + "reactionButton"), MainMenu.SCREEN_TEAM);
        Shows(mm, shortcuts.OnHeroButtonClicked, MainMenu.SCREEN_POCKETWINDOW);
        Shows(mm, () => TestGame.Click(bar + "reactionButton"), MainMenu.SCREEN_TEAM);
        Shows(mm, shortcuts.OnUpgrateButtonClicked, MainMenu.SCREEN_HERO_LEVEL);
        Shows(mm, () => TestGame.Click(bar + "reactionButton"), MainMenu.SCREEN_TEAM);
        Assert.False(TabController.Instance.reactionButton.gameObject.activeInHierarchy);   // the level-up tab bar's "返回" is hidden with its root
        Shows(mm, shortcuts.OnVocabularyButtonClicked, MainMenu.SCREEN_WORDLIBRARY);
        Shows(mm, shortcuts.OnInviteButtonClicked, MainMenu.SCREEN_NEWPLAYERGIFT);

        // The header's icons: diamonds open the shop's diamond page, gold the item page, today's words the sign-up calendar.
        ShopMenu shop = mm.shopScreen;
        Shows(mm, mm.header.OnDiamondIconClicked, MainMenu.SCREEN_SHOP);
        Assert.True(shop.heroControl[3].activeSelf);
        Shows(mm, mm.header.OnGoldIconClicked, MainMenu.SCREEN_SHOP);
        Assert.True(shop.heroControl[2].activeSelf && !shop.heroControl[3].activeSelf);
        Assert.False(shop.GetComponent<ShopSystemUI>().diamondGrid.activeInHierarchy);   // the diamond products belong to panel 3
        mm.header.OnTodayWordsClicked();
        PlayerLoop.Frames(5);
        Assert.NotNull(TestGame.Find<SignUpDayUI>());

        Assert.Equal(0, PlayerLoop.ExceptionCount);
    }

    static string Loc(string key) { return LocalizationX.instance.Get(key); }

    // A child by name (Transform.Find would make a missing one on a placeholder).
    static GameObject Child(GameObject parent, string name)
    {
        foreach (Transform t in parent.transform) if (t.name == name) return t.gameObject;
        return null;
    }

    static setUp OpenSettings(MainMenu mm)
    {
        Tab(mm, "OnOther", MainMenu.SCREEN_OTHER);
        otherMenu other = mm.screen[MainMenu.SCREEN_OTHER].GetComponent<otherMenu>();
        TestGame.Click(Scenes.MainMenuPath + "/screen5/OnSetUp");
        PlayerLoop.Frames(1);   // its toggles start
        Assert.True(other.screenList[2].activeSelf);
        return other.screenList[2].GetComponent<setUp>();
    }

    [Fact]
    public void SettingsAreSavedAndComeBackOnTheNextStart()
    {
        Player seeded = TestGame.SeedPlayer(null, 41);
        MainMenu mm = TestGame.ContinueToMainMenu(seeded);
        setUp set = OpenSettings(mm);
        Assert.True(set.music.value && set.sound.value && set.sentense.value);

        // Each control as the start drives it: a click flips a toggle, `type` moves a slider; the scene's wiring runs its handler.
        string settings = Scenes.MainMenuPath + "/screen5/screenList2/";
        TestGame.Click(settings + "music");
        Program.Command("type " + settings + "musicV 0.25");
        TestGame.Click(settings + "sound");
        Program.Command("type " + settings + "soundV 0.5");
        Program.Command("type " + settings + "soundWordV 0.75");
        TestGame.Click(settings + "sentense");
        Assert.Equal(0.25f, mm.GetComponent<AudioSource>().volume);
        Assert.Equal(1, PlayerPrefs.GetInt("INIT_MUSICFLAG"));
        Assert.Equal(1, PlayerPrefs.GetInt("INIT_SOUNDFLAG"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("INIT_SOUNDVOLUM"));
        Assert.Equal(1, PlayerPrefs.GetInt(Constants.SHOW_SENTENSE));

        // The next start (the game's settings in memory as a new process has them): Splash reads them back.
        Gm.MusicFlag = Gm.SoundFlag = Gm.SentenseFlag = 0;
        Gm.MusicVolum = Gm.SoundVolum = Gm.SoundWord = 0f;
        mm = TestGame.ContinueToMainMenu(seeded, keepPrefs: true);
        Assert.Equal(0.25f, mm.GetComponent<AudioSource>().volume);
        set = OpenSettings(mm);
        Assert.False(set.music.value);
        Assert.False(set.sound.value);
        Assert.False(set.sentense.value);
        Assert.Equal(0.25f, set.musicV.value);
        Assert.Equal(0.5f, set.soundV.value);
        Assert.Equal(0.75f, set.soundWordV.value);

        // The other info pages: one page at a time; the account page asks to bind an e-mail while none is bound.
        otherMenu other = mm.screen[MainMenu.SCREEN_OTHER].GetComponent<otherMenu>();
        foreach (var page in new[] { ("OnAnnouncement", 1), ("OnMap", 3), ("OnAccount", 4), ("OnHelp", 5), ("OnDevelement", 6), ("OnAgreement", 7), ("OnBack", 0) })
        {
            TestGame.Call(other, page.Item1);
            Assert.Equal(new[] { page.Item2 }, Enumerable.Range(0, other.screenList.Length).Where(i => other.screenList[i].activeSelf));
        }

        // The same toggles in battle (first scene, first quest, no helper): they show the saved flags and save a change.
        mm.OnGamesList();
        Assert.True(PlayerLoop.RunUntil(() => Child(mm.gameList, "0") != null, 200));
        UICamera.Notify(Child(mm.gameList, "0"), "OnClick", null);   // the first scene, back to the scene list, the scene again, then its first quest
        PlayerLoop.Frames(2);
        TestGame.Click(Scenes.MainMenuPath + "/TabController/rootObject/reactionButton");
        Assert.True(mm.screen[MainMenu.SCREEN_GAME].GetComponent<AdventureUI>().tabAgent_Scene.gameObject.activeSelf);
        UICamera.Notify(Child(mm.gameList, "0"), "OnClick", null);
        PlayerLoop.Frames(2);
        UICamera.Notify(Child(mm.gameList, "0"), "OnClick", null);
        PlayerLoop.WaitIdle();
        TestGame.Find<SelectFriendMenu>().OnSkipSelectFriend();
        mm.OnIsWar();
        Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == Constants.BATTLE_SCREEN && BattleLogic.instance != null));
        BattleLogic battle = BattleLogic.instance;
        Assert.False(battle.musicAct.value);
        Assert.False(battle.soundAct.value);
        PlayerLoop.Frames(20);
        TestGame.Click(BattleTests.Battle + "OnPause");   // the toggles sit in the pause popup
        PlayerLoop.Frames(1);
        UICamera.Notify(battle.musicAct.gameObject, "OnClick", null);
        UICamera.Notify(battle.soundAct.gameObject, "OnClick", null);
        Assert.Equal(0, PlayerPrefs.GetInt("INIT_MUSICFLAG"));
        Assert.Equal(0, PlayerPrefs.GetInt("INIT_SOUNDFLAG"));
        Assert.Equal(0, PlayerLoop.ExceptionCount);
    }

    [Fact]
    public void BindingAnEmailChecksItsFormatThePasswordsAndThatItIsFreeThenThePasswordChanges()
    {
        string takenEmail = "taken" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
        string email = "me" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
        TestGame.SeedPlayer(p => p.Email = takenEmail);
        Player seeded = TestGame.SeedPlayer(null, 41);
        MainMenu mm = TestGame.ContinueToMainMenu(seeded);
        Tab(mm, "OnOther", MainMenu.SCREEN_OTHER);
        string account = Scenes.MainMenuPath + "/screen5/";
        Assert.Throws<ArgumentException>(() => TestGame.Click(account + "screenList4/OnShowReg"));   // on the account page only
        Action showReg = () => { TestGame.Click(account + "OnAccount"); TestGame.Click(account + "screenList4/OnShowReg"); };
        showReg();
        TestGame.Click(Scenes.MainMenuPath + "/screen16/OnCloseReg");
        Assert.True(mm.screen[MainMenu.SCREEN_OTHER].activeSelf);
        showReg();
        Assert.True(mm.screen[16].activeSelf);
        Func<int> hint = () => Array.FindIndex(mm._regHitText, g => g.activeSelf);
        Action<string, string, string> reg = (e, pw, confirm) =>
        {
            mm._inputEmail.value = e; mm._inputPassword.value = pw; mm._inputPasswordConfirm.value = confirm;
            Program.Click(mm._btnOnReg);
            PlayerLoop.WaitIdle();
        };
        Assert.Equal(-1, hint());
        reg("not an email", "abc", "abc");
        Assert.Equal(0, hint());
        reg(email, "", "");
        Assert.Equal(1, hint());
        reg(email, "abc", "abd");
        Assert.Equal(2, hint());
        reg(takenEmail, "abc", "abc");
        Assert.Equal(3, hint());
        Assert.Equal("", TestServer.Store.FindPlayer(seeded.PlayerId).Email);

        reg(email, "abc", "abc");
        Assert.True(mm.screen[17].activeSelf);
        Assert.Equal(email, mm._rgOKemailTxt.text);
        Assert.Equal(email, TestServer.Store.FindPlayer(seeded.PlayerId).Email);
        Assert.Equal(Utils.GetMd5Hash("abc"), TestServer.Store.FindPlayer(seeded.PlayerId).Password);

        // Change the password: the old one's MD5 must match, the new one typed twice.
        Tab(mm, "OnOther", MainMenu.SCREEN_OTHER);
        otherMenu other = mm.screen[MainMenu.SCREEN_OTHER].GetComponent<otherMenu>();
        TestGame.Click(account + "OnAccount");
        TestGame.Click(account + "screenList8/changPassword");
        Assert.True(other.screenList[9].activeSelf);
        Func<int> pwHint = () => Array.FindIndex(other._hitTxt_changePW, g => g.activeSelf);
        Action<string, string, string> change = (old, pw, confirm) =>
        {
            other.originInput.value = old; other.newInput.value = pw; other.confirmInput.value = confirm;
            TestGame.Click(account + "screenList9/onChangPassword");
            PlayerLoop.WaitIdle();
        };
        Assert.Equal(-1, pwHint());
        change("wrong", "xyz", "xyz");
        Assert.Equal(2, pwHint());
        change("abc", "xyz", "xy");
        Assert.Equal(1, pwHint());
        change("abc", "xyz", "xyz");
        Assert.Equal(0, pwHint());
        Assert.True(other.screenList[0].activeSelf);
        foreach (string b in new[] { "screenList8/changPassword", "screenList9/onChangPassword" })
            Assert.Throws<ArgumentException>(() => TestGame.Click(account + b));   // page 0 shows neither
        Assert.Equal(Utils.GetMd5Hash("xyz"), TestServer.Store.FindPlayer(seeded.PlayerId).Password);

        // The account page now shows the bound e-mail, which another page hides.
        TestGame.Click(account + "OnAccount");
        Assert.True(other.screenList[8].activeSelf);
        Assert.Equal(email, other._emailTxt.text);
        TestGame.Click(Scenes.MainMenuPath + "/screen5/OnSetUp");
        Assert.False(other._emailTxt.gameObject.activeInHierarchy);
        Assert.Equal(0, PlayerLoop.ExceptionCount);
    }

    [Fact]
    public void RenamingCostsTwentyDiamondsAndRefusesAnUnchangedIllegalOrTakenName()
    {
        Player other = TestGame.SeedPlayer();
        Player seeded = TestGame.SeedPlayer(p => p.Diamond = 30, 41);
        MainMenu mm = TestGame.ContinueToMainMenu(seeded);
        string popup = Scenes.MainMenuPath + "/UsernamePopup/";
        foreach (string b in new[] { "OnUpdateUsername", "OnCloseUsername", "changeNameFemale" })
            Assert.Throws<ArgumentException>(() => TestGame.Click(popup + b));   // the popup is closed
        mm.OnClickUsername();
        Assert.True(mm.UsernamePopup.activeSelf);
        Assert.Equal(seeded.Name, mm.nameLabel.value);
        Action<string, string> refused = (name, tip) =>
        {
            mm.nameLabel.value = name;
            TestGame.Click(popup + "OnUpdateUsername");
            Assert.Equal(tip, TestGame.TipText());
            TestGame.Tip().OnTipConfirm();
        };
        refused(seeded.Name, Loc("ILLEGAL_NAME_NEED_CHANGE"));
        refused("Bad Name1", Loc("ILLLEGAL_NAME"));

        // A name another player has: confirmed, sent, refused by the server.
        mm.nameLabel.value = other.Name;
        TestGame.Click(popup + "OnUpdateUsername");
        Assert.Equal(string.Format(Loc("NEED_SOME_DIAMOND_CONFIRM"), 20), TestGame.TipText());
        TestGame.Tip().OnTipConfirm();
        PlayerLoop.WaitIdle();
        Assert.Equal(Loc("ILLLEGAL_DUPLICATE_NAME"), TestGame.TipText());
        TestGame.Tip().OnTipConfirm();
        Assert.Equal(30, Gm.CurrentPlayer.Diamond);

        // A free name and the other gender.
        string name = seeded.Name + "New";
        TestGame.Click(popup + "changeNameFemale");   // one radio pair: male goes off
        Assert.False(mm.changeNameMale.value);
        mm.nameLabel.value = name;
        TestGame.Click(popup + "OnUpdateUsername");
        TestGame.Tip().OnTipConfirm();
        PlayerLoop.WaitIdle();
        Assert.False(mm.UsernamePopup.activeSelf);
        Assert.Equal(name, TestServer.Store.FindPlayer(seeded.PlayerId).Name);
        Assert.Equal(Gender.Female, TestServer.Store.FindPlayer(seeded.PlayerId).Gender);
        Assert.Equal(10, TestServer.Store.FindPlayer(seeded.PlayerId).Diamond);
        Assert.Equal(name, Gm.CurrentPlayer.Name);
        Assert.Equal(10, Gm.CurrentPlayer.Diamond);
        Assert.Equal(name, mm.header.nameLabel.text);
        Assert.Equal("10", mm.header.diamondLabel.text);

        // With fewer than 20 diamonds the rename is refused with the way to the shop.
        mm.OnClickUsername();
        refused(name + "Again", string.Format(Loc("NEED_SOME_DIAMOND"), 20));
        TestGame.Click(popup + "OnCloseUsername");
        Assert.False(mm.UsernamePopup.activeSelf);
        Assert.Equal(0, PlayerLoop.ExceptionCount);
    }

    // Seconds shown by the header's stamina timer ("m:ss").
    static int TimerSeconds(HeaderControl header)
    {
        string[] t = header.timerLabel.text.Split(':');
        return int.Parse(t[0]) * 60 + int.Parse(t[1]);
    }

    // Unity tells every script when the app goes to the background and comes back.
    static void AppPause(bool paused)
    {
        foreach (GameObject root in PlayerLoop.AllRoots.ToList()) root.BroadcastMessage("OnApplicationPause", paused, SendMessageOptions.DontRequireReceiver);
    }

    [Fact]
    public void StaminaComesBackOnePointEveryFiveMinutesUpToTheCapAndCatchesUpAfterAPause()
    {
        DateTime t0 = new DateTime(2024, 5, 1, 9, 0, 0);
        DateTime serverNow = t0;
        TestServer.Host.Clock = () => serverNow;
        float step = PlayerLoop.FrameStep;
        try
        {
            // 650 s since the last point: two points on entering, 50 s toward the next one.
            Player seeded = TestGame.SeedPlayer(p => { p.CurrentStamina = 10; p.Stamina = 30; p.LastRecoverTime = t0.AddSeconds(-650); }, 41);
            MainMenu mm = TestGame.ContinueToMainMenu(seeded);
            HeaderControl header = mm.header;
            PlayerLoop.Frames(30);
            Assert.Equal(12, Gm.CurrentPlayer.CurrentStamina);
            Assert.Equal("12/30", header.staminaLabel.text);
            Assert.True(header.timerLabel.gameObject.activeSelf);
            int left = TimerSeconds(header);
            Assert.InRange(left, 245, 250);

            // The timer counts down (the label is refreshed every 30th frame), and one more point comes when it runs out (5 s frames here).
            PlayerLoop.FrameStep = 5f;
            PlayerLoop.Frames(30);
            Assert.InRange(TimerSeconds(header), left - 150, left - 5);
            Assert.True(PlayerLoop.RunUntil(() => Gm.CurrentPlayer.CurrentStamina == 13, 40));

            // 700 s in the background right after that point: on resume the server's time is read again and two points are added.
            PlayerLoop.FrameStep = step;
            AppPause(true);
            serverNow = ServerTime.GetNewTime().Now.AddSeconds(700);
            AppPause(false);
            PlayerLoop.WaitIdle();
            Assert.Equal(15, Gm.CurrentPlayer.CurrentStamina);
            PlayerLoop.Frames(30);
            Assert.Equal("15/30", header.staminaLabel.text);

            // Never above the cap; a full bar hides the timer.
            Gm.CurrentPlayer.CurrentStamina = 29;
            PlayerLoop.FrameStep = 5f;
            PlayerLoop.Frames(150);
            Assert.Equal(30, Gm.CurrentPlayer.CurrentStamina);
            Assert.Equal("30/30", header.staminaLabel.text);
            Assert.False(header.timerLabel.gameObject.activeSelf);
            Assert.Null(TestGame.TipText());
            Assert.Equal(0, PlayerLoop.ExceptionCount);
        }
        finally
        {
            PlayerLoop.FrameStep = step;
            TestServer.Host.Clock = () => DateTime.Now;
        }
    }

    static string TutorialState()
    {
        object fsm = TutorialSystem.Instance;
        System.Reflection.FieldInfo f = typeof(StateChart.IStateMachine<TutorialStateMachine>).GetField("mCurrent", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        return f.GetValue(fsm).GetType().Name;
    }

    // A click as the console's `click` sends it, then the frames that follow.
    static void Click(GameObject go) { Program.Click(go); PlayerLoop.WaitIdle(); PlayerLoop.Frames(30); PlayerLoop.WaitIdle(); }
    // The object the guide points at (as `show` names it).
    internal static GameObject GuideTarget() { return Program.GuideTarget(TestGame.Find<TutorialTemplate>()); }
    // A tap on the guide's mask (its special background where a step swaps them).
    static void Tap() { TutorialTemplate t = TestGame.Find<TutorialTemplate>(); Click(t.maskArea.activeSelf ? t.maskArea : t.specialBackground); }

    [Fact]
    public void BackFromTheFirstBattleTheMenuGuideWalksThroughTheSecondBattleRewardLevelUpAndEvolutionAndSavesTheStep()
    {
        TestGame.SeedPlayer(null, 20);   // a helper to hire
        // As the first battle leaves a new player: the chosen hero in the team, the dropped card in the bag, the first quest won.
        Player seeded = TestGame.SeedPlayer(null, 41);
        TestServer.Store.AddCard(new TeamCharacter(Gm.CharacterContainer.GetCharacter(95, 1)) { PlayerId = seeded.PlayerId, ObtainDate = DateTime.Now });
        for (int q = 0; q < 2; q++)
            TestServer.Store.Quests.Add(new QuestProgress { Id = TestServer.Store.NewId(), PlayerId = seeded.PlayerId, SceneId = 0, QuestId = q, Status = q == 0 ? GameStatus.Complete : GameStatus.Unlocked });
        MainMenu before = TestGame.ContinueToMainMenu(seeded);
        // As BattleEnd brings a new player back: the step the first battle ends on, no sync request, the team never loaded.
        Gm.CurrentPlayer.TutorialStep = TutorialStep.FirstBattleDone;
        Gm.SyncDataInMainMenu = Gm.hasInitSyncTeamData = false;
        Application.LoadLevelAsync(Constants.MAINMENU_SCREEN);
        Assert.True(PlayerLoop.RunUntil(() => MainMenu.instance != null && MainMenu.instance != before && MainMenu.instance.screen[MainMenu.SCREEN_TEAM].activeSelf));
        PlayerLoop.WaitIdle();
        MainMenu mm = MainMenu.instance;

        // The first card leads; the guide points at the shop button.
        Assert.Equal(Gm.CurrentPlayer.MyCharacter[0].Id, Gm.CurrentPlayer.Leader);
        Assert.Equal("TutorialMainMenutearmSet1", TutorialState());
        Assert.Equal(TutorialStep.tearmSet_2, Gm.CurrentPlayer.TutorialStep);
        Assert.Contains("招募", TestGame.Find<TutorialTemplate>().dialogLabel.text);

        // The shop button moves it to the draw button, the draw to the new card, its detail to the team.
        Click(PlayerLoop.FindByPath(Scenes.MainMenuPath + "/BottomLeftButtons/btnShop"));
        Assert.True(mm.screen[MainMenu.SCREEN_SHOP].activeSelf);
        Assert.Equal("TutorialMainMenutearmSet2", TutorialState());
        Assert.Equal(TutorialStep.tearmSet_3, Gm.CurrentPlayer.TutorialStep);
        Click(mm.shopScreen.transform.Find("DrawCard/btnDrawCard1").gameObject);   // the draw button the guide points at
        Assert.Equal("TutorialMainMenutearmSet3", TutorialState());
        Assert.Equal(TutorialStep.tearmSet_4, Gm.CurrentPlayer.TutorialStep);
        PlayerLoop.Frames(400);
        Assert.Same(mm.shopScreen.getCardTemplate.gameObject, GuideTarget());   // the drawn card; its detail follows
        Click(GuideTarget());
        Tap();
        Assert.Same(mm.heroTeamUI.gameObject, GuideTarget());   // the team panel (step 5)
        // While it explains, the slots' colliders are off: the console's click on one is refused.
        Assert.Throws<ArgumentException>(() => Program.Command("click " + PlayerLoop.Path(mm.heroTeamUI.memberTrans[1].gameObject)));
        for (int i = 0; i < 3; i++) Tap();   // the leader, the leadership panel (step 7)
        Assert.Equal("TutorialMainMenutearmSet8", TutorialState());

        // Slot 2 opens the bag; a card, its confirm button, then the Battle shortcut and the games list.
        Click(mm.heroTeamUI.memberTrans[1].gameObject);
        Tap();
        Assert.Equal("TutorialMainMenutearmSet10", TutorialState());
        Click(PocketUI.Instance.GetCardByGridIndex(1).gameObject);
        Assert.Equal("TutorialMainMenutearmSet11", TutorialState());
        Click(mm.screen[MainMenu.SCREEN_HERO_DETAIL].GetComponent<CardInfoShowUI>().GetButtonConfirm());
        Assert.Equal("TutorialMainMenutearmSet12", TutorialState());
        Click(mm.screen[MainMenu.SCREEN_TEAM].GetComponent<ShowStageShortcutUI>().GetShortcutButton(EShortcutButton.Battle));
        Assert.Equal("TutorialMainMenutearmSet13", TutorialState());
        Assert.True(mm.screen[MainMenu.SCREEN_GAME].activeSelf);
        // The guide's target is the first scene (a click there opens it, rebuilding the list at once).
        GameObject firstScene = mm.gameList.transform.GetChild(0).gameObject;
        Assert.NotNull(firstScene.GetComponent<UIEventTrigger>());
        Click(firstScene);
        Assert.Equal("TutorialMainMenutearmSet14", TutorialState());
        Click(mm.gameList.transform.Find("1").gameObject);   // the quest the guide points at
        Tap();
        Assert.Equal("TutorialMainMenutearmSet16", TutorialState());

        // The helper, then the drag of the leader onto the helper's slot, then the go-on button starts the battle.
        Click(mm.screen[MainMenu.SCREEN_SELECT_FRIEND].GetComponent<SelectFriendMenu>().GetFriendGrid().transform.GetChild(0).gameObject);
        Assert.Equal("TutorialMainMenutearmSet17", TutorialState());
        Assert.Same(mm.gotoWarList, GuideTarget());
        GameObject leader = mm.gotoWarList.transform.Find("0").gameObject, helperSlot = mm.gotoWarList.transform.Find("5").gameObject;
        Assert.Equal(41, leader.GetComponent<CardItemUI>().GetCard().CharacterId);
        Assert.Equal(Gm.friend.FriendHero.CharacterId, helperSlot.GetComponent<CardItemUI>().GetCard().CharacterId);
        UICamera.hoveredObject = helperSlot;   // as the console's `drag` does
        UICamera.Notify(leader, "OnDragEnd", null);
        UICamera.hoveredObject = null;
        Assert.Equal("TutorialMainMenutearmSet18", TutorialState());
        Assert.Equal("5", leader.name);
        Click(PlayerLoop.FindByPath(Scenes.MainMenuPath + "/Hero/ConfirmHero/btnComfirmHero"));
        Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == Constants.BATTLE_SCREEN && BattleLogic.instance != null, 300));

        // The second battle, answered right to the clear; the result screens lead back to the menu's guide (step 21).
        BattleLogic logic = BattleLogic.instance;
        for (int guard = 0; guard < 300 && !logic.clearPopup.activeSelf; guard++)
        {
            if (BattleTests.QuestionUp(logic)) BattleTests.Answer(logic, BattleTests.RightOption());
            else if (logic.ScreenStep == ScreenState.Helping) TestGame.Click(BattleTests.Battle + "OnHelp");
            PlayerLoop.Frames(5);
        }
        PlayerLoop.Frames(60);
        TestGame.Click(BattleTests.Battle + "clearPopup/OnClear");
        Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == Constants.RESULT_SCREEN, 300));
        BattleTests.ThroughBattleEnd();
        Assert.True(PlayerLoop.RunUntil(() => TutorialState() == "TutorialMainMenuTearmSet21", 300));

        // Back in the menu: a tap, the reward shortcut, the exp-card task's row (its card comes), the tab bar's back button.
        mm = MainMenu.instance;
        Tap();
        Click(mm.GetComponent<MainWindowUI>().GetShowStageShortcutUI().GetShortcutButton(EShortcutButton.Reward));
        Assert.Equal("TutorialMainMenuTearmSet23", TutorialState());
        Click(mm.screen[MainMenu.SCREEN_REWARD].GetComponentsInChildren<TaskItemUI>().First(r => r.GetTask().TaskId == 3).gameObject);
        Assert.Equal("TutorialMainMenuTearmSet24", TutorialState());
        Assert.Contains(Gm.CurrentPlayer.MyCharacter, c => c.CharacterId == 241);
        Click(mm.GetComponentInChildren<TabController>().reactionButton.gameObject);
        Assert.Equal("TutorialMainMenuTearmSet25", TutorialState());
        Click(mm.GetComponent<MainWindowUI>().GetShowStageShortcutUI().GetShortcutButton(EShortcutButton.Upgrate));
        Assert.Equal("TutorialMainMenuTearmSet26", TutorialState());

        // The level-up: its target hero, hero 41 from the bag, material slot 0, the exp card, the bag's confirm, the level-up confirm.
        LevelUpMenu levelUp = mm.screen[MainMenu.SCREEN_HERO_LEVEL].GetComponent<LevelUpMenu>();
        Click(levelUp.targetHero);
        Click(PocketUI.Instance.GetCardByCharacterId(c => c.GetCard().CharacterId == 41).gameObject);
        Click(PlayerLoop.FindByPath(Scenes.MainMenuPath + "/LevelupScreen/HeroElementList/HeroGrid/0"));
        Click(PocketUI.Instance.GetCardByCharacterId(c => c.GetCard().CharacterId == 241).gameObject);
        Click(PocketUI.Instance.materialConfirmButton.gameObject);
        Assert.Equal("TutorialMainMenuTearmSet31", TutorialState());
        Click(levelUp.transform.Find("ComfirmButton").gameObject);
        Assert.Equal("TutorialMainMenuTearmSet32", TutorialState());
        Assert.DoesNotContain(Gm.CurrentPlayer.MyCharacter, c => c.CharacterId == 241);

        // The evolution: a tap, the level-up shortcut, the evolve tab, its hero slot, hero 41, the confirm (step 39 held locally).
        Tap();
        Click(mm.GetComponent<MainWindowUI>().GetShowStageShortcutUI().GetShortcutButton(EShortcutButton.Upgrate));
        Click(mm.GetComponentInChildren<TabController>().GetTabByIndex(1).gameObject);
        EvolutionMenu evolution = mm.screen[MainMenu.SCREEN_HERO_EVO].GetComponent<EvolutionMenu>();
        Click(evolution.sourceCardTemplate.gameObject);
        Click(PocketUI.Instance.GetCardByCharacterId(c => c.GetCard().CharacterId == 41).gameObject);
        Assert.Equal("TutorialMainMenuTearmSet36", TutorialState());
        Click(evolution.ConfrimEvolutionButton.gameObject);
        Assert.Equal("TutorialMainMenuTearmSet37", TutorialState());
        Assert.False(evolution.ConfrimEvolutionButton.isEnabled);
        Assert.Equal(TutorialStep.tearmSet_39, Gm.CurrentPlayer.TutorialStep);
        Assert.NotEqual(TutorialStep.tearmSet_39, TestServer.Store.FindPlayer(seeded.PlayerId).TutorialStep);

        // A tap on the congratulation moves on to the Battle shortcut and saves the player.
        Tap();
        Assert.Equal("TutorialMainMenuTearmSet37_1", TutorialState());
        Assert.True(mm.screen[MainMenu.SCREEN_TEAM].activeSelf);
        Assert.Equal(TutorialStep.tearmSet_39, TestServer.Store.FindPlayer(seeded.PlayerId).TutorialStep);
        Assert.Equal(0, PlayerLoop.ExceptionCount);
    }
}
