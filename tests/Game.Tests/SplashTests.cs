// Start and account: the boot through the game state machine to Splash, new player, continue, e-mail login, and the quit dialog.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// These tests drive the boot through Splash and check the account flows against the test server,
/// the PlayerPrefs and the loaded scene.
/// </summary>
public class SplashTests
{
    static string Text(string key) { return LocalizationX.instance.Get(key); }

    /// <summary>
    /// Eight hex digits of a Guid give each seeded player a unique name and e-mail. The password is
    /// stored through Utils.GetMd5Hash, and a login typed in plain text must match that hash.
    /// </summary>
    static Player SeedPlayer(string password = "secret", TutorialStep step = TutorialStep.FirstBattleDone)
    {
        string name = "Sp" + Guid.NewGuid().ToString("N").Substring(0, 8);
        // Team 7 and 8 is what LoadWarTeam must return after an e-mail login.
        Player p = TestServer.Store.AddPlayer(new Player { Name = name, Email = name + "@example.com", Password = Utils.GetMd5Hash(password),
            Level = 4, Coin = 321, Diamond = 12, TutorialStep = step, Team = new int[] { 7, 8, 0, 0, 0, 0 } });
        return p;
    }

    static GameLoadingPopup OpenPopup()
    {
        // Several GameLoadingPopup objects can exist at once; the one with a non-empty tip is
        // taken as the one showing. Null means none shows text.
        foreach (GameLoadingPopup p in UnityEngine.Object.FindObjectsOfType<GameLoadingPopup>()) if (p.tipLabel.text.Length > 0) return p;
        return null;
    }

