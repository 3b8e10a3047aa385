// Tasks (tasks and rewards, sign-up calendar, survey, the new-player gift): from the start through Continue into MainMenu, against the server stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TaskTests
{
    /// <summary>
    /// One fixed midday instant that every test's server clock is derived from, so hour windows and
    /// day changes do not depend on when the tests run.
    /// </summary>
    static readonly DateTime Noon = new DateTime(2026, 5, 13, 12, 0, 0);

    // Boots at this server time with fresh task/friend singletons and runs into MainMenu as the seeded player.
    static MainMenu Start(Player seeded, DateTime serverTime)
    {
        SocialTests.FreshSingletons();
        // The lambda stays installed after Start returns, so every later frame and request in the
        // test sees this frozen time; each test's finally puts the real clock back.
        TestServer.Host.Clock = () => serverTime;
        return TestGame.ContinueToMainMenu(seeded);
    }

    static TaskMenu OpenRewards(MainMenu mm)
    {
        // Opens the reward screen; the task rows are filled in only after the task list arrives,
        // so the caller has to run frames before reading them.
        mm.OnReward();
        PlayerLoop.WaitIdle();
        TaskMenu menu = mm.screen[MainMenu.SCREEN_REWARD].GetComponent<TaskMenu>();
        // Fails the test if no row has appeared within 200 frames, rather than hanging.
        Assert.True(TestGame.WaitFor(() => menu.taskContainer.transform.childCount > 0, 200));
        // Two more frames run after the first row appears, so the rows are in place before callers
        // read their order or labels.
        PlayerLoop.Frames(2);
        return menu;
    }

    // The task rows in the grid's order (TaskMenu sorts them by priority).
    static List<TaskItemUI> Rows(GameObject grid)
    {
        List<TaskItemUI> rows = new List<TaskItemUI>();
        // GetChildList gives the children in the grid's own order, which is what the priority
        // asserts check.
        foreach (Transform t in grid.GetComponent<UIGrid>().GetChildList()) rows.Add(t.GetComponent<TaskItemUI>());
        return rows;
    }

    /// <summary>
    /// Returns null when no row has this task id; the tests use that with Assert.Null to check that
    /// a task is hidden or gone after its claim.
    /// </summary>
    static TaskItemUI Row(GameObject grid, int taskId) { return Rows(grid).Find(r => r.GetTask().TaskId == taskId); }

    // Clicks a task row (its prefab wires the click to OnTaskItemClicked) and runs until the claim and the list refresh are done.
    static void Claim(GameObject grid, int taskId)
    {
        // The click is sent as an OnClick message to the row object, so the prefab's own click
        // wiring runs rather than a direct call.
        UICamera.Notify(Row(grid, taskId).gameObject, "OnClick", null);
        PlayerLoop.WaitIdle();
        PlayerLoop.Frames(3);
        // A second wait covers any request that was started during the three frames after the
        // first one finished.
        PlayerLoop.WaitIdle();
    }

    /// <summary>
    /// Looked up by scene path on each call, not cached, because the calendar is closed and opened
    /// again during a test.
    /// </summary>
    static SignUpDayUI Calendar() { return PlayerLoop.FindByPath("UI Root/Camera/SignUpDayUI").GetComponent<SignUpDayUI>(); }

    static string Mark(SignUpDayUI calendar, DateTime day)
    {
        // The cell for the calendar day of this DateTime; callers pass times such as Noon, not
        // midnight.
        SignUpDayTemplate cell = calendar.calendarUI.FindDayTemplate(day);
        // The tests treat the sprite name mark3 as a checked-in day and any other name as
        // unchecked.
        return cell.signIcon.spriteName;
    }

    [Fact]
    public void Tasks_AreListedByPriority_AndClaimsAddCoinsDiamondsAndCards()
    {
        try
        {
            // A default player with one level-1 card of character 1 as leader.
            Player me = TestGame.SeedPlayer(null, 1);
            // A completed quest row for scene 0, quest 0 is stored before the start, so the sync
            // on Continue reads it.
            TestServer.Store.Quests.Add(new QuestProgress { Id = TestServer.Store.NewId(), PlayerId = me.PlayerId, SceneId = 0, QuestId = 0, Status = GameStatus.Complete });
            // The book's first 10% step stored as in progress: with no word learned it stays in progress.
            TestServer.Store.Tasks.Add(new TaskProgress(GameManager.GetInstance().TaskContainer.Find(1001)) { Id = TestServer.Store.NewId(), PlayerId = me.PlayerId, Status = TaskStatus.InProgress, UpdateDate = Noon });
            MainMenu mm = Start(me, Noon);
            GameManager gm = GameManager.GetInstance();
            Player player = gm.CurrentPlayer;
            // Snapshot of exceptions raised in frames so far; the final assert fails the test if
            // any later frame throws.
            int errors = PlayerLoop.ExceptionCount;
            TaskMenu menu = OpenRewards(mm);

            List<TaskItemUI> rows = Rows(menu.taskContainer);
            Assert.Equal(TaskCategory.SignUpDay, rows[0].GetTask().Category);   // priority 1
            // These three are expected to be claimable at once for a fresh player, while 252 and
            // 1001 below are not.
            foreach (int id in new[] { 1, 3, 251 }) Assert.Equal(TaskStatus.Complete, Row(menu.taskContainer, id).GetTask().Status);
            Assert.Equal(TaskStatus.InProgress, Row(menu.taskContainer, 252).GetTask().Status);
            Assert.Equal(TaskStatus.InProgress, Row(menu.taskContainer, 1001).GetTask().Status);
            // The description is the fixed prefix, then the reward text from GameManager, then "
            // x1000".
            Assert.Equal("每日登录奖励：" + gm.GetRewardString(Row(menu.taskContainer, 1).GetTask()) + " x1000", Row(menu.taskContainer, 1).descLabel.text);

            // Amounts taken before any claim, so each assert below checks the exact increase from
            // one claim.
            int coin = player.Coin, diamond = player.Diamond, cards = player.MyCharacter.Count;
            Claim(menu.taskContainer, 1);
            Assert.Equal(coin + 1000, player.Coin);
            // A claimed task leaves the list, and the server keeps it as Close.
            Assert.Null(Row(menu.taskContainer, 1));
            Assert.Equal(TaskStatus.Close, TestServer.Store.Tasks.Find(t => t.PlayerId == me.PlayerId && t.TaskId == 1).Status);

            Claim(menu.taskContainer, 251);
            Assert.Equal(diamond + 10, player.Diamond);   // kept after the player is reloaded from the server
            Assert.Equal(diamond + 10, TestServer.Store.FindPlayer(me.PlayerId).Diamond);

            Claim(menu.taskContainer, 3);
            // A card reward appends to MyCharacter, so the new card is the last one; it must also
            // exist on the server with the same Id.
            Assert.Equal(cards + 1, player.MyCharacter.Count);
            TeamCharacter card = player.MyCharacter[player.MyCharacter.Count - 1];
            Assert.Equal(241, card.CharacterId);
            Assert.Contains(TestServer.Store.CardsOf(me.PlayerId), c => c.Id == card.Id && c.CharacterId == 241);
            // The reward display is expected to hold three item entries at this point.
            Assert.Equal(3, mm.rewardDisplayUIScript.itemGrid.transform.childCount);
            Assert.Null(Row(menu.taskContainer, 3));
            Assert.Equal(errors, PlayerLoop.ExceptionCount);
        }
        finally { TestServer.Host.Clock = () => DateTime.Now; }
    }

    [Fact]
    public void Tasks_HourWindows_FollowTheServerClock()
    {
        try
        {
            Player me = TestGame.SeedPlayer(null, 1);
            // Task 182 is stored as Complete at midnight of the test day, so it is claimable at
            // every hour used below.
            TestServer.Store.Tasks.Add(new TaskProgress(GameManager.GetInstance().TaskContainer.Find(182)) { Id = TestServer.Store.NewId(), PlayerId = me.PlayerId, Status = TaskStatus.Complete, UpdateDate = Noon.Date });
            // 02:00: the login task is hidden.
            TaskMenu menu = OpenRewards(Start(me, Noon.Date.AddHours(2)));
            Assert.Null(Row(menu.taskContainer, 1));
            Assert.NotNull(Row(menu.taskContainer, 182));

            // 04:30: it shows, but rewards wait till 05:00, except the special offer.
            menu = OpenRewards(Start(me, Noon.Date.AddHours(4.5)));
            Player player = GameManager.GetInstance().CurrentPlayer;
            int coin = player.Coin, diamond = player.Diamond, cards = player.MyCharacter.Count;
            // A direct call, not Claim, because the refusal tip is expected at once, with no
            // request to wait for.
            Row(menu.taskContainer, 1).OnTaskItemClicked();
            Assert.Equal("you can't receive reward between 00:00-05:00", TestGame.TipText());
            // Closes the tip so that Tip() finds no open popup in the next check.
            TestGame.Tip().OnTipConfirm();
            Assert.Equal(coin, player.Coin);

            Claim(menu.taskContainer, 182);   // pack 1009 (50 diamonds) and pack 1004 (a random card)
            Assert.Equal(diamond + 50, player.Diamond);
            Assert.Equal(cards + 1, player.MyCharacter.Count);
            // The card pack gives one of these character ids, so the test accepts any of them.
            Assert.Contains(player.MyCharacter[player.MyCharacter.Count - 1].CharacterId, new[] { 1, 3, 5, 7, 11 });
        }
        finally { TestServer.Host.Clock = () => DateTime.Now; }
    }

    [Fact]
    public void FirstMonthCardHero_IsRefusedWhenTheBagIsFull()
    {
        try
        {
            // With MaxCharacterCount 1 and the one team card from SeedPlayer, the bag is already
            // full before the month-card hero is offered.
            Player me = TestGame.SeedPlayer(p => { p.MaxCharacterCount = 1; p.MonthTaskType = TaskCategory.Month1; p.HasMonthCard = true;
                p.MonthCardStartDate = Noon.AddDays(-2); p.FirstMonthCard = 1; }, 1);
            TaskMenu menu = OpenRewards(Start(me, Noon));
            Row(menu.taskContainer, 177).OnTaskItemClicked();
            PlayerLoop.WaitIdle();
            Assert.Equal(LocalizationX.instance.Get("boxLessT"), TestGame.TipText());
            Assert.Single(GameManager.GetInstance().CurrentPlayer.MyCharacter);
            // A refused claim stores no row for task 177 on the server.
            Assert.Null(TestServer.Store.Tasks.Find(t => t.PlayerId == me.PlayerId && t.TaskId == 177));
        }
        finally { TestServer.Host.Clock = () => DateTime.Now; }
    }

    // The first-season gift's claim is kept on the stored player: a new start does not offer it again.
    [Fact]
    public void FirstSeasonGift_IsNotOfferedAfterItsClaim()
    {
        try
        {
            Player me = TestGame.SeedPlayer(p => { p.MonthTaskType = TaskCategory.Season1; p.MonthCardStartDate = Noon.AddDays(-2); p.FirstSeasonCard = 1; }, 1);
            TaskMenu menu = OpenRewards(Start(me, Noon));
            // The gift's task id is taken from the row whose category is Fseason, not written in
            // the test.
            Claim(menu.taskContainer, Rows(menu.taskContainer).Find(r => r.GetTask().Category == TaskCategory.Fseason).GetTask().TaskId);
            // An hour later, a new boot reloads the player from the server, so the claim must have
            // been stored there.
            menu = OpenRewards(Start(me, Noon.AddHours(1)));
            Assert.DoesNotContain(Rows(menu.taskContainer), r => r.GetTask().Category == TaskCategory.Fseason);
        }
        finally { TestServer.Host.Clock = () => DateTime.Now; }
    }

    [Fact]
    public void DailyLogin_IsClaimedOncePerServerDay()
    {
        try
        {
            Player me = TestGame.SeedPlayer(null, 1);
            // Read from the seeded player, which matches the server copy before the first start.
            int coin = me.Coin;
            TaskMenu menu = OpenRewards(Start(me, Noon));
            Claim(menu.taskContainer, 1);
            Assert.Equal(coin + 1000, GameManager.GetInstance().CurrentPlayer.Coin);

            // The same day it is not offered again; the next day it is, and the server takes the claim.
            menu = OpenRewards(Start(me, Noon.AddHours(3)));
            Assert.Null(Row(menu.taskContainer, 1));
            menu = OpenRewards(Start(me, Noon.AddDays(1)));
            // Starting on the next day pays nothing by itself; the coins only change with the
            // claim below.
            Assert.Equal(coin + 1000, GameManager.GetInstance().CurrentPlayer.Coin);
            Claim(menu.taskContainer, 1);
            Assert.Equal(coin + 2000, GameManager.GetInstance().CurrentPlayer.Coin);
        }
        finally { TestServer.Host.Clock = () => DateTime.Now; }
    }

    [Fact]
    public void SignUpCalendar_MarksTheStreakByTimeCardTier_AndTodaysClaim()
    {
        try
        {
            // Checked in yesterday, the day before and three days ago; a tier-2 month card.
            Player me = TestGame.SeedPlayer(p => { p.LatestDailyTaskDate = Noon.Date.AddDays(-1); p.DailyTaskFlagSerial = 0b1011;
                p.MonthTaskType = TaskCategory.Month2; p.HasMonthCard = true; p.MonthCardStartDate = Noon.AddDays(-5); }, 1);
            MainMenu mm = Start(me, Noon);
            int errors = PlayerLoop.ExceptionCount;

            mm.header.OnTodayWordsClicked();
            SignUpDayUI calendar = Calendar();
            foreach (int back in new[] { 1, 2, 4 }) Assert.Equal("mark3", Mark(calendar, Noon.AddDays(-back)));
            Assert.NotEqual("mark3", Mark(calendar, Noon.AddDays(-3)));
            Assert.NotEqual("mark3", Mark(calendar, Noon));
            Assert.Equal(string.Format(LocalizationX.instance.Get("DAILY_TASK_COMPLETED_DAYS"), 3), calendar.completeDaysLabel.text);
            calendar.OnCloseButtonClicked();
            // One frame lets the close take effect before the reward screen opens.
            PlayerLoop.Frames(1);

            // Today's words learned: the fourth sign-up task is complete; its claim marks today.
            BookProgress book = BookShelf.Instance.ActiveBookProcess;
            // Setting today's progress to today's word target counts as having learned today's
            // words.
            book.TodayProgress = book.TodayWord;
            TaskMenu menu = OpenRewards(mm);
            Assert.Equal(TaskStatus.Complete, Row(menu.taskContainer, 203).GetTask().Status);
            int diamond = GameManager.GetInstance().CurrentPlayer.Diamond;
            Claim(menu.taskContainer, 203);
            Assert.Equal(diamond + 10, GameManager.GetInstance().CurrentPlayer.Diamond);
            calendar = Calendar();   // the claim opens the calendar again
            Assert.Equal("mark3", Mark(calendar, Noon));
            // Today's claim raises the counted days from 3 to 4.
            Assert.Equal(string.Format(LocalizationX.instance.Get("DAILY_TASK_COMPLETED_DAYS"), 4), calendar.completeDaysLabel.text);
            Assert.Equal(errors, PlayerLoop.ExceptionCount);

            // A new start shows the claimed day too.
            Start(me, Noon.AddHours(1)).header.OnTodayWordsClicked();
            Assert.Equal("mark3", Mark(Calendar(), Noon));
            Assert.Equal(string.Format(LocalizationX.instance.Get("DAILY_TASK_COMPLETED_DAYS"), 4), Calendar().completeDaysLabel.text);
        }
        finally { TestServer.Host.Clock = () => DateTime.Now; }
    }

    [Fact]
    public void NewPlayerGift_TakesTheInvitersCode_ListsTheGiftTasks_AndClaimsEachOnce()
    {
        try
        {
            // Two players on the same server: a level-55 inviter and a fresh invitee, each with
            // one team card.
            Player inviter = TestGame.SeedPlayer(p => p.Level = 55, 1), me = TestGame.SeedPlayer(null, 1);
            MainMenu mm = Start(me, Noon.Date.AddHours(3));   // the daily tasks' 00:00-05:00 rule does not hold for the gift
            GameManager gm = GameManager.GetInstance();
            int errors = PlayerLoop.ExceptionCount;
            mm.OnInviteButtonClicked();
            NewPlayerGift gift = mm.screen[MainMenu.SCREEN_NEWPLAYERGIFT].GetComponent<NewPlayerGift>();
            // The confirm button is clicked through its scene path, so its wiring is exercised.
            GameObject confirm = PlayerLoop.FindByPath(Scenes.MainMenuPath + "/screen22/btnConfirm");

            // Not a number, not a code InviteReward shows, a code of nobody: a tip, no invitee and no gift.
            int code = ((inviter.PlayerId + 13) * 2 + 14) * 2 + 5;
            // Each bad input is expected to give the same NoPlayerFound tip, which is closed
            // before the next try.
            foreach (string bad in new[] { "abc", (code + 1).ToString("D9"), (code + 4 * 100000).ToString("D9") })
            {
                gift.inputCode.value = bad;
                UICamera.Notify(confirm, "OnClick", null);
                PlayerLoop.WaitIdle();
                Assert.Equal(LocalizationX.instance.Get("NoPlayerFound"), TestGame.TipText());
                TestGame.Tip().OnTipConfirm();
            }
            Assert.DoesNotContain(TestServer.Store.Invitees, f => f.FriendId == me.PlayerId);
            // The failed codes leave no invitee row on the server and no gift tasks in
            // GameManager.
            Assert.Empty(gm.TaskInvitee);

            // The inviter's code as InviteReward shows it: the gift tasks, each paid once.
            gift.inputCode.value = code.ToString("D9");
            UICamera.Notify(confirm, "OnClick", null);
            // A valid code fills the gift list with two task rows.
            Assert.True(TestGame.WaitFor(() => gift.taskContainer.transform.childCount == 2, 100));
            PlayerLoop.WaitIdle();
            int diamond = gm.CurrentPlayer.Diamond, cards = gm.CurrentPlayer.MyCharacter.Count;
            // Task 291 is clicked a second time to check that the repeat is refused, which gives
            // the tip asserted below.
            foreach (int id in new[] { 291, 292, 291 })
            {
                UICamera.Notify(Row(gift.taskContainer, id).gameObject, "OnClick", null);
                PlayerLoop.WaitIdle();
                PlayerLoop.Frames(3);
                PlayerLoop.WaitIdle();
            }
            Assert.Equal("你已经领取过该奖励!", TestGame.TipText());
            // Only one payout of 50 diamonds in total, in the client, on the server and in the
            // header.
            Assert.Equal(diamond + 50, gm.CurrentPlayer.Diamond);
            Assert.Equal(diamond + 50, TestServer.Store.FindPlayer(me.PlayerId).Diamond);
            Assert.Equal(diamond + 50, int.Parse(mm.header.diamondLabel.text));
            Assert.Equal(cards + 1, gm.CurrentPlayer.MyCharacter.Count);
            // MyCharacter[cards] is the first card added by the gift, expected to be character 13.
            Assert.Equal(13, gm.CurrentPlayer.MyCharacter[cards].CharacterId);
            Assert.Equal(errors, PlayerLoop.ExceptionCount);

            // The inviter's invitee list shows him.
            mm = Start(inviter, Noon);
            mm.OnInviteFriend();
            InviteFriend invitees = mm.screen[MainMenu.SCREEN_INVITEFRIEND].GetComponent<InviteFriend>();
            Assert.True(TestGame.WaitFor(() => invitees.friendGrid.transform.childCount == 1, 200));
            Assert.Equal(me.Name, invitees.friendGrid.GetComponentInChildren<FriendItemTemplate>().nameLabel.text);
        }
        finally { TestServer.Host.Clock = () => DateTime.Now; }
    }

    [Fact]
    public void Survey_OpensWhenNotCommitted_NeedsEveryAnswer_AndSaves()
    {
        Player me = TestGame.SeedPlayer(null, 1);
        MainMenu mm = Start(me, Noon);
        int errors = PlayerLoop.ExceptionCount, diamond = me.Diamond;
        // The survey opens only while it is not yet committed, in prefs or on the server.
        UICamera.Notify(mm.mSurveyButton, "OnClick", null);
        PlayerLoop.WaitIdle();
        PlayerLoop.Frames(1);
        SurveySystemUI survey = UISystem.Instance.GetUIWindow<SurveySystemUI>();
        Assert.True(survey.gameObject.activeInHierarchy);
        // The window's questions: one answer (1), several answers (2), a comment (3).
        Action<string> click = path => UICamera.Notify(survey.transform.Find(path).gameObject, "OnClick", null);
        Assert.Equal("What do you learn words for?", survey.transform.Find("item2/question").GetComponent<UILabel>().text);
        click("item1/option1");
        click("item1/option2");   // one answer: the second replaces the first
        survey.transform.Find("item3/input").GetComponent<UIInput>().value = "More words";   // as `type` does

        // Committing with item 2 unanswered is refused with a message box, and nothing is stored.
        survey.OnCommitSurvey(null);
        Assert.Equal("你还有第 2  题尚未回答。", mm.messageBox.textLabel.text);
        Assert.Empty(TestServer.Store.Surveys.FindAll(s => s.PlayerId == me.PlayerId));

        click("item2/option1");
        click("item2/option3");
        survey.OnCommitSurvey(null);
        PlayerLoop.WaitIdle();
        GameSurvey saved = TestServer.Store.Surveys.Find(s => s.PlayerId == me.PlayerId);
        Assert.Equal(Constants.SURVEY_ID, saved.SurveyId);
        Assert.Equal(1, saved.Commited);
        // The answer is traced as item 1 = 2 (option 2 replaced option 1), then item 2 = 1,3 (both
        // options kept), then the comment, joined by semicolons.
        Assert.Equal("2;1,3;More words", saved.Answer);
        // The local key stores the survey id, which marks this survey as done on this device.
        Assert.Equal(Constants.SURVEY_ID, PlayerPrefs.GetInt(Constants.KEY_SURVEY));
        Assert.False(survey.gameObject.activeSelf);
        Assert.Equal((diamond + 100).ToString(), mm.header.diamondLabel.text);   // the header re-reads the player
        Assert.Equal(diamond + 100, TestServer.Store.FindPlayer(me.PlayerId).Diamond);
        Assert.Equal(errors, PlayerLoop.ExceptionCount);

        // The next session (fresh prefs) learns it from the server: no window, the key is set.
        SurveySystem.GetInstance().IsCommitedOnServer = false;
        mm = Start(me, Noon);
        UICamera.Notify(mm.mSurveyButton, "OnClick", null);
        PlayerLoop.WaitIdle();
        Assert.Equal(Constants.SURVEY_ID, PlayerPrefs.GetInt(Constants.KEY_SURVEY));
        // No survey window was opened, because the server already held the commit.
        Assert.Null(UISystem.Instance.GetUIWindow<SurveySystemUI>());
    }
}
