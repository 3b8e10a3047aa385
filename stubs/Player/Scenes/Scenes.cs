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

    // The scene's buttons wired (UIButtonMessage) to a component's handlers, private ones too: each a child named after its handler.
    static void Buttons(Component target, params string[] handlers)
    {
        foreach (string h in handlers) Button(PlayerLoop.Path(target.gameObject) + "/" + h, target.gameObject, h);
    }

    // A button as the scene wires it (with its collider): a click sends `function` to `target` (with the button along).
    static GameObject Button(string path, GameObject target, string function)
    {
        UIButtonMessage b = PlayerLoop.CreateSceneObject(path, typeof(UIButtonMessage), typeof(BoxCollider)).GetComponent<UIButtonMessage>();
        b.target = target;
        b.functionName = function;
        return b.gameObject;
    }

    // A union banner (CardUnionBattleAnimation) with the four labels of its grid, each scaling in.
    static CardUnionBattleAnimation UnionBanner(string path)
    {
        CardUnionBattleAnimation banner = PlayerLoop.CreateSceneObject(path, typeof(CardUnionBattleAnimation)).GetComponent<CardUnionBattleAnimation>();
        for (int i = 0; i < 4; i++)
            banner.labelGrid = PlayerLoop.CreateSceneObject(path + "/labelGrid/" + i, typeof(UILabel), typeof(TweenScale)).transform.parent.gameObject;
        return banner;
    }

    static partial void RegisterBoot();
    static partial void RegisterSplash();
    static partial void RegisterMainMenu();
    static partial void RegisterBattle();
    static partial void RegisterBattleEnd();
    static partial void RegisterDevScenes();
}
