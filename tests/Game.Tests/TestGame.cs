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

    static void Assert(bool ok, string what) { if (!ok) throw new Exception(what); }
}
