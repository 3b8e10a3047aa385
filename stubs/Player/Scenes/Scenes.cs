// Stand-in for the game's Unity scenes: each scene is a builder that creates its root objects (no scene files).
using UnityEngine;

public static partial class Scenes
{
    static bool registered;

    // Registers every scene builder with the Unity stand-in once; each scene lives in its own file.
    public static void RegisterAll()
    {
        if (registered) return;
        registered = true;
        RegisterBoot();
        RegisterSplash();
        RegisterMainMenu();
        RegisterBattle();
        RegisterBattleEnd();
        RegisterDevScenes();
    }

    static partial void RegisterBoot();
    static partial void RegisterSplash();
    static partial void RegisterMainMenu();
    static partial void RegisterBattle();
    static partial void RegisterBattleEnd();
    static partial void RegisterDevScenes();
}