    [Fact]
    public void BootChecksVersionAndServerTimeThenShowsSplash()
    {
        // The server time is set far from local time, so the game adopting it is visible.
        DateTime serverNow = new DateTime(2031, 5, 6, 7, 8, 9);
        // The old clock is saved so the finally block can put it back even if the boot throws.
        Func<DateTime> clock = TestServer.Host.Clock;
        TestServer.Host.Clock = () => serverNow;
        Splash splash;
        try { splash = TestGame.BootToSplash(); }
        finally { TestServer.Host.Clock = clock; }
        // The game time is read first, then reset to local now so later tests do not inherit the
        // server time.
        DateTime gameNow = ServerTime.GetNewTime().Now;
        ServerTime.GetNewTime().Now = DateTime.Now;

        Assert.Equal(Constants.SPLASH_SCREEN, Application.loadedLevelName);
        Assert.Equal("version 2.1.0", splash.versionLabel.text);
        Assert.Equal(PlatformDefine.GetServerName(), splash.serverLabel.text);
        Assert.NotEmpty(splash.serverLabel.text);
        // The game's time must be within one minute after the server time it was given.
        Assert.InRange(gameNow, serverNow, serverNow.AddMinutes(1));
        // This boot is the first counted start.
        Assert.Equal(1, PlayerPrefs.GetInt("Game_Enter_Count"));
        // No saved player id, so Splash offers Play and not Continue.
        Assert.True(splash.btnPlay.gameObject.activeSelf);
        Assert.False(splash.btnContinue.gameObject.activeSelf);
        // GameSplashState.OnEntry found Splash and built its login state machine.
        Assert.NotNull(typeof(Splash).GetField("ILoginFsm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(splash));
        CardModelTemplate[] cards = splash.GetComponentsInChildren<CardModelTemplate>();
        // The Splash scene shows three card models: 342, 343 and 344.
        Assert.Equal(new[] { 342, 343, 344 }, Array.ConvertAll(cards, c => c.GetCard().CharacterId));
        Assert.Null(OpenPopup());
        Assert.Equal(0, PlayerLoop.ExceptionCount);
    }

    [Fact]
    public void NewerServerVersionStopsTheBootAndTheFourthStartAsksForARating()
    {
        string version = TestServer.Host.Version;
        // A newer server version must stop the boot. The old value is restored in finally.
        TestServer.Host.Version = "9.0.0";
        try
        {
            // The reset, fresh prefs and scene registration give a cold start before the Boot
            // scene loads.
            TestServer.ResetUnity();
            TestGame.NewPrefs();
            Scenes.RegisterAll();
            PlayerLoop.LoadScene(Scenes.Boot);
            PlayerLoop.WaitIdle();
            // Sixty frames give the boot time to get past the version check if it were going to.
            PlayerLoop.Frames(60);
        }
        finally { TestServer.Host.Version = version; }
        Assert.Equal(Scenes.Boot, Application.loadedLevelName);
        // The boot stays on the Boot scene with the version tip.
        Assert.Equal(Text("VERSION_NO_MATCH"), OpenPopup().tipLabel.text);

        // Three counted starts before: the rating prompt holds the Splash load until it is answered.
        TestServer.ResetUnity();
        TestGame.NewPrefs();
        // Three earlier starts make this the fourth, which brings up the rating prompt.
        PlayerPrefs.SetInt("Game_Enter_Count", 3);
        PlayerLoop.LoadScene(Scenes.Boot);
        PlayerLoop.WaitIdle();
        PlayerLoop.Frames(60);
        Assert.Equal(Scenes.Boot, Application.loadedLevelName);
        GameLoadingPopup prompt = OpenPopup();
        Assert.Equal(Text("MARKING_GAME_PLEASE"), prompt.tipLabel.text);
        // Closing the prompt is what lets Splash load; the start count is then 4.
        prompt.OnTipClose();
        Assert.True(TestGame.WaitFor(() => Application.loadedLevelName == Constants.SPLASH_SCREEN));
        Assert.Equal(4, PlayerPrefs.GetInt("Game_Enter_Count"));
        Assert.Equal(0, PlayerLoop.ExceptionCount);
    }

    [Fact]
    public void NewPlayerStartsLocallyWithSixtyDiamondsIntoTheBattle()
    {
        Splash splash = TestGame.BootToSplash();
        // The store's player count must not change: a new player starts locally and is not sent to
        // the server.
        int players = TestServer.Store.Players.Count;
        GameManager gm = GameManager.GetInstance();

        splash.OnPlay();
        Assert.Equal(0, PlayerLoop.ExceptionCount);

        Player p = gm.CurrentPlayer;
        // A new local player has 60 diamonds, PlayerId 0, male gender, the stamina bonus of level
        // 1 and a fresh active book planning 50 words a day.
        Assert.Equal(60, p.Diamond);
        Assert.Equal(0, p.PlayerId);
        Assert.Equal(Gender.Male, p.Gender);
        Assert.Equal(gm.PlayerLevelContainer.GetPlayerLevel(1).StaminaBonus, p.Stamina);
        Assert.DoesNotContain('1', p.HeroHistory);
        BookProgress book = BookShelf.Instance.ActiveBookProcess;
        Assert.Same(book, p.BookRecord[p.BookRecord.Count - 1]);
        Assert.Equal(50, book.TodayPlanWord);
        // Prefs hold player id 0, which marks the local player.
        Assert.Equal(0, PlayerPrefs.GetInt(Constants.KEY_PLAYER_ID, -1));
        Assert.True(TestGame.WaitFor(() => Application.loadedLevelName == Constants.BATTLE_SCREEN));
        Assert.Equal(players, TestServer.Store.Players.Count);
    }

    [Fact]
    public void ContinueLoadsTheSavedPlayerFromTheServerIntoTheMainMenu()
    {
        Player seeded = SeedPlayer();
        // A word-memory row, so the Continue load can be seen bringing it in as wmtInfo.
        TestServer.Store.WordMemories.Add(new WordMemoryTable { PlayerId = seeded.PlayerId, AllRecord = "3-2", RightRecord = "1-1" });
        TestGame.NewPrefs();
        // A saved player id in the prefs makes Splash show Continue instead of Play.
        PlayerPrefs.SetInt(Constants.KEY_PLAYER_ID, seeded.PlayerId);
        // keepPrefs keeps the id that was just saved through the boot.
        Splash splash = TestGame.BootToSplash(keepPrefs: true);
        Assert.True(splash.btnContinue.gameObject.activeSelf);
        Assert.False(splash.btnPlay.gameObject.activeSelf);
        GameManager gm = GameManager.GetInstance();
        // The flag is cleared so the wait below sees it set by this load, not by an earlier one.
        gm.SyncDataInMainMenu = false;

        splash.OnPlay();
        Assert.True(TestGame.WaitFor(() => gm.SyncDataInMainMenu));
        Assert.Equal(0, PlayerLoop.ExceptionCount);

        Assert.Equal(seeded.PlayerId, gm.CurrentPlayer.PlayerId);
        Assert.Equal(seeded.Name, gm.CurrentPlayer.Name);
        // The player was seeded at FirstBattleDone, and after Continue his step reads tearmSet_43.
        Assert.Equal(TutorialStep.tearmSet_43, gm.CurrentPlayer.TutorialStep);
        Assert.Equal("3-2", gm.wmtInfo.AllRecord);
        // No progress on the server yet: a new one for the active book.
        Assert.Equal(seeded.PlayerId, BookShelf.Instance.ActiveBookProcess.PlayerId);
        // The server's login timestamp is copied into the prefs under a key that includes the
        // player id.
        Assert.Equal(TestServer.Store.FindPlayer(seeded.PlayerId).LoginTimeStamp, PlayerPrefs.GetInt("loginTimeStamp" + seeded.PlayerId));
        Assert.True(TestGame.WaitFor(() => Application.loadedLevelName == Constants.MAINMENU_SCREEN));
    }

    [Fact]
    public void EmailLoginLoadsThePlayerAndHisTeam()
    {
        Player seeded = SeedPlayer("open sesame");
        BookProgress progress = new BookProgress { PlayerId = seeded.PlayerId, BookId = 0, TodayPlanWord = 35, LastUpdate = DateTime.Now };
        // The stored word history is the serialized, compressed BookProgress. Its TodayPlanWord of
        // 35 is what must come back after login.
        TestServer.Store.WordTables.Add(new WordHistory { PlayerId = seeded.PlayerId, BookId = 0, WordJson = ZipHelper.CompressString(Utils.ObjectToString(progress)) });
        Splash splash = TestGame.BootToSplash();
        GameManager gm = GameManager.GetInstance();
        gm.SyncDataInMainMenu = false;

        splash.onShowLogin();
        Assert.True(splash._loginMenu.activeSelf);
        Type(splash._emailLabel, seeded.Email);
        // The spaces around the password are dropped before it is checked, since this login
        // succeeds against "open sesame".
        Type(splash._passWordLabel, " open sesame ");
        splash.OnLogin();
        Assert.True(TestGame.WaitFor(() => gm.SyncDataInMainMenu));
        Assert.Equal(0, PlayerLoop.ExceptionCount);

        Assert.False(splash._loginMenu.activeSelf);
        Assert.Equal(seeded.PlayerId, gm.CurrentPlayer.PlayerId);
        Assert.Equal(seeded.PlayerId, PlayerPrefs.GetInt(Constants.KEY_PLAYER_ID));
        // The team is loaded from the stored player.
        Assert.Equal(new[] { 7, 8, 0, 0, 0, 0 }, gm.LoadWarTeam());
        Assert.Equal(35, BookShelf.Instance.ActiveBookProcess.TodayPlanWord);
        Assert.Equal(seeded.PlayerId, BookShelf.Instance.ActiveBookProcess.PlayerId);
        Assert.Equal(TestServer.Store.FindPlayer(seeded.PlayerId).LoginTimeStamp, PlayerPrefs.GetInt("loginTimeStamp" + seeded.PlayerId));
        Assert.True(TestGame.WaitFor(() => Application.loadedLevelName == Constants.MAINMENU_SCREEN));
    }

    [Fact]
    public void LoginRefusesAMalformedEmailAnEmptyPasswordAndAWrongPassword()
    {
        Player seeded = SeedPlayer("right");
        Splash splash = TestGame.BootToSplash();
        splash.onShowLogin();
        string hint = Text("USERNAME_OR_PASSWORD_ERROR");
        // Makes sure the key is really localized; otherwise the hint comparisons would pass with
        // an empty lookup.
        Assert.NotEqual("USERNAME_OR_PASSWORD_ERROR", hint);

        // A missing @ and a blank password are refused before any request, so the stored
        // LoginTimeStamp stays 0.
        foreach (string[] form in new[] { new[] { seeded.Email.Replace("@", ""), "right" }, new[] { seeded.Email, "  " } })
        {
            // The hint is cleared before each try, so the assertion sees the text set by this
            // attempt.
            splash._loginHitText.text = "";
            Type(splash._emailLabel, form[0]);
            Type(splash._passWordLabel, form[1]);
            splash.OnLogin();
            Assert.Equal(hint, splash._loginHitText.text);
            PlayerLoop.WaitIdle();
            Assert.Equal(0, TestServer.Store.FindPlayer(seeded.PlayerId).LoginTimeStamp);
        }

        splash._loginHitText.text = "";
        Type(splash._emailLabel, seeded.Email);
        Type(splash._passWordLabel, "wrong");
        splash.OnLogin();
        // A wrong password is refused only after the server answers, so the test polls for the
        // hint.
        Assert.True(TestGame.WaitFor(() => splash._loginHitText.text.Length > 0));
        Assert.Equal(hint, splash._loginHitText.text);
        // Thirty frames later the game is still on Splash with the login menu open and no player
        // id saved.
        PlayerLoop.Frames(30);
        Assert.Equal(Constants.SPLASH_SCREEN, Application.loadedLevelName);
        Assert.True(splash._loginMenu.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt(Constants.KEY_PLAYER_ID));
        Assert.Equal(0, PlayerLoop.ExceptionCount);
    }

    [Fact]
    public void EscapeAsksBeforeQuitting()
    {
        TestGame.BootToSplash();
        PlayerLoop.PressKey(KeyCode.Escape);
        PlayerLoop.Frames(2);
        GameLoadingPopup dialog = OpenPopup();
        // The quit dialog is identified by its object name.
        Assert.Equal("GameLoadingPopup_Escape", dialog.name);
        Assert.Equal(Text("ARE_YOU_SURE_QUIT"), dialog.tipLabel.text);
        // While the dialog is open, Time.timeScale is 0.
        Assert.Equal(0f, Time.timeScale);

        // Cancel sets timeScale back to 1 and requests no quit.
        dialog.OnTipClose();
        PlayerLoop.Frames(2);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(PlayerLoop.QuitRequested);

        // A second press while the dialog is open replaces it; Cancel still restores the speed.
        PlayerLoop.PressKey(KeyCode.Escape);
        // The second press while the dialog is open replaces it; OpenPopup then finds the one that
        // shows text.
        PlayerLoop.Frames(2);
        PlayerLoop.PressKey(KeyCode.Escape);
        PlayerLoop.Frames(2);
        OpenPopup().OnTipClose();
        PlayerLoop.Frames(2);
        Assert.Equal(1f, Time.timeScale);

        PlayerLoop.PressKey(KeyCode.Escape);
        PlayerLoop.Frames(2);
        // Confirm is the only path that requests the quit.
        OpenPopup().OnTipConfirm();
        PlayerLoop.Frames(2);
        Assert.True(PlayerLoop.QuitRequested);
        Assert.Equal(0, PlayerLoop.ExceptionCount);
    }

    /// <summary>
    /// Sets the input's value and submits it, as a player typing and pressing enter would.
    /// </summary>
    static void Type(UIInput input, string text)
    {
        input.value = text;
        input.Submit();
    }
}
