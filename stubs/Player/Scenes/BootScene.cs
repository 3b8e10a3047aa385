// Stand-in for the boot scene: GameApplication (kept across loads) and an NGUI camera for the popups it opens.
using UnityEngine;

public static partial class Scenes
{
    public const string Boot = "Boot";

    static partial void RegisterBoot()
    {
        PlayerLoop.RegisterScene(Boot, () =>
        {
            UIRoot();
            PlayerLoop.CreateSceneObject("GameApplication", typeof(GameApplication));
        });
    }

    // Every NGUI scene has a UI Root (with its panel) and a UICamera under it; popups are parented there.
    static GameObject UIRoot()
    {
        PlayerLoop.CreateSceneObject("UI Root", typeof(UIRoot), typeof(UIPanel));
        return PlayerLoop.CreateSceneObject("UI Root/Camera", typeof(Camera), typeof(UICamera));
    }
}
