// Starts the game as the start program does: a clean Unity stand-in, the scenes registered, the boot scene, frames until a scene is up.
using System;
using System.IO;
using UnityEngine;

public static class TestGame
{
    // Boots from a clean state (fresh PlayerPrefs unless a test set some first with keepPrefs) and runs until Splash is up.
    public static Splash BootToSplash(bool keepPrefs = false)
    {
        TestServer.ResetUnity();
        if (!keepPrefs) NewPrefs();
        Scenes.RegisterAll();
        PlayerLoop.LoadScene(Scenes.Boot);
        // Splash.Start has run past its first frame once the version label is set.
        Assert(PlayerLoop.RunUntil(() => Application.loadedLevelName == Constants.SPLASH_SCREEN && UnityEngine.Object.FindObjectOfType<Splash>() != null
            && UnityEngine.Object.FindObjectOfType<Splash>().versionLabel.text.Length > 0), "Splash did not load");
        PlayerLoop.WaitIdle();
        return UnityEngine.Object.FindObjectOfType<Splash>();
    }

    // A fresh PlayerPrefs file in its own folder.
    public static void NewPrefs()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        PlayerLoop.PersistentDataPath = dir;
        PlayerPrefs.DeleteAll();
    }

    public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    public static bool WaitFor(Func<bool> cond, int maxFrames = 3000) { return PlayerLoop.RunUntil(cond, maxFrames); }

    // A player past the tutorial (unique letters-only name, level 12, 100 diamonds, 5000 coins, 30/30 stamina) stored on the server stand-in,
    // with level-1 cards of these character ids in team slots 0, 1, … (the first is the leader). `change` edits it before it is stored.
    public static Player SeedPlayer(Action<Player> change = null, params int[] teamCharacterIds)
    {
        GameManager gm = GameManager.GetInstance();
        if (gm.CharacterContainer == null || gm.CharacterContainer.characters.Count == 0) gm.LoadData();
        string name = "P";   // letters only, so the name is legal (Utils.IsLegalName)
        foreach (byte b in Guid.NewGuid().ToByteArray()) name += (char)('a' + b % 26);
        Player p = new Player { Name = name, Gender = Gender.Male, Level = 12, Exp = 1210, Coin = 5000, Diamond = 100, Stamina = 30, CurrentStamina = 30,
            Leadership = 50, MaxCharacterCount = 40, MaxFriendCount = 20, TutorialStep = TutorialStep.tearmSet_43, LastRecoverTime = DateTime.Now };
        for (int i = 0; i < teamCharacterIds.Length; i++)
        {
            TeamCharacter card = new TeamCharacter(gm.CharacterContainer.GetCharacter(teamCharacterIds[i], 1));
            card.JoinTeam(i, i);
            p.MyCharacter.Add(card);
        }
        change?.Invoke(p);
        TestServer.Store.AddPlayer(p);
        for (int i = 0; i < teamCharacterIds.Length; i++) p.Team[i] = p.MyCharacter[i].Id;
        if (teamCharacterIds.Length > 0) p.Leader = p.MyCharacter[0].Id;
        return p;
    }

    // Boots with this server player saved as the local one, presses Continue on Splash and runs until MainMenu has synced (quest, cards, friends) and is idle.
    // The player must be past the tutorial (TutorialStep >= alphabetSet_17_Finish), or Continue goes to Battle. Prefs set before (keepPrefs) are kept.
    public static MainMenu ContinueToMainMenu(Player seeded, bool keepPrefs = false)
    {
        if (!keepPrefs) NewPrefs();
        PlayerPrefs.SetInt(Constants.KEY_PLAYER_ID, seeded.PlayerId);
        Splash splash = BootToSplash(true);
        splash.OnPlay();   // the Continue button's handler (wired in the scene)
        Assert(PlayerLoop.RunUntil(() => Application.loadedLevelName == Constants.MAINMENU_SCREEN && MainMenu.instance != null), "MainMenu did not load");
        Assert(PlayerLoop.RunUntil(() => MainMenu.instance.screen[MainMenu.SCREEN_TEAM].activeSelf), "MainMenu did not show the team");
        PlayerLoop.WaitIdle();
        return MainMenu.instance;
    }

    // Clicks the scene object at a path ("path#n": the n-th of that name), as the console's `click` does.
    public static void Click(string path) { Program.Click(PlayerLoop.FindByPath(path)); }

    // Calls a handler by name on a component (public or not, by argument count), as the scene's button wiring would (the console's `call` reaches public ones only).
    public static object Call(object target, string method, params object[] args)
    {
        foreach (System.Reflection.MethodInfo m in target.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            if (m.Name == method && m.GetParameters().Length == args.Length) return m.Invoke(target, args);
        throw new MissingMethodException(target.GetType().Name, method);
    }

    // The tip popup (GameLoadingPopupManager.ShowTip/ShowTipAlone) now showing, or null; its OnTipConfirm/OnTipClose are the buttons.
    public static GameLoadingPopup Tip()
    {
        GameLoadingPopup shown = null;
        foreach (GameLoadingPopup p in UnityEngine.Object.FindObjectsOfType<GameLoadingPopup>()) if (p.tipPanel.activeInHierarchy) shown = p;
        return shown;
    }

    public static string TipText() { GameLoadingPopup p = Tip(); return p != null ? p.tipLabel.text : null; }

    static void Assert(bool ok, string what) { if (!ok) throw new Exception(what); }
}
