// Guild: from the start through Splash's Continue into the MainMenu's guild screen (screen 19), against the server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test seeds players and a guild straight into TestServer.Store, boots the client with
/// OpenGuild and drives the guild windows' handlers. It then checks both the client's copies
/// (GameManager's CurrentPlayer, GuildSystem) and the store. Every test records
/// PlayerLoop.ExceptionCount once the guild screen is open and asserts it has not grown, so an
/// exception raised anywhere in the player loop fails the test.
/// </summary>
public class GuildTests
{
    /// <summary>
    /// Appends the first six hex digits of a fresh GUID, so names stay distinct across tests that
    /// share one store. For example, "Gd" becomes an eight-character name such as "Gd3fa91c"; the
    /// rename test relies on that length.
    /// </summary>
    static string Unique(string p) { return p + Guid.NewGuid().ToString("N").Substring(0, 6); }
    /// <summary>
    /// Expected tips are looked up through the same localization table the client uses, so these
    /// asserts do not depend on the wording. The Chinese literals elsewhere in the file are
    /// compared as they stand.
    /// </summary>
    static string Text(string key) { return LocalizationX.instance.Get(key); }

    // A player past the tutorial (level 12, 1000 diamonds, 200 000 coins, 600 guild coins) with one card (the given character) as his leader.
    static Player SeedPlayer(Action<Player> change = null, int hero = 1)
    {
        // The currencies are set before the caller's change runs, so a change can override them.
        // The reward test does this with GuildCoin = 0 so that its coin sums start from zero.
        return TestGame.SeedPlayer(p => { p.Diamond = 1000; p.Coin = 200000; p.GuildCoin = 600; change?.Invoke(p); }, hero);
    }

    // A guild (created a month ago) led by `master`, with the other members under the given titles, all joined three weeks ago.
    static GuildModel SeedGuild(Player master, params (Player p, EGuildTitle t)[] others)
    {
        // Name, Id, Notice and Liveness are what the home test reads back. The creation date a
        // month back keeps the guild in last week's ranking, which leaves out guilds made this
        // week.
        GuildModel g = new GuildModel(master.PlayerId, Unique("Gd"), 0, DateTime.Now.AddDays(-30)) { Id = TestServer.Store.NewId(), Notice = "Hello all", Liveness = 1234 };
        // The guild goes into the store before its members, whose rows refer to g.Id.
        TestServer.Store.Guilds.Add(g);
        // The master is always added first with the Master title, followed by the given members in
        // order.
        foreach (var (p, t) in new[] { (master, EGuildTitle.Master) }.Concat(others))
        {
            // Each member's Leader is that player's first stored card, which is what the home
            // screen's ruler cards and the rank rows show. JoinDate is three weeks back so that
            // members count as old; a test can move one JoinDate to now to split the member tabs.
            TestServer.Store.GuildMembers.Add(new GuildMember(g.Id, p.PlayerId, t, p.Name, p.Level) { Id = TestServer.Store.NewId(), JoinDate = DateTime.Now.AddDays(-21),
                Leader = TestServer.Store.CardsOf(p.PlayerId).First() });
            // The GuildId is set on the given Player object, so each seeded player boots as a
            // member of this guild.
            p.GuildId = g.Id;
        }
        // Count includes the master: one elder plus one newbie gives 3, which shows as "3/max" on
        // the info panel.
        g.Count = others.Length + 1;
        return g;
    }

    // Boots as this player, presses the guild button and runs until the guild screen is idle.
    static GuildWindow OpenGuild(Player p)
    {
        // This boots the client as p and runs through Splash into the main menu; every call starts
        // a new session, which the tests use to re-read state from the server.
        MainMenu mm = TestGame.ContinueToMainMenu(p);
        mm.OnGuildButtonClicked();
        // The guild screen is only activated after the click has been handled, so the test waits
        // for it instead of checking at once.
        Assert.True(TestGame.WaitFor(() => mm.screen[MainMenu.SCREEN_GUILDWINDOW].activeSelf));
        // Waiting for idle lets the guild data request and its reply finish before any window is
        // inspected.
        PlayerLoop.WaitIdle();
        return GuildWindow.Instance;
    }

    /// <summary>
    /// mWindows is indexed by the EGuildWindow value. The assert names the window that is not
    /// shown; a wrong T throws on the cast.
    /// </summary>
    static T Shown<T>(GuildWindow w, EGuildWindow type) where T : GuildbaseUI
    {
        Assert.True(w.mWindows[(int)type].gameObject.activeSelf, type + " is not shown");
        return (T)w.mWindows[(int)type];
    }

    /// <summary>
    /// Two frames let a click send its request, and the idle wait lets the reply arrive and be
    /// applied.
    /// </summary>
    static void Settle() { PlayerLoop.Frames(2); PlayerLoop.WaitIdle(); }

    // Clicks a row (UIEventTrigger) and lets the answer come in.
    static void Click(Component c) { Program.Click(c.gameObject); Settle(); }

    // The rows a list window made under its grid.
    static List<T> Rows<T>(GameObject grid) where T : Component { return grid.GetComponentsInChildren<T>().ToList(); }

    // Reads the shown tip and closes it.
    static string TakeTip()
    {
        // The text is read before the tip is closed, because closing it clears what TipText
        // returns.
        string text = TestGame.TipText();
        // The tip is closed only if one is up, so a missing tip shows up as a failed text compare
        // instead of a null error here.
        if (TestGame.Tip() != null) TestGame.Tip().OnTipClose();
        return text;
    }

    // Battle helpers (as a player answers): a question is up when its options are laid out and the timer runs.
    static GameObject Child(GameObject parent, string name) { foreach (Transform t in parent.transform) if (t.name == name) return t.gameObject; return null; }
    /// <summary>
    /// A null logic counts as ended, so the battle loop stops if the battle scene has already gone.
    /// </summary>
    static bool Ended(BattleLogic logic) { return logic == null || logic.clearPopup.activeSelf || logic.gameOverPopup.activeSelf; }
    static bool QuestionUp(BattleLogic logic)
    {
        // All three question states count. Clicking waits until every option row exists (child
        // count equals the word's option count) and the timer is running; otherwise the "0".."n-1"
        // child lookup could find nothing.
        return (logic.ScreenStep == ScreenState.Question || logic.ScreenStep == ScreenState.CrazyAnswer || logic.ScreenStep == ScreenState.QuickAnswer)
            && logic.timerActive && logic.optionList.transform.childCount == WordScheduler.GetInstance().GetCurrentWord().OtherOptions.Count;
    }

