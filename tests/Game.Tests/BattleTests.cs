// Battles: choosing a quest and helper, the word battle, the tutorial battle, the battle end, adding the helper, the expedition.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BattleTests
{
    // ---- helpers ----

    internal const string Battle = "UI Root/Camera/BattleLogic/";   // BattleLogic's buttons, named after their handlers
    internal const string End = "UI Root/Camera/BattleEnd/";        // BattleEnd's

    // A player past the tutorial whose team is one card of the character table (id, level), stored on the server stand-in.
    static Player SeedBattler(int heroId, int heroLevel, Action<Player> change = null)
    {
        Player p = MainMenuTests.SeedPlayer(change);
        Character ch = CharacterContainer.LoadFromText(Utils.LoadEncryptTable("character")).GetCharacter(heroId, heroLevel);
        TeamCharacter card = new TeamCharacter(ch) { PlayerId = p.PlayerId, TeamOrder = 0, TeamIndex = 0, TeamPos = 0 };
        TestServer.Store.AddCard(card);
        p.Leader = card.Id;
        p.Team = new int[] { card.Id, 0, 0, 0, 0, 0 };
        return p;
    }

    // Continue with a seeded player as a fresh app does: the friend cache of an earlier test's session is dropped first
    // (the test process keeps the game's singletons across boots).
    static MainMenu Continue(Player p)
    {
        typeof(FriendSystem).GetField("mInstance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        return TestGame.ContinueToMainMenu(p);
    }

    // An active child by name (Transform.Find would make a missing one on a placeholder; cleared items are hidden first).
    static GameObject Child(GameObject parent, string name)
    {
        foreach (Transform t in parent.transform) if (t.name == name && t.gameObject.activeSelf) return t.gameObject;
        return null;
    }

    // The games list (event scenes for ids from 1000), a scene and a quest; leaves MainMenu on the helper list.
    static MainMenu ChooseQuest(MainMenu mm, int sceneId, int questId)
    {
        mm.OnGamesList();
        if (sceneId >= 1000)
        {
            PlayerLoop.Frames(80);
            TestGame.Click(Scenes.MainMenuPath + "/TabController/rootObject/TabList1");   // the scene group's event tab
        }
        Assert.True(TestGame.WaitFor(() => Child(mm.gameList, sceneId.ToString()) != null, 200));
        UICamera.Notify(Child(mm.gameList, sceneId.ToString()), "OnClick", null);
        PlayerLoop.Frames(2);
        UICamera.Notify(Child(mm.gameList, questId.ToString()), "OnClick", null);
        PlayerLoop.WaitIdle();
        return mm;
    }

    static GameObject HelperItem(string name)
    {
        foreach (Transform t in TestGame.Find<SelectFriendMenu>().friendGrid.transform)
            if (t.GetComponent<FriendItemTemplate>().GetFriend().FriendName == name) return t.gameObject;
        return null;
    }

    // From the start through MainMenu: quest, helper (by name, or skip), the war button; runs until the first question.
    static BattleLogic EnterBattle(Player p, int sceneId, int questId, string helper = null, MainMenu started = null)
    {
        MainMenu mm = ChooseQuest(started ?? Continue(p), sceneId, questId);
        if (helper != null) UICamera.Notify(Assert.IsType<GameObject>(HelperItem(helper)), "OnClick", null);
        else TestGame.Find<SelectFriendMenu>().OnSkipSelectFriend();
        PlayerLoop.Frames(2);
        TestGame.Click(Scenes.MainMenuPath + "/Hero/ConfirmHero/btnComfirmHero");   // the confirm screen's button: the words of this battle, the team saved
        PlayerLoop.WaitIdle();
        mm.OnIsWar();
        Assert.True(TestGame.WaitFor(() => Application.loadedLevelName == Constants.BATTLE_SCREEN && BattleLogic.instance != null));
        BattleLogic logic = BattleLogic.instance;
        Assert.True(TestGame.WaitFor(() => QuestionUp(logic), 600));
        return logic;
    }

    internal static bool QuestionUp(BattleLogic logic)
    {
        return (logic.ScreenStep == ScreenState.Question || logic.ScreenStep == ScreenState.CrazyAnswer || logic.ScreenStep == ScreenState.QuickAnswer)
            && logic.timerActive && ShownOptions(logic) > 0 && ShownOptions(logic) == WordScheduler.GetInstance().GetCurrentWord().OtherOptions.Count;
    }

    // The answer buttons on screen (cleared ones are hidden at once and destroyed at the end of the frame).
    static int ShownOptions(BattleLogic logic)
    {
        int n = 0;
        foreach (Transform t in logic.optionList.transform) if (t.gameObject.activeSelf) n++;
        return n;
    }

    // The help button pressed while the explanation is up, until the next question is shown.
    static bool HelpToNextQuestion(BattleLogic logic)
    {
        return TestGame.WaitFor(() =>
        {
            if (logic.ScreenStep == ScreenState.Helping) TestGame.Click(Battle + "OnHelp");
            return QuestionUp(logic);
        }, 600);
    }

    static bool Ended(BattleLogic logic) { return logic.clearPopup.activeSelf || logic.gameOverPopup.activeSelf; }

    // The option that answers the question on screen: the one whose definition is the word's (the "nothing is right" option when none is).
    internal static int RightOption()
    {
        Word w = WordScheduler.GetInstance().GetCurrentWord();
        int i = w.OtherOptions.IndexOf(w.Definition);
        return i >= 0 ? i : w.OtherOptions.IndexOf(LocalizationX.instance.Get("NOTHING_ANSWER_RIGHT"));
    }

    static int WrongOption() { return (RightOption() + 1) % WordScheduler.GetInstance().GetCurrentWord().OtherOptions.Count; }

    // Clicks an answer button as shown: the option named by its index holds the button.
    internal static void Answer(BattleLogic logic, int option)
    {
        UICamera.Notify(Child(Child(logic.optionList, option.ToString()), "Button"), "OnClick", null);
    }

    // Answers every question right (or wrong) until the clear or game-over popup is up, pressing the help button to go on
    // after an explanation; returns the answers given.
    static int Fight(BattleLogic logic, bool right)
    {
        int n = 0;
        for (int guard = 0; guard < 200 && !Ended(logic); guard++)
        {
            Assert.True(TestGame.WaitFor(() => Ended(logic) || logic.ScreenStep == ScreenState.Helping || QuestionUp(logic), 900));
            if (Ended(logic)) break;
            if (logic.ScreenStep == ScreenState.Helping)
            {
                TestGame.Click(Battle + "OnHelp");
                PlayerLoop.Frames(10);
                continue;
            }
            Answer(logic, right ? RightOption() : WrongOption());
            n++;
            PlayerLoop.Frames(2);
        }
        Assert.True(TestGame.WaitFor(() => Ended(logic), 600));
        return n;
    }

    // The tip the loading popup shows (null when none).
    static string Tip()
    {
        GameLoadingPopup p = GameLoadingPopupManager.Instance.GetLoadingPopup();
        return p.gameObject.activeInHierarchy && p.tipPanel.activeSelf ? p.tipLabel.text : null;
    }

    // Presses the result screen's continue button until it leaves for MainMenu or Battle; the name prompt and the
    // add-friend offer go to the given handlers (without one the offer is declined with its no button).
    internal static void ThroughBattleEnd(Action<LoginConfigUI> name = null, Action<BattleEnd> friend = null)
    {
        for (int guard = 0; guard < 20 && Application.loadedLevelName == Constants.RESULT_SCREEN; guard++)
        {
            PlayerLoop.Frames(60);
            PlayerLoop.WaitIdle();
            if (Application.loadedLevelName != Constants.RESULT_SCREEN) break;
            BattleEnd be = TestGame.Find<BattleEnd>();
            LoginConfigUI login = TestGame.Find<LoginConfigUI>();
            if (login != null && name != null) { name(login); continue; }
            if (!be.continueButton.activeSelf && friend != null) { friend(be); friend = null; continue; }
            TestGame.Click(End + (be.continueButton.activeSelf ? "OnContinue" : "friendSceen/GoToMain"));
        }
        Assert.True(TestGame.WaitFor(() => Application.loadedLevelName != Constants.RESULT_SCREEN, 300));
        PlayerLoop.WaitIdle();
    }

    static BattleEnd WinToBattleEnd(BattleLogic logic)
    {
        Fight(logic, true);
        Assert.True(logic.clearPopup.activeSelf);
        PlayerLoop.Frames(60);
        TestGame.Click(Battle + "clearPopup/OnClear");   // the clear popup's button
        Assert.True(TestGame.WaitFor(() => Application.loadedLevelName == Constants.RESULT_SCREEN && TestGame.Find<BattleEnd>() != null, 300));
        PlayerLoop.Frames(5);   // its Start opens the word screen
        return TestGame.Find<BattleEnd>();
    }

    static string NewName()
    {
        char[] c = Guid.NewGuid().ToString("N").Substring(0, 8).ToCharArray();
        for (int i = 0; i < c.Length; i++) if (char.IsDigit(c[i])) c[i] = (char)('g' + c[i] - '0');
        return "Bt" + new string(c);
    }

    // ---- scene, quest, helper, start ----

    [Fact]
    public void SceneQuestAndHelperStartTheBattle()
    {
        Player helper = SeedBattler(20, 10), pal = SeedBattler(20, 10);
        Player p = SeedBattler(342, 50);
        TestServer.Store.Friends.Add(new Friend { Id = TestServer.Store.NewId(), PlayerId = p.PlayerId, FriendId = pal.PlayerId, RequestState = StateType.Accepted });
        MainMenu mm = Continue(p);
        GameManager gm = GameManager.GetInstance();
        mm.OnGamesList();
        Assert.True(TestGame.WaitFor(() => Child(mm.gameList, "0") != null, 200));
        foreach (Scene s in gm.SceneContainer.scenes)
            if (s.Category == Category.NormalScene) Assert.StartsWith(s.Name, Child(mm.gameList, s.SceneId.ToString()).GetComponent<UILabel>().text);
        // The scene group's tabs: 1 lists the event scenes, 0 the normal ones again.
        TestGame.Click(Scenes.MainMenuPath + "/TabController/rootObject/TabList1");
        Assert.True(TestGame.WaitFor(() => Child(mm.gameList, "1000") != null && Child(mm.gameList, "0") == null, 200));
        TestGame.Click(Scenes.MainMenuPath + "/TabController/rootObject/TabList0");
        Assert.True(TestGame.WaitFor(() => Child(mm.gameList, "0") != null && Child(mm.gameList, "1000") == null, 200));
        UICamera.Notify(Child(mm.gameList, "0"), "OnClick", null);
        PlayerLoop.Frames(2);
        Quest quest = gm.SceneContainer.GetQuest(0, 0);
        Assert.StartsWith(quest.Name, Child(mm.gameList, "0").GetComponent<UILabel>().text);
        UICamera.Notify(Child(mm.gameList, "0"), "OnClick", null);
        PlayerLoop.WaitIdle();
        Assert.NotNull(HelperItem(helper.Name));
        // A friend among the helpers stays the friend (+20 friend points), not a stranger (+5).
        Assert.Equal(new[] { pal.PlayerId }, FriendSystem.Instance.SelectAcceptFriend().ConvertAll(f => f.FriendId).ToArray());
        if (HelperItem(pal.Name) != null)   // friends are listed beside fewer than 12 strangers
            Assert.Equal(string.Format(LocalizationX.instance.Get("FRIEND_POINT_GAIN"), 20), HelperItem(pal.Name).GetComponent<FriendItemTemplate>().timeCardDescLabel.text);
        UICamera.Notify(HelperItem(helper.Name), "OnClick", null);
        PlayerLoop.Frames(2);
        Assert.Equal(helper.PlayerId, gm.friend.FriendId);
        Assert.Equal(quest.Name, mm.heroTask[0].text);
        Assert.Equal("+" + quest.Exp, mm.heroTask[2].text);
        Assert.Equal(2, gm.CardsOnBattle.Count);
        // The confirm screen's line-up: the team's card in slot 0, the helper's in the last free slot, the rest empty.
        CardItemUI[] slots = mm.gotoWarList.GetComponentsInChildren<CardItemUI>();
        Assert.Equal("342,0,0,0,0,20", string.Join(",", Array.ConvertAll(slots, c => c.GetCard() == null ? 0 : c.GetCard().CharacterId)));
        TestGame.Click(Scenes.MainMenuPath + "/Hero/ConfirmHero/btnComfirmHero");
        PlayerLoop.WaitIdle();
        Assert.True(mm.screen[MainMenu.SCREEN_WORDS].activeSelf);
        Assert.False(mm.heroTask[0].gameObject.activeInHierarchy);   // the quest labels belong to the confirm screen
        Assert.NotEmpty(WordScheduler.GetInstance().GetCurrentWordList());
        mm.OnIsWar();
        Assert.True(TestGame.WaitFor(() => Application.loadedLevelName == Constants.BATTLE_SCREEN && BattleLogic.instance != null));
        int before = PlayerLoop.ExceptionCount;
        Assert.True(TestGame.WaitFor(() => QuestionUp(BattleLogic.instance), 600));
        Assert.Same(quest, gm.CurrentQuest);
        Assert.Equal(2, gm.Heroes.Count);
        Assert.Equal(before, PlayerLoop.ExceptionCount);
    }

    [Fact]
    public void NoStaminaOrFullBagRefusesTheQuest()
    {
        MainMenu mm = Continue(SeedBattler(342, 50));
        Player me = GameManager.GetInstance().CurrentPlayer;
        me.CurrentStamina = 1;   // quest 0/0 costs 2
        ChooseQuest(mm, 0, 0);
        Assert.Equal(LocalizationX.instance.Get("staminaT"), Tip());
        me.CurrentStamina = 30;
        me.MaxCharacterCount = me.MyCharacter.Count;
        UICamera.Notify(Child(mm.gameList, "0"), "OnClick", null);
        PlayerLoop.Frames(2);
        Assert.Equal(LocalizationX.instance.Get("boxLess"), mm.messageBox.titleLabel.text);
        Assert.False(mm.screen[MainMenu.SCREEN_SELECT_FRIEND].activeSelf);
    }

    [Fact]
    public void HelperReloadCostsCoinsAndALoggedOutSessionQuits()
    {
        Player helper = SeedBattler(20, 10);
        Player p = SeedBattler(342, 50);
        MainMenu mm = ChooseQuest(Continue(p), 0, 0);
        Player me = GameManager.GetInstance().CurrentPlayer;
        int coins = me.Coin, cost = me.GetNeedCoinRefreshFreind();
        TestGame.Find<SelectFriendMenu>().OnReloadButtonClicked();
        Assert.Equal(string.Format(LocalizationX.instance.Get("FRIEND_REFRESH_BATTLE_FRIEND"), cost), Tip());
        GameLoadingPopupManager.Instance.GetLoadingPopup().OnTipConfirm();
        PlayerLoop.WaitIdle();
        Assert.Equal(coins - cost, me.Coin);
        Assert.NotNull(HelperItem(helper.Name));

        TestGame.Find<SelectFriendMenu>().OnSkipSelectFriend();
        TestServer.Store.FindPlayer(p.PlayerId).LoginTimeStamp = 100;   // the server ended this session
        mm.OnIsWar();
        PlayerLoop.WaitIdle();
        Assert.Equal(LocalizationX.instance.Get("IS_QUIT"), Tip());
        GameLoadingPopupManager.Instance.GetLoadingPopup().OnTipConfirm();
        Assert.True(PlayerLoop.QuitRequested);
        Assert.Equal(Constants.MAINMENU_SCREEN, Application.loadedLevelName);
    }

    [Fact]
    public void EveryAcceptedFriendIsOfferedAsAHelper()
    {
        List<Player> all = new List<Player>(TestServer.Store.Players);
        try
        {
            foreach (int n in new[] { 2, 3 })
            {
                Player p = SeedBattler(342, 50);
                List<Player> pals = new List<Player>();
                for (int i = 0; i < n; i++) pals.Add(SeedBattler(20, 10));
                foreach (Player pal in pals) TestServer.Store.Friends.Add(new Friend { Id = TestServer.Store.NewId(), PlayerId = p.PlayerId, FriendId = pal.PlayerId, RequestState = StateType.Accepted });
                TestServer.Store.Players.RemoveAll(x => x != p && !pals.Contains(x));   // no strangers fill the list of 12
                ChooseQuest(Continue(p), 0, 0);
                foreach (Player pal in pals) Assert.NotNull(HelperItem(pal.Name));
            }
        }
        finally { TestServer.Store.Players.Clear(); TestServer.Store.Players.AddRange(all); }
    }

    // ---- the word battle ----

    [Fact]
    public void RightAnswersWinTheQuest()
    {
        Player p = SeedBattler(342, 50);
        BattleLogic logic = EnterBattle(p, 0, 0);
        GameManager gm = GameManager.GetInstance();
        int before = PlayerLoop.ExceptionCount;
        Word first = WordScheduler.GetInstance().GetCurrentWord();
        Assert.True(first.Vocab == logic.wordLabel.text || first.Definition == logic.defLabel.text);
        Assert.Throws<ArgumentException>(() => Program.Command("click " + Battle + "clearPopup/OnClear"));   // hidden until the win
        int answers = Fight(logic, true);
        Assert.True(logic.clearPopup.activeSelf);
        Assert.True(gm.IsLastBattleWin);
        Assert.InRange(answers, 2, 10);
        Assert.Empty(gm.Monsters);
        Assert.True(gm.Coin > 0);
        Assert.InRange(WordScheduler.GetInstance().GetAnsweredWords().Count, 1, answers);
        PlayerLoop.Frames(60);
        Program.Command("click " + Battle + "clearPopup/OnClear");
        Assert.True(TestGame.WaitFor(() => Application.loadedLevelName == Constants.RESULT_SCREEN && TestGame.Find<BattleEnd>() != null, 300));
        Assert.Equal(before, PlayerLoop.ExceptionCount);

        // A new start continues with the words the battle kept on the device; the server holds no record.
        string learnt = Utils.ObjectToString(BookShelf.Instance.ActiveBookProcess.WordRecord);
        Assert.DoesNotContain(TestServer.Store.WordTables, h => h.PlayerId == p.PlayerId);
        typeof(BookShelf).GetField("mInstance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        MainMenu mm = TestGame.ContinueToMainMenu(p, keepPrefs: true);
        Assert.NotEqual("[]", learnt);
        Assert.Equal(learnt, Utils.ObjectToString(BookShelf.Instance.ActiveBookProcess.WordRecord));
        // The next battle asks a word already seen: no study is offered on it.
        EnterBattle(p, 0, 0, started: mm);
        Assert.NotNull(BookShelf.Instance.GetWordProgress(WordScheduler.GetInstance().GetCurrentWord().Id, -1));
        Assert.Throws<ArgumentException>(() => TestGame.Click(Battle + "StudyNewWord"));
    }

    // A line-up forming a card union (森林之友: team card 1, helper leader 3) shows the union's banner and fights on to the end.
    [Fact]
    public void UnionLineUpShowsItsBannerAndWins()
    {
        Player helper = SeedBattler(3, 1);
        BattleLogic logic = EnterBattle(SeedBattler(1, 1), 0, 0, helper.Name);
        Assert.Equal("森林之友", logic.battleController.cardUnionAnimation.labelGrid.GetComponentInChildren<UILabel>(true).text);
        Fight(logic, true);
        Assert.True(logic.clearPopup.activeSelf);
    }

    [Fact]
    public void WrongAnswersLoseAndTheFailBranchReturnsToMainMenu()
    {
        Player p = SeedBattler(216, 1);   // 100 HP against scene 1000's monsters
        BattleLogic logic = EnterBattle(p, 1000, 0);
        GameManager gm = GameManager.GetInstance();
        int before = PlayerLoop.ExceptionCount;
        string record = gm.wmtInfo == null ? null : gm.wmtInfo.AllRecord;
        Fight(logic, false);
        Assert.True(logic.gameOverPopup.activeSelf);
        Assert.Throws<ArgumentException>(() => TestGame.Click(Battle + "retryPopup/OnCancel"));   // the retry popup stays hidden
        Assert.False(gm.IsLastBattleWin);
        Assert.Empty(gm.Heroes);
        int stamina = gm.CurrentPlayer.CurrentStamina, cost = gm.CurrentQuest.Stamina / 4;
        TestGame.Click(Battle + "gameOverPopup/GotoWarEnd");   // the game-over popup's button
        Assert.True(TestGame.WaitFor(() => Application.loadedLevelName == Constants.RESULT_SCREEN && TestGame.Find<BattleEnd>() != null, 300));
        int memories = TestServer.Store.WordMemories.Count;
        ThroughBattleEnd();
        Assert.Equal(Constants.MAINMENU_SCREEN, Application.loadedLevelName);
        Assert.Equal(stamina - cost, gm.CurrentPlayer.CurrentStamina);
        Assert.Equal(memories + 1, TestServer.Store.WordMemories.Count);
        Assert.Equal(p.PlayerId, TestServer.Store.WordMemories[TestServer.Store.WordMemories.Count - 1].PlayerId);
        Assert.Equal(record, TestServer.Store.WordMemories[TestServer.Store.WordMemories.Count - 1].AllRecord);   // every word was answered today: no day count is made up
        Assert.Null(gm.CurrentQuest);
    }

    // With no review due today the battle's words fill the daily plan with new words.
    [Fact]
    public void WithNoReviewDueTheWordsFillTheDailyPlan()
    {
        Player p = SeedBattler(342, 50);
        DateTime now = TestServer.Host.Clock();
        BookProgress bp = new BookProgress { PlayerId = p.PlayerId, BookId = 0, TodayPlanWord = 20, TodayWord = 20, LastUpdate = now };
        for (int i = 1; i <= 20; i++) bp.WordRecord.Add(new WordProgress { WordId = i, PlayerId = p.PlayerId, NextReviewDate = now.AddDays(3) });
        TestServer.Store.WordTables.Add(new WordHistory { PlayerId = p.PlayerId, BookId = 0, WordJson = ZipHelper.CompressString(Utils.ObjectToString(bp)) });
        EnterBattle(p, 0, 0);
        Assert.Equal(20, WordScheduler.GetInstance().GetCurrentWordList().Count);
    }

    [Fact]
    public void ButtonsTimeoutAndCrazyMode()
    {
        BattleLogic logic = EnterBattle(SeedBattler(1, 1), 1000, 0);   // a weak hero: monsters outlast five answers
        GameManager gm = GameManager.GetInstance();
        int before = PlayerLoop.ExceptionCount;

        // Pause stops the clock and shows the pause popup; pressing again resumes.
        PlayerLoop.Frames(20);
        TestGame.Click(Battle + "OnPause");
        Assert.False(logic.timerActive);
        Assert.True(logic.pausePopup.activeSelf);
        TestGame.Click(Battle + "OnPause");
        Assert.True(logic.timerActive);
        Assert.False(logic.pausePopup.activeSelf);

        // Voice plays the word's clip (a blank one here); the speed button toggles 1.5 and 3.
        TestGame.Click(Battle + "OnVoice");
        Assert.NotNull(logic.wordSound.clip);
        float speed = gm.battleSpeed;
        TestGame.Click(Battle + "OnChangeBattleMode");
        Assert.Equal(speed == 1.5f ? 3f : 1.5f, gm.battleSpeed);
        TestGame.Click(Battle + "OnChangeBattleMode");
        Assert.Equal(speed == 1.5f ? 1.5f : 3f, gm.battleSpeed);

        // Help shows the answer and counts as asked; help again, once the fight is over, goes on to the next question.
        TestGame.Click(Battle + "OnHelp");
        Assert.Equal(ScreenState.Helping, logic.ScreenStep);
        Assert.Equal(SelectResult.AskHelp, WordScheduler.GetInstance().GetAnsweredWords()[0].LastResult);
        Assert.True(HelpToNextQuestion(logic));
        Assert.Throws<ArgumentException>(() => TestGame.Click(Battle + "OnVoice"));   // a new word after the first offers study instead

        // A question left past its 7 seconds times out and waits in the explanation.
        PlayerLoop.Frames(20);
        logic.startTimer = DateTime.Now.AddSeconds(-8);
        PlayerLoop.Frames(1);
        Assert.Equal(SelectResult.Timeout, logic.lastSelection);
        Assert.Equal(ScreenState.Helping, logic.ScreenStep);
        Assert.True(HelpToNextQuestion(logic));

        // Five right answers in a row open crazy mode; its questions come at once. Each is given after 3 seconds' thought:
        // quicker ones are excellent and may start quick mode at random instead.
        for (int i = 0; i < 5; i++)
        {
            Assert.True(TestGame.WaitFor(() => QuestionUp(logic), 900));
            logic.startTimer = DateTime.Now.AddSeconds(-3);
            PlayerLoop.Frames(1);
            Answer(logic, RightOption());
            Assert.Equal(SelectResult.Right, logic.lastSelection);
            PlayerLoop.Frames(2);
        }
        Assert.Equal(ScreenState.CrazyAnswer, logic.ScreenStep);
        Assert.True(TestGame.WaitFor(() => QuestionUp(logic), 60));
        Answer(logic, RightOption());
        Assert.Equal(1, logic.crazyComboCount);

        TestGame.Click(Battle + "OnQuit");
        Assert.True(TestGame.WaitFor(() => Application.loadedLevelName == Constants.MAINMENU_SCREEN, 300));
        Assert.Equal(before, PlayerLoop.ExceptionCount);
    }

    [Fact]
    public void StudyRestartAndSentenceAnswers()
    {
        BattleLogic logic = EnterBattle(SeedBattler(1, 1), 1000, 0);
        int before = PlayerLoop.ExceptionCount;
        // Study is offered on a new word once a word question was shown; it shows the explanation and records the word as not known.
        Assert.Throws<ArgumentException>(() => TestGame.Click(Battle + "StudyNewWord"));
        Answer(logic, RightOption());
        Assert.True(TestGame.WaitFor(() => QuestionUp(logic), 600));
        TestGame.Click(Battle + "StudyNewWord");
        Assert.Equal(ScreenState.Fighting, logic.ScreenStep);
        Assert.Equal(SelectResult.Wrong, WordScheduler.GetInstance().GetAnsweredWords()[1].LastResult);
        Assert.Throws<ArgumentException>(() => TestGame.Click(Battle + "StudyNewWord"));   // hidden once tapped
        // Restart begins the quest again from its first battle.
        Assert.True(TestGame.WaitFor(() => QuestionUp(logic) || logic.ScreenStep == ScreenState.Helping, 600));
        TestGame.Click(Battle + "OnRestart");
        Assert.True(TestGame.WaitFor(() => QuestionUp(logic), 600));
        Assert.Equal(0, GameManager.GetInstance().Coin);
        // A sentence question (SHOW_SENTENSE on) takes the option that the word contains, short of its last letter.
        Word w = WordScheduler.GetInstance().GetCurrentWord();
        PlayerPrefs.SetInt("SHOW_SENTENSE", 1);
        try
        {
            logic.isSentense = 1;
            Assert.True(logic.IsRightAnswer(w, w.Vocab + "s"));
            logic.isSentense = 1;
            Assert.False(logic.IsRightAnswer(w, "zz" + w.Vocab));
            Assert.Equal(0, logic.isSentense);
        }
        finally { PlayerPrefs.SetInt("SHOW_SENTENSE", 0); }
        Assert.True(logic.IsRightAnswer(w, w.Definition));
        Assert.Equal(before, PlayerLoop.ExceptionCount);
    }

    // ---- the tutorial's first battle ----

    // A new player from Splash's Play: the book pick, the story, the hero pick, the tutorial battle to its clear.
    static BattleLogic TutorialBattle(int heroCard)
    {
        Splash splash = TestGame.BootToSplash();
        PlayerLoop.Frames(10);
        splash.OnPlay();
        Assert.True(TestGame.WaitFor(() => Application.loadedLevelName == Constants.BATTLE_SCREEN && TestGame.Find<BookItemUI>() != null, 300));
        BattleLogic logic = BattleLogic.instance;
        UICamera.Notify(TestGame.Find<BookItemUI>().gameObject, "OnClick", null);   // the first book (unlocked)
        PlayerLoop.Frames(2);
        TestGame.Find<GameMessageBox>().OnConfirmButtonClicked();
        PlayerLoop.Frames(10);
        Assert.Equal(TutorialStep.StoryIntro1, GameManager.GetInstance().CurrentPlayer.TutorialStep);   // the book pick starts the story
        Assert.Throws<ArgumentException>(() => TestGame.Click(Battle + "ChooseHeroPopup/OnConfirmSelectHero"));   // the pick's popup is not up yet
        Assert.Throws<ArgumentException>(() => TestGame.Click(Battle + "StudyNewWord"));   // nor a question
        Assert.Throws<ArgumentException>(() => TestGame.Click(Battle + "OnQuit"));   // no quitting in the story
        for (int i = 0; i < 3; i++)   // the story screens (tap to go on)
        {
            logic.OnNextTutorial();
            Assert.True(TestGame.WaitFor(() => logic.tutorialAnimation.activeSelf || logic.ChooseHeroPopup.activeSelf, 300));
        }
        Assert.True(TestGame.WaitFor(() => logic.ChooseHeroPopup.activeSelf, 300));
        logic.gameObject.SendMessage("OnSelectHero", logic.heroReplace[heroCard]);
        TestGame.Click(Battle + "ChooseHeroPopup/OnConfirmSelectHero");
        PlayerLoop.Frames(5);
        TestGame.Click(Battle + "wordScreen/goBattleBegin");   // the word screen's go-on button
        // A normal drop roll (real clock) on monster 62 would spend the one cardCount before 95: no rolls here.
        GameManager.GetInstance().Monsters.ForEach(m => m.DropRate = 0);
        for (int guard = 0; guard < 300 && !logic.clearPopup.activeSelf; guard++)
        {
            TutorialTemplate t = TestGame.Find<TutorialTemplate>();
            if (t != null && t.CanContinueAnywhere) UICamera.Notify(t.maskArea, "OnClick", null);   // a tap on the tutorial's mask
            else if (ShownOptions(logic) == 4 && (logic.ScreenStep == ScreenState.Question || logic.ScreenStep == ScreenState.QuickAnswer))
            {
                if (t == null) Answer(logic, RightOption());
                else
                {
                    // The answer and combo steps point at the right answer: a tap there answers it and carries the guide on.
                    Assert.Same(Child(logic.optionList, RightOption().ToString()), MainMenuTests.GuideTarget());
                    Program.Click(MainMenuTests.GuideTarget());
                    Assert.NotEqual(ScreenState.Question, logic.ScreenStep);
                }
            }
            else if (logic.ScreenStep == ScreenState.Helping) TestGame.Click(Battle + "OnHelp");
            PlayerLoop.Frames(5);
        }
        Assert.True(logic.clearPopup.activeSelf);
        return logic;
    }

    [Fact]
    public void NewPlayerPlaysTheTutorialBattle()
    {
        BattleLogic logic = TutorialBattle(1);
        Assert.False(logic.heroReplace[1].activeInHierarchy);   // the pick's cards went with its popup
        GameManager gm = GameManager.GetInstance();
        Player me = gm.CurrentPlayer;
        Assert.Equal(0, me.PlayerId);
        Assert.Equal(Constants.CANDIDATE_HERO_ID[1], me.MyCharacter[0].CharacterId);
        Assert.Equal(me.MyCharacter[0].Id, me.Team[0]);
        Assert.Equal(new[] { 62, 95, 80, 0, 0, 0 }, gm.CurrentQuest.BattleList[0].Monsters);
        Assert.Equal(TutorialStep.BattleReward, me.TutorialStep);
        Assert.Contains(gm.Items, c => c.CharacterId == 95);   // the tutorial's card drop
        Assert.True(gm.IsLastBattleWin);
        PlayerLoop.Frames(60);
        TestGame.Click(Battle + "clearPopup/OnClear");
        Assert.True(TestGame.WaitFor(() => Application.loadedLevelName == Constants.RESULT_SCREEN, 300));
        Assert.Equal(0, PlayerLoop.ExceptionCount);
    }

    // ---- the battle end ----

    // What a battle's result changes on a player: coins, exp, level, stamina and its maximum, friend points.
    static int[] Rewarded(Player x) { return new[] { x.Coin, x.Exp, x.Level, x.CurrentStamina, x.Stamina, x.FriendPoint }; }

    [Fact]
    public void WinShowsRewardsSavesAndReturns()
    {
        Player helper = SeedBattler(20, 10), p = SeedBattler(342, 50, x => { x.CurrentStamina = 9; x.LastRecoverTime = DateTime.Now.AddMinutes(-13.5); });   // 2 points came back
        BattleLogic logic = EnterBattle(p, 0, 0, helper.Name);
        GameManager gm = GameManager.GetInstance();
        Player me = gm.CurrentPlayer;
        int coin = me.Coin, exp = me.Exp, stamina = me.CurrentStamina, points = me.FriendPoint;
        BattleEnd be = WinToBattleEnd(logic);
        int gold = gm.Coin, gained = gm.Exp, cards = gm.Items.Count, before = PlayerLoop.ExceptionCount;
        ThroughBattleEnd();
        Assert.Equal(before, PlayerLoop.ExceptionCount);   // MainMenu's own start is not this test's
        Assert.Equal(Constants.MAINMENU_SCREEN, Application.loadedLevelName);
        Assert.Equal(coin + gold, me.Coin);
        Assert.Equal(exp + gained, me.Exp);
        Assert.Equal(stamina - 2, me.CurrentStamina);
        Assert.Equal(points + 5, me.FriendPoint);   // the helper is not a friend
        Assert.Equal(cards, TestServer.Store.CardsOf(p.PlayerId).Count - 1);
        QuestProgress cleared = TestServer.Store.Quests.Find(q => q.PlayerId == p.PlayerId && q.SceneId == 0 && q.QuestId == 0);
        Assert.Equal(GameStatus.Complete, cleared.Status);
        Assert.Equal(GameStatus.Unlocked, TestServer.Store.Quests.Find(q => q.PlayerId == p.PlayerId && q.SceneId == 0 && q.QuestId == 1).Status);
        Assert.Equal(GameStatus.Unlocked, gm.SceneContainer.GetQuest(0, 1).Status);
        Assert.Contains(TestServer.Store.WordMemories, m => m.PlayerId == p.PlayerId);
        int[] shown = Rewarded(me);
        Continue(p);   // a new start: the server kept them
        Assert.Equal(shown, Rewarded(GameManager.GetInstance().CurrentPlayer));
    }

    [Fact]
    public void NewPlayerNamesThemselvesAndADuplicateNameAsksAgain()
    {
        Player taken = SeedBattler(1, 1);
        BattleLogic logic = TutorialBattle(0);
        PlayerLoop.Frames(60);
        TestGame.Click(Battle + "clearPopup/OnClear");
        Assert.True(TestGame.WaitFor(() => Application.loadedLevelName == Constants.RESULT_SCREEN, 300));
        string name = NewName();
        Player mine = GameManager.GetInstance().CurrentPlayer;   // the client gives the rewards to this one, then takes the server's echo
        int coin = mine.Coin;
        List<string> titles = new List<string>();
        DateTime serverNow = DateTime.Now.AddMinutes(10);   // the server's clock, ahead of the game's ServerTime
        Func<DateTime> clock = TestServer.Host.Clock;
        TestServer.Host.Clock = () => serverNow;
        try
        {
            ThroughBattleEnd(login =>
            {
                login.nameInput.value = titles.Count == 0 ? taken.Name : name;
                login.boyToggle.value = true;
                login.ConfirmButtonClicked();
                PlayerLoop.WaitIdle();
                titles.Add(login.titleLabel.text);
            });
        }
        finally { TestServer.Host.Clock = clock; }
        Assert.Equal(new[] { "该名字已经存在", "" }, titles.ToArray());
        Player stored = TestServer.Store.Players.Find(x => x.Name == name);
        Assert.NotNull(stored);
        Player me = GameManager.GetInstance().CurrentPlayer;
        Assert.Equal(stored.PlayerId, me.PlayerId);
        Assert.Equal(stored.PlayerId, PlayerPrefs.GetInt(Constants.KEY_PLAYER_ID));
        Assert.Contains(TestServer.Store.CardsOf(stored.PlayerId), c => c.CharacterId == Constants.CANDIDATE_HERO_ID[0]);
        Assert.Equal(Constants.MAINMENU_SCREEN, Application.loadedLevelName);
        Assert.True(mine.Coin > coin && mine.Level > 1);   // the tutorial's gold and level-up
        Assert.Equal(Rewarded(mine), Rewarded(me));
        Assert.Equal(Rewarded(mine), Rewarded(stored));
        Assert.Equal(serverNow, stored.LastRecoverTime);   // the level-up's stamina clock is the server's now
    }

    [Fact]
    public void FightAgainNeedsStaminaAndBagRoom()
    {
        BattleLogic logic = EnterBattle(SeedBattler(342, 50), 0, 0);
        BattleEnd be = WinToBattleEnd(logic);
        Player me = GameManager.GetInstance().CurrentPlayer;
        me.CurrentStamina = 3;   // twice the quest's 2 is needed
        be.OnFightAgainButtonClicked();
        Assert.Equal(LocalizationX.instance.Get("staminaT"), Tip());
        me.CurrentStamina = 30;
        int max = me.MaxCharacterCount;
        me.MaxCharacterCount = me.MyCharacter.Count;
        be.OnFightAgainButtonClicked();
        Assert.Equal(LocalizationX.instance.Get("BAG_FULL"), Tip());
        me.MaxCharacterCount = max;
        GameLoadingPopupManager.Instance.GetLoadingPopup().OnTipConfirm();
        TestGame.Click(End + "OnContinue");   // the word screen, then the results
        PlayerLoop.Frames(120);
        PlayerLoop.WaitIdle();
        PlayerLoop.Frames(300);
        be.OnFightAgainButtonClicked();
        Assert.True(TestGame.WaitFor(() => Application.loadedLevelName == Constants.BATTLE_SCREEN && BattleLogic.instance != null, 600));
        Assert.True(TestGame.WaitFor(() => QuestionUp(BattleLogic.instance), 600));
        Assert.Equal(0, GameManager.GetInstance().CurrentQuest.QuestId);
    }

    // ---- adding the helper as a friend ----

    [Fact]
    public void TheHelperBecomesAFriendUnlessTheListIsFull()
    {
        Player helper = SeedBattler(20, 10, x => x.Gender = Gender.Female), pal = SeedBattler(20, 10);
        Player p = SeedBattler(342, 50, x => x.MaxFriendCount = 1);
        TestServer.Store.Friends.Add(new Friend { Id = TestServer.Store.NewId(), PlayerId = p.PlayerId, FriendId = pal.PlayerId, RequestState = StateType.Accepted });
        BattleLogic logic = EnterBattle(p, 0, 0, helper.Name);
        WinToBattleEnd(logic);
        Assert.Throws<ArgumentException>(() => TestGame.Click(End + "friendSceen/GoToMain"));   // the offer is not up before the battle is saved
        string limitTip = null;
        string genderIcon = null;
        ThroughBattleEnd(friend: be =>
        {
            genderIcon = be.friendSceen.GetComponent<BattleEndFriendUI>().genderIcon.spriteName;
            TestGame.Click(End + "friendSceen/OnAddFriend");   // the offer's yes button: the one friend fills the list
            limitTip = Tip();
            GameManager.GetInstance().CurrentPlayer.MaxFriendCount = 2;
            GameLoadingPopupManager.Instance.GetLoadingPopup().OnTipConfirm();
            TestGame.Click(End + "friendSceen/OnAddFriend");
        });
        Assert.Equal(LocalizationX.instance.Get("FRIEND_NUM_LIMIT"), limitTip);
        Assert.Equal("icon_female", genderIcon);
        Friend saved = TestServer.Store.Friends.Find(f => f.PlayerId == p.PlayerId && f.FriendId == helper.PlayerId);
        Assert.NotNull(saved);
        Assert.Equal(StateType.Accepted, saved.RequestState);
        Assert.Equal(Constants.MAINMENU_SCREEN, Application.loadedLevelName);
    }

    // ---- the expedition ----

    static ShowStageShortcutUI Expedition(Player p, DateTime serverTime)
    {
        Func<DateTime> clock = TestServer.Host.Clock;
        TestServer.Host.Clock = () => serverTime;
        try
        {
            Continue(p);
            ShowStageShortcutUI stage = TestGame.Find<ShowStageShortcutUI>();
            stage.OnExpeditionButtonCLicked();
            PlayerLoop.WaitIdle();
            return stage;
        }
        finally { TestServer.Host.Clock = clock; }
    }

    [Fact]
    public void ExpeditionGatesAndDailyLimit()
    {
        DateTime noon = DateTime.Today.AddHours(12);
        Expedition(SeedBattler(342, 50, x => x.Level = 14), noon);
        Assert.Equal(LocalizationX.instance.Get("EXPEDITION_SCENE_LEVEL"), Tip());

        Expedition(SeedBattler(342, 50, x => x.Level = 15), DateTime.Today.AddHours(22).AddMinutes(5));
        Assert.Equal(LocalizationX.instance.Get("EXPEDITION_SCENE_CLOSED"), Tip());

        Player spent = SeedBattler(342, 50, x => x.Level = 15);
        TestServer.Store.BattleRecords.Add(new BattlePlayerRecord { Id = TestServer.Store.NewId(), PlayerId = spent.PlayerId, LocateName = "ExpeditionGlobalBoss", SceneId = 1600, FightCount = 3, UpdateTime = noon });
        Expedition(spent, noon);
        Assert.Equal(LocalizationX.instance.Get("EXPEDITION_FIGHT_PER_DAY"), Tip());
        Assert.True(MainMenu.instance.screen[21].activeSelf);
        Assert.Equal(Constants.MAINMENU_SCREEN, Application.loadedLevelName);
    }

    // The expedition from MainMenu's button into the battle against the server's boss (character 361, group 0, slot 1).
    static Character ExpeditionBoss(Player p)
    {
        Expedition(p, DateTime.Today.AddHours(10));
        Assert.True(TestGame.WaitFor(() => Application.loadedLevelName == Constants.BATTLE_SCREEN && BattleLogic.instance != null, 300));
        Assert.True(TestGame.WaitFor(() => QuestionUp(BattleLogic.instance), 600));
        Assert.Equal(1600, GameManager.GetInstance().CurrentQuest.SceneId);
        return Assert.Single(GameManager.GetInstance().Monsters);
    }

    [Fact]
    public void ExpeditionFightsTheServersBossAndCountsTheFight()
    {
        Player p = SeedBattler(216, 1, x => x.Level = 15);   // a weak hero: the boss ends the fight
        Character monster = ExpeditionBoss(p);
        int before = PlayerLoop.ExceptionCount;
        BattleLogic logic = BattleLogic.instance;
        GameManager gm = GameManager.GetInstance();
        MonsterBattleInfo boss = TestServer.Store.Monsters.Find(x => x.LocateName == "ExpeditionGlobalBoss");
        int hp = boss.CurrentHp;
        Assert.Equal(361, monster.CharacterId);
        Assert.Equal(hp, monster.CurrentHP);
        Assert.Equal(Category.ExpeditionScene, BattleSystem.Instance.CurrentSceneType);
        Fight(logic, true);
        Assert.True(logic.gameOverPopup.activeSelf);
        int damage = BattleSystem.Instance.BattleRecord.DamagePerBattle;
        Assert.True(damage > 0);
        TestGame.Click(Battle + "gameOverPopup/GotoWarEnd");
        Assert.True(TestGame.WaitFor(() => Application.loadedLevelName == Constants.RESULT_SCREEN, 300));
        ThroughBattleEnd();
        BattlePlayerRecord rec = TestServer.Store.BattleRecords.Find(r => r.PlayerId == p.PlayerId && r.LocateName == "ExpeditionGlobalBoss");
        Assert.Equal(1, rec.FightCount);
        Assert.Equal(damage, rec.Damage);
        Assert.Equal(hp - damage, boss.CurrentHp);
        Assert.Equal(1, gm.ExpeditionFightCount);
        Assert.Equal(Constants.MAINMENU_SCREEN, Application.loadedLevelName);
        Assert.Equal(before, PlayerLoop.ExceptionCount);
        Assert.Equal(hp - damage, ExpeditionBoss(p).CurrentHP);   // the next fight meets the boss as this one left it
    }
}
