// Word learning (dashboard, daily plan, word order / sentence mode / upload, word list and detail, book shelf):
// from the start through Splash's Continue into the MainMenu word screens, against the server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WordTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts from a reset Unity state.
    /// Static singletons such as GameManager and BookShelf are then not carried over from an
    /// earlier test.
    /// </summary>
    public WordTests() { TestServer.ResetUnity(); }

    static GameManager Gm { get { return GameManager.GetInstance(); } }
    static LocalizationX Text { get { return LocalizationX.instance; } }

    // Book progress as SaveActiveBookProcess stores it: 30 words seen (1-5 hard, 6-10 mastered, the rest in progress),
    // five days of daily figures (today: 8 right of 10, 20 of 40 known, 10 of 40 mastered), and the player's word memory record.
    static void SeedProgress(Player p, int bookId)
    {
        // Every date in the seed comes from the host clock, so "today" in the stored figures
        // matches what the game reads as today.
        DateTime now = TestServer.Host.Clock();
        BookProgress bp = new BookProgress { PlayerId = p.PlayerId, BookId = bookId, TotalWord = 40, TodayPlanWord = 50, TodayWord = 50, LastUpdate = now };
        // Word ids for a book start at bookId times WORD_COUNT_RANGE plus one. Book 0 gets ids 1
        // to 30, and book 3 gets 3 * WORD_COUNT_RANGE + 1 onward.
        int first = bookId * Constants.WORD_COUNT_RANGE + 1;
        for (int i = 0; i < 30; i++)
            bp.WordRecord.Add(new WordProgress { WordId = first + i, PlayerId = p.PlayerId, EFactor = i < 5 ? 1.8f : i < 10 ? 3.2f : 2.6f, RightCount = 3, WrongCount = 1, Progress = 2 });
        List<LearnProgressData> days = new List<LearnProgressData>();
        for (int d = 0; d < 5; d++)
            days.Add(new LearnProgressData(20 + d, 40, 8 - d, 2 + d, d, now.Date.AddDays(-d).AddHours(12), 10 - d, 40, 20));
        // The daily figures are kept as a serialized string inside the progress, not as objects.
        bp.CurrentAnalytics = Utils.ObjectToString(days);
        // The progress is stored the same way Stored reads it back: the JSON is compressed into
        // WordJson. A test that seeds and then reads a book therefore sees the same record.
        TestServer.Store.WordTables.Add(new WordHistory { PlayerId = p.PlayerId, BookId = bookId, WordJson = ZipHelper.CompressString(Utils.ObjectToString(bp)) });
        TestServer.Store.WordMemories.Add(new WordMemoryTable { PlayerId = p.PlayerId, AllRecord = "10-12-8", RightRecord = "7-9-8", UpdateDate = now });
    }

    // The progress the server holds for this player and book (null when none).
    static BookProgress Stored(int playerId, int bookId)
    {
        WordHistory h = TestServer.Store.WordTables.Find(x => x.PlayerId == playerId && x.BookId == bookId);
        // The decode runs in the reverse order of the seed: decompress first, then deserialize.
        return h == null ? null : Utils.DeserializeObject<BookProgress>(ZipHelper.DecompressString(h.WordJson));
    }

    // A player holding a tier-2 month card bought today, as the server stores it after the purchase (it gives CouldShowDiagram).
    static Player TimeCardHolder()
    {
        // The card's start date is today's date, so the card counts as active on the day the test
        // runs.
        return TestGame.SeedPlayer(p => { p.MonthTaskType = TaskCategory.Month2; p.MonthCardStartDate = TestServer.Host.Clock().Date; }, 41, 25);
    }

    static void Settle()
    {
        // Ten frames let queued requests go out. WaitIdle then lets the replies and their UI
        // callbacks finish before the test asserts.
        PlayerLoop.Frames(10);
        PlayerLoop.WaitIdle();
    }

    // MainMenu's word tab (its button runs OnWord through the curtain).
    static WordProgressMenu OpenWords(MainMenu mm)
    {
        mm.OnWord();
        // Waits up to 200 steps for the word screen to turn active, and fails the test if it never
        // does.
        Assert.True(PlayerLoop.RunUntil(() => mm.screen[MainMenu.SCREEN_WORD].activeSelf, 200));
        // The extra frames and the idle wait let the screen fill its labels and charts before the
        // caller reads them.
        PlayerLoop.Frames(35);
        PlayerLoop.WaitIdle();
        return mm.screen[MainMenu.SCREEN_WORD].GetComponent<WordProgressMenu>();
    }

    /// <summary>
    /// The assertion message carries the last exception the loop caught, so a failure shows its
    /// cause.
    /// </summary>
    static void NoExceptions() { Assert.True(PlayerLoop.ExceptionCount == 0, "" + PlayerLoop.LastException); }

    /// <summary>
    /// The diagrams array has one page per chart. The active one is the current page, and -1 means
    /// none is showing.
    /// </summary>
    static int ActivePage(WordProgressMenu words) { return Array.FindIndex(words.diagrams, d => d.activeSelf); }

    [Fact]
    public void DashboardShowsTodaysFiguresPagesThroughTheChartsAndStartsTheHardReviewBattle()
    {
        // The month card is what unlocks the pages past the first. Without it the right button
        // only offers the shop, as the next test shows.
        Player seeded = TimeCardHolder();
        SeedProgress(seeded, 0);
        MainMenu mm = TestGame.ContinueToMainMenu(seeded);

        WordProgressMenu words = OpenWords(mm);
        LearnProgressUI today = words.learnProgressScript;
        Assert.Equal(0, ActivePage(words));
        // 80% comes from today's 8 right answers out of 10.
        Assert.Equal("80%", today.accurancyLabel.text);
        Assert.Equal("20", today.todayLearnLabel.text);
        // 25% is 10 mastered words out of the book's 40, and 75% is the 30 seen words out of 40.
        Assert.Equal("25%", today.bookLearnLabel.text);
        Assert.Equal("75%", today.haveSeenLabel.text);
        // One entry for each of the five seeded days.
        Assert.Equal(5, today.accurancyList.transform.childCount);

        // Each page turn reloads the word memory from the server first.
        Gm.wmtInfo = null;
        words.OnRightButtonClicked();
        Settle();
        Assert.Equal("10-12-8", Gm.wmtInfo.AllRecord);
        WordLineChartUI line = words.diagrams[1].GetComponent<WordLineChartUI>();
        Assert.Equal(1, ActivePage(words));
        // The maximum, minimum and average are taken over the five seeded days, with today's 80%
        // as the highest value.
        Assert.Equal(new[] { "80%", "40%", "60%" }, new[] { line.maxLabel.text, line.minLabel.text, line.averageTitleLabel.text });
        // The chart is labelled with the active book, which is book 0 here.
        Assert.Equal(BookShelf.Instance.GetBookInfo(0).Name, line.bookLabel.text);

        words.OnRightButtonClicked();
        Settle();
        Assert.Equal(2, ActivePage(words));
        // 30 is the number of words in WordRecord.
        Assert.Equal("30", words.diagrams[2].GetComponent<WordMasterHistogramUI>().wordLearnLabel.text);

        words.OnRightButtonClicked();
        Settle();
        WordMasterPieChartUI pie = words.diagrams[3].GetComponent<WordMasterPieChartUI>();
        Assert.Equal(3, ActivePage(words));
        // 5 hard words out of 40 is 12.5%, shown as 12%. 75% matches the 30 of 40 seen words.
        Assert.Equal("12%", pie.hardLabel.text);
        Assert.Equal("75%", pie.inprogcessLabel.text);

        words.OnRightButtonClicked();
        Settle();
        WordHardReviewUI hard = words.diagrams[4].GetComponent<WordHardReviewUI>();
        Assert.Equal(4, ActivePage(words));
        // These are book 0's first five words, ids 1 to 5: the ones seeded with EFactor 1.8.
        Assert.Equal(new[] { "agenda", "deadline", "colleague", "schedule", "salary" },
            hard.wordGrid.GetComponentsInChildren<WordTableItemUI>().Select(w => w.wordLabel.text));
        // The review button shows because hard words exist.
        Assert.True(words.reviewSceneButton.gameObject.activeSelf);

        words.OnRightButtonClicked();
        Settle();
        // Paging wraps both ways: right from page 4 goes to page 0, and left from page 0 goes back
        // to page 4.
        Assert.Equal(0, ActivePage(words));
        words.OnLeftButtonClicked();
        Assert.Equal(4, ActivePage(words));

        // Hard review: scene 1500's quest, then the battle is fought with the hard words.
        words.OnReviewSceneButtonClicked();
        Settle();
        Assert.True(mm.screen[MainMenu.SCREEN_GAME].activeSelf);
        // The hard-review button loads scene 1500 into the game screen.
        Assert.Equal(1500, Gm.CurrentScene.SceneId);
        // OnQuest reads the quest index from the object's name, so "0" picks the scene's first
        // quest.
        mm.OnQuest(new GameObject("0"));
        Settle();
        // Skipping the friend choice and confirming the hero are the steps needed before OnIsWar
        // can start the battle.
        mm.screen[MainMenu.SCREEN_SELECT_FRIEND].GetComponent<SelectFriendMenu>().OnSkipSelectFriend();
        TestGame.Click(Scenes.MainMenuPath + "/Hero/ConfirmHero/btnComfirmHero");
        Settle();
        mm.OnIsWar();
        // A battle load takes many frames, so the wait limit here is much larger than for a screen
        // change.
        Assert.True(TestGame.WaitFor(() => Application.loadedLevelName == Constants.BATTLE_SCREEN, 600));
        PlayerLoop.WaitIdle();
        // The battle's words must all be hard ones, ids 1 to 5, and no word from the rest of the
        // book.
        Assert.All(WordScheduler.GetInstance().GetCurrentWordList(), w => Assert.InRange(w.Id, 1, 5));
        NoExceptions();
    }

    [Fact]
    public void WithoutATimeCardTheChartsSendToTheShopAndWithoutHardWordsThereIsNoReview()
    {
        // No progress is seeded and the player has no card. The dashboard has no figures, and no
        // hard words exist.
        Player seeded = TestGame.SeedPlayer(null, 41);
        MainMenu mm = TestGame.ContinueToMainMenu(seeded);
        WordProgressMenu words = OpenWords(mm);
        // "--" is shown in place of a percentage when there are no figures for today.
        Assert.Equal("--", words.learnProgressScript.accurancyLabel.text);
        Assert.Equal("--", words.learnProgressScript.todayLearnLabel.text);

        words.OnReviewSceneButtonClicked();
        // With no hard words the review does not start. A tip is shown, and confirming it leaves
        // the game screen closed.
        Assert.Equal(Text.Get("HARDREVIEW_COOL"), TestGame.TipText());
        TestGame.Tip().OnTipConfirm();
        Assert.False(mm.screen[MainMenu.SCREEN_GAME].activeSelf);

        words.OnRightButtonClicked();
        Settle();
        // Without a card the page does not turn. The tip's confirm button opens the shop instead.
        Assert.Equal(0, ActivePage(words));
        Assert.Equal(Text.Get("DIAGRAM_NO_RIGHT"), TestGame.TipText());
        TestGame.Tip().OnTipConfirm();
        Assert.True(mm.screen[MainMenu.SCREEN_SHOP].activeSelf);
        NoExceptions();
    }

    [Fact]
    public void DailyPlanStepsByTwentyFiveWithinItsLimitsAndAConfirmedChangeCostsTwentyDiamonds()
    {
        // The player has no card, because the daily plan does not need one. The seed sets the
        // starting plan to 50.
        Player seeded = TestGame.SeedPlayer(null, 41);
        SeedProgress(seeded, 0);
        MainMenu mm = TestGame.ContinueToMainMenu(seeded);
        WordProgressMenu words = OpenWords(mm);

        words.OnWordScheduleButtonClicked();
        WordScheduleUI plan = words.wordScheduleScript;
        Assert.True(plan.gameObject.activeSelf);
        Assert.Equal("50", plan.PlanWordLabel.text);
        // The label is filled with the book name and 35 remaining words.
        Assert.Equal(string.Format(Text.Get("SCHEDULE_BOOK_WORD_LEFT"), BookShelf.Instance.GetBookInfo(0).Name, 35), plan.BookWordLeftLabel.text);
        plan.OnDecreaseButtonClicked();
        plan.OnDecreaseButtonClicked();
        // Two steps down from 50 give 25, so each step is 25 words.
        Assert.Equal("25", plan.PlanWordLabel.text);
        // The expected day count is 35 / 25 * 5. With integer division that is 1 * 5 = 5.
        Assert.Equal(string.Format(Text.Get("SCHEDULE_DAY_STUDY"), 35 / 25 * 5), plan.DayStudyLabel.text);
        for (int i = 0; i < 8; i++) plan.OnIncreaseButtonClicked();
        // Eight steps up from 25 would reach 225, but the plan stops at 200.
        Assert.Equal("200", plan.PlanWordLabel.text);
        for (int i = 0; i < 5; i++) plan.OnDecreaseButtonClicked();
        // Five steps down from 200 give 75.
        Assert.Equal("75", plan.PlanWordLabel.text);

        plan.OnConfirmButtonClicked();
        // The plan changed from 50 to 75, so confirming asks to pay 20 diamonds first.
        Assert.Equal(string.Format(Text.Get("SCHEDULE_NEED_SOME_DIAMOND_CONFIRM"), 20), TestGame.TipText());
        TestGame.Tip().OnTipConfirm();
        Settle();
        // The new plan is written in three places: the server's schedule row, the stored book
        // progress and the active book in memory.
        Assert.Equal(75, TestServer.Store.Schedules.FindLast(s => s.PlayerId == seeded.PlayerId).PlanNumer);
        Assert.Equal(75, Stored(seeded.PlayerId, 0).TodayPlanWord);
        Assert.Equal(75, BookShelf.Instance.ActiveBookProcess.TodayPlanWord);
        // The player's diamonds drop by 20, to 80, on the server, in the client player and in the
        // header label.
        Assert.Equal(80, TestServer.Store.FindPlayer(seeded.PlayerId).Diamond);
        Assert.Equal(80, Gm.CurrentPlayer.Diamond);
        Assert.Equal("80", mm.header.diamondLabel.text);
        // A successful confirm closes the plan panel.
        Assert.False(plan.gameObject.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void DailyPlanUnchangedCostsNothingAndWithoutDiamondsSendsToTheShop()
    {
        // 10 diamonds is less than the 20 a change costs.
        Player seeded = TestGame.SeedPlayer(p => p.Diamond = 10, 41);
        MainMenu mm = TestGame.ContinueToMainMenu(seeded);
        WordProgressMenu words = OpenWords(mm);
        words.OnWordScheduleButtonClicked();
        WordScheduleUI plan = words.wordScheduleScript;

        plan.OnConfirmButtonClicked();
        // Confirming an unchanged plan charges nothing and shows no tip.
        Assert.Null(TestGame.Tip());

        plan.OnIncreaseButtonClicked();
        plan.OnConfirmButtonClicked();
        Assert.Equal(string.Format(Text.Get("SCHEDULE_NEED_SOME_DIAMOND"), 20), TestGame.TipText());
        // On this tip the close button leads to buying. It opens the shop.
        TestGame.Tip().OnTipClose();   // the "buy" button
        Settle();
        Assert.True(mm.screen[MainMenu.SCREEN_SHOP].activeSelf);
        // Nothing is saved and no diamonds are taken when the player cannot pay.
        Assert.DoesNotContain(TestServer.Store.Schedules, s => s.PlayerId == seeded.PlayerId);
        Assert.Equal(10, TestServer.Store.FindPlayer(seeded.PlayerId).Diamond);
        NoExceptions();
    }

    [Fact]
    public void WordOrderSentenceModeAndUploadSaveTheProgressWithTheirTips()
    {
        // Book 3 has to be unlocked, or the stored active book id would not be used.
        Player seeded = TestGame.SeedPlayer(p => p.UnlockedBookIds = "0,3,", 41);
        SeedProgress(seeded, 3);
        TestGame.NewPrefs();
        PlayerPrefs.SetInt("ActiveBookId", 3);
        // keepPrefs keeps the ActiveBookId set above, so book 3's progress is the one that loads.
        MainMenu mm = TestGame.ContinueToMainMenu(seeded, keepPrefs: true);
        WordProgressMenu words = OpenWords(mm);
        string book = BookShelf.Instance.GetBookInfo(3).Name;

        // Word order: shown for a real book, flipped and saved with the progress.
        Assert.True(words.selectPolicyButton.gameObject.activeSelf);
        // The word order starts as alphabetic.
        Assert.Equal(Text.Get("WORD_SELECT_ALPHABETIC"), words.selectPolicyButtonLabel.text);
        words.OnWordSelectButtonClicked();
        Settle();
        Assert.Equal(string.Format(Text.Get("WORD_SELECT_RANDOM_TIP"), book), TestGame.TipText());
        Assert.Equal(Text.Get("WORD_SELECT_RANDOM"), words.selectPolicyButtonLabel.text);
        // Each flip is saved to the server at once, and the tip names the book.
        Assert.Equal(EWordSelectPolicy.Random, Stored(seeded.PlayerId, 3).SelectPolicy);
        TestGame.Tip().OnTipConfirm();
        words.OnWordSelectButtonClicked();
        Settle();
        Assert.Equal(string.Format(Text.Get("WORD_SELECT_ALPHABETIC_TIP"), book), TestGame.TipText());
        Assert.Equal(EWordSelectPolicy.Alphabetic, Stored(seeded.PlayerId, 3).SelectPolicy);
        TestGame.Tip().OnTipConfirm();

        // Sentence mode: a local setting, kept in SHOW_SENTENSE.
        int was = Gm.SentenseFlag;
        words.OnShowSentenseSet();
        // Each toggle stores 1 minus the current flag. The -1 default would show that nothing was
        // written.
        Assert.Equal(1 - was, PlayerPrefs.GetInt("SHOW_SENTENSE", -1));
        Assert.Equal(Text.Get(was == 0 ? "SENTENSE_SELECT_TIP" : "NO_SENTENSE_SELECT_TIP"), TestGame.TipText());
        Assert.Equal(Text.Get(was == 0 ? "SENTENSE_SELECT" : "NO_SENTENSE_SELECT"), words.lblShow.text);
        TestGame.Tip().OnTipConfirm();
        words.OnShowSentenseSet();
        Assert.Equal(was, PlayerPrefs.GetInt("SHOW_SENTENSE", -1));
        TestGame.Tip().OnTipConfirm();

        // Upload (the word screen's button, and the menu's back-up) puts the local progress on the server.
        TestServer.Store.WordTables.RemoveAll(h => h.PlayerId == seeded.PlayerId);
        words.OnSaveBookProgress();
        Settle();
        Assert.Equal(string.Format(Text.Get("UPLOAD_BOOK_SUCCESS"), book), TestGame.TipText());
        // All 30 local words reach the server.
        Assert.Equal(30, Stored(seeded.PlayerId, 3).WordRecord.Count);
        TestGame.Tip().OnTipConfirm();
        TestServer.Store.WordTables.RemoveAll(h => h.PlayerId == seeded.PlayerId);
        // The menu's back-up button uploads the same local progress.
        TestGame.Click(Scenes.MainMenuPath + "/OnWordBackUp");
        Settle();
        Assert.Equal(30, Stored(seeded.PlayerId, 3).WordRecord.Count);
        Assert.True(TestGame.WaitFor(() => !mm.loadingPopup.gameObject.activeSelf, 100));   // it closes two seconds after the reply
        NoExceptions();
    }

    [Fact]
    public void WordListPagesJumpsHidesMeaningsAndOpensTheWordDetail()
    {
        Player seeded = TestGame.SeedPlayer(null, 41);
        SeedProgress(seeded, 0);
        MainMenu mm = TestGame.ContinueToMainMenu(seeded);
        // Book 0 has more than 20 words, enough for two pages. Its word order is what the list
        // must show.
        WordContainer book = BookShelf.Instance.GetBook(0);

        mm.OnWordList();
        Settle();
        WordListMenu list = mm.screen[MainMenu.SCREEN_WORDLIST].GetComponent<WordListMenu>();
        Func<WordTableItemUI[]> items = () => list.wordItemGrid.GetComponentsInChildren<WordTableItemUI>();
        // 20 words a page: the first page shows words 0 to 19, and the second shows the rest.
        Assert.Equal("1 / 2", list.pageShowLabel.text);
        Assert.Equal(book.words.Take(20).Select(w => w.Vocab), items().Select(i => i.wordLabel.text));
        Assert.Equal(book.words[0].Definition, items()[0].wordExplainLabel.text);

        list.OnForward();
        Assert.Equal("2 / 2", list.pageShowLabel.text);
        Assert.Equal(10, items().Length);
        list.OnForward();
        // Going forward on the last page stays on that page.
        Assert.Equal("2 / 2", list.pageShowLabel.text);

        // Jump: the page typed into the input; one out of range is ignored.
        list.pageInput.value = "9";
        list.OnJump();
        // Page 9 is out of range, so the list stays on page 2.
        Assert.Equal("2 / 2", list.pageShowLabel.text);
        list.pageInput.value = "1";
        list.OnJump();
        Assert.Equal("1 / 2", list.pageShowLabel.text);
        Assert.Equal(20, items().Length);

        // Hiding the meanings is kept in WORDLIST_HIDE_OR_SHOW and holds when the list opens again.
        list.OnShowExplainButtonClicked();
        // 0 is stored when the meanings are hidden. The button label then offers to show them.
        Assert.Equal(0, PlayerPrefs.GetInt("WORDLIST_HIDE_OR_SHOW"));
        Assert.Equal(Text.Get("WORDLIST_EXPLAIN_SHOW"), list.hideOrShowLabel.text);
        Assert.All(items(), i => Assert.False(i.wordExplainLabel.gameObject.activeSelf));
        mm.OnWordList();
        Settle();
        // Reopening the list reads the stored setting, so the meanings stay hidden.
        Assert.All(items(), i => Assert.False(i.wordExplainLabel.gameObject.activeSelf));

        // Word detail of the page's last word; next goes on to the next page's first word, previous comes back.
        TestGame.Click(PlayerLoop.Path(list.wordItemGrid) + "/" + book.words[19].Vocab);   // the row, named by its word
        WordDetailUI detail = TestGame.Find<WordDetailUI>();
        Word w19 = book.words[19];
        Assert.Equal(new[] { w19.Vocab, w19.Pronunciation, w19.Definition, w19.ExampleEn, w19.ExampleNative },
            new[] { detail.English.text, detail.Symbol.text, detail.Chinese.text, detail.ExampleEnglish.text, detail.ExampleChinese.text });
        detail.OnNextWordClicked();
        Assert.Equal(book.words[20].Vocab, detail.English.text);
        // Moving to the next word past the page's end also turns the list to page 2. Going back
        // turns it back to page 1.
        Assert.Equal("2 / 2", list.pageShowLabel.text);
        detail.OnPrevWordClicked();
        Assert.Equal(w19.Vocab, detail.English.text);
        Assert.Equal("1 / 2", list.pageShowLabel.text);
        // Clicking the panel closes the detail view.
        detail.OnPanelClicked();
        Settle();
        Assert.Null(TestGame.Find<WordDetailUI>());
        NoExceptions();
    }

    [Fact]
    public void BookShelfListsTheEightBooksSendsALockedOneToTheShopAndSwitchesToAnotherBooksProgress()
    {
        Player seeded = TestGame.SeedPlayer(p => p.UnlockedBookIds = "0,3,6,", 41);
        // Only book 3 has stored progress, so switching to book 6 tests the case where the server
        // has none.
        SeedProgress(seeded, 3);
        TestGame.NewPrefs();
        PlayerPrefs.SetInt("ActiveBookId", 5);   // a book this player has not unlocked: book 0 is used
        MainMenu mm = TestGame.ContinueToMainMenu(seeded, keepPrefs: true);
        // Book 5 is not among the unlocked ids, so the stored choice is ignored and book 0 becomes
        // active.
        Assert.Equal(0, BookShelf.Instance.ActiveBookProcess.BookId);

        mm.OnWordLibrary();
        Settle();
        BookShelfUI shelf = mm.screen[MainMenu.SCREEN_WORDLIBRARY].GetComponent<BookShelfUI>();
        BookItemUI[] books = shelf.bookItemGrid.GetComponentsInChildren<BookItemUI>();
        // All eight books are listed in id order, whether locked or not.
        Assert.Equal(Enumerable.Range(0, 8), books.Select(b => b.GetBookInfo().BookId));
        Assert.Equal(BookShelf.Instance.GetBookInfo(7).Name, books[7].bookNameLabel.text);
        // The labels differ for the active book 0, the locked book 1 and the unlocked book 3.
        Assert.Equal(new[] { "学习中", "点击购买", "点击切换" }, new[] { books[0].tipLabel.text, books[1].tipLabel.text, books[3].tipLabel.text });

        // A locked book goes to the shop.
        TestGame.Click(Scenes.MainMenuPath + "/screen18/bookItemGrid/BookItem#2");   // as `click` does
        Assert.True(mm.screen[MainMenu.SCREEN_SHOP].activeSelf);
        // A locked book goes straight to the shop, with no confirm box.
        Assert.Null(TestGame.Find<GameMessageBox>());

        // Another book: confirm, then its progress comes from the server and it stays the active book.
        mm.OnWordLibrary();
        Settle();
        books = shelf.bookItemGrid.GetComponentsInChildren<BookItemUI>();
        books[3].OnButtonClicked();
        GameMessageBox confirm = TestGame.Find<GameMessageBox>();
        // The confirm box names the target book.
        Assert.Equal("切换到[" + BookShelf.Instance.GetBookInfo(3).Name + "]吗?", confirm.msgLabel.text);
        confirm.OnConfirmButtonClicked();
        Settle();
        // The switch stores book 3 as the active book and loads its 30-word progress from the
        // server.
        Assert.Equal(3, PlayerPrefs.GetInt("ActiveBookId"));
        Assert.Equal(3, BookShelf.Instance.ActiveBookProcess.BookId);
        Assert.Equal(30, BookShelf.Instance.ActiveBookProcess.WordRecord.Count);
        Assert.Equal("学习中", books[3].tipLabel.text);
        // The labels swap after the switch: book 3 is marked as active and book 0 can be switched
        // to.
        Assert.Equal("点击切换", books[0].tipLabel.text);

        // A book with no progress on the server (BookProgressNotFound) starts a new one.
        books[6].OnButtonClicked();
        TestGame.Find<GameMessageBox>().OnConfirmButtonClicked();
        Settle();
        Assert.Equal(6, BookShelf.Instance.ActiveBookProcess.BookId);
        // A new progress starts empty, with a plan of 50 words.
        Assert.Empty(BookShelf.Instance.ActiveBookProcess.WordRecord);
        Assert.Equal(50, BookShelf.Instance.ActiveBookProcess.TodayPlanWord);

        // The next start opens the kept book.
        TestGame.ContinueToMainMenu(seeded, keepPrefs: true);
        Assert.Equal(6, BookShelf.Instance.ActiveBookProcess.BookId);
        NoExceptions();
    }

    [Fact]
    public void TheFirstBattlesBookPopupStartsANewProgressForTheChosenBook()
    {
        Splash splash = TestGame.BootToSplash();
        splash.OnPlay();   // a new player goes into the tutorial battle
        Assert.True(TestGame.WaitFor(() => TestGame.Find<SelectBookPopup>() != null));
        PlayerLoop.WaitIdle();
        BookItemUI[] books = TestGame.Find<SelectBookPopup>().itemGrid.GetComponentsInChildren<BookItemUI>();
        Assert.Equal(8, books.Length);
        // A new player starts with these unlocked books, so book 4 is locked and book 3 is not.
        Assert.Equal("0,1,2,3,6,", Gm.CurrentPlayer.UnlockedBookIds);

        // A locked book only tells how to unlock it.
        UICamera.Notify(books.First(b => b.GetBookInfo().BookId == 4).gameObject, "OnClick", null);
        // A locked book shows a tip and does not start a switch.
        Assert.Equal("需要在游戏中解锁哦！（玩几天游戏或者直接用钻石解锁）", TestGame.TipText());
        TestGame.Tip().OnTipConfirm();

        UICamera.Notify(books.First(b => b.GetBookInfo().BookId == 3).gameObject, "OnClick", null);
        TestGame.Find<GameMessageBox>().OnConfirmButtonClicked();
        Settle();
        Assert.Equal(3, PlayerPrefs.GetInt("ActiveBookId"));
        BookProgress progress = BookShelf.Instance.ActiveBookProcess;
        Assert.Equal(3, progress.BookId);
        // Choosing the book creates its progress. The same object becomes the player's only book
        // record.
        Assert.Same(progress, Gm.CurrentPlayer.BookRecord.Single());
        Assert.Null(TestGame.Find<SelectBookPopup>());
        // Closing the popup moves the tutorial on to StoryIntro1.
        Assert.Equal(TutorialStep.StoryIntro1, Gm.CurrentPlayer.TutorialStep);   // the popup closed and moved the tutorial on
        NoExceptions();
    }
}