    // Answers the first question right and every other wrong until the team falls.
    static void LoseBattle(BattleLogic logic)
    {
        // The first answer is right and every later one is wrong, so the battle records some
        // damage before the team falls.
        bool hit = true;
        // The guard of 200 rounds bounds the loop if the battle never ends.
        for (int guard = 0; guard < 200 && !Ended(logic); guard++)
        {
            // The wait ends as soon as the battle is over, a help step is up, or a question is
            // ready; if none happens in time the test fails.
            Assert.True(TestGame.WaitFor(() => Ended(logic) || logic.ScreenStep == ScreenState.Helping || QuestionUp(logic), 900));
            if (Ended(logic)) break;
            // Help steps are dismissed by sending OnHelp, followed by ten frames for the next
            // state.
            if (logic.ScreenStep == ScreenState.Helping) { logic.gameObject.SendMessage("OnHelp"); PlayerLoop.Frames(10); continue; }
            Word w = WordScheduler.GetInstance().GetCurrentWord();
            // Options are children named by their index, so the right answer's index in
            // OtherOptions is the name of the row to click.
            int right = w.OtherOptions.IndexOf(w.Definition);
            // When the definition is not among the options, the localized "nothing is right"
            // option is the right answer.
            if (right < 0) right = w.OtherOptions.IndexOf(Text("NOTHING_ANSWER_RIGHT"));
            // A wrong answer is the next index, wrapping around: with 4 options and the right one
            // at 3, the row named "0" is clicked. The row's "Button" child receives the OnClick
            // notification.
            UICamera.Notify(Child(Child(logic.optionList, (hit ? right : (right + 1) % w.OtherOptions.Count).ToString()), "Button"), "OnClick", null);
            hit = false;
            PlayerLoop.Frames(2);
        }
        // The outer wait covers the case where the guard ran out while the battle was still
        // closing.
        Assert.True(TestGame.WaitFor(() => Ended(logic), 600));
    }

    /// <summary>
    /// The first part is read with a newbie as the current player. The second part changes the
    /// client's player in place and calls ShowWindow again, to check which window the guild screen
    /// chooses for each state.
    /// </summary>
    [Fact]
    public void GuildHomeShowsNoticeLivenessRulersAndManageOnlyForRulers_NotOpenBelowLevel10_CreateOrApplyWithoutGuild()
    {
        // The master, the elder and me lead with different characters, so the two ruler cards on
        // the home screen can be told apart by hero name.
        Player master = SeedPlayer(null, 2), elder = SeedPlayer(null, 3), me = SeedPlayer();
        GuildModel g = SeedGuild(master, (elder, EGuildTitle.Elder), (me, EGuildTitle.Newbie));
        GuildWindow w = OpenGuild(me);
        int errors = PlayerLoop.ExceptionCount;

        GuildMainWindow main = Shown<GuildMainWindow>(w, EGuildWindow.Main);
        Assert.Equal("Hello all", main.noticeLabel.text);
        Assert.Equal("1234", main.livenessLabel.text);
        Assert.Equal(TestServer.Store.CardsOf(master.PlayerId)[0].Name, main.cardMasterScript.heroNameLabel.text);
        Assert.Equal(TestServer.Store.CardsOf(elder.PlayerId)[0].Name, main.cardElderScript.heroNameLabel.text);
        // The manage button stays hidden for a Newbie.
        Assert.False(main.manageButton.activeSelf);
        Assert.True(w.guildInfoPanel.gameObject.activeSelf);
        Assert.Equal(g.Name, w.guildInfoPanel.nameLabel.text);
        // The guild number shown to players is its Id plus 100000: Id 7 shows as "100007".
        // Searching by number uses the same value.
        Assert.Equal((g.Id + 100000).ToString(), w.guildInfoPanel.pesudoIdLabel.text);
        // Count 3 (master, elder, me) over the guild's member cap.
        Assert.Equal("3/" + g.GetMaxMember(), w.guildInfoPanel.countLabel.text);

        Player cur = GameManager.GetInstance().CurrentPlayer;
        // Only the client's level is lowered; ShowWindow reads it directly, so no request is
        // needed to reach the not-open window.
        cur.Level = 9;
        w.ShowWindow();
        Shown<GuildbaseUI>(w, EGuildWindow.NotOpen);
        Assert.False(w.guildInfoPanel.gameObject.activeSelf);
        cur.Level = 12;
        // With GuildId 0 the guild screen offers to create or apply instead of showing the home
        // window.
        cur.GuildId = 0;
        w.ShowWindow();
        Shown<GuildCreateOrApplyWindow>(w, EGuildWindow.CreateOrApply);
        Assert.Equal(errors, PlayerLoop.ExceptionCount);
    }

    [Fact]
    public void CreateGuildRefusesBadNamesLowLevelAndMissingFundsThenTakesTheCostsAndShowsTheHome()
    {
        // The player has no guild, so the screen opens on create-or-apply.
        Player me = SeedPlayer();
        GuildWindow w = OpenGuild(me);
        int errors = PlayerLoop.ExceptionCount;
        Shown<GuildCreateOrApplyWindow>(w, EGuildWindow.CreateOrApply).OnCreateGuildButtonClicked();
        GuildCreateWindow create = Shown<GuildCreateWindow>(w, EGuildWindow.Create);
        Player cur = GameManager.GetInstance().CurrentPlayer;

        // The name checks run in the client before any request: empty, nine characters (over the 8
        // allowed), and a digit. Each case shows its own literal tip.
        foreach (var (name, tip) in new[] { ("", "请输入名字"), ("Abcdefghi", "只允许输入8个字符"), ("Ab1", "包含非法字符。只允许输入中英文") })
        {
            create.inputComponent.value = name;
            create.OnCreateGuildButtonClicked();
            Assert.Equal(tip, TakeTip());
        }
        // This builds a letters-only name: "Ow" plus up to four letters from the random hex
        // digits, padded with 'x' to four. For example, "3fa91c" gives "Owfacx". That is six
        // characters, which passes every name check.
        string gname = "Ow" + new string(Unique("").Where(char.IsLetter).Take(4).ToArray()).PadRight(4, 'x');
        create.inputComponent.value = gname;
        // Each precondition is broken alone and restored before the next one, so each tip answers
        // exactly one failing check. Level 9, 499 diamonds and 99 999 coins are each refused.
        foreach (var (change, undo, key) in new (Action, Action, string)[] {
            (() => cur.Level = 9, () => cur.Level = 12, "LEVEL_NOT_ENOUGH"),
            (() => cur.Diamond = 499, () => cur.Diamond = 1000, "DIAMOND_NOT_ENOUGH"),
            (() => cur.Coin = 99999, () => cur.Coin = 200000, "GOLD_NOT_ENOUGH") })
        {
            change();
            create.OnCreateGuildButtonClicked();
            Assert.Equal(Text(key), TakeTip());
            undo();
        }
        // None of the refusals reached the server.
        Assert.DoesNotContain(TestServer.Store.Guilds, x => x.Name == gname);

        create.OnCreateGuildButtonClicked();
        Settle();
        GuildModel g = TestServer.Store.Guilds.Single(x => x.Name == gname);
        Assert.Equal(g.Id, cur.GuildId);
        // Creating a guild costs 500 diamonds (1000 → 500) and 100 000 coins (200 000 → 100 000).
        Assert.Equal(500, cur.Diamond);
        Assert.Equal(100000, cur.Coin);
        Player stored = TestServer.Store.FindPlayer(me.PlayerId);    // charged on the server too: the client re-reads diamonds from it
        Assert.Equal((500, 100000), (stored.Diamond, stored.Coin));
        // The creator is stored as the guild's Master, which is why the manage button then shows.
        Assert.Equal(EGuildTitle.Master, TestServer.Store.FindMember(g.Id, me.PlayerId).Title);
        GuildMainWindow main = Shown<GuildMainWindow>(w, EGuildWindow.Main);
        Assert.True(main.manageButton.activeSelf);
        Assert.Equal(gname, w.guildInfoPanel.nameLabel.text);
        Assert.Equal(errors, PlayerLoop.ExceptionCount);
    }

