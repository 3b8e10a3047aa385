// Social (friends, followers, invites, share): from the start through Continue into MainMenu, against the server stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test seeds players and rows in TestServer.Store, enters MainMenu through
/// TestGame.ContinueToMainMenu, and then drives the screens through their handlers or
/// UICamera.Notify clicks. It checks both the UI and the store. Several tests take
/// PlayerLoop.ExceptionCount as a baseline once MainMenu is up, so only exceptions raised by the
/// screen under test make them fail.
/// </summary>
public class SocialTests
{
    // FriendSystem, TaskSystem and GuildSystem are process-wide singletons: each test starts from none, as a fresh game would.
    internal static void FreshSingletons()
    {
        // The private static mInstance fields are set to null by reflection, so the next Instance
        // access builds a new object. If either field is renamed, GetField returns null and this
        // line throws.
        foreach (Type t in new[] { typeof(FriendSystem), typeof(TaskSystem) })
            t.GetField("mInstance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        // GuildSystem is cleared through its own Reset rather than by reflection like the two
        // systems above.
        GuildSystem.Instance.Reset();
    }

    /// <summary>
    /// Stores one accepted friend row pointing from one player to the other. Direction matters: the
    /// friend list shows rows where the player is PlayerId, while the follower list counts rows
    /// where he is FriendId.
    /// </summary>
    static void Befriend(Player from, Player to)
    {
        // NewId keeps each row's Id distinct, so the same pair can be seeded in several tests
        // without a clash.
        TestServer.Store.Friends.Add(new Friend { Id = TestServer.Store.NewId(), PlayerId = from.PlayerId, FriendId = to.PlayerId, RequestState = StateType.Accepted });
    }

    /// <summary>
    /// Returns the rows in the grid's child-list order, which is the order the assertions compare
    /// against.
    /// </summary>
    static List<FriendItemTemplate> Rows(GameObject grid)
    {
        List<FriendItemTemplate> rows = new List<FriendItemTemplate>();
        foreach (Transform t in grid.GetComponent<UIGrid>().GetChildList()) rows.Add(t.GetComponent<FriendItemTemplate>());
        return rows;
    }

    /// <summary>
    /// Expected texts are built through the same localization lookup the screens use, so the tests
    /// do not depend on the active language.
    /// </summary>
    static string Text(string key) { return LocalizationX.instance.Get(key); }

    [Fact]
    public void FriendList_ShowsFriendsByLevel_ShowsTheirHero_AndDeletes()
    {
        // Starting without a FriendSystem instance keeps an earlier test's cached friend list out
        // of this one.
        FreshSingletons();
        Player me = TestGame.SeedPlayer(null, 1);
        // The low-level friend is befriended first, so a list in level order (30 before 5) cannot
        // come from insertion order.
        Player high = TestGame.SeedPlayer(p => p.Level = 30, 2), low = TestGame.SeedPlayer(p => p.Level = 5, 3);
        Befriend(me, low);
        Befriend(me, high);
        MainMenu mm = TestGame.ContinueToMainMenu(me);
        // Exceptions raised while booting are excluded; only those raised from here on count.
        int errors = PlayerLoop.ExceptionCount;

        mm.OnFriends();
        PlayerLoop.WaitIdle();
        FriendMenu menu = mm.screen[MainMenu.SCREEN_FRIEND].GetComponent<FriendMenu>();
        // The grid fills only after the server reply, so the test polls until both rows exist.
        Assert.True(TestGame.WaitFor(() => menu.friendGrid.transform.childCount == 2, 200));
        List<FriendItemTemplate> rows = Rows(menu.friendGrid);
        // Higher level first: 30 before 5.
        Assert.Equal(new[] { high.Name, low.Name }, rows.ConvertAll(r => r.nameLabel.text));
        // FRIEND_TOTAL_NUM is filled with the current count and the player's MaxFriendCount.
        Assert.Equal(string.Format(Text("FRIEND_TOTAL_NUM"), 2, me.MaxFriendCount), menu.friendCountLabel.text);
        Assert.Equal("1 / 1", menu.pageLabel.text);

        // The row's card shows the friend's hero.
        UICamera.Notify(rows[0].GetComponentInChildren<CardItemUI>().gameObject, "OnClick", null);
        // Clicking the card opens the hero detail for the friend's Leader card instead of deleting
        // the friend.
        Assert.True(mm.screen[MainMenu.SCREEN_HERO_DETAIL].activeSelf);
        Assert.Equal(high.Leader, mm.SelectedCardInBag.Id);

        // The detail's close button goes back to the friends.
        UICamera.Notify(mm.closeHeroButon, "OnClick", null);
        Assert.True(mm.screen[MainMenu.SCREEN_FRIEND].activeSelf);
        // Two frames let the friend screen rebuild its grid before a row is clicked.
        PlayerLoop.Frames(2);
        UICamera.Notify(Rows(menu.friendGrid)[0].gameObject, "OnClick", null);   // the row's own (delete) button, not its card
        // The delete tip names the friend, and only its confirm sends the deletion.
        Assert.Equal(string.Format(Text("FRIEND_DELETE_TIP"), high.Name), TestGame.TipText());
        TestGame.Tip().OnTipConfirm();
        PlayerLoop.WaitIdle();
        // The row disappears only once the server has answered, so the test polls again.
        Assert.True(TestGame.WaitFor(() => menu.friendGrid.transform.childCount == 1, 200));
        Assert.Equal(low.Name, Rows(menu.friendGrid)[0].nameLabel.text);
        Assert.Equal(string.Format(Text("FRIEND_TOTAL_NUM"), 1, me.MaxFriendCount), menu.friendCountLabel.text);
        // The stored row from me to the friend is gone, not just hidden in the UI.
        Assert.Null(TestServer.Store.Friends.Find(f => f.PlayerId == me.PlayerId && f.FriendId == high.PlayerId));
        // The local friend cache agrees with the store.
        Assert.False(FriendSystem.Instance.IsMyFriend(high.PlayerId));
        Assert.Equal(errors, PlayerLoop.ExceptionCount);
    }

    [Fact]
    public void FriendList_ShowsTenAPage()
    {
        FreshSingletons();
        Player me = TestGame.SeedPlayer(null, 1);
        // Eleven friends at levels 20 to 30: ten fill page one and one is left for page two.
        for (int i = 0; i < 11; i++) Befriend(me, TestGame.SeedPlayer(p => p.Level = 20 + i, 2));
        MainMenu mm = TestGame.ContinueToMainMenu(me);
        mm.OnFriends();
        PlayerLoop.WaitIdle();
        FriendMenu menu = mm.screen[MainMenu.SCREEN_FRIEND].GetComponent<FriendMenu>();
        // Only the first ten appear at first, giving "1 / 2".
        Assert.True(TestGame.WaitFor(() => menu.friendGrid.transform.childCount == 10, 200));
        Assert.Equal("1 / 2", menu.pageLabel.text);

        menu.OnRightButtonClicked();
        PlayerLoop.Frames(2);
        Assert.Equal("2 / 2", menu.pageLabel.text);
        Assert.Single(Rows(menu.friendGrid));
        // A right click on the last page leaves the page at "2 / 2" rather than going past it.
        menu.OnRightButtonClicked();
        PlayerLoop.Frames(2);
        Assert.Equal("2 / 2", menu.pageLabel.text);
        // Going back rebuilds the full page of ten rows.
        menu.OnLeftButtonClicked();
        PlayerLoop.Frames(2);
        Assert.Equal("1 / 2", menu.pageLabel.text);
        Assert.Equal(10, Rows(menu.friendGrid).Count);
    }

    [Fact]
    public void Followers_AreLoadedAndListed()
    {
        FreshSingletons();
        Player me = TestGame.SeedPlayer(null, 1);
        Player fan1 = TestGame.SeedPlayer(p => p.Level = 8, 2), fan2 = TestGame.SeedPlayer(p => p.Level = 18, 3);
        Befriend(fan1, me);
        Befriend(fan2, me);
        // This row points from me to someone else, so it must not raise the follower count above
        // two.
        Befriend(me, TestGame.SeedPlayer(null, 4));   // someone I follow is no follower
        MainMenu mm = TestGame.ContinueToMainMenu(me);
        int errors = PlayerLoop.ExceptionCount;

        mm.OnFriendApply();
        PlayerLoop.WaitIdle();
        FriendRequestMenu menu = mm.screen[MainMenu.SCREEN_FRIEND_APPLY].GetComponent<FriendRequestMenu>();
        Assert.True(TestGame.WaitFor(() => menu.friendGrid.transform.childCount == 2, 200));
        // Followers are listed by level too: fan2 (18) before fan1 (8).
        Assert.Equal(new[] { fan2.Name, fan1.Name }, Rows(menu.friendGrid).ConvertAll(r => r.nameLabel.text));
        // The key is used exactly as spelled, formatted with the follower count 2.
        Assert.Equal(string.Format(Text("FRIEND_TOTAL_fANS_NUM"), 2), menu.fansLabel.text);
        Assert.Equal("1 / 1", menu.pageLabel.text);
        Assert.Equal(errors, PlayerLoop.ExceptionCount);
    }

    [Fact]
    public void InviteReward_ApplyShowsCodeAndTasks_ClaimsOnce_AndListsInvitees()
    {
        FreshSingletons();
        DateTime night = new DateTime(2026, 5, 13, 3, 0, 0);   // the hours daily task rewards are refused; an invitee reward is not
        // The server clock is swapped for the whole test and set back to DateTime.Now in the
        // finally block, so later tests see real time.
        TestServer.Host.Clock = () => night;
        try
        {
            // Level 55 is above the level-50 limit that the next test checks from below.
            Player me = TestGame.SeedPlayer(p => p.Level = 55, 1);
            Player invitee = TestGame.SeedPlayer(p => p.Level = 7, 2);
            GameManager gm = GameManager.GetInstance();
            // A completed invite task 281 is stored in InviteTasks, kept apart from the daily
            // Tasks table, and dated the same night.
            TestServer.Store.InviteTasks.Add(new TaskProgress(gm.TaskContainer.Find(281)) { Id = TestServer.Store.NewId(), PlayerId = me.PlayerId, Status = TaskStatus.Complete, UpdateDate = night });
            // Invitees are a separate table from Friends, with the inviter as PlayerId.
            TestServer.Store.Invitees.Add(new Friend { Id = TestServer.Store.NewId(), PlayerId = me.PlayerId, FriendId = invitee.PlayerId, RequestState = StateType.Accepted });
            MainMenu mm = TestGame.ContinueToMainMenu(me);
            int errors = PlayerLoop.ExceptionCount;

            mm.OnInviteReward();
            PlayerLoop.WaitIdle();
            InviteReward invite = mm.screen[MainMenu.SCREEN_INVITEREWARD].GetComponent<InviteReward>();
            // At level 55 the apply button shows and the refusal tip does not.
            Assert.True(invite.goApply.activeSelf);
            Assert.False(invite.goShowTipNo.activeSelf);

            // Applying sets IsInviter to 1 both locally and in the store, and lists the stored
            // invite task.
            invite.OnApplyButtonClick();
            Assert.True(TestGame.WaitFor(() => invite.taskContainer.transform.childCount == 1, 200));
            PlayerLoop.WaitIdle();
            Assert.Equal(1, gm.CurrentPlayer.IsInviter);
            Assert.Equal(1, TestServer.Store.FindPlayer(me.PlayerId).IsInviter);
            Assert.True(invite.goInvite.activeSelf && invite.goInviteCode.activeSelf);
            Assert.False(invite.goApply.activeSelf);
            // For PlayerId 7 the code is ((7+13)*2+14)*2+5 = 113, which D9 pads to "000000113".
            Assert.Equal((((me.PlayerId + 13) * 2 + 14) * 2 + 5).ToString("D9"), invite.lblInviteCode.text);

            // The invite task is claimed through the task item: 50 diamonds, once.
            TaskItemUI item = invite.taskContainer.transform.GetChild(0).GetComponent<TaskItemUI>();
            Assert.Equal(281, item.GetTask().TaskId);
            int diamonds = gm.CurrentPlayer.Diamond;
            UICamera.Notify(item.gameObject, "OnClick", null);   // the invite list's row: OnInviteeItemClicked
            PlayerLoop.WaitIdle();
            // The 50-diamond payout arrives asynchronously, so the test polls the local player
            // first and then checks the store.
            Assert.True(TestGame.WaitFor(() => gm.CurrentPlayer.Diamond == diamonds + 50, 200));
            PlayerLoop.WaitIdle();
            Assert.Equal(diamonds + 50, TestServer.Store.FindPlayer(me.PlayerId).Diamond);
            // After the claim the list is rebuilt with a new TaskItemUI, and the second click must
            // go to that new row.
            Assert.True(TestGame.WaitFor(() => invite.taskContainer.transform.childCount == 1 && invite.taskContainer.transform.GetChild(0).GetComponent<TaskItemUI>() != item, 200));
            UICamera.Notify(invite.taskContainer.transform.GetChild(0).gameObject, "OnClick", null);
            PlayerLoop.WaitIdle();
            // A second claim of the same task gives the already-claimed tip and pays nothing.
            Assert.Equal("你已经领取过该奖励!", TestGame.TipText());
            TestGame.Tip().OnTipConfirm();
            Assert.Equal(diamonds + 50, gm.CurrentPlayer.Diamond);

            mm.OnInviteFriend();
            PlayerLoop.WaitIdle();
            InviteFriend invitees = mm.screen[MainMenu.SCREEN_INVITEFRIEND].GetComponent<InviteFriend>();
            // The invitee list reads the Invitees table and shows the single seeded invitee.
            Assert.True(TestGame.WaitFor(() => invitees.friendGrid.transform.childCount == 1, 200));
            Assert.Equal(invitee.Name, Rows(invitees.friendGrid)[0].nameLabel.text);
            Assert.Equal("1 / 1", invitees.pageLabel.text);
            Assert.Equal(errors, PlayerLoop.ExceptionCount);
        }
        finally { TestServer.Host.Clock = () => DateTime.Now; }
    }

    [Fact]
    public void InviteReward_IsRefusedBelowLevel50()
    {
        FreshSingletons();
        // Level 49 is one below the level this feature needs.
        MainMenu mm = TestGame.ContinueToMainMenu(TestGame.SeedPlayer(p => p.Level = 49, 1));
        mm.OnInviteReward();
        PlayerLoop.WaitIdle();
        InviteReward invite = mm.screen[MainMenu.SCREEN_INVITEREWARD].GetComponent<InviteReward>();
        // Below the limit only the refusal tip is shown; neither the apply view nor the invite
        // view is active.
        Assert.True(invite.goShowTipNo.activeSelf);
        Assert.False(invite.goApply.activeSelf);
        Assert.False(invite.goInvite.activeSelf);
    }

    /// <summary>
    /// Returns null when no ShareUI exists under the UI camera, which lets callers detect that a
    /// share window has closed.
    /// </summary>
    static ShareUI OpenShare() { return PlayerLoop.FindByPath("UI Root/Camera/ShareUI")?.GetComponent<ShareUI>(); }

    [Fact]
    public void Share_LearnShow_CapturesSharesAndCloses_CardAndGuildSetTheirContent()
    {
        FreshSingletons();
        // Noon lies outside the night hours, so the daily-task rules block nothing here.
        DateTime noon = new DateTime(2026, 5, 13, 12, 0, 0);
        TestServer.Host.Clock = () => noon;
        List<string> log = new List<string>();
        // The callback records only the log condition strings. It is attached just around the
        // share click and detached in finally.
        Application.LogCallback cb = (c, st, t) => log.Add(c);
        try
        {
            // DailyTaskFlagSerial 0b11 has two bits set: check-ins one and two days before today.
            // That count appears as "2" in the share's middle label.
            Player me = TestGame.SeedPlayer(p => { p.LatestDailyTaskDate = noon.Date.AddDays(-1); p.DailyTaskFlagSerial = 0b11; p.GuildId = 0; }, 1);
            // The guild's Level 3 is what the share shows at top left.
            GuildModel guild = new GuildModel { Id = TestServer.Store.NewId(), Name = "Owls" + me.PlayerId, MasterId = me.PlayerId, Level = 3, Rank = 2, RankOld = 10000, GuildTotalCount = 9 };
            TestServer.Store.Guilds.Add(guild);
            // The member's Liveness 42 is what the share shows at bottom right.
            TestServer.Store.GuildMembers.Add(new GuildMember { Id = TestServer.Store.NewId(), GuildId = guild.Id, PlayerId = me.PlayerId, Title = EGuildTitle.Master, Name = me.Name, Rank = 1, Liveness = 42 });
            // GuildId can be set only after the store has given the guild its Id.
            me.GuildId = guild.Id;
            MainMenu mm = TestGame.ContinueToMainMenu(me);
            int errors = PlayerLoop.ExceptionCount;
            // Words learned today: the calendar offers the learn share.
            BookShelf.Instance.ActiveBookProcess.CurrentAnalytics = Newtonsoft.Json.JsonConvert.SerializeObject(new[] { new LearnProgressData(12, 100, 9, 3, 0, noon, 5, 100, 10) });
            // This is where the screen capture is written; after a share the file must not be left
            // behind.
            string file = GameManager.GetInstance().GetFilePath("VALNOLORShare.png");

            mm.header.OnTodayWordsClicked();
            // One calendar, under the scene's one UI camera (the start's `call` reaches every active one).
            Assert.Single(UnityEngine.Object.FindObjectsOfType<SignUpDayUI>());
            Assert.Single(UnityEngine.Object.FindObjectsOfType<UICamera>());
            SignUpDayUI calendar = PlayerLoop.FindByPath("UI Root/Camera/SignUpDayUI").GetComponent<SignUpDayUI>();
            // The share button is active because the analytics entry counts words learned today.
            Assert.True(calendar.shareButton.gameObject.activeSelf);
            calendar.OnShareButtonClicked();
            ShareUI share = OpenShare();
            // The top labels are derived from the analytics entry set above, and the title and day
            // count come from the check-in flags.
            Assert.Equal("12", share.LeftTopLabel.text);
            Assert.Equal("75%", share.RightTopLabel.text);
            Assert.Equal("2", share.middleLabel.text);
            Assert.Equal("我本月已经完成学习目标的天数为：", share.topTitleLabel.text);

            Application.logMessageReceived += cb;
            // OnShareClicked captures the screen, calls the external share and destroys the
            // window. Unity's overloaded == makes the destroyed component compare equal to null.
            share.OnShareClicked();
            Assert.True(TestGame.WaitFor(() => share == null, 100));
            // The log must show both the external share call carrying the game's name and the end
            // of the capture.
            Assert.Contains(log, l => l.StartsWith("ShareExternalCall(") && l.Contains("shared 单词英雄"));
            Assert.Contains("YieldShareWeChat capture screen over", log);
            Assert.False(File.Exists(file));

            // Card: the hero detail's share shows the card.
            mm.DisplyHeroAttribute(GameManager.GetInstance().CurrentPlayer.MyCharacter[0], MainMenu.HeroListMode.Display);
            // Opening the share from the hero detail fills it with the card instead of the
            // learning figures.
            mm.screen[MainMenu.SCREEN_HERO_DETAIL].GetComponent<CardInfoShowUI>().OnShareButtonClicked();
            share = OpenShare();
            Assert.Equal("我获得了新的战力", share.topTitleLabel.text);
            Assert.Equal(GameManager.GetInstance().CurrentPlayer.MyCharacter[0].Name, share.middleDescLabel.text);
            // The card share hides the middle area used by the learning figures.
            Assert.False(share.middleArea.activeSelf);
            // The window is closed without sharing. The frame lets Unity's deferred destroy finish
            // before OpenShare looks again.
            UISystem.Instance.DestroyUIPrefab(share.gameObject);
            PlayerLoop.Frames(1);

            // Guild: the guild window's share shows the guild.
            mm.OnGuildButtonClicked();
            // The guild window opens only after the guild has been loaded from the server, so the
            // test polls for the guild and the active main window.
            PlayerLoop.WaitIdle();
            Assert.True(TestGame.WaitFor(() => GuildSystem.Instance.GetMyGuild()?.Id == guild.Id && GuildWindow.Instance != null
                && GuildWindow.Instance.GetWindow<GuildMainWindow>().gameObject.activeInHierarchy, 300));
            GuildWindow.Instance.GetWindow<GuildMainWindow>().OnShareButtonClicked();
            share = OpenShare();
            Assert.Equal("3", share.LeftTopLabel.text);
            // "--" is shown in the right top label for this guild.
            Assert.Equal("--", share.RightTopLabel.text);
            Assert.Equal("42", share.RightBottomLabel.text);
            // The message adds 100000 to the guild Id, so Id 5 would read "ID:100005".
            Assert.Equal(string.Format("{0}公会，ID:{1}", guild.Name, guild.Id + 100000), share.message1Label.text);
            Assert.Equal(errors, PlayerLoop.ExceptionCount);
        }
        finally { Application.logMessageReceived -= cb; TestServer.Host.Clock = () => DateTime.Now; }
    }

    [Fact]
    public void Share_IsIgnoredBeforeTheTutorialRewardStep()
    {
        FreshSingletons();
        MainMenu mm = TestGame.ContinueToMainMenu(TestGame.SeedPlayer(null, 1));
        // The tutorial step is moved back after entering MainMenu, so only the share click is
        // affected.
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.FireRewardCard;
        mm.header.OnTodayWordsClicked();
        PlayerLoop.FindByPath("UI Root/Camera/SignUpDayUI").GetComponent<SignUpDayUI>().OnShareButtonClicked();
        ShareUI share = OpenShare();
        // Before this tutorial step the click does nothing. After five frames the window is still
        // open and no capture file exists.
        share.OnShareClicked();
        PlayerLoop.Frames(5);
        Assert.NotNull(OpenShare());
        Assert.False(File.Exists(GameManager.GetInstance().GetFilePath("VALNOLORShare.png")));
    }
}