    [Fact]
    public void FindGuildByRecommendOrByItsNumberAndJoinIt()
    {
        // The player has no guild, and the seeded guild has only its master.
        Player master = SeedPlayer(), me = SeedPlayer();
        GuildModel g = SeedGuild(master);
        GuildWindow w = OpenGuild(me);
        int errors = PlayerLoop.ExceptionCount;
        Shown<GuildCreateOrApplyWindow>(w, EGuildWindow.CreateOrApply).OnApplyGuildButtonClicked();
        Settle();
        GuildApplyWindow apply = Shown<GuildApplyWindow>(w, EGuildWindow.Apply);
        // Other tests' guilds may be in the shared store too, so the recommend list is only
        // checked to contain this guild, shown by name and number.
        Assert.Contains(Rows<GuildItemTemplate>(apply.itemGrid), r => r.nameLabel.text == g.Name && r.pesudoIdLabel.text == (g.Id + 100000).ToString());

        apply.ShowSearchWindow();
        // Switching to the search view empties the grid before any search runs.
        Assert.Empty(Rows<GuildItemTemplate>(apply.itemGrid));
        // "999999" maps to no stored guild, so the server answers with the does-not-exist tip.
        apply.inputComponent.value = "999999";
        apply.OnSearClicked();
        Settle();
        Assert.Equal(Text("GuildDontExist"), TakeTip());
        apply.inputComponent.value = (g.Id + 100000).ToString();
        apply.OnSearClicked();
        Settle();
        GuildItemTemplate row = Assert.Single(Rows<GuildItemTemplate>(apply.itemGrid));
        Assert.Equal(g.Name, row.nameLabel.text);

        // Clicking a found row opens the apply popup, which shows the guild's notice.
        Click(row);
        GuildApplyPopup popup = TestGame.Find<GuildApplyPopup>();
        Assert.Equal("Hello all", popup.noticeLabel.text);
        popup.OnJoinButtonClicked();
        Settle();
        Assert.Equal(g.Id, GameManager.GetInstance().CurrentPlayer.GuildId);
        // Joining makes the player a Newbie at once, with no approval step.
        Assert.Equal(EGuildTitle.Newbie, TestServer.Store.FindMember(g.Id, me.PlayerId).Title);
        Assert.Equal(g.Id, TestServer.Store.FindPlayer(me.PlayerId).GuildId);
        Shown<GuildMainWindow>(w, EGuildWindow.Main);
        Assert.Equal(TestServer.Store.CardsOf(me.PlayerId)[0].Id, GuildSystem.Instance.GetMember(me.PlayerId).Leader.Id);   // as GuildMemberWindow.AddFriend reads it
        Assert.Equal(errors, PlayerLoop.ExceptionCount);
    }

    [Fact]
    public void RulersPromoteWithinTheElderCapDemoteKickOutPublishTheNoticeAndRename()
    {
        // The guild has one elder and two newbies, which puts the elder cap within one promotion.
        Player master = SeedPlayer(), elder = SeedPlayer(), n1 = SeedPlayer(), n2 = SeedPlayer();
        GuildModel g = SeedGuild(master, (elder, EGuildTitle.Elder), (n1, EGuildTitle.Newbie), (n2, EGuildTitle.Newbie));
        GuildWindow w = OpenGuild(master);
        int errors = PlayerLoop.ExceptionCount;
        GuildMainWindow main = Shown<GuildMainWindow>(w, EGuildWindow.Main);
        Assert.True(main.manageButton.activeSelf);
        main.OnManageButtonClicked();
        GuildManageWindow manage = Shown<GuildManageWindow>(w, EGuildWindow.Manage);
        // Rows are looked up by PlayerId on every call, because the grid is rebuilt after each
        // change.
        Func<Player, GuildMemberTemplate> row = p => Rows<GuildMemberTemplate>(manage.itemGrid).Single(r => r.GetMember().PlayerId == p.PlayerId);
        // The manage list shows all four members, the master included.
        Assert.Equal(4, Rows<GuildMemberTemplate>(manage.itemGrid).Count);

        Click(row(n1));
        TestGame.Find<GuildManageMemberPopup>().OnUpButtonClicked();
        Settle();
        Assert.Equal(EGuildTitle.Elder, TestServer.Store.FindMember(g.Id, n1.PlayerId).Title);
        // With the old elder and n1 both elders, promoting n2 is refused in the client: the tip is
        // read before any Settle.
        Click(row(n2));
        TestGame.Find<GuildManageMemberPopup>().OnUpButtonClicked();
        Assert.Equal(Text("GuildElderReachMax"), TakeTip());
        TestGame.Find<GuildManageMemberPopup>().OnCancelButtonClicked();
        Settle();
        Click(row(elder));
        // On an Elder the same up button demotes to Newbie.
        TestGame.Find<GuildManageMemberPopup>().OnUpButtonClicked();
        Settle();
        Assert.Equal(EGuildTitle.Newbie, TestServer.Store.FindMember(g.Id, elder.PlayerId).Title);
        Click(row(n2));
        TestGame.Find<GuildManageMemberPopup>().OnKickOutButtonClicked();
        Settle();
        Assert.Null(TestServer.Store.FindMember(g.Id, n2.PlayerId));
        // Kicking a member removes the member row and also clears the player's GuildId on the
        // server.
        Assert.Equal(0, TestServer.Store.FindPlayer(n2.PlayerId).GuildId);
        Assert.Equal(3, Rows<GuildMemberTemplate>(manage.itemGrid).Count);

        manage.ShowPublishWindow();
        // Sub-windows of the manage window are indexed by EGuildManageWindow in its own mWindows.
        GuildPublishWindow publish = (GuildPublishWindow)manage.mWindows[(int)EGuildManageWindow.Publish];
        // An empty notice and a 51-character notice are both refused; 50 characters is the longest
        // allowed.
        foreach (var (notice, tip) in new[] { ("", "请输入字符"), (new string('a', 51), "不能多于50字") })
        {
            publish.inputComponent.value = notice;
            publish.OnPublishButtonClicked();
            Assert.Equal(tip, TakeTip());
        }
        publish.inputComponent.value = "Boss at eight";
        publish.OnPublishButtonClicked();
        Settle();
        Assert.Equal("Boss at eight", g.Notice);
        // Publishing saves the notice in the store and returns to the home window, which shows the
        // new text.
        Assert.Equal("Boss at eight", Shown<GuildMainWindow>(w, EGuildWindow.Main).noticeLabel.text);

        main.OnManageButtonClicked();
        manage.ShowConfigWindow();
        GuildConfigPanel config = (GuildConfigPanel)manage.mWindows[(int)EGuildManageWindow.ConfigPanel];
        Player cur = GameManager.GetInstance().CurrentPlayer;
        // This takes the letters among the six random characters after "Gd", pads them with 'z' to
        // three and prefixes "Re". For example, "Gd3fa91c" gives "Refac". The result has five to
        // eight letters.
        string newName = "Re" + g.Name.Substring(2, 6).Where(char.IsLetter).Aggregate("", (s, c) => s + c).PadRight(3, 'z');
        config.nameComponent.value = newName;
        // At 19 diamonds the rename is refused in the client; it costs 20 (1000 → 980).
        cur.Diamond = 19;
        config.OnConfirmNameButtonClicked();
        Assert.Equal(Text("DIAMOND_NOT_ENOUGH"), TakeTip());
        cur.Diamond = 1000;
        config.OnConfirmNameButtonClicked();
        Settle();
        Assert.Equal(newName, g.Name);
        Assert.Equal(980, cur.Diamond);
        // The rename is also charged on the server.
        Assert.Equal(980, TestServer.Store.FindPlayer(master.PlayerId).Diamond);
        Shown<GuildMainWindow>(w, EGuildWindow.Main);
        Assert.Equal(errors, PlayerLoop.ExceptionCount);
    }

    [Fact]
    public void MemberListThisWeekAndOld_AddAMemberAsFriend_QuitTheGuild()
    {
        // fresh joins this week, while the master and me joined three weeks ago.
        Player master = SeedPlayer(), me = SeedPlayer(), fresh = SeedPlayer();
        GuildModel g = SeedGuild(master, (me, EGuildTitle.Newbie), (fresh, EGuildTitle.Newbie));
        TestServer.Store.FindMember(g.Id, fresh.PlayerId).JoinDate = DateTime.Now;
        GuildWindow w = OpenGuild(me);
        int errors = PlayerLoop.ExceptionCount;
        Shown<GuildMainWindow>(w, EGuildWindow.Main).OnMemberButtonClicked();
        GuildMemberWindow members = Shown<GuildMemberWindow>(w, EGuildWindow.Member);
        // The this-week tab lists all three members on a single page.
        Assert.Equal(3, Rows<GuildMemberTemplate>(members.itemGrid).Count);
        Assert.Equal("1/1", members.pageLabel.text);
        members.OnTabOldRankClicked();
        // The old tab leaves out fresh, who joined today.
        Assert.Equal(2, Rows<GuildMemberTemplate>(members.itemGrid).Count);
        members.OnTabRankClicked();

        // Clicking another member's row offers to add that member as a friend; the friendship is
        // stored only after the tip is confirmed.
        Click(Rows<GuildMemberTemplate>(members.itemGrid).Single(r => r.GetMember().PlayerId == master.PlayerId));
        Assert.Equal(string.Format(Text("FRIEND_ADDED"), master.Name), TestGame.TipText());
        TestGame.Tip().OnTipConfirm();
        Settle();
        Assert.Contains(TestServer.Store.Friends, f => f.PlayerId == me.PlayerId && f.FriendId == master.PlayerId);
        Click(Rows<GuildMemberTemplate>(members.itemGrid).Single(r => r.GetMember().PlayerId == master.PlayerId));
        // A second click finds the existing friendship and shows the already-added tip instead.
        Assert.Equal(string.Format(Text("FRIEND_ALREADY_ADDED"), master.Name), TakeTip());

        // Quitting asks for confirmation. After it, GuildId is 0 in both client and store, and the
        // main menu moves to the team screen.
        members.OnQuitGuildButtonClicked();
        Assert.Equal(Text("GUILD_QUIT_CONFIRM"), TestGame.TipText());
        TestGame.Tip().OnTipConfirm();
        Settle();
        Assert.Equal(0, GameManager.GetInstance().CurrentPlayer.GuildId);
        Assert.Null(TestServer.Store.FindMember(g.Id, me.PlayerId));
        Assert.Equal(0, TestServer.Store.FindPlayer(me.PlayerId).GuildId);
        Assert.True(TestGame.WaitFor(() => MainMenu.instance.screen[MainMenu.SCREEN_TEAM].activeSelf));
        Assert.Equal(errors, PlayerLoop.ExceptionCount);
    }
    [Fact]
    public void FlagShowsTheDonationsAndDonatesWithinTheCountDiamondAndLevelCaps()
    {
        Player master = SeedPlayer(), me = SeedPlayer();
        GuildModel g = SeedGuild(master, (me, EGuildTitle.Newbie));
        // The defense boss is at level 3 and the defense flag at level 1, so the flag can still
        // level up.
        g.CurDefenseBossLevel = 3; g.DefenseIncrease = 1;
        GuildMember mine = TestServer.Store.FindMember(g.Id, me.PlayerId), his = TestServer.Store.FindMember(g.Id, master.PlayerId);
        // Defense donations add up to 300 + 2600 = 2900 of the 3000 that flag level 1 needs. The
        // master's 100 attack diamonds give "100/2000".
        mine.DonateDefenseDiamonds = 300; his.DonateDefenseDiamonds = 2600; his.DonateAttackDiamonds = 100;
        GuildWindow w = OpenGuild(me);
        int errors = PlayerLoop.ExceptionCount;
        w.OnFlagButtonClicked();
        Settle();
        GuildFlagWindow flag = Shown<GuildFlagWindow>(w, EGuildWindow.Flag);
        Assert.Equal("1", flag.lbldefenseLevel.text);
        Assert.Equal("2900/3000", flag.lblDefenseFillNumber.text);
        Assert.Equal("100/2000", flag.lblAttackFillNumber.text);

        Player cur = GameManager.GetInstance().CurrentPlayer, stored = TestServer.Store.FindPlayer(me.PlayerId);
        flag.OnAttackBossDonateButtonClicked();                       // the attack flag is at the attack boss's level (0)
        Assert.Equal(Text("BOSS_DONATE"), TakeTip());
        // At 49 diamonds the defense donation is refused in the client; one donation costs 50.
        cur.Diamond = 49;
        flag.OnDefenseBossDonateButtonClicked();
        Assert.Equal(Text("DONATE_NODIAMOND"), TakeTip());
        cur.Diamond = 1000;
        // The server's own refusals: the flag levelled to the boss's level meanwhile, the diamonds spent meanwhile.
        g.DefenseIncrease = 3;
        // The client still holds flag level 1, so only the server sees that the flag has reached
        // the boss's level 3.
        flag.OnDefenseBossDonateButtonClicked();
        Settle();
        Assert.Equal(Text("DONATE_FULL"), TakeTip());
        // The client believes it has 1000 diamonds while the store holds 40. The server refuses,
        // and the assert after this shows that nothing was counted, charged or added.
        g.DefenseIncrease = 1; stored.Diamond = 40;
        flag.OnDefenseBossDonateButtonClicked();
        Settle();
        Assert.Equal(Text("DONNATE_FAILED"), TakeTip());
        Assert.Equal((0, 40, 300), (mine.DefenseDonateCount, stored.Diamond, mine.DonateDefenseDiamonds));

        // A successful donation adds 50 to the flag (2900 → 2950), counts one donation, charges 50
        // (1000 → 950), and raises both this week's and the total donation by 50.
        stored.Diamond = 1000;
        flag.OnDefenseBossDonateButtonClicked();
        Settle();
        Assert.Equal("2950/3000", flag.lblDefenseFillNumber.text);
        Assert.Equal((1, 950, 350, 50), (mine.DefenseDonateCount, stored.Diamond, mine.DonateDefenseDiamonds, mine.DonateTotalDefenseDiamonds));
        flag.OnDefenseBossDonateButtonClicked();                      // reaches the 3000 that level 1 needs
        Settle();
        Assert.Equal(Text("LEVELUP_SUCCESS"), TakeTip());
        // Levelling up moves the flag to 2 and resets the fill, so the next level needs 4000.
        Assert.Equal(("2", "0/4000"), (flag.lbldefenseLevel.text, flag.lblDefenseFillNumber.text));
        Assert.Equal((2, 2), (g.DefenseIncrease, GuildSystem.Instance.GetMyGuild().DefenseIncrease));
        // The level-up sets every member's current defense donation back to 0, the master's
        // included. The running total keeps 100, and diamonds go 950 → 900.
        Assert.Equal((2, 900, 0, 0, 100), (mine.DefenseDonateCount, stored.Diamond, mine.DonateDefenseDiamonds, his.DonateDefenseDiamonds, mine.DonateTotalDefenseDiamonds));
        Assert.Equal(2, GuildSystem.Instance.GetMember(me.PlayerId).DefenseDonateCount);
        // Two donations are the day's limit here: the third is refused in the client, with no
        // request.
        flag.OnDefenseBossDonateButtonClicked();
        Assert.Equal(Text("REACHED_LIMIT"), TakeTip());
        Assert.Equal(errors, PlayerLoop.ExceptionCount);

        Func<DateTime> clock = TestServer.Host.Clock;   // the next server day, a new start: the count starts again
        // The clock is set to noon on the next day, a time within a new server day.
        TestServer.Host.Clock = () => DateTime.Today.AddDays(1).AddHours(12);
        try
        {
            OpenGuild(me).OnFlagButtonClicked();
            Settle();
            Shown<GuildFlagWindow>(GuildWindow.Instance, EGuildWindow.Flag).OnDefenseBossDonateButtonClicked();
            Settle();
            // The day's count starts again, so this donation counts as 1, and diamonds go 900 →
            // 850.
            Assert.Equal((1, 850), (mine.DefenseDonateCount, stored.Diamond));
        }
        finally { TestServer.Host.Clock = clock; }
    }

    [Fact]
    public void RulersOpenABossForItsLivenessOrReopenIt_OthersAndShortLivenessAreRefused()
    {
        // me is an Elder, so the permission check passes until the client's title is lowered.
        Player master = SeedPlayer(), me = SeedPlayer();
        GuildModel g = SeedGuild(master, (me, EGuildTitle.Elder));
        // 21 000 boss liveness is enough for the 20 000 defense price but not for the 22 000
        // attack price.
        g.BossLiveness = 21000; g.CurDefenseBossLevel = 0; g.CurAttackBossLevel = 1;
        GuildWindow w = OpenGuild(me);
        int errors = PlayerLoop.ExceptionCount;
        Shown<GuildMainWindow>(w, EGuildWindow.Main).OnBossChallengeButtonClicked();
        Settle();
        GuildBossWindow boss = Shown<GuildBossWindow>(w, EGuildWindow.Boss);
        Assert.Equal("20000活跃值", boss.lblDefensePrice.text);
        Assert.Equal("22000活跃值", boss.lblAttackPrice.text);
        Assert.Equal("21000", boss.lblBossLiveness.text);
        // The defense boss is not open, so its unable state is shown.
        Assert.True(boss.goUnable.activeSelf);

        GuildMember self = GuildSystem.Instance.GetMember(me.PlayerId);
        // Only the client's member copy becomes a Newbie, so the refusal comes from the client's
        // permission check.
        self.Title = EGuildTitle.Newbie;
        boss.OnDefenseBossButtonClicked();
        Assert.Equal(Text("NO_OPEN_PERMISSIONS"), TakeTip());
        self.Title = EGuildTitle.Elder;
        boss.OnAttackBossButtonClicked();                             // 22000 needed for level 1
        Assert.Equal(Text("NO_ENOUGH_BOSSLIVENESS"), TakeTip());

        g.BossLiveness = 19000;                                      // spent meanwhile: the guild's own liveness decides
        boss.OnDefenseBossButtonClicked();
        // The confirmation tip is formatted with the 20 000 price.
        Assert.Equal(string.Format(Text("OPEN_BOSS"), 20000), TestGame.TipText());
        TestGame.Tip().OnTipConfirm();
        Settle();
        // The server checks its own 19 000 against the 20 000 price and refuses; the boss level
        // stays 0.
        Assert.Equal(Text("NO_ENOUGH_BOSSLIVENESS"), TakeTip());
        Assert.Equal(0, g.CurDefenseBossLevel);
        g.BossLiveness = 21000;
        boss.OnDefenseBossButtonClicked();
        TestGame.Tip().OnTipConfirm();
        Settle();
        Assert.Equal(1, g.CurDefenseBossLevel);
        Assert.Equal(BossStatus.Enabled, g.BStatus);
        Assert.Equal(1, g.DBossOpened);
        // Opening the defense boss takes its 20 000 price from the guild's liveness: 21 000 − 20
        // 000 = 1000.
        Assert.Equal(1000, g.BossLiveness);
        Assert.Equal("1000", boss.lblBossLiveness.text);
        Assert.Equal("Lv.1", boss.defenseLevel.text);
        Assert.True(boss.goEnable.activeSelf);
        boss.OnDefenseBossButtonClicked();
        // Asking to open an already open boss is refused.
        Assert.Equal(Text("IS_ALREADY_OPEN"), TakeTip());

        // An attack boss that was opened before and has closed is offered again.
        GuildSystem.Instance.GetMyGuild().ABStatus = g.ABStatus = BossStatus.Enabled;
        // A closed, earlier-opened attack boss asks to re-open instead of showing a price.
        boss.OnAttackBossButtonClicked();
        Assert.Equal(Text("RE_OPEN"), TestGame.TipText());
        TestGame.Tip().OnTipConfirm();
        Settle();
        Assert.True(boss.goAEnable.activeSelf);
        Assert.False(boss.goAUnable.activeSelf);
        Assert.Equal(1, g.ABossOpened);
        Assert.Equal(errors, PlayerLoop.ExceptionCount);

        Shown<GuildMainWindow>(OpenGuild(me), EGuildWindow.Main).OnBossChallengeButtonClicked();   // a new start shows the same
        Settle();
        boss = Shown<GuildBossWindow>(GuildWindow.Instance, EGuildWindow.Boss);
        // After a new start, the boss window re-reads the same level, liveness and open states
        // from the server.
        Assert.Equal(("Lv.1", "1000", true, true), (boss.defenseLevel.text, boss.lblBossLiveness.text, boss.goEnable.activeSelf, boss.goAEnable.activeSelf));
        boss.OnAttackBossButtonClicked();
        Assert.Equal(Text("IS_ALREADY_OPEN"), TakeTip());
    }

    [Fact]
    public void FightTheDefenseBossScaledByItsLevelThenTheResultIsRecorded_ThreeFightsADay()
    {
        Player master = SeedPlayer(), me = SeedPlayer();
        GuildModel g = SeedGuild(master, (me, EGuildTitle.Newbie));
        // The level-3 defense boss is open and ends tomorrow.
        g.CurDefenseBossLevel = 3; g.BStatus = BossStatus.Enabled; g.DBossOpened = 1; g.DBossEndTime = DateTime.Now.AddDays(1);
        // The member's own count is already at 3 fights today, the refusal the first click meets.
        TestServer.Store.FindMember(g.Id, me.PlayerId).CurGuildDefenseFight = 3;
        // The server's fight record for scene 1901 also holds 3 fights today.
        BattlePlayerRecord rec = new BattlePlayerRecord { Id = TestServer.Store.NewId(), PlayerId = me.PlayerId, LocateName = "GuildDefenseBoss", SceneId = 1901, FightCount = 3, UpdateTime = DateTime.Now };
        TestServer.Store.BattleRecords.Add(rec);
        // An existing level-3 ranking row with 2500 damage, which the fight's damage is later
        // added to.
        TestServer.Store.DefenseRanks.Add(new GuildDefenseBossRank { GuildDefenseBossRankId = TestServer.Store.NewId(), GuildModelId = g.Id, BossLevel = 3, PlayerId = me.PlayerId, PlayerName = me.Name, Damage = 2500 });
        GuildWindow w = OpenGuild(me);
        int errors = PlayerLoop.ExceptionCount;
        Shown<GuildMainWindow>(w, EGuildWindow.Main).OnBossChallengeButtonClicked();
        Settle();
        GuildBossWindow boss = Shown<GuildBossWindow>(w, EGuildWindow.Boss);
        Assert.Equal("Lv.3", boss.defenseLevel.text);
        boss.OnBeginFightButtonClicked();                             // the member's own count: 3 today
        Assert.Equal(Text("EXPEDITION_FIGHT_PER_DAY"), TakeTip());
        GuildSystem.Instance.GetMember(me.PlayerId).CurGuildDefenseFight = 0;
        boss.OnBeginFightButtonClicked();                             // the server's record: 3 today
        Settle();
        Assert.Equal(Text("EXPEDITION_FIGHT_PER_DAY"), TakeTip());
        // After the server's refusal, main menu screen 21 is left active.
        Assert.True(MainMenu.instance.screen[21].activeSelf);
        Assert.Equal(errors, PlayerLoop.ExceptionCount);

        rec.FightCount = 0;
        // Both the server record and the member's count are cleared so that the fight is allowed.
        TestServer.Store.FindMember(g.Id, me.PlayerId).CurGuildDefenseFight = 0;
        MainMenu.instance.OnGuildButtonClicked();                     // back from the rank screen to the boss
        Assert.True(TestGame.WaitFor(() => w.mWindows[(int)EGuildWindow.Main].gameObject.activeSelf));
        Settle();
        Shown<GuildMainWindow>(w, EGuildWindow.Main).OnBossChallengeButtonClicked();
        Settle();
        boss.OnBeginFightButtonClicked();
        // Starting the fight loads the battle scene; the test waits for its logic to exist.
        Assert.True(TestGame.WaitFor(() => Application.loadedLevelName == Constants.BATTLE_SCREEN && BattleLogic.instance != null, 600));
        GameManager gm = GameManager.GetInstance();
        Assert.Equal(1901, gm.CurrentQuest.SceneId);
        // The test waits for the monster list to hold exactly character 99 before reading it.
        Assert.True(TestGame.WaitFor(() => gm.Monsters.Count == 1 && gm.Monsters[0].CharacterId == 99));
        Character dragon = Assert.Single(gm.Monsters);
        Assert.Equal(99, dragon.CharacterId);
        // At level 3, two levels above 1 at 5% each: 5000 × 1.10 = 5500.
        Assert.Equal(5500, dragon.HP);                                // 5000 + 5% for each level above 1
        LoseBattle(BattleLogic.instance);
        TestGame.Click(BattleTests.Battle + "gameOverPopup/GotoWarEnd");   // the game-over popup's button
        Assert.True(TestGame.WaitFor(() => Application.loadedLevelName == Constants.RESULT_SCREEN && TestGame.Find<BattleEnd>() != null, 600));
        // A hundred frames let the result screen finish showing before any exception count is
        // taken and Continue is pressed.
        PlayerLoop.Frames(100);
        Assert.Equal(errors, PlayerLoop.ExceptionCount);
        TestGame.Click(BattleTests.End + "OnContinue");               // sends the result (with the guild's boss levels)
        // The server records one fight for the scene once the result arrives.
        Assert.True(TestGame.WaitFor(() => rec.FightCount == 1, 600));
        Assert.True(rec.Damage > 0);                                  // the fight's damage, off the guild's boss
        // The guild's boss for scene 1901 has 20 000 HP here, and the fight's damage is taken off
        // it.
        Assert.Equal(20000 - rec.Damage, TestServer.Store.GuildBosses.Find(b => b.GuildModelId == g.Id && b.SceneId == 1901).CurrentHp);
        Assert.True(TestGame.WaitFor(() => GuildSystem.Instance.GetMember(me.PlayerId).CurGuildDefenseFight == 1));

        OpenGuild(me).OnDefenseDamageListButtonClicked();             // the fight's damage is on the member's row of the level-3 ranking
        Settle();
        GuildMemberTemplate row = Assert.Single(Rows<GuildMemberTemplate>(Shown<GuildDefenseRankWindow>(GuildWindow.Instance, EGuildWindow.DefenseBossRank).itemGrid));
        // The damage is added to the member's existing row (2500 + damage) instead of a second row
        // being made.
        Assert.Equal((me.Name, (2500 + rec.Damage).ToString()), (row.nameLabel.text, row.livenessLabel.text));
    }

    [Fact]
    public void RankingsShowTheGuildsThisAndLastWeekTheBossDamageDonationsAndKills()
    {
        Player master = SeedPlayer(), me = SeedPlayer();
        GuildModel g = SeedGuild(master, (me, EGuildTitle.Newbie));
        // g was ranked 2 this week and 1 last week. The bosses are at defense level 2 and attack
        // level 4, which picks the damage rankings shown below.
        g.Rank = 2; g.RankOld = 1; g.CurDefenseBossLevel = 2; g.CurAttackBossLevel = 4;
        // other was created today with a last-week rank of 3, so only the creation date can keep
        // it out of last week's list.
        GuildModel other = new GuildModel(master.PlayerId, Unique("Gn"), 5, DateTime.Now) { Id = TestServer.Store.NewId(), Rank = 1, RankOld = 3 };
        TestServer.Store.Guilds.Add(other);
        GuildMember mm = TestServer.Store.FindMember(g.Id, master.PlayerId), mine = TestServer.Store.FindMember(g.Id, me.PlayerId);
        // Weekly defense donations put me first (250 over 100). Total attack donations put the
        // master first (900 over 50).
        mm.DonateDefenseDiamonds = 100; mine.DonateDefenseDiamonds = 250; mm.DonateTotalAttackDiamonds = 900; mine.DonateTotalAttackDiamonds = 50;
        TestServer.Store.DefenseRanks.Add(new GuildDefenseBossRank { GuildDefenseBossRankId = TestServer.Store.NewId(), GuildModelId = g.Id, BossLevel = 2, PlayerId = me.PlayerId, PlayerName = me.Name, PlayerLevel = 12, Damage = 777 });
        // This entry is at defense level 1, not the current level 2, so the defense damage list
        // leaves it out.
        TestServer.Store.DefenseRanks.Add(new GuildDefenseBossRank { GuildDefenseBossRankId = TestServer.Store.NewId(), GuildModelId = g.Id, BossLevel = 1, PlayerId = master.PlayerId, PlayerName = master.Name, PlayerLevel = 12, Damage = 999 });
        TestServer.Store.AttackRanks.Add(new GuildAttackBossRank { GuildAttackBossRankId = TestServer.Store.NewId(), GuildModelId = g.Id, BossLevel = 4, PlayerId = master.PlayerId, PlayerName = master.Name, PlayerLevel = 12, Damage = 4321 });
        TestServer.Store.BossKills.Add(new BossKillRankNetMsg { Id = TestServer.Store.NewId(), Name = g.Name, BossType = 1, BossLevel = 2, Rank = 1 });
        GuildWindow w = OpenGuild(me);
        int errors = PlayerLoop.ExceptionCount;

        Shown<GuildMainWindow>(w, EGuildWindow.Main).OnRankButtonClicked();
        Settle();
        GuildRankWindow rank = Shown<GuildRankWindow>(w, EGuildWindow.Rank);
        Func<List<string>> names = () => Rows<GuildItemTemplate>(rank.itemGrid).Select(r => r.nameLabel.text).ToList();
        Assert.Contains(g.Name, names());
        Assert.Contains(other.Name, names());
        // The last-week list leaves out other even though it has a RankOld.
        rank.ShowOldRankWindow();                                     // last week leaves out guilds made this week
        Assert.Contains(g.Name, names());
        Assert.DoesNotContain(other.Name, names());

        w.OnDefenseDamageListButtonClicked();
        Settle();
        // Only the current-level (2) entry shows: me with 777.
        GuildMemberTemplate d = Assert.Single(Rows<GuildMemberTemplate>(Shown<GuildDefenseRankWindow>(w, EGuildWindow.DefenseBossRank).itemGrid));
        Assert.Equal(me.Name, d.nameLabel.text);
        Assert.Equal("777", d.livenessLabel.text);
        w.OnAttackDamageListButtonClicked();
        Settle();
        GuildMemberTemplate a = Assert.Single(Rows<GuildMemberTemplate>(Shown<GuildAttackBossRankWindow>(w, EGuildWindow.AttackBossRank).itemGrid));
        Assert.Equal("4321", a.livenessLabel.text);

        w.OnDefenseDonateListButtonClicked();
        Settle();
        List<GuildMemberTemplate> dd = Rows<GuildMemberTemplate>(Shown<DefenseDonateRankWindow>(w, EGuildWindow.DefenseDonateRank).itemGrid);
        // Rows are compared as "rank:name:amount" strings. Sorting them makes the check
        // independent of the rows' order under the grid.
        Assert.Equal(new[] { "1:" + me.Name + ":250", "2:" + master.Name + ":100" }, dd.Select(r => r.rankLabel.text + ":" + r.nameLabel.text + ":" + r.livenessLabel.text).OrderBy(x => x));
        Assert.All(dd, r => Assert.NotNull(r.cardItemScript.GetCard()));   // the top three rows show their leader hero too
        w.OnAttackTotalDonateListButtonClicked();
        Settle();
        List<GuildMemberTemplate> at = Rows<GuildMemberTemplate>(Shown<AttackTotalDonateRank>(w, EGuildWindow.AttackTotalDonateRank).itemGrid);
        // Total attack donations rank the master first with 900.
        Assert.Equal(new[] { "1:" + master.Name + ":900", "2:" + me.Name + ":50" }, at.Select(r => r.rankLabel.text + ":" + r.nameLabel.text + ":" + r.livenessLabel.text).OrderBy(x => x));

        w.OnDefenseKillRecrodButtonClicked();
        Settle();
        DefenseKillRecord kills = Shown<DefenseKillRecord>(w, EGuildWindow.DefenseKillRecord);
        // The kill record row is matched by guild name, boss label with level, and rank.
        Assert.Contains(kills.GetComponentsInChildren<GuildBossKillItemUI>(), k => k.lblName.text == g.Name && k.lblBoss.text == "盾霸Lv.2" && k.lblRank.text == "1");
        Assert.Equal(errors, PlayerLoop.ExceptionCount);
    }

    [Fact]
    public void GuildRewardsListBossAndRankRewardsAndClaimThem()
    {
        Func<DateTime> clock = TestServer.Host.Clock;
        TestServer.Host.Clock = () => DateTime.Today.AddHours(12);   // rewards are not given out 00:00-05:00
        try
        {
            // me starts with 0 guild coins, so each claim can be checked as a running sum.
            Player master = SeedPlayer(), me = SeedPlayer(p => p.GuildCoin = 0);
            GuildModel g = SeedGuild(master, (me, EGuildTitle.Newbie));
            g.RankOld = 1;
            GuildMember mine = TestServer.Store.FindMember(g.Id, me.PlayerId);
            // Both rank rewards are pending, and the member's last-week rank is 1.
            mine.HaveGuildRankReward = 1; mine.HaveGuildRankMemberReward = 1; mine.OldRank = 1;
            // Task 301 is a completed guild boss task from the client's task container, stored for
            // this player.
            TaskProgress bossTask = new TaskProgress(GameManager.GetInstance().TaskContainer.Find(301)) { Id = TestServer.Store.NewId(), PlayerId = me.PlayerId, Status = TaskStatus.Complete };
            TestServer.Store.GuildTasks.Add(bossTask);
            GuildWindow w = OpenGuild(me);
            int errors = PlayerLoop.ExceptionCount;
            GuildMainWindow main = Shown<GuildMainWindow>(w, EGuildWindow.Main);

            // Only the client's copy of RankOld is changed. With rank 60 the reward button refuses
            // with the not-ranked tip instead of opening the list.
            GuildSystem.Instance.GetMyGuild().RankOld = 60;
            main.OnRewardButtonClicked();
            Settle();
            Assert.Equal(Text("GUILD_REWARD_NOT_ARE_YOU"), TakeTip());
            GuildSystem.Instance.GetMyGuild().RankOld = 1;
            main.OnRewardButtonClicked();
            Settle();
            GuildRewardWindow reward = Shown<GuildRewardWindow>(w, EGuildWindow.Reward);
            Func<int, TaskItemUI> item = id => Rows<TaskItemUI>(reward.itemGrid).SingleOrDefault(t => t.GetTask().TaskId == id);
            // ids re-reads rows from the current GuildWindow instance, sorted, so it stays valid
            // after a new start replaces the window.
            Func<IEnumerable<int>> ids = () => Rows<TaskItemUI>(GuildWindow.Instance.GetWindow<GuildRewardWindow>().itemGrid).Select(t => t.GetTask().TaskId).OrderBy(x => x);
            // The list has the boss task (301), the guild rank reward (401) and the member rank
            // reward (411).
            Assert.Equal(new[] { 301, 401, 411 }, ids());

            Player cur = GameManager.GetInstance().CurrentPlayer, stored = TestServer.Store.FindPlayer(me.PlayerId);
            item(411).OnTaskItemClicked();                            // member rank: 200 guild coins, through the guild-reward call
            Settle();
            Assert.Equal(200, cur.GuildCoin);
            Assert.Equal(200, stored.GuildCoin);
            // A claim opens the main menu's reward display.
            Assert.True(MainMenu.instance.rewardDisplayUIScript.gameObject.activeSelf);
            Assert.Equal(new[] { 301, 401 }, ids());                  // claimed: no longer offered
            item(401).OnTaskItemClicked();                            // guild rank: rewards 1007 and 1009 (100 guild coins, 50 diamonds)
            Settle();
            // Guild coins go 200 + 100 = 300, and diamonds 1000 + 50 = 1050, on the server.
            Assert.Equal((300, 1050), (stored.GuildCoin, stored.Diamond));
            Assert.Equal(new[] { 301 }, ids());

            item(301).OnTaskItemClicked();                            // guild boss rank: 300 guild coins, through the task reward
            Settle();
            // Claiming 301 takes guild coins from 300 to 600.
            Assert.Equal(600, cur.GuildCoin);
            Assert.Equal(TaskStatus.Close, GameManager.GetInstance().GuildBossTaskList.Single(t => t.TaskId == 301).Status);
            // The boss task is closed in both the client's list and the store, so it cannot be
            // claimed again.
            Assert.Equal(TaskStatus.Close, TestServer.Store.GuildTasks.Single(t => t.Id == bossTask.Id).Status);
            Assert.Equal(errors, PlayerLoop.ExceptionCount);

            Shown<GuildMainWindow>(OpenGuild(me), EGuildWindow.Main).OnRewardButtonClicked();   // a new start offers no rank reward again
            Settle();
            Assert.Equal(new[] { 301 }, ids());
            // The claimed boss task still appears, with Close status.
            Assert.Equal(TaskStatus.Close, GameManager.GetInstance().GuildBossTaskList.Single().Status);   // listed as claimed
            Assert.Equal(600, GameManager.GetInstance().CurrentPlayer.GuildCoin);
        }
        finally { TestServer.Host.Clock = clock; }
    }

    [Fact]
    public void RankRewardsWithoutBossTasksOpenTheRewardListAndWithNoneLeftTheReceivedTipShows()
    {
        // This player has no guild boss tasks in the store.
        Player master = SeedPlayer(), me = SeedPlayer();
        GuildModel g = SeedGuild(master, (me, EGuildTitle.Newbie));
        g.RankOld = 1;
        GuildMember mine = TestServer.Store.FindMember(g.Id, me.PlayerId);
        mine.HaveGuildRankReward = 1; mine.HaveGuildRankMemberReward = 1; mine.OldRank = 1;
        GuildWindow w = OpenGuild(me);
        int errors = PlayerLoop.ExceptionCount;
        Shown<GuildMainWindow>(w, EGuildWindow.Main).OnRewardButtonClicked();
        Settle();
        // With no boss tasks, the reward button still opens the list because rank rewards are
        // pending.
        Assert.Empty(GameManager.GetInstance().GuildBossTaskList);
        GuildRewardWindow reward = Shown<GuildRewardWindow>(w, EGuildWindow.Reward);
        Assert.Equal(new[] { 401, 411 }, Rows<TaskItemUI>(reward.itemGrid).Select(t => t.GetTask().TaskId).OrderBy(x => x));
        Assert.Equal(errors, PlayerLoop.ExceptionCount);
        mine.HaveGuildRankReward = 0; mine.HaveGuildRankMemberReward = 0;   // both received
        Shown<GuildMainWindow>(OpenGuild(me), EGuildWindow.Main).OnRewardButtonClicked();
        Settle();
        // With neither rank reward pending and no boss task, the button shows the already-received
        // tip instead of the list.
        Assert.Equal(Text("GUILD_REWARD_HAVE_RECEIVED"), TakeTip());
    }

    [Fact]
    public void GuildHeroShopSellsHeroesForGuildCoinsWhenTheBagHasRoom()
    {
        // 600 guild coins pay for hero 2 (500) and then hero 1 (100), leaving nothing for a third
        // purchase.
        Player master = SeedPlayer(), me = SeedPlayer(p => p.GuildCoin = 600);
        SeedGuild(master, (me, EGuildTitle.Newbie));
        GuildWindow w = OpenGuild(me);
        int errors = PlayerLoop.ExceptionCount;
        w.OnGuildHeroButtonClicked();
        Settle();
        GuildHero shop = Shown<GuildHero>(w, EGuildWindow.GuildHero);
        Player cur = GameManager.GetInstance().CurrentPlayer;
        int max = cur.MaxCharacterCount;

        // Setting the bag cap to the number of characters already owned makes the bag full, and
        // the purchase is refused in the client.
        cur.MaxCharacterCount = cur.MyCharacter.Count;
        shop.OnBuyHero2ButtonClicked();
        Assert.Equal(Text("boxLessT"), TakeTip());
        cur.MaxCharacterCount = max;
        shop.OnBuyHero2ButtonClicked();
        Settle();
        // Hero 2 costs 500 guild coins (600 → 100) on both the client and the server.
        Assert.Equal(100, cur.GuildCoin);
        Assert.Equal(100, TestServer.Store.FindPlayer(me.PlayerId).GuildCoin);
        int shown = shop.cardModelTemplate2.GetCard().CharacterId;   // 409 on even days of the month, 381 on odd ones
        Assert.Contains(cur.MyCharacter, c => c.CharacterId == shown);
        Assert.Contains(TestServer.Store.CardsOf(me.PlayerId), c => c.CharacterId == shown);   // kept for the next start
        // The info panel's guild-coin label shows the new balance.
        Assert.Equal("100", w.guildInfoPanel.myGuilcoin.text);
        Assert.True(MainMenu.instance.rewardDisplayUIScript.itemGrid.transform.childCount > 0);

        shop.OnBuyHero1ButtonClicked();
        Settle();
        Assert.Equal(0, cur.GuildCoin);
        // The store holds the leader card plus the two bought heroes.
        Assert.Equal(3, TestServer.Store.CardsOf(me.PlayerId).Count);
        shop.OnBuyHero1ButtonClicked();
        Assert.Equal(Text("NO_GUILDCOIN"), TakeTip());
        // With 0 guild coins the purchase is refused in the client, and the server balance stays
        // 0.
        Assert.Equal(0, TestServer.Store.FindPlayer(me.PlayerId).GuildCoin);
        Assert.Equal(errors, PlayerLoop.ExceptionCount);
    }
}
